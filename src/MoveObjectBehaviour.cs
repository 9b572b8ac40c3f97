using UnityEngine;

/// <summary>
/// Lets a finger drag this object once moving is started: a press on its collider picks it up, the
/// object follows the finger (held where it was grabbed) and tells OnMove of every step, and the
/// release puts it down. Stop ends the dragging.
/// </summary>
public class MoveObjectBehaviour : MonoBehaviour
{
	public delegate void MoveDelegate(MoveObjectBehaviour behaviour, Vector3 shift);

	public MoveDelegate OnMove;

	/// <summary>
	/// True while a finger holds the object.
	/// </summary>
	public bool IsMoving { get; private set; }

	private InputManager inputManager;
	private int fingerId;
	private Vector3 grabOffset;

	public void StartMoving()
	{
		if (inputManager != null)
		{
			return;
		}
		inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		inputManager.Listen(OnPressStarted, OnPressMoved, OnPressEnded);
	}

	public void Stop()
	{
		IsMoving = false;
		if (inputManager == null)
		{
			return;
		}
		inputManager.Unlisten(OnPressStarted, OnPressMoved, OnPressEnded);
		inputManager = null;
	}

	void OnDestroy()
	{
		Stop();
	}

	private void OnPressStarted(Press[] p)
	{
		if (IsMoving)
		{
			return;
		}
		Camera cam = Camera.main;
		Collider col = GetComponentInChildren<Collider>();
		foreach (Press press in p)
		{
			Ray ray = cam.ScreenPointToRay(new Vector3(press.position.x, press.position.y, 0));
			RaycastHit info;
			if (col.Raycast(ray, out info, cam.far))
			{
				fingerId = press.fingerId;
				grabOffset = transform.position - FingerPoint(press.position);
				IsMoving = true;
				return;
			}
		}
	}

	private void OnPressMoved(Press[] p)
	{
		foreach (Press press in p)
		{
			if (IsMoving && press.fingerId == fingerId)
			{
				// The place comes from the finger, not from the last step, so whatever the
				// listeners do to the position (snapping to the grid) does not add up.
				Vector3 position = FingerPoint(press.position) + grabOffset;
				Vector3 shift = position - transform.position;
				transform.position = position;
				if (OnMove != null)
				{
					OnMove(this, shift);
				}
			}
		}
	}

	private void OnPressEnded(Press[] p)
	{
		foreach (Press press in p)
		{
			if (press.fingerId == fingerId)
			{
				IsMoving = false;
			}
		}
	}

	/// <summary>
	/// The world point under a screen point, at the object's depth.
	/// </summary>
	private Vector3 FingerPoint(Vector2 screen)
	{
		Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
		point.z = transform.position.z;
		return point;
	}
}
