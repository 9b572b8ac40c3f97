/*
 * Moves the main camera toward the object it sits on, shifted by the screen borders, at no more
 * than MaxVelocity world units per second, then clamps it inside the level bounds. Start sets the
 * frame rate, pads the pixel borders to keep the element grid's aspect, adjusts the orthographic
 * size and derives the visible area. Center switches to a centering mode with its own speed; once
 * the camera moves less than 0.01 in a frame, the old speed returns and the listener is called.
 */
using UnityEngine;

public class AvatarCameraBehaviour : MonoBehaviour {
	
	public float ElementSize = 1.0f;
	public int ElementCountX = 30;
	public int ElementCountY = 20;
	
	public int MinBorderLeft;
	public int MinBorderRight;
	public int MinBorderUp;
	public int MinBorderDown;
	
	private AvatarGameplayBehaviour gameplayBehaviour;
	private UnityEngine.Camera controlledCamera;
	private Transform cameraTransform;

	private float levelDistance;
	private float levelPositionZ;
	
	private float distanceX;
	private float distanceY;
	
	private float deltaX;
	private float deltaY;
	
	private float halfSmallScreenX;
	private float halfSmallScreenY;
	
	private Mode mode;
	
	private float storedCameraSpeed;
	private ActionDelegate centerListener;

	private bool hasWon = false;
	
	private enum Mode {
		Normal,
		CameraCenter
	}
	
	private TileManager tileManager;
	
	/**
	 * Properties
	 */
	public float MaxVelocity { set; get; } // in grid units	
	public bool BoundsEnabled { set; get; }
	public bool AlwaysCenter { set; get; }
	public bool StaticCamera { set; get; }
	
	/// <summary>
	/// Border values are in screen pixels; the World properties below hold the same borders in
	/// world units, set by SetBorder.
	/// </summary>
	public int BorderLeft { private set; get; }
	public int BorderRight { private set; get; }
	public int BorderUp { private set; get; }
	public int BorderDown { private set; get; }
	
	public float BorderLeftWorld { private set; get; }
	public float BorderRightWorld { private set; get; }
	public float BorderUpWorld { private set; get; }
	public float BorderDownWorld { private set; get; }
	
	// Level bounds in world coordinates	
	public float MinLevelX { private set; get; }
	public float MinLevelY { private set; get; }
	public float MaxLevelX { private set; get; }
	public float MaxLevelY { private set; get; }
	
	// The visible rect in world coordinates
	public float VisibleWidth { private set; get; }
	public float VisibleHeight { private set; get; }
	
	public UnityEngine.Camera Camera {
		get { return controlledCamera; }
	}
	
	public void Awake() {
		tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
	}
	
	public void Start() {
		
		Application.targetFrameRate = 30;
		
		controlledCamera = UnityEngine.Camera.main;
		cameraTransform = controlledCamera.transform;

		mode = Mode.Normal;
		
		BoundsEnabled = true;
		AlwaysCenter = true;
		StaticCamera = false;
		// SetCameraDistance reads controlledCamera, so the camera lookup above must come first.
		CalculateBorder();
		SetCameraDistance();
		gameplayBehaviour = gameObject.GetComponent<AvatarGameplayBehaviour>();
				
		// kamera 
		levelPositionZ = 0.0f;
		
		// for the ortho case
		if (controlledCamera.isOrthoGraphic) {
			VisibleHeight = 2 * controlledCamera.orthographicSize;
			VisibleWidth = VisibleHeight * controlledCamera.aspect;	
		}
		// for the perspective case, we're using levelPositionZ as a fixed z-position for all objects we follow
		else {
			levelDistance = Mathf.Abs(cameraTransform.position.z - levelPositionZ);
			
			// The visible height at a given distance is 2*d*tan(fov/2).
			VisibleHeight = 2 * levelDistance * Mathf.Tan(0.5f * Mathf.Deg2Rad * controlledCamera.fov);
			VisibleWidth = VisibleHeight * controlledCamera.aspect;	
		}
		
		// define default values
		SetBorder(BorderLeft, BorderRight, BorderUp, BorderDown);
		SetDistance(2, 2);
		// Default level rectangle in world units; Update clamps the camera against it.
		SetLevelBounds(0, -24, 30, 40);
		MaxVelocity = 30.0f;
		Apply();
	}
	
