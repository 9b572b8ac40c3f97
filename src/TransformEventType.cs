/// <summary>
/// What a TransformExecutionDelegate is told about: one step of a list finished, or the whole list.
/// </summary>
public enum TransformEventType
{
	OnTransformFinished,
	OnListFinished
}
