using UnityEngine;

/// <summary>
/// A finger on the screen as InputManager hands it on: which finger, and where in screen pixels.
/// </summary>
public class Press
{
	public int fingerId;
	public Vector2 position;

	public Press(int fingerId, Vector2 position)
	{
		this.fingerId = fingerId;
		this.position = position;
	}
}