	public void Update () {
		
		Vector3 originalPos = cameraTransform.position;
		
		float tx = (int)gameplayBehaviour.DirectionX == 0 ? -1 : 1;
		float ty = gameplayBehaviour.DirectionY == AvatarGameplayBehaviour.YDirection.Down ? -1 : 1;
		float v = gameplayBehaviour.Velocity.sqrMagnitude;
		

		// The target keeps the camera's own z, so only x and y change.
		Vector3 centerTarget = new Vector3(transform.position.x, transform.position.y, cameraTransform.position.z);
		// take border into consideration
		centerTarget -= new Vector3(0.5f * (BorderLeftWorld - BorderRightWorld), 0.5f * (BorderDownWorld - BorderUpWorld), 0);
		
		// With StaticCamera set, the camera moves only while centering.
		if (!StaticCamera || mode == Mode.CameraCenter) {
			Vector3 moveDirection = centerTarget - cameraTransform.position;
			float centerDistance = moveDirection.magnitude;
			moveDirection = moveDirection.normalized;
			
			float dt = Time.deltaTime;
			// The step is capped by speed times frame time and by the remaining distance, so it
			// never overshoots; at 30 units per second and 1/30 s it moves at most 1 unit.
			float moveDistance = Mathf.Min (MaxVelocity * dt, centerDistance);
			
			cameraTransform.position += moveDistance * moveDirection;
		}

		// After CenterOnWin, hasWon turns this clamping off until ResetWin.
		if (BoundsEnabled && !StaticCamera && !hasWon) {	
			
			UnityEngine.Camera mainCamera = UnityEngine.Camera.main;
			// tx and ty now hold half the visible height and width, so the view's edges, not its
			// centre, stay within the bounds, widened by the borders and shifted by half a tile.
			ty = mainCamera.orthographicSize;
        	tx = ty * mainCamera.aspect;
			
			Vector3 correctedPositon = new Vector3(
				Trim (cameraTransform.position.x, MinLevelX + tx - BorderLeftWorld - 0.5f*tileManager.GetTileWidth(), MaxLevelX - tx + BorderRightWorld- 0.5f*tileManager.GetTileWidth()),
				Trim (cameraTransform.position.y, MinLevelY + ty - BorderDownWorld + 0.5f*tileManager.GetTileHeight(), MaxLevelY - ty + BorderUpWorld+ 0.5f*tileManager.GetTileHeight()),
				cameraTransform.position.z);
			
			cameraTransform.position = correctedPositon;
		}
		
	
		
		// if the camera has not moved since the last frame
		// then leave the mode
		if (mode == Mode.CameraCenter) {
			// The mode also ends when the camera is already centred or held still by the bounds.
			if ((cameraTransform.position - originalPos).magnitude < 0.01f) {
				mode = Mode.Normal;
				MaxVelocity = storedCameraSpeed;
				
				if (centerListener != null) {
					centerListener();
				} 
			}
		}

	}
	
	public void SetBorder(int left, int right, int up, int down) {
		BorderLeft = left;
		BorderRight = right;
		BorderUp = up;
		BorderDown = down;
		
		// compute number of world coordinates per device pixel
		float pixelWorldWidth = VisibleWidth / controlledCamera.pixelWidth;
		float pixelWorldHeight = VisibleHeight / controlledCamera.pixelHeight;
		
		BorderLeftWorld = pixelWorldWidth * left;
		BorderRightWorld = pixelWorldWidth * right;
		BorderUpWorld = pixelWorldHeight * up;
		BorderDownWorld = pixelWorldHeight * down;
		
		Apply();
	}
	public void SetDistance(float x, float y) {
		distanceX = x;
		distanceY = y;
		Apply();
	}
	
	/// <summary>
	/// Unlike SetBorder and SetDistance this does not call Apply, since Update reads the bounds
	/// directly.
	/// </summary>
	public void SetLevelBounds(float minX, float minY, float maxX, float maxY) {
		MinLevelX = minX;
		MinLevelY = minY;
		MaxLevelX = maxX;
		MaxLevelY = maxY;
	}
	
