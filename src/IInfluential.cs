using UnityEngine;

/// <summary>
/// Something that pulls or pushes the avatar: lights, fans and the lady.
/// </summary>
public interface IInfluential
{
	/// <summary>
	/// The acceleration given to an object at pos.
	/// </summary>
	Vector3 getAcceleration(Vector3 pos);
}
