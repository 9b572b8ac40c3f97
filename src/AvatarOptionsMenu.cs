/*
 * Draws avatar options with OnGUI: an optional camera-mode box and, only while the game is paused,
 * buttons that cycle the avatar type and switch the camera between Center and Static. Each choice
 * goes to the avatar's camera, gameplay or type component and is also copied into static fields
 * that outlive the instance. The first Start in the process records the camera's initial mode, and
 * later Starts reapply the stored choices for the enabled panels.
 */
using UnityEngine;

public class AvatarOptionsMenu : MonoBehaviour {

	/// <summary>
	/// Static copies of the last choices, read back by later instances; firstRun turns false at the
	/// end of the first Start of any instance.
	/// </summary>
	private static string cameraModeStatic;
	private static bool deathEnabled;
	private static AvatarType avatarType;
	private static bool firstRun = true;

    private AvatarGameplayBehaviour gameplayBehaviour;
    private AvatarCameraBehaviour cameraBehaviour;
    private AddLightBehaviour addLightBehaviour;
    private string cameraMode;

	public bool cameraGUI = false;
	public bool avatarGUI = true;

	private void Start () {
        gameplayBehaviour = gameObject.GetComponent<AvatarGameplayBehaviour> ();
		cameraBehaviour = gameObject.GetComponent<AvatarCameraBehaviour> ();
        addLightBehaviour = FindObjectOfType<AddLightBehaviour>();

        if (cameraGUI)
            InitCameraGUI();

        if (avatarGUI)
            InitAvatarGUI();

		firstRun = false;
	}

	private void Update () {
	}

	private void OnGUI () {
		if (cameraGUI)
			MakeCameraGUI();
		if (avatarGUI)
			MakeAvatarGUI();
	}

    private void InitCameraGUI()
    {
        // On the first run the mode label is read from the camera's current state and kept. Later
        // runs reapply the last choice (or that first mode), and anything other than Static or
        // Center falls back to Normal.
        if (firstRun)
        {
            if (!cameraBehaviour.enabled)
            {
                cameraMode = "Static";
            }
            else if (cameraBehaviour.AlwaysCenter)
            {
                cameraMode = "Center";
            }
            else
            {
                cameraMode = "Normal";
            }
            cameraModeStatic = cameraMode;
        }
        else
        {
            if (cameraModeStatic == "Static")
            {
                OnCameraStatic();
            }
            else if (cameraModeStatic == "Center")
            {
                OnCameraCenter();
            }
            else
            {
                OnCameraNormal();
            }
        }
    }

	/// <summary>
	/// Sizes follow the screen with integer division. At 800 by 600 the box is 200 by 150 at (10,
	/// 10), and the three 150 by 37 buttons start at (35, 30), 44 pixels apart.
	/// </summary>
	private void MakeCameraGUI(){
		int boxWidth = Screen.width/4;
		int boxHeight = Screen.height/4;
		int boxX = 10;
		int boxY = 10;

		int buttonWidth = 3 * boxWidth/4;
		int buttonHeight = boxHeight/4;
		int buttonX = boxX + (boxWidth - buttonWidth)/2;
		int buttonY = boxY + 20;
		int buttonDiff = 6*buttonHeight/5;
		
		int buttonYLocal = buttonY;

		GUI.Box(new Rect(boxX, boxY, boxWidth, boxHeight), "Camera: " + cameraMode);

		if(GUI.Button(new Rect(buttonX, buttonYLocal, buttonWidth, buttonHeight), "Static")){
			OnCameraStatic();
		}

		buttonYLocal += buttonDiff;
		if(GUI.Button(new Rect(buttonX, buttonYLocal, buttonWidth, buttonHeight), "Center")){
            OnCameraCenter();
		}

		buttonYLocal += buttonDiff;
        if (GUI.Button(new Rect(buttonX, buttonYLocal, buttonWidth, buttonHeight), "Normal"))
        {
            OnCameraNormal();
        }

		buttonYLocal += buttonDiff;
	}


    private void OnCameraStatic()
    {
        cameraMode = "Static";
        cameraModeStatic = cameraMode;
        cameraBehaviour.StaticCamera = true;
    }

    private void OnCameraCenter()
    {
        cameraMode = "Center";
        cameraModeStatic = cameraMode;
        cameraBehaviour.AlwaysCenter = true;
        cameraBehaviour.StaticCamera = false;
    }

    private void OnCameraNormal()
    {
        cameraMode = "Normal";
        cameraModeStatic = cameraMode;
        cameraBehaviour.AlwaysCenter = false;
        cameraBehaviour.StaticCamera = false;
        cameraBehaviour.enabled = true;
    }

	/// <summary>
	/// Buttons are laid out from the top right. At 800 by 600 they are 80 by 60 at x 710, starting
	/// at y 26, 72 apart; nothing is drawn unless the game is paused.
	/// </summary>
	private void MakeAvatarGUI(){
		int buttonX = Screen.width - Screen.width/10 - 10;

		int buttonY = 6;
		int buttonWidth = Screen.width/10;
		int buttonHeight = Screen.height/10;

		int buttonYLocal = buttonY + 20;
		int buttonDiff = 6*buttonHeight/5;
		
		if(!GameplayManager.gameIsPaused()) return;

        // Type
		if(GUI.Button(new Rect(buttonX, buttonYLocal, buttonWidth, buttonHeight), "Type")){
			OnAvatarTypeChanged();
		}

	    // Camera
		buttonYLocal += buttonDiff;
		if(GUI.Button(new Rect(buttonX, buttonYLocal, buttonWidth, buttonHeight), "Camera: " + cameraMode)){
			OnCameraChange();
		}

		buttonYLocal += buttonDiff;
	}

	/// <summary>
	/// Switches only between Center and Static. From Center it goes Static and parks the main
	/// camera at (15, -10), keeping its z; from Static or Normal it goes Center.
	/// </summary>
	private void OnCameraChange(){
		if(cameraMode == "Center"){
			OnCameraStatic();
            // Move camera to avatar
            Camera.main.transform.position = new Vector3(15f, -10f, Camera.main.transform.position.z);
        }else{
            OnCameraCenter();
        }
	}

	private void CommitLight(){
        addLightBehaviour.Commit();
	}

	private void AddLight(){
        addLightBehaviour.AddLight();
	}

	/// <summary>
	/// Restores the death setting and avatar type only after the first run, so the first scene
	/// keeps the values its components start with.
	/// </summary>
	private void InitAvatarGUI(){
		if(!firstRun){
			gameplayBehaviour.DeathEnabled = deathEnabled;
			AvatarTypeBehaviour typeBeh = FindObjectOfType<AvatarTypeBehaviour>();
			typeBeh.Type = avatarType;
		}
	}

	private void OnDeathSwitch(){
        gameplayBehaviour.DeathEnabled = !gameplayBehaviour.DeathEnabled;
		deathEnabled = gameplayBehaviour.DeathEnabled;
	}
	
	/// <summary>
	/// Steps to the next AvatarType by integer value, wrapping by the number of enum values: with
	/// ten values, 9 + 1 = 10 becomes 0. The result is stored for later instances.
	/// </summary>
	private void OnAvatarTypeChanged(){
        AvatarTypeBehaviour typeBeh = FindObjectOfType<AvatarTypeBehaviour>();
        typeBeh.Type = (AvatarType)(((int)typeBeh.Type + 1) % System.Enum.GetValues(typeof(AvatarType)).Length);
		avatarType = typeBeh.Type;
	}
}