	/// <summary>
	/// Saves the current speed for Update to restore when centering ends; a second call before then
	/// saves the temporary speed instead.
	/// </summary>
	public void Center(ActionDelegate listener, float cameraSpeed) {
		centerListener = listener;
		mode = Mode.CameraCenter;
		storedCameraSpeed = MaxVelocity;
		MaxVelocity = cameraSpeed;
	}

	public void Center(ActionDelegate listener) {
		Center(listener, MaxVelocity);
	}
	
	public void CenterOnWin(ActionDelegate listener) {
		hasWon = true;
		Center(listener);
	}
	
	public void ResetWin() {
		hasWon = false;
	}

	/* 
	 * precompute all the values that stay the same if
	 * our parameters do not change 
	 */ 
	private void Apply() {	
		// Half the visible size inside the borders, minus the follow distance: width 30, borders 2
		// and 2, distance 2 give halfSmallScreenX 13 and deltaX 11.
		halfSmallScreenX = 0.5f * (VisibleWidth - BorderLeftWorld - BorderRightWorld);
		halfSmallScreenY = 0.5f * (VisibleHeight - BorderUpWorld - BorderDownWorld);
		
		deltaX = halfSmallScreenX - distanceX;
		deltaY = halfSmallScreenY - distanceY;
	}
	
	private void CalculateBorder() {
		
		int borderLeft = MinBorderLeft;
		int borderRight = MinBorderRight;
		int borderUp = MinBorderUp;
		int borderDown = MinBorderDown;
		
		// poprawiam zapas poziomo i pionowo 
		int x = borderLeft;
		int w = borderRight;
		int y = borderUp;		
		int h = borderDown;
		
		print ("Ostateczna wielkosc: ( " + (Screen.width - x - w) + ":" +(Screen.height - y - h) + ")" );
		
		float al = Screen.width - x - w;
		float ah = Screen.height - y - h;
		// Target aspect of the element grid, 30 / 20 = 1.5 by default.
		float Lted =  (float)ElementCountX/ (float)ElementCountY;
		
		float L = al/ah;
		// Wider than the target: 1280x720 gives L 1.78, the fitting width is 1080, so 100 pixels
		// are added to left and right.
		if (L > Lted) { // za duzo w poziomie, przycinam do maksymalnej wysokosci
			float ac = Lted * ah;
		
			
			int diff = (int)((al - ac)*0.5f);
			
			x += diff;
			w += diff;

		}
		else if (L < Lted) { // za duzo w pionie, przcinam do maksymalnej szerokosci
			// Taller than the target: 1024x768 gives a fitting height of 682.67, so 42 pixels are
			// added to top and bottom.
			float ac = al / Lted;
			
			int diffW = (int)((ah - ac)*0.5f);
			
			y += diffW;
			h += diffW;
		}
		
		// Only pixel borders are written here; Start converts them to world units through
		// SetBorder.
		BorderLeft = x;
		BorderRight = w;
		BorderUp = y;
		BorderDown = h;

	}
	
	private void SetCameraDistance() {
		
		float mainCameraAspect = (float) Screen.width / (float) Screen.height; 
		float idealAspect = 1.5f;
		// True for any screen not wider than about 1.51, narrower ones included; it keeps the
		// half-width at orthographicSize * 1.5, so size 10 on a 4:3 screen becomes 11.25.
		if (mainCameraAspect - idealAspect < 0.01f)
		{
			float halfWidth = this.controlledCamera.orthographicSize * idealAspect;
			float newSize = halfWidth / mainCameraAspect;
			
			this.controlledCamera.aspect = mainCameraAspect;
			this.controlledCamera.orthographicSize = newSize;
		}
	}	
	
	/// <summary>
	/// Clamps v into min..max; if min exceeds max the result is min.
	/// </summary>
	private float Trim(float v, float min, float max) {
		return Mathf.Max(min, Mathf.Min(v, max));
	}
	
	private float TrimM(float v, float min, float max) {
		return Mathf.Min(max, Mathf.Max(v, min));
	}
}
