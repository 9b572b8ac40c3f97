// Stand-in for 2D Toolkit's tk2dBatchedSprite: one sprite as stored in a tk2dStaticSpriteBatcher.
using UnityEngine;

[System.Serializable]
public class tk2dBatchedSprite
{
	public string name;
	public int spriteId;
	public Quaternion rotation;
	public Vector3 position;
	public Vector3 localScale;
	public Color color;
	public bool alwaysPixelPerfect;
	public Vector2[] uvs;
	public Vector2[] uvs1;
}
