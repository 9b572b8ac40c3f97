using UnityEngine;

/// <summary>
/// In the map overview: an arrow at the edge of the play area pointing to a point out of view
/// (where the avatar or the lady is), with that one's face beside it, upright; hidden while the
/// point is in view.
/// </summary>
public class DirectionBehaviour : MonoBehaviour
{
	/// <summary>
	/// World units the arrow keeps from the edges of the play area.
	/// </summary>
	private const float EDGE_OFFSET = 1f;

	/// <summary>
	/// World units from the arrow to the face, towards the middle of the view.
	/// </summary>
	private const float FACE_DISTANCE = 1.2f;

	private MapScrollBehaviour mapScroll;
	private Transform face;
	private Vector3 referencePoint;

	public void SetFace(Transform face)
	{
		this.face = face;
	}

	public void SetReferencePoint(Vector3 point)
	{
		referencePoint = point;
	}

	/// <summary>
	/// Places the arrow for the view MapScrollBehaviour shows now.
	/// </summary>
	public void UpdatePosition()
	{
		if (mapScroll == null)
		{
			mapScroll = FindObjectOfType(typeof(MapScrollBehaviour)) as MapScrollBehaviour;
		}
		// Corners: upper left, lower left, lower right, upper right.
		Vector3[] area = mapScroll.GetRectangle(EDGE_OFFSET, EDGE_OFFSET);
		float left = area[0].x;
		float right = area[2].x;
		float top = area[0].y;
		float bottom = area[2].y;

		if (referencePoint.x >= left && referencePoint.x <= right && referencePoint.y >= bottom && referencePoint.y <= top)
		{
			HideArrow();
			return;
		}

		// From the middle of the area towards the point, as far as the area's edge.
		Vector3 center = 0.5f * (area[0] + area[2]);
		Vector3 direction = referencePoint - center;
		direction.z = 0;
		float scale = float.MaxValue;
		if (direction.x != 0)
		{
			scale = Mathf.Min(scale, 0.5f * (right - left) / Mathf.Abs(direction.x));
		}
		if (direction.y != 0)
		{
			scale = Mathf.Min(scale, 0.5f * (top - bottom) / Mathf.Abs(direction.y));
		}
		Vector3 edge = center + scale * direction;

		transform.position = new Vector3(edge.x, edge.y, transform.position.z);
		transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

		if (face != null)
		{
			Vector3 facePosition = edge - FACE_DISTANCE * direction.normalized;
			face.position = new Vector3(facePosition.x, facePosition.y, face.position.z);
			face.rotation = Quaternion.identity;
		}
		SetVisible(true);
	}

	public void HideArrow()
	{
		SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		gameObject.SetRendererEnabledRecursively(visible);
		if (face != null)
		{
			face.gameObject.SetRendererEnabledRecursively(visible);
		}
	}
}
