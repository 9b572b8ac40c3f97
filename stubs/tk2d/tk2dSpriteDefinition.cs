// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, with no art.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	// Size of the sprite's quad in local units before the sprite's scale.
	public Vector2 size = new Vector2(1, 1);
}
