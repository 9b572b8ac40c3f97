/*
 * Runs the in-game pause menu. A corner main button, when clicked, pauses and darkens the game,
 * fans sound, restart and menu buttons out around it with a dots sprite, and disables every gate.
 * Clicked again, it brightens the game, folds the buttons back and re-enables the gates when
 * brightening ends. Start finds scene objects and child buttons, lays them out from the camera
 * size and wires the first click. The main button's click handler is swapped between opening and
 * closing. Blocked makes every handler ignore clicks from the start of an open until its darken
 * callback runs.
 */
using UnityEngine;

public class PauseGameplayMenu : MonoBehaviour {

	private AvatarCameraBehaviour cameraBehaviour;
	private TransformHelper transformHelper;
	private GameplayManager gameplayManager;
	private GameManager gameManager;
	private HelpGameplayMenu helpMenu;
	private StageManager stageManager;
	private RemoteGUI remoteGUI;

	private GameObject mainButton;
	private GameObject soundButton;
	private GameObject restartButton;
	private GameObject menuButton;
	private GameObject dots;

	private ClickItemBehaviour mainButtonClick;
	private ClickItemBehaviour soundButtonClick;
	private ClickItemBehaviour menuButtonClick;
	private ClickItemBehaviour restartButtonClick;

	/// <summary>
	/// Resting positions worked out once in InitMenu and reused by each open and close.
	/// </summary>
	private Vector3 mainButtonPosition;
	private Vector3 restartButtonPosition;
	private Vector3 menuButtonPosition;
	private Vector3 soundButtonPosition;
	private Vector3 dotsPosition;

	private Vector3 mainButtonScale;
	private Vector3 otherButtonScale;
	/// <summary>
	/// Radius of the button fan: 0.45 times the main button's scale.
	/// </summary>
	private float distance;

	private ObjectManager objectManager;

	private AddLightBehaviour addLightBehaviour;

    /// <summary>
    /// Falls back to Camera.main and is handed to each button's ClickItemBehaviour for hit testing.
    /// </summary>
    public Camera usedCamera;

	/// <summary>
	/// True from an open click until the darken callback clears it; every click handler and
	/// HideMenu return early while it is set.
	/// </summary>
	public bool Blocked {
		get;
		set;
	}

	/// <summary>
	/// When true, opening first closes the help menu and clears this flag.
	/// </summary>
	public bool HelpMenuOpen {
		get;
		set;
	}

	public bool IsOpen {
		get;
		set;
	}
	
	public void Start () {
		// Looked up by object name, so a "RemoteGUI" object must exist in the scene.
		remoteGUI = GameObject.Find ( "RemoteGUI" ).GetComponent<RemoteGUI> ();
		stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
		// FindElements must come first, because InitMenu uses the buttons and camera it sets.
		FindElements ();
		InitMenu ();
		// The menu is driven by click callbacks, so the component is disabled after setup.
		enabled = false;
		Blocked = false;
		HelpMenuOpen = false;
		// Needed for the gate toggling done on open and close.
		this.objectManager = FindObjectOfType ( typeof ( ObjectManager ) ) as ObjectManager;
	}

	public void Close ( bool returnToGame ) {
		HideMenu ( returnToGame );
	}

