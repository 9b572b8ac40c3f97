using UnityEngine;

/// <summary>
/// Runs a ComplexTransform on an object through TransformManager and reports when it has finished.
/// </summary>
public class TransformExecutor
{
	public delegate void ExecuteDelegate(TransformExecutor executor, bool canceled);

	private int id = -1;
	private ExecuteDelegate finishedDelegate;

	public void Run(GameObject obj, ComplexTransform complexTransform, ExecuteDelegate finishedDelegate)
	{
		this.finishedDelegate = finishedDelegate;
		id = TransformManager.Instance.AddTransform(obj, OnTransformEvent, complexTransform.SimpleTransforms.ToArray());
	}

	/// <summary>
	/// Stops the run where it is. The delegate is not called, so a caller that reruns itself from
	/// the delegate ends its loop here.
	/// </summary>
	public void Cancel()
	{
		TransformManager.Instance.Cancel(id);
	}

	private void OnTransformEvent(int id, GameObject obj, ITransform transform, TransformEventType type)
	{
		if (type == TransformEventType.OnListFinished && finishedDelegate != null)
		{
			finishedDelegate(this, false);
		}
	}
}
