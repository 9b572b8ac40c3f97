using UnityEngine;

/// <summary>
/// One step of an object's animation. TransformManager runs the steps of a list one after another,
/// a frame at a time.
/// </summary>
public interface ITransform
{
	/// <summary>Called when the step starts on the object; the step takes its starting values here.</summary>
	void Begin(GameObject obj);

	/// <summary>Moves the step on by deltaTime seconds; returns true once the step is finished.</summary>
	bool Step(GameObject obj, float deltaTime);

	/// <summary>Sets a parameter of the step by name, e.g. "Target".</summary>
	void SetValue(string name, object value);
}
