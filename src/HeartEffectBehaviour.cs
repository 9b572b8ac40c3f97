/*
 * Plays a shrinking zoom effect by drawing the scene into a square render texture shown on a
 * plane. Awake builds the texture, the plane and two disabled clones of the main and background
 * cameras. StartEffect places the plane at the object named Summary, stores the avatar's screen
 * position and subscribes to presses. Update waits until OnCameraMovedToSummary supplies the start
 * point and target. Each frame after that it shrinks and moves the plane and the cameras and
 * renders both clones; at full progress it disables itself, unsubscribes and calls the listener.
 */
using System;
using System.Linq;
using UnityEngine;

public class HeartEffectBehaviour : MonoBehaviour
{
	private const float InitialDistancePercent = 2f;
	private const float FinishDistancePercent = 0.1f;
	private const float StopDistancePercent = 0.2f;
	private const float InitialOrtoPercent = 4f;
	private const float FinishdOrtoPercent = 0.1f;
	private const float StopOrtoPercent = 0.2f;
	
	private const float EffectTime = 3f;
	/// <summary>
	/// When progress passes StopPercent, the animation holds for StopTime seconds, and only once
	/// per effect because of wasStop.
	/// </summary>
	private const float StopPercent = 0.85f;
	private const float StopTime = 1f;

	private const string EffectPlaneName = "HeartEffectPlane";
	private const string CameraName = "HeartCamera";
	
 	private const float InitPlanePercent = 3.5f;

	private ActionDelegate listener;
	
	private float percent;
	
	private RenderTexture texture;
	
	private GameObject plane;
	private Transform planeTransform;
	private Camera gameCamera;
	private Camera backgroundCamera;
	private float width;
	private float height;
	
	private Vector3 initPosition;
	private Vector3 target;
	private bool isInit;
	
	private Vector3 avatarPosition;
	private Vector3 avatarScreenPosition;
	
	private Vector3 initGameCameraPos;
	private Vector3 initBackgroundCameraPos;
	
	private bool wasStop;
	private float toEndStop;
	private InputManager inputManager;
	
	public void Awake()
	{
		inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		PrepareTexture();
		PreparePlane();
		PrepareCamera();

		enabled = false;
	}
	
	public void Update()
	{
		if(!isInit)
		{
			return;
		}
		if(toEndStop <= 0)
		{
			float dT = Time.deltaTime;
			// Progress runs at 0.5 per second, so the effect lasts 2 s plus the 1 s hold; Min
			// makes it land on exactly 1 for the test below.
			percent += dT / 2f;
			percent = Mathf.Min(1f, percent);
				
			SetPlaneSize(percent);
			SetCameraSize(percent);
			SetPlanePosition(percent);
			SetCameraPosition(percent);
			
			if(percent == 1)
			{
				enabled = false;	
				inputManager.delegateOnPressEnded -= OnRelease;
				if(listener != null)
				{
					listener();
				}
			}
		}
		else
		{
			toEndStop -= Time.deltaTime;
			wasStop = true;
		}
		// The clones are disabled, so they draw only when Render is called here, the background
		// clone first.
		backgroundCamera.Render();
		gameCamera.Render();
		
		// Checked after rendering, so the hold starts on the next frame. wasStop becomes true on
		// the first frame of counting down, which stops the hold from being armed again.
		if(!wasStop && percent > StopPercent)
		{
			toEndStop = StopTime;
		}
	}
	
	public void StartEffect(ActionDelegate listener, Vector3 position)
	{
		this.listener = listener;
		percent = 0;
		Vector3 pos = GameObject.Find("Summary").transform.position;
		plane.transform.position = new Vector3(pos.x, pos.y, planeTransform.position.z);
		plane.renderer.enabled = true;
		avatarPosition = position;
		// Only the screen point is kept. OnCameraMovedToSummary turns it back into a world point
		// after the main camera has moved, so the target is where the avatar appeared on screen,
		// seen from the new camera position.
		avatarScreenPosition = Camera.main.WorldToScreenPoint(position);
		initGameCameraPos = gameCamera.transform.position;
		initBackgroundCameraPos = backgroundCamera.transform.position;
		wasStop = false;
		toEndStop = -1;
		isInit = false;
		enabled = true;
		inputManager.delegateOnPressEnded += OnRelease;
	}
	