	/// <summary>
	/// Reaches the same end state as an animated open, without animation and without waiting for a
	/// darken callback.
	/// </summary>
	public void OpenMenuImmediately () {
		if ( Blocked ) {
			return;
		}

		// Removing the open handler before adding the close one makes the next click close the
		// menu.
		mainButtonClick.OnClicked -= OnMenuOpenClicked;
		mainButtonClick.OnClicked += OnMenuCloseClicked;
		
		gameplayManager.PauseGame();
		soundButton.renderer.enabled = true;
		restartButton.renderer.enabled = true;
		menuButton.renderer.enabled = true;
		// 1.2 times the base scale, the same end size the animated open uses.
		mainButton.transform.localScale = 1.2f * mainButtonScale;
		// Fan angles of -10, -45 and -80 degrees put the buttons below and right of the main
		// button. For example, the sound button sits at about (0.985, -0.174) times distance.
		soundButton.transform.position = mainButtonPosition + distance * new Vector3(Mathf.Cos( - Mathf.PI / 18), Mathf.Sin( - Mathf.PI / 18), 0);
		restartButton.transform.position = mainButtonPosition + distance * new Vector3(Mathf.Cos (-Mathf.PI / 4), Mathf.Sin (-Mathf.PI / 4), 0);
		menuButton.transform.position = mainButtonPosition + distance * new Vector3(Mathf.Cos ( - 4 * Mathf.PI / 9), Mathf.Sin (-4 * Mathf.PI / 9 ), 0);
		
		dots.renderer.enabled = true;
		dots.transform.position = dotsPosition;
		// The same end scale that AnimateButtonShow gives the dots in an animated open.
		dots.transform.localScale = new Vector3(120,120,120);
		
		// Set and then cleared within this call, ending unblocked as the darken callback of an
		// animated open leaves it.
		helpMenu.Blocked = true;
		SetSoundIcon ();
		// These handlers are added on each open; HideMenu sets the delegates to null, so they do
		// not stack up.
		soundButtonClick.OnClicked += this.OnSoundChangeClicked;
		menuButtonClick.OnClicked += this.OnGoToMenuClicked;
		restartButtonClick.OnClicked += this.OnRestartClicked;
		objectManager.Gates.ForEach ( delegate (GateBehaviour obj ){
			obj.enabled = false;
		});
		
		helpMenu.Blocked = false;
		helpMenu.PauseMenuOpen = true;
		Blocked = false;
		IsOpen = true;
		gameplayManager.DarkenImmediately();

	}
	
	private void FindElements() {

        // A camera set in the inspector wins; otherwise the main camera is used.
        if (usedCamera == null)
        {
            usedCamera = Camera.main;
        }

		cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
		transformHelper = FindObjectOfType(typeof(TransformHelper)) as TransformHelper;
		gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
		gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
		helpMenu = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;
		addLightBehaviour = FindObjectOfType(typeof(AddLightBehaviour)) as AddLightBehaviour;
		
		// All five children must exist under this object with these names.
		mainButton = transform.FindChild("MainButton").gameObject;
		soundButton = transform.FindChild("SoundButton").gameObject;
		restartButton = transform.FindChild("RestartButton").gameObject;
		menuButton = transform.FindChild("MenuButton").gameObject;
		dots = transform.FindChild("Dots").gameObject;
		
		mainButtonClick = mainButton.GetComponent<ClickItemBehaviour>();
		soundButtonClick = soundButton.GetComponent<ClickItemBehaviour>();
		restartButtonClick = restartButton.GetComponent<ClickItemBehaviour>();
		menuButtonClick = menuButton.GetComponent<ClickItemBehaviour>();

        mainButtonClick.usedCamera = usedCamera;
        soundButtonClick.usedCamera = usedCamera;
        restartButtonClick.usedCamera = usedCamera;
        menuButtonClick.usedCamera = usedCamera;

		// The first click opens the menu; open and close swap this handler afterwards.
		mainButtonClick.OnClicked += OnMenuOpenClicked;
	}
	
