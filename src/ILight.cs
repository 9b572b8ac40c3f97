using UnityEngine;

/// <summary>
/// A light that LightManager turns on and off when it is tapped; while on it pulls the avatar.
/// </summary>
public interface ILight : IInfluential
{
	LightClass getType();

	bool isBurnt();

	/// <summary>
	/// True while the light has not burnt at all yet.
	/// </summary>
	bool isFresh();

	void turnOn();

	/// <summary>
	/// userIntent is true when the player switched it off, false when it went out by itself.
	/// </summary>
	void turnOff(bool userIntent);

	GameObject getGameObject();
}
