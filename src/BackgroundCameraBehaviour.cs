/*
 * Works out, at start, a camera position whose view at z = 0 has its top-left corner on the Plane
 * object's top-left corner. SetCameraSize runs first, because that offset reads the visible width
 * and height it stores.
 */
using UnityEngine;

public class BackgroundCameraBehaviour : MonoBehaviour
{
	private const float DIVIDER = 0.2f;

	private GameObject objBackground;
	private AvatarCameraBehaviour avatarCamera;
	private AvatarGameplayBehaviour avatar;
	private Camera thisCamera;
	
	private Vector3 startPos;

	private float visibleHeight;
	private float visibleWidth;

	void Start()
	{
		objBackground = GameObject.Find("Plane");
		avatarCamera = GameObject.Find("Avatar").GetComponent<AvatarCameraBehaviour>();
		avatar = GameObject.Find("Avatar").GetComponent<AvatarGameplayBehaviour>();

		thisCamera = GetComponent<Camera>();

		SetCameraSize();

		Vector3 backSize = objBackground.renderer.bounds.size;
		Vector3 backPos = objBackground.transform.position;

		startPos = new Vector3(backPos.x - (backSize.x / 2), backPos.y + (backSize.y / 2), thisCamera.transform.position.z);
		// Offsets by half the visible width and height from the plane's top-left corner, so the
		// view's top-left corner lies on the plane's.
		startPos += new Vector3(visibleWidth / 2, -visibleHeight / 2, 0);
	}

	void Update()
	{
		Vector3 avatarPosition = avatar.transform.position;
		Vector3 velocity = avatarPosition * DIVIDER;

		Vector3 pos = startPos + velocity;
	}

	void SetCameraSize()
	{
		float distance = 0;
        // Depth is the distance along z to z = 0, so a camera at z = -10 gives 10.
        float depth = Mathf.Abs(transform.position.z - distance);
		Vector2 size = GetVisibleAreaSize(depth);

		visibleWidth = size.x;
		visibleHeight = size.y;
	}

	Vector2 GetVisibleAreaSize(float depth)
	{
		// Frustum height comes from the vertical field of view: depth 10 and fov 60 give 2 * 10 *
		// tan 30° ≈ 11.55, and an aspect of 1.5 then makes the width ≈ 17.32.
		float height = 2.0f * depth * Mathf.Tan(thisCamera.fov * 0.5f * Mathf.Deg2Rad);
        float width = height * thisCamera.aspect;
        return new Vector2(width, height);
    }
}