	private void InitMenu() {
		soundButton.renderer.enabled = false;
		restartButton.renderer.enabled = false;
		menuButton.renderer.enabled = false;
		mainButton.renderer.enabled = true;
		dots.renderer.enabled = false;
		
		// Orthographic half-height and half-width. For example, size 5 at aspect 1.5 gives 5 and
		// 7.5, so mainScale is 4.5 and distance 2.025.
		float height = usedCamera.orthographicSize;
		float width = height * usedCamera.aspect;
		
		float mainScale = 0.6f * width;
		mainButtonScale = new Vector3(mainScale, mainScale, 0.1f);
		otherButtonScale = mainButtonScale;
		
		mainButton.transform.localScale = mainButtonScale;
		soundButton.transform.localScale = otherButtonScale;
		menuButton.transform.localScale = otherButtonScale;
		restartButton.transform.localScale = otherButtonScale;
		
		distance = 0.45f * mainScale;

		// All three buttons rest at the same point straight above the main button, where the open
		// animation starts them.
		float soundAngle = Mathf.PI / 2;
		float restartAngle = Mathf.PI / 2;
		float menuAngle = Mathf.PI / 2;
		float dotsAngle = - Mathf.PI / 4;
		// Both are zero, so the factors (1 - x) and (1 - y) below are 1.
		float x = 0;
		float y = 0;

		// Near the top-left corner: with the camera at the origin and the numbers above, (-6.9,
		// 4.35).
		mainButtonPosition = new Vector3 (usedCamera.transform.position.x - 0.92f * (1 - x) * width, 
		                                  usedCamera.transform.position.y + 0.87f * (1 - y) * height, 0);

		// The 0.1 z part puts each button 0.1 times distance deeper than the main button.
		restartButtonPosition = mainButtonPosition + distance * new Vector3 (Mathf.Cos (restartAngle), Mathf.Sin (restartAngle), 0.1f);
		soundButtonPosition = mainButtonPosition + distance * new Vector3 (Mathf.Cos (soundAngle), Mathf.Sin (soundAngle), 0.1f);
		menuButtonPosition = mainButtonPosition + distance * new Vector3 (Mathf.Cos (menuAngle), Mathf.Sin (menuAngle), 0.1f);
		// The dots sit a quarter of distance down and to the right of the main button.
		dotsPosition = mainButtonPosition + 0.25f * distance * new Vector3 (Mathf.Cos (dotsAngle), Mathf.Sin (dotsAngle), 0.1f);
		
		mainButton.transform.position = mainButtonPosition;
		soundButton.transform.position = soundButtonPosition;
		menuButton.transform.position = menuButtonPosition;
		restartButton.transform.position = restartButtonPosition;
		dots.transform.position = mainButtonPosition;
		
		mainButtonClick.OnHold += this.OnMainButtonHold;
		restartButtonClick.OnHold += this.OnLifeButtonHold;
		menuButtonClick.OnHold += this.OnLightButtonHold;
		soundButtonClick.OnHold += this.OnMainButtonHold;
	}
	
	/// <summary>
	/// The end of a close: the gates run again, the dots go and the main button opens the menu again.
	/// </summary>
	private void OnMenuHidden() {
		objectManager.Gates.ForEach ( delegate (GateBehaviour obj ){
			obj.enabled = true;
		});
		
		dots.renderer.enabled = false;
		// HideMenu nulled the main button's click delegate, so only the open handler is attached
		// now.
		mainButtonClick.OnClicked += OnMenuOpenClicked;
	}
	
	private void HideMenu( bool returnToGame ) {

		// A close is ignored while an open is still in progress.
		if ( Blocked) return;
		// The help menu stays blocked until brightening ends.
		helpMenu.Blocked = true;
		ActionDelegate OnBrightFinished = delegate {

			helpMenu.Blocked = false;
			Debug.Log ( "DODAJE MENU COS" );
			// The game is unpaused only when returning to play and the game state is not Menu.
			if ( gameManager.CurrState != GameManager.GameState.Menu && returnToGame ) {
				gameplayManager.UnpauseGame ();
			}
			
			Debug.Log ( "DODAJE MENU COS" );
			OnMenuHidden ();
		};
		
		gameplayManager.Brighten( OnBrightFinished );
		
		Vector3 virtualScale = mainButtonScale;
		// Shrinks to 0.6 of the base scale in 0.1 seconds, then returns to the base scale in 0.2
		// seconds, followed by an EmptyTransform of 1.
		Vector3 shrunkScale = 0.6f * mainButtonScale;
		Vector3 finalScale = virtualScale;
		
		// Resets from the 1.2 open size before the transforms start.
		mainButton.transform.localScale = mainButtonScale;
		mainButton.transform.position = mainButtonPosition;
		
		TransformHelper.ITransform transform1 = new TransformHelper.LinearSizeTransform(shrunkScale, 0.1f);
		TransformHelper.ITransform transform2 = new TransformHelper.LinearSizeTransform(finalScale, 0.2f);
		TransformHelper.ITransform transformEmpty = new TransformHelper.EmptyTransform(1f);

		transformHelper.AddTransform(mainButton, transform1, transform2, transformEmpty );
		
		// animar botao de som
		gameplayManager.AnimateButtonHide(soundButton, mainButtonPosition, distance, Mathf.PI / 2, 0);
		gameplayManager.AnimateButtonHide(restartButton, mainButtonPosition, distance, Mathf.PI / 2, -Mathf.PI / 4);
		gameplayManager.AnimateButtonHide(menuButton, mainButtonPosition, distance, Mathf.PI / 2, -Mathf.PI / 2);
		
		// Clearing every click delegate drops the handlers added at open. The main button gets its
		// open handler back only in OnMenuHidden, so clicks during the close do nothing.
		mainButtonClick.OnClicked = null;
		menuButtonClick.OnClicked = null;
		restartButtonClick.OnClicked = null;
		soundButtonClick.OnClicked = null;
		
		// The dots go toward the main button, offset on z the same way as when they are shown.
		gameplayManager.AnimateButtonHide(dots, new Vector3(110, 110, 110), mainButtonPosition - new Vector3(0, 0, -0.1f));
		
		// These flags clear at the start of a close, before the animations end.
		helpMenu.PauseMenuOpen = false;
		IsOpen = false;
	}
	
