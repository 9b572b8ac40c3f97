using UnityEngine;

/// <summary>
/// One step of an object's animation, a TransformHelper step whose values can also be set by name.
/// TransformManager runs the steps of a list one after another, a frame at a time.
/// </summary>
public interface ITransform : TransformHelper.ITransform
{
	/// <summary>Sets a parameter of the step by name: "Target" of a PositionTransform; other steps throw.</summary>
	void SetValue(string name, object value);
}
