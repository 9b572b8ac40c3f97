/*
 * Lets the player drag the main camera across the level map while gameplay is darkened, then
 * resumes play after a quick tap. StartSwipe subscribes to swipe and press events, computes the
 * pixel-to-world factor and the camera clamp limits, blocks the pause and help menus, darkens the
 * game and disables the camera behaviour. OnSwipe turns each swipe delta into a clamped target in
 * pos, and Update copies that target to the camera every frame and refreshes both direction
 * arrows. A short tap arms a timer, and when it expires Update hides the hands and brightens,
 * after which OnBrighten returns the game to play. StartSwipe reads the border values cached by
 * SetBorder, which Start calls.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------------------
public class MapScrollBehaviour : MonoBehaviour {

	private const string TEXTURE_PATH = "Textures/Avatar/";

	/// <summary>
	/// Seconds between a recognised tap and the brighten call in Update.
	/// </summary>
	private const float FINISH_TIME = 0.5f;
	/// <summary>
	/// Largest movement in screen pixels, per axis, that a press may have and still count as a tap.
	/// </summary>
	private const float MAX_DIST = 15f;
	/// <summary>
	/// Longest press in seconds that still counts as a tap.
	/// </summary>
	private const float MAX_TIME = 0.3f;

	private AvatarCameraBehaviour cameraBehaviour;
	private AvatarGameplayBehaviour gameplayBehaviour;
	private AvatarLadyBehaviour ladyBehaviour;
	private AvatarTypeBehaviour avatarTypeBehaviour;
	private FrameBehaviour frameBehaviour;
	private GameplayManager gameplayManager;
	private TransformHelper transformHelper;
	private GameManager gameManager;
	private HandsBehaviour hands;
	private DirectionBehaviour arrowAvatar;
	private DirectionBehaviour arrowLady;

	private Camera currentCamera;
	
	/// <summary>
	/// Limits for the camera centre, set in StartSwipe and applied by MoveCamera.
	/// </summary>
	private float minX;
	private float minY;
	private float maxX;
	private float maxY;

	/// <summary>
	/// World-space border sizes copied from the camera behaviour by SetBorder.
	/// </summary>
	private float borderLeftWorld;
	private float borderRightWorld;
	private float borderUpWorld;
	private float borderDownWorld;

	/// <summary>
	/// Half-width and half-height of the orthographic view in world units, set in StartSwipe.
	/// </summary>
	private float areaX;
	private float areaY;

	/// <summary>
	/// World units per screen pixel, used to convert swipe deltas into camera movement.
	/// </summary>
	private float factor;
	
	/// <summary>
	/// Target camera position; while it is still Vector3.zero, Update does not touch the camera.
	/// </summary>
	private Vector3 pos;
	
	private float finishTimer;
	private bool readyToFinish;
	private TileManager tileManager;
	/// <summary>
	/// Makes the hand-hint swap in OnSwipe happen only once per StartSwipe.
	/// </summary>
	private bool wasFirstSwipe;

	private PauseGameplayMenu pauseMenu;
	private HelpGameplayMenu helpMenu;

	/// <summary>
	/// Where and when the current press began, compared against its end in OnPressEnded to detect a
	/// tap.
	/// </summary>
	private Vector2 lastPressPos;
	private float lastTime;

	//---------------------------------------------------------------------------------------------
	public void Awake() {
		tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
		transformHelper = FindObjectOfType(typeof(TransformHelper)) as TransformHelper;
	}

	//---------------------------------------------------------------------------------------------
	private void Start () {
		cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
		gameplayBehaviour = FindObjectOfType(typeof(AvatarGameplayBehaviour)) as AvatarGameplayBehaviour;
		ladyBehaviour = FindObjectOfType(typeof(AvatarLadyBehaviour)) as AvatarLadyBehaviour;
		avatarTypeBehaviour = FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
		frameBehaviour = FindObjectOfType(typeof(FrameBehaviour)) as FrameBehaviour;
		gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
		gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
		hands = FindObjectOfType(typeof(HandsBehaviour)) as HandsBehaviour;
		pauseMenu = FindObjectOfType(typeof(PauseGameplayMenu)) as PauseGameplayMenu;
		helpMenu = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;

		arrowAvatar = GameObject.Find("ArrowAvatar").GetComponent<DirectionBehaviour>();
		arrowLady = GameObject.Find("ArrowLady").GetComponent<DirectionBehaviour>();

		GameObject avatarFace = GameObject.Find("AvatarFace");

		GameObject ladyFace = GameObject.Find("AvatarLadyFace");

		var statistics = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
		// Only the first child of the AvatarFace object receives the texture for the player's
		// avatar type.
		SetAvatarFace(avatarFace.transform.GetChild(0).gameObject, statistics.Avatar);

		arrowAvatar.SetFace(avatarFace.transform);
		arrowLady.SetFace(ladyFace.transform);

		currentCamera = Camera.main;

		SetBorder();
	}

	//---------------------------------------------------------------------------------------------
	private void Update() {
		// The camera follows the target every frame, so the arrows are repositioned after it
		// moves.
		if (pos != Vector3.zero) {
			Camera.main.transform.position = pos;
			arrowAvatar.UpdatePosition();
			arrowLady.UpdatePosition();
		}

		// The countdown runs only after a tap; it fires once because readyToFinish is cleared
		// before hiding and brightening.
		if (readyToFinish) {
			finishTimer -= Time.deltaTime;
			if (finishTimer <= 0f) {
				readyToFinish = false;
				hands.Hide();
				gameplayManager.Brighten(OnBrighten);
			}
		}
	}

	private void SetAvatarFace(GameObject avatarFace, AvatarType type) {
        // For an avatar type whose int value is 2 the path is "Textures/Avatar/a3mini"; the
        // texture goes on the shared material, so every renderer using that material changes too.
        string path = TEXTURE_PATH + "a" + (1 + (int)type) + "mini";
        Texture texture = Resources.Load(path) as Texture;
        avatarFace.renderer.sharedMaterial.mainTexture = texture;
	}

	//---------------------------------------------------------------------------------------------
	private void OnBrighten() {
		gameManager.ChangeState(GameManager.GameState.STATE_PLAY);
		// The menus stay blocked for 0.1 seconds after the state switches to play.
		Scheduler.Instance.AddTask(0.1f, () => {
			pauseMenu.Blocked = false;
			helpMenu.Blocked = false;
		});
	}

	//---------------------------------------------------------------------------------------------
	public Vector3[] GetRectangle(float offX, float offY) {
		// Returns corners in the order top-left, bottom-left, bottom-right, top-right, inset from
		// the view edges by the borders and offsets. For example, with pos (10, 5), areaX 8, areaY
		// 4.5, all borders 1 and zero offsets, x spans 3 to 17 and y spans 1.5 to 8.5.
		Vector3 center = pos;
		float z = 0f;
		Vector3[] points = new Vector3[4];
		points[0] = new Vector3(center.x - areaX + borderLeftWorld + offX , center.y + areaY - borderUpWorld - offY , z);
		points[1] = new Vector3(center.x - areaX + borderLeftWorld + offX , center.y - areaY + borderDownWorld + offY, z);
		points[2] = new Vector3(center.x + areaX - borderRightWorld - offX , center.y - areaY + borderDownWorld + offY, z);
		points[3] = new Vector3(center.x + areaX - borderRightWorld - offX , center.y + areaY - borderUpWorld - offY , z);
		return points;
	}

	//---------------------------------------------------------------------------------------------
	public Camera CurrentCamera {
		get { return currentCamera; }
	}
	
	//---------------------------------------------------------------------------------------------
	public float AreaX {
		get { return areaX; }
	}

	//---------------------------------------------------------------------------------------------
	public float AreaY {
		get { return areaY; }
	}

	//---------------------------------------------------------------------------------------------
	public void SetBorder() {
		borderLeftWorld = cameraBehaviour.BorderLeftWorld;
		borderRightWorld = cameraBehaviour.BorderRightWorld;
		borderUpWorld = cameraBehaviour.BorderUpWorld;
		borderDownWorld = cameraBehaviour.BorderDownWorld;
		Debug.Log("borderLeftWorld=" + borderLeftWorld);
	}

	//---------------------------------------------------------------------------------------------
	public void CenterOnAvatar() {
		// Keeps the camera's current z and passes the avatar position through the same clamp as
		// swipes.
		Vector3 pos = gameplayBehaviour.gameObject.transform.position;
		MoveCamera(pos.x, pos.y,currentCamera.transform.position.z);
	}
	
	//---------------------------------------------------------------------------------------------
	public void CenterOnLady() {
		Vector3 pos = ladyBehaviour.gameObject.transform.position;
		MoveCamera(pos.x, pos.y,currentCamera.transform.position.z);
	}

	//---------------------------------------------------------------------------------------------
	public void StartSwipe() {
		wasFirstSwipe = false;
		Debug.Log("START SWIPE");

		var manager = SwipeManager.Instance;
		manager.Enable();
		manager.OnSwipe += OnSwipe;
		manager.SwipeCondition += SwipeCondition;
		manager.MaxSwipesCount = 1;

		InputManager inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		inputManager.delegateOnPressStarted += OnPressStart;
		inputManager.delegateOnPressEnded += OnPressEnded;

		currentCamera = Camera.main;
		float orthoSize = currentCamera.orthographicSize;
		float orthoWidth = orthoSize * currentCamera.aspect;
		// For example, ortho size 5, aspect 1.5 and 960 pixels wide give 2 * 7.5 / 960 = 0.015625
		// world units per pixel.
		factor = 2f * (currentCamera.aspect * currentCamera.orthographicSize) / currentCamera.pixelWidth;
		areaX = orthoWidth;
		areaY = orthoSize;

		// Each limit shifts a level bound inward by half the view, adjusts it by the screen
		// border, and offsets it by half a tile.
		minX = cameraBehaviour.MinLevelX + orthoWidth - borderLeftWorld - 0.5f * tileManager.GetTileWidth();
		minY = cameraBehaviour.MinLevelY + orthoSize - borderDownWorld + 0.5f * tileManager.GetTileHeight();
		maxX = cameraBehaviour.MaxLevelX - orthoWidth + borderRightWorld - 0.5f * tileManager.GetTileWidth();
		maxY = cameraBehaviour.MaxLevelY - orthoSize + borderUpWorld + 0.5f * tileManager.GetTileHeight();
		
		pauseMenu.Blocked = true;
		helpMenu.Blocked = true;

		gameplayManager.Darken(null);

		// Nothing in this class re-enables the camera behaviour, including StopSwipe.
		cameraBehaviour.enabled = false;
	}
	
	//---------------------------------------------------------------------------------------------
	public void StopSwipe () {
		// Only removes the handlers added by StartSwipe; menus, darkening and the camera behaviour
		// are left as they are.
		Debug.Log("STOP SWIPE");

		var manager = SwipeManager.Instance;
		manager.OnSwipe -= OnSwipe;
		manager.SwipeCondition -= SwipeCondition;
		manager.Disable();

		InputManager inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		inputManager.delegateOnPressStarted -= OnPressStart;
		inputManager.delegateOnPressEnded -= OnPressEnded;
	}

	//---------------------------------------------------------------------------------------------
	private bool SwipeCondition(SwipeManager.SwipeEventArgs args) {
		// Swipes whose screen rectangle reaches into any frame border are cancelled and rejected.
		if (args.Rectangle.xMin < frameBehaviour.BorderLeft ||
		    args.Rectangle.xMax > Screen.width - frameBehaviour.BorderRight ||
		    args.Rectangle.yMin < frameBehaviour.BorderDown ||
		    args.Rectangle.yMax > Screen.height - frameBehaviour.BorderUp) {

			args.Cancel();
			return false;
		}
		
		return true;
	}

	//---------------------------------------------------------------------------------------------
	private void OnPressStart(Press[] p) {
		// Once a finish is pending, new presses no longer reset the tap start.
		if (!readyToFinish) {
			lastPressPos = p[0].position;
			lastTime = Time.time;
		}
	}
	
	//---------------------------------------------------------------------------------------------
	private void OnPressEnded(Press[] p) {
		Vector2 pos = p[0].position;

		// A press counts as a tap if it lasts under 0.3 s and moves under 15 px on each axis. For
		// example, 0.2 s with a 10 px shift arms the timer, but a 20 px shift on either axis does
		// not.
		if (Time.time - lastTime < MAX_TIME &&
		    Mathf.Abs(lastPressPos.x - pos.x) < MAX_DIST &&
		    Mathf.Abs(lastPressPos.y - pos.y) < MAX_DIST) {

			readyToFinish = true;
			finishTimer = FINISH_TIME;
		}
	}
	
	//---------------------------------------------------------------------------------------------
	private void OnSwipe(SwipeManager.SwipeEventArgs args) {
		// The camera moves against the finger, so dragging right pans the view left.
		float dx = args.Dx * factor;
		float dy = args.Dy * factor;
		Vector3 pos = Camera.main.transform.position;
		MoveCamera(pos.x - dx, pos.y - dy, pos.z);

		if (!wasFirstSwipe) {
			wasFirstSwipe = true;
			hands.HideMoveHand();
			hands.ShowTapHand();
		}
	}

	//---------------------------------------------------------------------------------------------
	private void MoveCamera(float x, float y, float z) {
		// Clamps into [min, max]; if min exceeds max, Max wins and the result is min.
		x = Mathf.Max(Mathf.Min(x, maxX), minX);
		y = Mathf.Max(Mathf.Min(y, maxY), minY);

		pos = new Vector3(x, y, z);
	}

	//---------------------------------------------------------------------------------------------
	private void MoveCamera(Vector3 pos) {
		MoveCamera(pos.x, pos.y, pos.z);
	}
}
