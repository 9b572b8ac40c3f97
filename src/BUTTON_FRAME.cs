/// <summary>
/// Frames of a menu button's animation clip: 0 normal, 1 pressed, 2 clicked/disabled.
/// </summary>
public class BUTTON_FRAME
{
	public const int FRAME_NORMAL = 0;
	public const int FRAME_DISABLED = 2;
}