	public void OnCameraMovedToSummary()
	{
		isInit = true;
		
		target = Camera.main.ScreenToWorldPoint(avatarScreenPosition);
		initPosition = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
		Debug.Log("init pos = " + initPosition);
		Debug.Log("target = " + target);
		
		
	}
	
	private void PrepareTexture()
	{
		// Side length is the next power of two of 1.7 times the larger screen side, capped at
		// 1024: an 800-pixel width gives 1360, then 2048, then 1024.
		int dimensionX = Mathf.NextPowerOfTwo((int)(1.7f * Screen.width));
		int dimensionY = Mathf.NextPowerOfTwo((int)(1.7f * Screen.height));
		
		int dimension = Math.Min(1024, Mathf.Max(dimensionX, dimensionY));
		texture = new RenderTexture(dimension, dimension, 32, RenderTextureFormat.ARGB32);
	}
	
	private void PreparePlane()
	{
		plane = new GameObject("HeartEffectSuperPlane");
		PrimitiveHelper.CreatePlaneXY(plane, PrimitiveHelper.Direction.Negative, Vector2.zero, Vector2.one);
		planeTransform = plane.transform;
		
		Material m = Resources.Load("Materials/HeartMaterial") as Material;
		m.mainTexture = texture;
		plane.renderer.material = m;
		
		plane.renderer.enabled = false;
		
		PrimitiveHelper.AddSecondTextureCoordinatesToPlane(plane, Vector2.zero, Vector2.one);
	}
	
	private void PrepareCamera()
	{
		gameCamera = CloneCamera(Camera.main);
		// The square aspect matches the square texture; width and height take the clone's
		// orthographic size at this point, and width sets the plane's starting scale.
		gameCamera.targetTexture = texture;
		gameCamera.enabled = false;
		gameCamera.aspect = 1;
		height = gameCamera.orthographicSize;
		width = gameCamera.aspect * gameCamera.orthographicSize;
		
		backgroundCamera = CloneCamera(GameObject.Find("BackgroundCamera").camera);
		backgroundCamera.targetTexture = texture;
		backgroundCamera.aspect = 1;
		backgroundCamera.enabled = false;
	}
	
	private Camera CloneCamera(Camera camera)
	{
		GameObject cameraObj = new GameObject(CameraName);
		cameraObj.AddComponent(typeof(Camera));
		Camera copyCamera = cameraObj.GetComponent<Camera>();
		
		copyCamera.CopyFrom(camera);		
		return copyCamera;
	}
		
	private void SetPlaneSize(float percent)
	{
		float planeScale = InitPlanePercent * (1 - percent) * width;
		planeTransform.localScale = new Vector3(planeScale, planeScale, planeScale);
	}
	
	private void SetCameraSize(float percent)
	{
		// Both clones get half the plane's current scale as their orthographic size, so the
		// rendered view narrows as the plane shrinks from 3.5 × width toward 0.
		float a = Mathf.Abs(planeTransform.transform.localScale.z);
		backgroundCamera.orthographicSize = 0.5f * a;
		gameCamera.orthographicSize = 0.5f * a;
	}
	
	private void SetPlanePosition(float percent)
	{
		// The plane reaches the target at two thirds of progress and stays there while it keeps
		// shrinking: percent 0.4 gives a 0.6 blend toward the target.
		float tAnim = Mathf.Min(1.0f, percent * 1.5f);
		
		Vector3 pos = tAnim * target + (1 - tAnim) * initPosition;
		
		plane.transform.position = pos;
	}
	
	private void SetCameraPosition(float percent)
	{
		// Both cameras move by the plane's offset from its start point, so they keep their
		// original positions relative to each other.
		Vector3 diff = plane.transform.position - initPosition;
		
		gameCamera.transform.position = initGameCameraPos + diff;
		backgroundCamera.transform.position = initBackgroundCameraPos + diff;
	}

	private void OnRelease(Press[] p)
	{
	}
	
}
