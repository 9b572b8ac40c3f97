/*
 * Keeps a level's counters (diamonds, lives, remaining and elapsed time) and pushes every change
 * to GUIBehaviour through its delegates. Time counts down in Update only while the game is
 * unpaused and the light manager has started. The class also runs several screen-space effects
 * through TransformHelper: modal dialogs that block the help and pause menus and later restore
 * them, instruction and game-over overlays that fade in and are hidden by a press or release, a
 * dark plane that fades between transparent and DarkenLimit, and button animations. Awake wires
 * input and caches the GUI roots, and Start must run before any other method because it finds
 * every collaborator.
 */
using System;
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    private const string HelpCloudPrefabName = "Prefabs/HelpCloud";
    private const string CloudElementName = "Cloud";
    private const string CircleElementName = "Circle";
    private const int CirclesCount = 2;

    #region Subtypes

    public enum GameState
    {
        STATE_INIT,
        STATE_PLAY,
        STATE_PAUSE
    }

    public enum InstructionHideAction
    {
        PRESS,
        RELEASE
    }
    #endregion

    #region Private Vars
    private AvatarGameplayBehaviour gameplayBehaviour;
    private AvatarCameraBehaviour cameraBehaviour;
    private AvatarTypeBehaviour typeBehaviour;
    private TransformHelper transformHelper;

    private HelpGameplayMenu helpMenu;
    private PauseGameplayMenu pauseMenu;

    private MapScrollBehaviour mapScroll;
    private StageManager stageManager;

    private LightManager lightManager;
    private GUIBehaviour guiBehaviour;
    private LifeBehaviour lifeBehaviour;

    private DirectionBehaviour arrowAvatar;
    private DirectionBehaviour arrowLady;

    private GameObject darkPlane;
    private GameObject helpCloud;

    /// <summary>
    /// -1 means no darken or brighten fade is tracked. Otherwise it holds the id returned by
    /// AddTransform, so that a new fade can cancel the running one.
    /// </summary>
    private int darkTransformId = -1;

    /// <summary>
    /// Darken and Brighten share this field, so only the listener of the latest call is kept.
    /// </summary>
    private ActionDelegate darkenListener;

    private GameObject cloudElement;
    private GameObject[] circles;

    private ActionDelegate cloudListener;

    private ClickItemBehaviour cloudClick;

    private GameObject gameUIObj;
    private GameObject pauseMenuObj;
    private GameObject helpMenuObj;

    /// <summary>
    /// Static, so every instance and both IsPaused and gameIsPaused read the same flag.
    /// </summary>
    private static bool pauseGame = false;

    private ActionDelegate instructionListener;

    /// <summary>
    /// Shown means an overlay was requested. Loaded means its fade-in has finished. Hidding means
    /// its fade-out is running. Disable means input arrived during the fade-in, so the overlay is
    /// hidden as soon as it becomes visible.
    /// </summary>
    private bool isInstructionShown;
    private bool isInstructionLoaded;
    private bool isInstructionHidding;
    private bool disableInstruction;

    private int instructionNumber;

    /// <summary>
    /// Keeps the value from the last ShowInstruction even after that overlay is gone. Before the
    /// first call it holds the enum default, PRESS.
    /// </summary>
    private InstructionHideAction whenHideInstruction;

    private ActionDelegate gameOverListener;

    private bool isGameOverShown;
    private bool isGameOverLoaded;
    private bool isGameoverHidding;
    private bool disableGameOver;

    private GameObject mainHelpButton;
    private GameObject mainPauseButton;

    /// <summary>
    /// ShowDialog saves these, and OnDialogButtonPressed restores them, so a dialog does not
    /// unblock a menu that was blocked before it opened.
    /// </summary>
    private bool wasHelpMenuBlocked;
    private bool wasPauseMenuBlocked;
    #endregion

    #region Public Vars

    public Camera userCamera;
    public float DarkenTime { get; set; }
    public float DarkenLimit { get; set; }

    public bool IsPaused
    {
        get
        {
            return pauseGame;
        }
    }
    #endregion



    #region Public Methods

    /// <summary>
    /// The three GUI roots are cached here because DisableGUI deactivates them, and GameObject.Find
    /// cannot locate inactive objects.
    /// </summary>
    public void Awake()
    {
        gameUIObj = GameObject.Find("GameUI").gameObject;
        pauseMenuObj = GameObject.Find("PauseMenu").gameObject;
        helpMenuObj = GameObject.Find("HelpMenu").gameObject;

        InputManager inputManager = (InputManager)FindObjectOfType(typeof(InputManager));

        inputManager.delegateOnPressEnded += OnPressEnded;
        inputManager.delegateOnPressStarted += OnPressStarted;

        mainHelpButton = GameObject.Find("HelpMenu/MainButton");
        mainPauseButton = GameObject.Find("PauseMenu/MainButton");
    }

    /// <summary>
    /// DarkenTime 0.9 and DarkenLimit 0.5 are the period and target alpha used by Darken, Brighten
    /// and DarkenImmediately. SetModel links LifeBehaviour to this instance until OnDestroy clears
    /// the link.
    /// </summary>
    public void Start()
    {
        if (userCamera == null)
        {
            userCamera = Camera.main;
        }
        gameplayBehaviour = (AvatarGameplayBehaviour)FindObjectOfType(typeof(AvatarGameplayBehaviour));
        cameraBehaviour = (AvatarCameraBehaviour)FindObjectOfType(typeof(AvatarCameraBehaviour));

        transformHelper = (TransformHelper)FindObjectOfType(typeof(TransformHelper));

        helpMenu= (HelpGameplayMenu)FindObjectOfType(typeof(HelpGameplayMenu));
        pauseMenu = (PauseGameplayMenu)FindObjectOfType(typeof(PauseGameplayMenu));
        typeBehaviour = (AvatarTypeBehaviour)FindObjectOfType(typeof(AvatarTypeBehaviour));
        mapScroll = (MapScrollBehaviour)FindObjectOfType(typeof(MapScrollBehaviour));
        stageManager = (StageManager)FindObjectOfType(typeof(StageManager));
        arrowAvatar = GameObject.Find("ArrowAvatar").GetComponent<DirectionBehaviour>();
        arrowLady = GameObject.Find("ArrowLady").GetComponent<DirectionBehaviour>();
        lightManager = GameObject.Find("LightManager").GetComponent<LightManager>();

        guiBehaviour = GameObject.Find("GameUI").GetComponent<GUIBehaviour>();
        lifeBehaviour = GameObject.Find("LifeCharger").GetComponent<LifeBehaviour>();

        DarkenTime = 0.9f;
        DarkenLimit = 0.5f;

        darkPlane = null;
        helpCloud = null;

        lifeBehaviour.SetModel(this);
    }

    private void OnDestroy()
    {
        lifeBehaviour.SetModel(null);
    }

    private void Update()
    {
        // While paused or before the lights start, both the countdown and FullTime stand still.
        if (!pauseGame && lightManager.isStarted())
        {
            MeasureTime();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // These locals hide the cached fields of the same names.
            PauseGameplayMenu pauseMenu = (PauseGameplayMenu)FindObjectOfType(typeof(PauseGameplayMenu));
            HelpGameplayMenu helpMenu = (HelpGameplayMenu)FindObjectOfType(typeof(HelpGameplayMenu));
            GameManager gameManager = (GameManager)FindObjectOfType(typeof(GameManager));

            // Escape only closes a menu while the game is paused in GameManager's play state. The
            // pause menu takes precedence over the help menu, and only one of the two is closed
            // per press.
            if (IsPaused && gameManager.CurrState == GameManager.GameState.STATE_PLAY)
            {
                if (pauseMenu.IsOpen)
                {
                    pauseMenu.OnMenuCloseClicked(null);
                }
                else if (helpMenu.IsOpen)
                {
                    helpMenu.OnMenuCloseClicked(null);
                }
            }
        }
        
    }
    #endregion

    #region Properties
    public int TotalDiamonds
    {
        get
        {
            return totalDiamonds;
        }
    }
    public int TotalLifes
    {
        get
        {
            return totalLifes;
        }
    }
    public float TotalTime
    {
        get
        {
            return totalTime;
        }
    }
    public int CurrDiamonds
    {
        get
        {
            return currDiamonds;
        }
    }
    public int CurrLifes
    {
        get
        {
            return currLifes;
        }
    }
    public float CurrTime
    {
        get { return currTime; }
    }

    /// <summary>
    /// Takes whole seconds, so any fraction of the current countdown is replaced.
    /// </summary>
    public void SetCurrTime(int time)
    {
        currTime = time;
    }
    #endregion
    #region Private Vars

    private int totalDiamonds;
    private int totalLifes;
    private float totalTime;
    private int currDiamonds;
    private int currLifes;
    private float currTime;


    public float FullTime { get; private set; }
    #endregion

    #region Private Methods
    public void SetTotalDiamonds(int num)
    {
        totalDiamonds = num;
    }
    public void SetTotalLifes(int num)
    {
        totalLifes = num;
    }
    /// <summary>
    /// Stores minutes and seconds as total seconds, so 2 and 30 give 150.
    /// </summary>
    public void SetTotalTime(int min, int sec)
    {
        totalTime= min * 60 + sec;
    }

    /// <summary>
    /// Caps lives at 3 for scoring. For example, 12 diamonds, 2 lives and a FullTime of 140 against
    /// a totalTime of 150 give 1200 + 340 + 200 = 1740.
    /// </summary>
    public int Score
    {
        get
        {
            int lifeScores = 3;
            if (currLifes < 3)
            {
                lifeScores = currLifes;
            }

            return CalculateScore(currDiamonds, lifeScores, FullTime);
        }
    }

    public int CalculateScore(int diamonds, int lives, float time)
    {
        int diamondScores = diamonds * 100;
        int lifeScores = 170 * lives;
        // FullTime keeps growing after the countdown hits zero, so the 200 bonus is given only
        // when the elapsed time is within totalTime.
        int timeScores = time <= totalTime ? 200 : 0;

        return diamondScores + lifeScores + timeScores;
    }

    /// <summary>
    /// Resets diamonds and the countdown before Refresh, so the HUD shows the new values. Lives are
    /// not set here; their handling is left to LifeBehaviour.SynchronizeLifes.
    /// </summary>
    public void ResetValues()
    {
        currDiamonds = 0;
        currTime = totalTime;
        lifeBehaviour.SynchronizeLifes();
        guiBehaviour.Refresh();
        FullTime = 0.0f;
    }

    public void IncrementDiamonds()
    {
        currDiamonds++;

        guiBehaviour.OnDiamondChanged();
      
    }
    /// <summary>
    /// currLifes may reach -1. Recharge receives the number of lives below TotalLifes, capped at
    /// TotalLifes: with 3 total, going from 3 to 2 passes 1, and going from 0 to -1 passes 3.
    /// </summary>
    public void DecrementLife()
    {
        currLifes--;

        guiBehaviour.OnLifeChanged();

        if (currLifes < 0)
        {
            lifeBehaviour.Recharge(TotalLifes);
        }
        else
        {
            lifeBehaviour.Recharge(TotalLifes - currLifes);
        }
    }
    /// <summary>
    /// Capped at TotalLifes. With 3 of 3, the count stays 3 and Recharge gets 0.
    /// </summary>
    public void IncreamentLife()
    {
        currLifes = Mathf.Min(TotalLifes, currLifes + 1);

        guiBehaviour.OnLifeChanged();

        lifeBehaviour.Recharge(TotalLifes - currLifes);
    }

    /// <summary>
    /// Sets the count unclamped and updates only the HUD. LifeBehaviour.Recharge is not called.
    /// </summary>
    public void SetLifes(int lifes)
    {
        Debug.Log("SetLifes: "+lifes);
        currLifes = lifes;
        guiBehaviour.OnLifeChanged();
    }

    DialogWindowManager.DialogDelegate dialogListener;

    /// <summary>
    /// Saves the menus' blocked state, then blocks the lights and both menus while the dialog is
    /// open. Only one dialog listener is kept, so a second call before an answer replaces the first
    /// listener. The window is centred midway between the help and pause main buttons and
    /// registered as an active menu.
    /// </summary>
    public void ShowDialog(string text, int buttons, DialogWindowManager.DialogDelegate listener)
    {
        wasHelpMenuBlocked = helpMenu.Blocked;
        wasPauseMenuBlocked = pauseMenu.Blocked;

        lightManager.Block();
        helpMenu.Blocked = true;
        pauseMenu.Blocked = true;

        dialogListener = listener;
        DialogWindowManager window = (DialogWindowManager)MainMenuManager.Instance.Menus["DialogQuestionWindow"].EventCallback;
        window.gameObject.SetActiveRecursively(true);
        ObjectHelper.SetRendererEnabledRecursively(window.gameObject, true);

        window.transform.position = 0.5f * (mainHelpButton.transform.position + mainPauseButton.transform.position);

        window.Set(text, buttons, OnDialogButtonPressed);
        MainMenuManager.Instance.AddActiveMenu(window.name);

    }

    private void HideDialog()
    {
        DialogWindowManager window = (DialogWindowManager)MainMenuManager.Instance.Menus["DialogQuestionWindow"].EventCallback;
        MainMenuManager.Instance.CloseMenu(window.name);
        window.gameObject.SetActiveRecursively(false);
        ObjectHelper.SetRendererEnabledRecursively(window.gameObject, false);

    }

    /// <summary>
    /// Restores the menus and lights and hides the window before calling the listener, so the
    /// listener can open another dialog.
    /// </summary>
    void OnDialogButtonPressed(DialogWindowManager dialog, int button)
    {
        helpMenu.Blocked = wasHelpMenuBlocked;
        pauseMenu.Blocked = wasPauseMenuBlocked;
        
        lightManager.Unblock();
        HideDialog();
        if (dialogListener != null)
            dialogListener(dialog, button);
    }

    /// <summary>
    /// The countdown clamps at zero and fires OnTimeChanged once, on the frame it crosses zero. For
    /// example, 0.01 left and a dt of 0.016 gives -0.006, which becomes 0 and fires the event.
    /// After that currTime is not positive, so no further event fires, while FullTime keeps
    /// counting.
    /// </summary>
    private void MeasureTime()
    {
        float dt = Time.deltaTime;
        if (currTime > 0.0f)
        {
            currTime -= dt;
            if (currTime < 0.0f)
            {
                currTime = 0.0f;
                guiBehaviour.OnTimeChanged();
            }
        }
        FullTime += dt;
    }

    /// <summary>
    /// Ignored while an instruction is already shown. Number 3 selects "Instructions/Screen3",
    /// which is centred between the two main buttons and faded toward alpha 1 over 0.7. Input
    /// received before the fade finishes is deferred through disableInstruction.
    /// </summary>
    public void ShowInstruction(int number, ActionDelegate onHidden, InstructionHideAction whenHide)
    { 
        if(isInstructionShown)
        {
            return;
        }
        whenHideInstruction = whenHide;
        isInstructionShown = true;
        isInstructionLoaded = false;
        instructionListener = onHidden;
        disableInstruction = false;

        instructionNumber = number;

        GameObject instruction = GameObject.Find("Instructions/Screen" + Convert.ToString(number));
        instruction.transform.position = 0.5f * (GameObject.Find("HelpMenu/MainButton").transform.position + GameObject.Find("PauseMenu/MainButton").transform.position);
        TransformHelper.ITransform transform
            = new TransformHelper.tk2dLinearAplhaTransform( 1.0f, 0.7f);

        transformHelper.AddTransform(instruction, OnInstructionVisible, transform);
    }

    /// <summary>
    /// Static, so it counts game-over screens across instances until resetGameOverShows clears it.
    /// </summary>
    private static int gameOverShows = 0;

    public static int getGameOverShows()
    {
        return gameOverShows;
    }

    public static void resetGameOverShows()
    {
        gameOverShows = 0;
    }


    /// <summary>
    /// Blocks both menus while the screen is up. It has no hide-action argument, because
    /// OnPressEnded hides it on any release. The counter only grows when the call is not ignored.
    /// </summary>
    public void ShowGameOver(ActionDelegate onHidden  )
    {
        if (isGameOverShown)
        {
            return;
        }

        helpMenu.Blocked = true;
        pauseMenu.Blocked = true;

        gameOverListener = onHidden;
        isGameOverShown = true;
        isGameOverLoaded = false;
        disableGameOver = false;

        GameObject instruction = GameObject.Find("Instructions/GameOver");
        instruction.transform.position = 0.5f * (GameObject.Find("HelpMenu/MainButton").transform.position + GameObject.Find("PauseMenu/MainButton").transform.position);
        TransformHelper.ITransform transform
            = new TransformHelper.tk2dLinearAplhaTransform(1.0f, 0.7f);

        transformHelper.AddTransform(instruction, OnGameOverVisible, transform);

        gameOverShows ++;
    }

    /// <summary>
    /// The guard stops a second fade-out from being queued. The screen is found again through the
    /// stored instructionNumber.
    /// </summary>
    private void HideInstruction()
    {
        if(isInstructionHidding)
        {
            return;
        }
        GameObject instruction = GameObject.Find("Instructions/Screen" + Convert.ToString(instructionNumber));
        isInstructionHidding = true;
        TransformHelper.ITransform transform = new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.7f);
        transformHelper.AddTransform(instruction, OnInstructionHidden, transform);
    }

    private void HideGameOver()
    {
        if(isGameoverHidding)
        {
            return;
        }
        GameObject instruction = GameObject.Find("Instructions/GameOver");
        TransformHelper.ITransform transform = new TransformHelper.tk2dLinearAplhaTransform(0.0f, 0.7f);
        transformHelper.AddTransform(instruction, OnGameOverHidden, transform);
        isGameoverHidding = true;
    }

    /// <summary>
    /// Leaves the menus blocked after hiding and clears the flags so that ShowGameOver can run
    /// again before calling the listener.
    /// </summary>
    void OnGameOverHidden()
    {
        helpMenu.Blocked = true;
        pauseMenu.Blocked = true;
        isGameoverHidding = false;
        isGameOverShown = false;
        if(gameOverListener != null)
        {
            gameOverListener();
        }
    }
    
    /// <summary>
    /// Completes a hide requested by a release that came during the fade-in.
    /// </summary>
    void OnGameOverVisible()
    {
        isGameOverLoaded = true;
        if(disableGameOver)
        {
            HideGameOver();
        }
    }

    void OnInstructionHidden()
    {
        isInstructionShown = false;
        isInstructionHidding = false;
        if(instructionListener != null)
        {
            instructionListener();
        }
    }

    /// <summary>
    /// Unpause re-enables the camera behaviour as well, although PauseGame does not disable it.
    /// </summary>
    public void PauseGame()
    {
        Debug.Log("PauseGame");
        pauseGame = true;
        gameplayBehaviour.enabled = false;
        typeBehaviour.enabled = false;
    }

    public void UnpauseGame()
    {
        Debug.Log("UnpauseGame");
        pauseGame = false;
        gameplayBehaviour.enabled = true;
        cameraBehaviour.enabled = true;
        typeBehaviour.enabled = true;
    }

    public static bool gameIsPaused()
    {
        return pauseGame;
    }

    /// <summary>
    /// Queues a shrink to 80% of the current scale and a restore to it, each over 0.1, and hands
    /// the listener to AddTransform with them. A scale of (1,1,1) dips to (0.8,0.8,0.8) and
    /// returns.
    /// </summary>
    public void AnimateButtonClick( GameObject button, ActionDelegate listener)
    {
        Vector3 localScale = button.transform.localScale;

        TransformHelper.LinearSizeTransform shrink = new TransformHelper.LinearSizeTransform(0.8f*localScale, 0.1f);
        TransformHelper.LinearSizeTransform restore = new TransformHelper.LinearSizeTransform(localScale, 0.1f);

        transformHelper.AddTransform(button, listener, shrink, restore);
    }

    /// <summary>
    /// Shrinks from initSize to zero while moving to dest. These are added as two separate
    /// transforms over 0.45. The renderer is enabled so the button is visible while it shrinks.
    /// </summary>
    public void AnimateButtonHide(GameObject button, Vector3 initSize, Vector3 dest  )
    { 
        float animationPeriod = 0.45f;

        button.renderer.enabled = true;
        button.transform.localScale = initSize;

        TransformHelper.ITransform sizeTransform = new TransformHelper.LinearSizeTransform( initSize, Vector3.zero, animationPeriod);
        transformHelper.AddTransform(button, sizeTransform);

        TransformHelper.ITransform posTransform = new TransformHelper.LinearPositionTransform(dest, animationPeriod);
        transformHelper.AddTransform(button, posTransform);
    }

    /// <summary>
    /// Grows from initSize to size while moving to dest over 0.45. The later assignment leaves the
    /// scale at zero until the size transform applies.
    /// </summary>
    public void AnimateButtonShow(GameObject button, Vector3 dest, Vector3 initSize, Vector3 size)
    { 
        float animationPeriod = 0.45f;

        button.renderer.enabled = true;
        button.transform.localScale = initSize;
        button.transform.localScale = Vector3.zero;

        TransformHelper.ITransform sizeTransform = new TransformHelper.LinearSizeTransform(initSize, size, animationPeriod);
        transformHelper.AddTransform(button, sizeTransform);

        TransformHelper.ITransform posTransform = new TransformHelper.LinearPositionTransform(dest, animationPeriod);
        transformHelper.AddTransform(button, posTransform);
    }  

    /// <summary>
    /// Moves the button around center at the given distance from initAngle to endAngle over 0.6.
    /// </summary>
    public void AnimateButtonShow(GameObject button, Vector3 center, float distance, float initAngle, float endAngle)
    {
        float animationPeriod = 0.6f;

        button.renderer.enabled = true;

        TransformHelper.ITransform posTransform = new TransformHelper.RotateAroundTransform(center, distance, initAngle, endAngle, animationPeriod);
        transformHelper.AddTransform(button, posTransform);
    }

    /// <summary>
    /// Same rotation as the show overload with the angles swapped, so it plays that path in
    /// reverse.
    /// </summary>
    public void AnimateButtonHide(GameObject button, Vector3 center, float distance, float initAngle, float endAngle)
    {
        float animationPeriod = 0.6f;

        button.renderer.enabled = true;

        TransformHelper.ITransform posTransform = new TransformHelper.RotateAroundTransform(center, distance, endAngle, initAngle, animationPeriod);
        transformHelper.AddTransform(button, posTransform);
    }


    /// <summary>
    /// Cancels any running fade first, so only one fade drives the plane. Then it fades the plane's
    /// alpha to DarkenLimit over DarkenTime and stores the new id.
    /// </summary>
    public void Darken(ActionDelegate listener)
    {
        if (darkTransformId != -1)
        {
            transformHelper.Cancel(darkTransformId);

            darkTransformId = -1;
        }

        darkenListener = listener;

        CreateDarkPlane();

        darkPlane.renderer.enabled = true;

        darkTransformId = transformHelper.AddTransform(
                    darkPlane,
                    OnDarkenFinished,
                    new TransformHelper.LinearAplhaTransform(DarkenLimit, DarkenTime));
   }

    /// <summary>
    /// Sets the alpha at once through sharedMaterial, so other renderers sharing that material
    /// change too. No listener is called.
    /// </summary>
    public void DarkenImmediately()
    {
        if (darkTransformId != -1)
        {
            transformHelper.Cancel(darkTransformId);

            darkTransformId = -1;
        }

        CreateDarkPlane();
        darkPlane.renderer.enabled = true;
        Color clr = darkPlane.renderer.sharedMaterial.color;
        darkPlane.renderer.sharedMaterial.color = new Color(clr.r, clr.g, clr.b, DarkenLimit);
    }

    /// <summary>
    /// Leaves the renderer enabled at alpha 0, whereas a finished Brighten disables it.
    /// </summary>
    public void BrightenImmediately()
    {
        if (darkTransformId != -1)
        {
            transformHelper.Cancel(darkTransformId);

            darkTransformId = -1;
        }

        CreateDarkPlane();

        darkPlane.renderer.enabled = true;
        Color clr = darkPlane.renderer.sharedMaterial.color;
        darkPlane.renderer.sharedMaterial.color = new Color(clr.r, clr.g, clr.b, 0.0f);
    }

    /// <summary>
    /// Does not enable the renderer. OnBrightenFinished disables it once alpha reaches 0.
    /// </summary>
    public void Brighten(ActionDelegate listener)
    {
        if (darkTransformId != -1)
        {
            transformHelper.Cancel(darkTransformId);

            darkTransformId = -1;
        }

        darkenListener = listener;

        CreateDarkPlane();

        darkTransformId = transformHelper.AddTransform(
                    darkPlane,
                    OnBrightenFinished,
                    new TransformHelper.LinearAplhaTransform(0.0f, DarkenTime));
    }

    public void DisableMenu()
    {
        helpMenu.Blocked = true;
        pauseMenu.Blocked = true;
    }

    public void EnableMenu()
    {
        helpMenu.Blocked = false;
        pauseMenu.Blocked = false;
    }

    /// <summary>
    /// Works on the roots cached in Awake, because Find would miss them once they are inactive.
    /// </summary>
    public void EnableGUI()
    {
        gameUIObj.SetActiveRecursively(true);
        pauseMenuObj.SetActiveRecursively(true);
        helpMenuObj.SetActiveRecursively(true);
    }

    public void DisableGUI()
    {
        gameUIObj.SetActiveRecursively(false);
        pauseMenuObj.SetActiveRecursively(false);
        helpMenuObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Release handling. Instructions react only in RELEASE mode, while the game-over screen reacts
    /// to any release. If either overlay is still fading in, the hide is deferred until it becomes
    /// visible.
    /// </summary>
    void OnPressEnded(Press[] p)
    {
        if(isInstructionShown && whenHideInstruction == InstructionHideAction.RELEASE)
        {
            if(isInstructionLoaded)
            {
                HideInstruction();
            }
            else
            {
                disableInstruction = true;
            }
        }

        if(isGameOverShown)
        {
            if(isGameOverLoaded)
            {
                HideGameOver();
            }
            else
            {
                disableGameOver = true;
            }
        }
    }

    void OnPressStarted(Press[] p)
    {
        // Checks the stored hide mode before isInstructionShown, so with no instruction shown this
        // returns early unless the mode is PRESS.
        if ( whenHideInstruction != InstructionHideAction.PRESS )
        {
            return;
        }

        if (isInstructionShown)
        {
            if (isInstructionLoaded)
            {
                HideInstruction();
            }
            else
            {
                disableInstruction = true;
            }

        }
    }

    /// <summary>
    /// Reuses the cached plane, then looks for one named "DarkPlane" in the scene, and only if both
    /// fail builds a new plane. The new plane is scaled to 10000 to cover the view and starts black
    /// and fully transparent.
    /// </summary>
    private void CreateDarkPlane()
    {
        if (darkPlane == null)
        {
            darkPlane = GameObject.Find("DarkPlane");
        }

        if (darkPlane == null)
        {
            darkPlane = PrimitiveHelper.CreatePlaneXY("DarkPlane", PrimitiveHelper.Direction.Negative);

            Material material = (Material)Resources.Load("Materials/ColorizePlaneMaterial");
            darkPlane.renderer.material = material;

            darkPlane.transform.localScale = new Vector3(10000.0f, 10000.0f, 0.0f);
            darkPlane.renderer.material.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }

    #endregion

    #region Events

    private void OnDarkenFinished(GameObject obj, TransformHelper.ITransform t, TransformHelper.TransformDelegateReason r)
    {
        // Acts only when the transform list has finished or was cancelled: it clears the id and
        // then calls the listener.
        if (r == TransformHelper.TransformDelegateReason.TransformListFinished
            || r == TransformHelper.TransformDelegateReason.Canceled)
        {
            darkTransformId = -1;

            if (darkenListener != null)
            {
                darkenListener();
            }
        }
    }

    private void OnBrightenFinished(GameObject obj, TransformHelper.ITransform t, TransformHelper.TransformDelegateReason r)
    {
        if (r == TransformHelper.TransformDelegateReason.TransformListFinished 
            || r == TransformHelper.TransformDelegateReason.Canceled)
        {
            darkTransformId = -1;
            // Hides the plane once it is fully transparent, so it stops rendering.
            darkPlane.renderer.enabled = false;

            if (darkenListener != null)
            {
                darkenListener();
            }
        }
    }
    #endregion

    void OnInstructionVisible()
    {
        // If a press or release came during the fade-in, the instruction is hidden as soon as it
        // is visible.
        isInstructionLoaded = true;
        if(disableInstruction)
        {
            HideInstruction();
        }
    }
}
