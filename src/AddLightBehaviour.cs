/*
 * Runs the place-a-new-light mode. AddLight spawns a temporary light prefab, hands level scrolling
 * over to swipes clamped to the level plus its border margins, and snaps the light to the tile
 * grid whenever it moves, marking whether the snapped spot is free. A quick tap while the spot is
 * allowed calls HelpGameplayMenu.CommitLight. Commit then records the light's position with
 * StageManager, destroys the temporary object and switches this component off a few frames later.
 * The handlers share the temp light, its MoveObjectBehaviour, the camera clamp bounds and the
 * allowCommit flag read by the tap handler.
 */
using UnityEngine;

public class AddLightBehaviour : MonoBehaviour {
    private const string TempLightPrefabName = "Prefabs/TempLight";

    /// <summary>
    /// Tap tolerance: press and release must stay within this many screen pixels on each axis, and
    /// within MAX_TIME seconds, to count as a commit tap.
    /// </summary>
    private const float MAX_DIST = 12f;
    private const float MAX_TIME = 0.8f;

    private StageManager stageManager;
    private AvatarCameraBehaviour cameraBehaviour;
    private Camera currentCamera;
    private MoveObjectBehaviour moveBehaviour;
    private AvatarGameplayBehaviour gameplayBehaviour;
    private HandsBehaviour hands;
	private TileManager tileManager;

    /// <summary>
    /// World units per screen pixel, set in StartSwipe to turn swipe deltas into camera movement.
    /// </summary>
    private float factor;
    /// <summary>
    /// Clamp range for the main camera's centre while scrolling, computed in StartSwipe.
    /// </summary>
    private float minX;
    private float minY;
    private float maxX;
    private float maxY;

    /// <summary>
    /// Screen-space margins in pixels copied from the camera behaviour; swipes reaching into them
    /// are cancelled.
    /// </summary>
    private int borderLeft;
    private int borderRight;
    private int borderUp;
    private int borderDown;

    private GameObject tempLight;
    private Transform tempLightTransform;
    private bool wasFirstMove;
    private Camera hudCamera;

    private InputManager inputManager;
    private Vector2 lastPressPos;
    private float lastTime;
    private bool allowCommit;
	private GameObject forbidObj;
	private GameObject light;

    public bool IsWorking {
        get; private set;
    }
    public bool AllowCommit {
        get; private set;
    }

    public void Awake()
    {
        stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
        hands = FindObjectOfType(typeof(HandsBehaviour)) as HandsBehaviour;
        hudCamera = GameObject.Find("HUD Camera").camera;
        inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
        tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
    }
    public void Start()
    {
        // Stays disabled until AddLight, so the Update countdown only runs during a placement.
        this.enabled = false;
        IsWorking = false;
        this.enabled = false;
    }

    public void Update() {
        // Frame countdown where -1 means idle. Commit sets it to 3, so the component turns itself
        // off on the third Update after the commit (3→2→1→0) and then parks at -1.
        if (shouldDisable > 0) {
            if (--shouldDisable == 0) {
                IsWorking = false;
                this.enabled = false;
                shouldDisable--;
            }
        }
    }
	