	private void SetSoundIcon () {
		tk2dSprite spriteComponent = soundButton.GetComponent<tk2dSprite>();
		// The icon follows the current sound state.
		spriteComponent.spriteId = spriteComponent.GetSpriteIdByName(SoundManager.Instance.Enabled ? "PM_sound" : "PM_soundoff");
	}
	
	public void OnMenuOpenClicked ( ClickItemBehaviour obj ){


		Debug.Log ( "MENU OPEN" );
		if(Blocked) {
			return;
		}
		Debug.Log ( "Not blocked" );

		// No opening while AddLightBehaviour reports that it is working.
		if( addLightBehaviour.IsWorking ) {
			return;
		}
		
		if ( HelpMenuOpen ) {
			helpMenu.Close();
			HelpMenuOpen = false;
		}
		
		// Runs when darkening ends and clears Blocked, which unlocks the menu's click handlers.
		ActionDelegate OnDarkenFinished = delegate {
			helpMenu.Blocked = false;
			helpMenu.PauseMenuOpen = true;
			Blocked = false;
			IsOpen = true;
			gameplayManager.PauseGame();
		};
		
		// Dropping the open handler keeps repeated clicks from starting a second open; the close
		// handler is added further down.
		mainButtonClick.OnClicked = null;
		gameplayManager.PauseGame();
		gameplayManager.Darken( OnDarkenFinished );
		
		// criar 2 transformacoes
		Vector3 virtualScale = mainButtonScale;
		Vector3 shrunkScale = 0.7f * virtualScale;
		// The main button dips to 0.7 and settles at 1.2 of its base scale; the side buttons take
		// the 1.2 size at once.
		Vector3 finalScale = 1.2f * virtualScale;
		
		mainButton.transform.localScale = mainButtonScale;
		
		TransformHelper.ITransform transform1 = new TransformHelper.LinearSizeTransform(shrunkScale, 0.1f);
		TransformHelper.ITransform transform2 = new TransformHelper.LinearSizeTransform(finalScale, 0.2f);
		transformHelper.AddTransform(mainButton, transform1, transform2);
		
		// Each open restarts the buttons from their resting spot above the main button before they
		// fan out.
		soundButton.transform.position = soundButtonPosition;
		restartButton.transform.position = restartButtonPosition;
		menuButton.transform.position = menuButtonPosition;
		
		soundButton.transform.localScale = finalScale;
		restartButton.transform.localScale = finalScale;
		menuButton.transform.localScale = finalScale;
		
		// animar botao de som
		gameplayManager.AnimateButtonShow(soundButton, mainButtonPosition, distance, Mathf.PI / 2, - Mathf.PI / 18);
		gameplayManager.AnimateButtonShow(restartButton, mainButtonPosition, distance, Mathf.PI / 2, - Mathf.PI / 4);
		gameplayManager.AnimateButtonShow(menuButton, mainButtonPosition, distance, Mathf.PI / 2, - (4 * Mathf.PI) / 9);
		
		dots.renderer.enabled = true;
		dots.transform.position = mainButtonPosition - new Vector3(0, 0, -0.1f);
		dots.transform.localScale = Vector3.zero;
		// The dots grow from zero to a scale of 120 at dotsPosition.
		gameplayManager.AnimateButtonShow(dots, dotsPosition, Vector3.zero, new Vector3(120,120,120));
		
		helpMenu.Blocked = true;
		SetSoundIcon ();
		mainButtonClick.OnClicked += OnMenuCloseClicked;
		soundButtonClick.OnClicked += this.OnSoundChangeClicked;
		menuButtonClick.OnClicked += this.OnGoToMenuClicked;
		restartButtonClick.OnClicked += this.OnRestartClicked;
		objectManager.Gates.ForEach ( delegate (GateBehaviour obj ){
			obj.enabled = false;
		});
		
		SoundManager.Instance.ForcePlaySound("Press", 0.7f);
		
		// Set last, so every click is ignored until OnDarkenFinished runs.
		Blocked = true;
	}
	
