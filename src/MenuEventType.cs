/// <summary>
/// Kinds of menu events made from the touch input: Click is a press and release close together
/// in time and place, sent after the Release; Back comes from the Escape (device back) key.
/// </summary>
public enum MenuEventType
{
	Press,
	Move,
	Release,
	Click,
	Back
}
