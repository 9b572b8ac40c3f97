using UnityEngine;
using System.Collections.Generic;
using ST;

/// <summary>
/// Runs lists of transforms on objects, one step after another, each frame; several lists may run
/// on one object at once. Also holds the named complex transforms the menus look up.
/// </summary>
public class TransformManager : MonoBehaviour
{
	public delegate void FinishedDelegate(GameObject obj);

	private static TransformManager instance;
	private static GameObject container;

	private TransformRunner runner = new TransformRunner();

	public Dictionary<string, ComplexTransform> ComplexTransforms = new Dictionary<string, ComplexTransform>();

	public static TransformManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (TransformManager)FindObjectOfType(typeof(TransformManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "TransformManager";
					instance = container.AddComponent(typeof(TransformManager)) as TransformManager;
				}
			}
			return instance;
		}
	}

	public void Awake()
	{
		// The splash hand taps: it presses down, comes back up and rests before the next tap.
		ComplexTransforms["HandTransform"] = new ComplexTransform(
			new PositionTransform(new Vector3(0, -0.5f, 0), 0.25f, true),
			new PositionTransform(new Vector3(0, 0.5f, 0), 0.25f, true),
			new Wait(0.5f));
		// The walkthrough hands point at their buttons (main button, then life button) with the
		// same short pokes.
		ComplexTransforms["Hand1"] = new ComplexTransform(
			new PositionTransform(new Vector3(0, -0.5f, 0), 0.3f, true),
			new PositionTransform(new Vector3(0, 0.5f, 0), 0.3f, true),
			new Wait(0.2f));
		ComplexTransforms["Hand2"] = new ComplexTransform(
			new PositionTransform(new Vector3(0, -0.5f, 0), 0.3f, true),
			new PositionTransform(new Vector3(0, 0.5f, 0), 0.3f, true),
			new Wait(0.2f));
		// The heart shows on the life button for a moment, then flies to the life icon; the caller
		// sets the second step's "Target" to the icon's position before each run.
		ComplexTransforms["HeartTransform"] = new ComplexTransform(
			new Wait(0.3f),
			new PositionTransform(Vector3.zero, 0.7f, false));
	}

	public int AddTransform(GameObject obj, params ITransform[] transforms)
	{
		return AddTransform(obj, (TransformExecutionDelegate)null, transforms);
	}

	/// <summary>finished gets the object once the whole list has run.</summary>
	public int AddTransform(GameObject obj, FinishedDelegate finished, params ITransform[] transforms)
	{
		return AddTransform(obj, delegate(int id, GameObject o, ITransform t, TransformEventType type)
		{
			if (type == TransformEventType.OnListFinished && finished != null)
			{
				finished(o);
			}
		}, transforms);
	}

	/// <summary>Returns the id the listener is called with; ids are never reused.</summary>
	public int AddTransform(GameObject obj, TransformExecutionDelegate listener, params ITransform[] transforms)
	{
		return runner.Add(obj, listener == null ? null : (TransformRunner.StepDelegate)delegate(int id, GameObject o, TransformHelper.ITransform t, TransformHelper.TransformDelegateReason reason)
		{
			listener(id, o, (ITransform)t, reason == TransformHelper.TransformDelegateReason.TransformListFinished
				? TransformEventType.OnListFinished : TransformEventType.OnTransformFinished);
		}, transforms);
	}

	/// <summary>Stops a list where it is, without calling its listener.</summary>
	public void Cancel(int id)
	{
		runner.Cancel(id, false);
	}

	public void Update()
	{
		runner.Update();
	}
}