	public void OnMenuCloseClicked ( ClickItemBehaviour obj ){
		if ( Blocked ) {
			return;
		}
		
		// Closing waits for AddLightBehaviour in the same way opening does.
		if ( addLightBehaviour.IsWorking ) {
			return;
		}
		
		HideMenu( true );
		SoundManager.Instance.ForcePlaySound("Press", 0.7f);
	}
	
	private void OnSoundChangeClicked( ClickItemBehaviour obj) {
		if ( Blocked ) {
			return;
		}
		
		// The icon changes only after the click animation, while the sound state itself flips at
		// once.
		ActionDelegate OnFinished = delegate {
			SetSoundIcon ();
		};

		gameplayManager.AnimateButtonClick( soundButton, OnFinished);
		SoundManager.Instance.Enabled = !SoundManager.Instance.Enabled;

		StatisticsController stat = FindObjectOfType ( typeof ( StatisticsController ) ) as StatisticsController;
		// The new state is stored on StatisticsController and a save is requested.
		stat.SoundEnabled = SoundManager.Instance.Enabled;
		stat.NotifySave ();

		SoundManager.Instance.ForcePlaySound("Press", 0.7f);
	}
	
	private void OnGoToMenuClicked( ClickItemBehaviour obj) {
		if ( Blocked ) {
			return;
		}
		
		ActionDelegate OnFinished = delegate {
			// Shows the "Loading" menu, then loads the "scn_menu" scene once the click animation
			// ends.
			MainMenuManager.Instance.TransitionManager.ChangeMenu("Loading", null);
			Application.LoadLevel( "scn_menu" );
		};
		gameplayManager.AnimateButtonClick(menuButton, OnFinished);
		SoundManager.Instance.ForcePlaySound("Press", 0.7f);
	}
	
	private void OnRestartClicked( ClickItemBehaviour obj) {
		if ( Blocked ) {
			return;
		}
		
		ActionDelegate OnFinished = delegate {
			string level = remoteGUI.GetLastPath ();
			// A null last path restarts the current stage in place; otherwise the menu closes and
			// the file at that path is loaded through RemoteGUI.
			if ( level == null ) {
				objectManager.Gates.ForEach ( delegate (GateBehaviour gate ){
					gate.Restart ();
				});
				// Gates and hearts are reset before the menu closes and the game restarts.
				stageManager.RenewHearts();
				HideMenu( true );
				gameManager.RestartGame( true , true );
				// A restart into the tutorial or the overview darkens before the cut brightening
				// reports back, which drops HideMenu's listener: the end of its close is done here.
				if ( gameManager.CurrState != GameManager.GameState.STATE_PLAY ) {
					OnMenuHidden ();
				}
			}
			else {
				HideMenu( true );
				remoteGUI.OnFileSelected ( level );
			}
		};

		gameplayManager.AnimateButtonClick(restartButton, OnFinished);
		SoundManager.Instance.ForcePlaySound("Press", 0.7f);		
	}
	
	private void OnMainButtonHold( ClickItemBehaviour obj ) {
	}
	
	private void OnLifeButtonHold( ClickItemBehaviour obj ) {
	}
	
	private void OnLightButtonHold( ClickItemBehaviour obj ) {
	}
	
	private void OnMagnesButtonHold( ClickItemBehaviour obj ) {
	}
	
}
