using UnityEngine;

/// <summary>
/// The frame around the play area, as wide in screen pixels on each side as the borders the
/// avatar camera keeps free (FrameManagerBehaviour draws it there); swipes over it do not scroll
/// the map.
/// </summary>
public class FrameBehaviour : MonoBehaviour
{
	private AvatarCameraBehaviour cameraBehaviour;

	void Start()
	{
		cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
	}

	public int BorderLeft
	{
		get { return cameraBehaviour.BorderLeft; }
	}

	public int BorderRight
	{
		get { return cameraBehaviour.BorderRight; }
	}

	public int BorderUp
	{
		get { return cameraBehaviour.BorderUp; }
	}

	public int BorderDown
	{
		get { return cameraBehaviour.BorderDown; }
	}
}