    /// <summary>
    /// The steps run in a required order. cameraBehaviour must be found before SetBorder and
    /// StartSwipe read it. StartSwipe assigns currentCamera, which CreateTemporaryLight uses to
    /// place the light 3 units below the camera centre.
    /// </summary>
    public void AddLight()
    {
        cameraBehaviour = FindObjectOfType(typeof (AvatarCameraBehaviour)) as AvatarCameraBehaviour;
        gameplayBehaviour = FindObjectOfType(typeof (AvatarGameplayBehaviour)) as AvatarGameplayBehaviour;
		allowCommit = true;
        inputManager.delegateOnPressStarted += OnPress;
        inputManager.delegateOnPressEnded += OnRelease;
		forbidObj = GameObject.Find("Hands/TapHand/BlockCommit");
        SetBorder();
        IsWorking = true;
        AllowCommit = false;
        StartSwipe();
		light = CreateTemporaryLight();
        Vector3 pos = light.transform.position;
        StartMovingLight();
        AllowCommit = true;
        // Converts the light's world position to screen pixels through the main camera, then back
        // into HUD camera world space, so the hint hand is drawn over the light.
        hands.ShowMoveHandImmediately(hudCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos)));
        wasFirstMove = false;
        shouldDisable = -1;
        this.enabled = true;
		// Snaps once right away so the light starts on a tile centre and the blocked marker
		// reflects its first spot.
		allowCommit = Magnes(light);
        hands.CalculateTapHandPosition();
    }

	private int shouldDisable = -1;

    public void Commit()
    {
        // Commit leaves the swipe handlers registered; StopMoving is what removes them and stops
        // the mover.
        stageManager.AddAdditionalLight(tempLight.transform.position);
        Destroy(tempLight);
        shouldDisable = 3;
        hands.Hide();
    }

    public void StopMoving()
    {
        SwipeManager manager = SwipeManager.Instance;
        manager.OnSwipe -= OnSwipe;
        manager.SwipeCondition -= SwipeCondition;
        manager.Disable();
        moveBehaviour.Stop();
    }

    private GameObject CreateTemporaryLight()
    {
        tempLight = Instantiate(Resources.Load(TempLightPrefabName)) as GameObject;
        tempLightTransform = tempLight.transform;
		moveBehaviour = tempLight.GetComponent<MoveObjectBehaviour>();
        tempLightTransform.position = new Vector3(currentCamera.transform.position.x, currentCamera.transform.position.y - 3, 0);
		return tempLight;
    }

    //выставляем размеры рамки
    private void SetBorder()
    {
        borderLeft = cameraBehaviour.BorderLeft;
        borderRight = cameraBehaviour.BorderRight;
        borderUp = cameraBehaviour.BorderUp;
        borderDown = cameraBehaviour.BorderDown;
    }

    //начинаем свайпать
    private void StartSwipe()
    {
        // Запрещаем двигаться свайпом левелу
        cameraBehaviour.enabled = false;
        gameplayBehaviour.enabled = false;

        SwipeManager manager = SwipeManager.Instance;
        manager.Enable();

        // Регистрируем в менеджере свайпов
        manager.OnSwipe += OnSwipe;
        // Регестрируем в менеджере делегирование условия свайпа другому методу
        manager.SwipeCondition += SwipeCondition;

        manager.MaxSwipesCount = 1;
        currentCamera = Camera.main;


		float currOrthSize = currentCamera.orthographicSize;
		float currHorSize = currOrthSize * currentCamera.aspect;
		
		// Visible world width (2 × aspect × orthographic size) divided by pixel width. For
		// example, size 5, aspect 1.6 and 1280 px give 16/1280 = 0.0125 units per pixel.
		factor = 2 * (Camera.main.aspect * Camera.main.orthographicSize) / Camera.main.pixelWidth;
	
		float l = cameraBehaviour.BorderLeftWorld;
		float r = cameraBehaviour.BorderRightWorld;
		float u = cameraBehaviour.BorderUpWorld;
		float d = cameraBehaviour.BorderDownWorld; 
		
		// Half the view size keeps the view edge at the level edge; the world border widths and
		// half a tile then shift each limit. X subtracts half a tile on both sides while Y adds
		// half a tile on both sides.
		minX = cameraBehaviour.MinLevelX + currHorSize - l - 0.5f * tileManager.GetTileWidth();
		minY = cameraBehaviour.MinLevelY + currOrthSize - d  + 0.5f * tileManager.GetTileHeight(); 
		maxX = cameraBehaviour.MaxLevelX - currHorSize + r - 0.5f * tileManager.GetTileWidth();
		maxY = cameraBehaviour.MaxLevelY - currOrthSize + u  + 0.5f * tileManager.GetTileHeight();
		
		
        Debug.Log("minX="+cameraBehaviour.MinLevelX+" ,maxX="+cameraBehaviour.MaxLevelX);
		Debug.Log("minY="+cameraBehaviour.MinLevelY+" ,maxY="+cameraBehaviour.MaxLevelY);
	}

    //заставляем лампочку двигаться
    private void StartMovingLight()
    {
		moveBehaviour.StartMoving();
        moveBehaviour.OnMove += OnLightMoved;
    }

    //событие - срабатывает при перемещении пальца по экрану
    private void OnSwipe(SwipeManager.SwipeEventArgs args)
    {
        // Swipes are ignored while the light itself is being dragged, so the same finger doesn't
        // also scroll the level.
        if (moveBehaviour.IsMoving){
			return;
		}
        // The first movement of either kind, swipe or light drag, replaces the move hint with the
        // tap hint.
        if (!wasFirstMove)
        {
            wasFirstMove = true;
            hands.HideMoveHand();
            hands.ShowTapHand();
        }

        float dx = args.Dx * factor;
        float dy = args.Dy * factor;
		Vector3 currPos = Camera.main.transform.position;
		// The camera moves against the finger (position minus delta) so the level follows the
		// swipe, clamped to [minX,maxX] and [minY,maxY].
		float x = Mathf.Max (Mathf.Min (currPos.x-dx, maxX), minX);
		float y = Mathf.Max (Mathf.Min (currPos.y-dy, maxY), minY);
		float z = currPos.z;
		Camera.main.transform.position = new Vector3 (x,y,z);
    }

    //условие при котором работает событие Update (при СВАЙПЕ)
    private bool SwipeCondition(SwipeManager.SwipeEventArgs args)
    {
        // Cancels and rejects any swipe whose screen rectangle reaches into a border margin.
        if (args.Rectangle.xMin < borderLeft || args.Rectangle.xMax > Screen.width - borderRight
        || args.Rectangle.yMin < borderDown || args.Rectangle.yMax > Screen.height - borderUp)
        {
            args.Cancel();
            return false;
        }

        return true;
    }

    private void OnLightMoved(MoveObjectBehaviour behaviour, Vector3 shift)
    {
        if (!wasFirstMove)
        {
            wasFirstMove = true;
            hands.HideMoveHand();
            hands.ShowTapHand();
        }

		// Re-snaps after every drag step; allowCommit follows whether the new spot is allowed.
		allowCommit = Magnes(behaviour.gameObject);
    }

    private bool IsObjectPositiotRight()
    {
        return true;
    }

    private void OnPress(Press[] p)
    {
        // Only the first press in the array is used; its position and time are kept for the
        // release test.
        lastPressPos = p[0].position;
        lastTime = Time.time;
    }

    private void OnRelease(Press[] p)
    {
        if (!allowCommit)
        {
            return;
        }
        Vector2 pos = p[0].position;
		
		// For example, a release 0.3 s later and 5 px away on each axis commits, while one 1 s
		// later or 15 px away does not.
		if (Time.time - lastTime < MAX_TIME && Mathf.Abs(lastPressPos.x - pos.x) < MAX_DIST && Mathf.Abs(lastPressPos.y - pos.y) < MAX_DIST)
        {
            // Unsubscribing before calling the menu keeps a second tap from committing again.
            allowCommit = false;
            inputManager.delegateOnPressStarted -= OnPress;
            inputManager.delegateOnPressEnded -= OnRelease;
            HelpGameplayMenu helpGameplayMenu = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;
            helpGameplayMenu.CommitLight();

        }
    }

	/// <summary>
	/// Snaps obj to the nearest tile centre, then pushes it one tile inward per pass until its
	/// screen position clears the border margins. It returns whether the spot is allowed: inside
	/// the level bounds and with no occupied tile among columns xMag..xMag+1 and rows
	/// -yMag-1..-yMag.
	/// </summary>
	private bool Magnes(GameObject obj) {
		float x = obj.transform.position.x;
        float y = obj.transform.position.y;
		float z = obj.transform.position.z;
        float w = tileManager.GetTileWidth();
        float h = tileManager.GetTileHeight();
        // With 1-unit tiles, x = 2.3 gives xMag 2 and snapped x = 2.5, while x = 2.7 gives xMag 3
        // and x = 3.5.
        int xMag = Mathf.RoundToInt(x/w);
        int yMag = Mathf.RoundToInt(y/h);

        x = 0.5f*w+xMag*w;
        y = 0.5f*h+yMag*h;
		bool okay = true;
		int cnt = 0;
		do {
			okay=true;
			Vector3 failCenter = Camera.main.WorldToScreenPoint(new Vector3(x,y,z));

			if (failCenter.x <= cameraBehaviour.BorderLeft) {
                xMag++;
				okay = false;
			}
			if (failCenter.x >= Screen.width - cameraBehaviour.BorderRight) {
                xMag--;
				okay = false;
				Debug.Log ("uuuu "+(cnt++));
			}
			if (failCenter.y <= cameraBehaviour.BorderDown) {
                yMag++;
				okay = false;
			}
			if (failCenter.y > Screen.height - cameraBehaviour.BorderUp) {
                yMag--;
				okay = false;
			}

		    x = 0.5f*w+xMag*w;
		    y = 0.5f*h+yMag*h;
		} while (!okay);
		obj.transform.position = new Vector3(x, y, z);

		// Outside the level bounds the spot is refused without updating the blocked marker.
		if (x > cameraBehaviour.MaxLevelX || x < cameraBehaviour.MinLevelX || y > cameraBehaviour.MaxLevelY || y < cameraBehaviour.MinLevelY)
        {
			return false;
        }

		okay = true;
		for (int i = 0; i <= 1; i++) {
			for (int j = -1; j <= 0; j++) {
                // Grid rows count downward, so world tile row yMag maps to index -yMag. Cells
                // outside the grid are skipped rather than counted as blocked.
                if (xMag + i < 0 || xMag + i >= tileManager.WidthInTiles || -yMag + j < 0 || -yMag + j >= tileManager.HeightInTiles) {
                    continue;
                }
				if (tileManager.containsTile[xMag+i,-yMag+j]) {
                    okay = false;
				}
			}
		}

		// The blocked marker is shown exactly when an occupied tile was found.
		forbidObj.renderer.enabled = !okay;
	    return okay;
	}
}
