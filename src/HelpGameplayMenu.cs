/*
 * Runs the in-game helpers menu. A corner main button pauses and darkens the game and fans out
 * three helper buttons: life, light and magnes. Each helper spends one counter from
 * StatisticsController, or opens the helpers shop when its counter is empty. Clicks arrive through
 * ClickItemBehaviour events that are rebound as the menu opens and closes, and the Blocked flag
 * and pauseMenu.Blocked keep input out while animations, dialogs and instructions run.
 * ForceAddLife runs a guided sequence, tracked by forceMode, with animated hands pointing first at
 * the main button and then at the life button.
 */
using System;
using UnityEngine;

public class HelpGameplayMenu : MonoBehaviour
{
    private AvatarGameplayBehaviour         gameplayBehaviour;
    private AvatarCameraBehaviour           cameraBehaviour;
    private AddLightBehaviour               addLightBehaviour;
    private TransformHelper                 transformHelper;
    private GameplayManager                 gameplayManager;
    private PauseGameplayMenu              pauseMenu;
    private LifeBehaviour                   lifeBehaviour;
    
    private GameObject                      mainButton;
    private GameObject                      magnesButton;
    private GameObject                      lifeButton;
    private GameObject                      lightButton;
    private GameObject                      dots;
    private GameObject                      heart;
    private ClickItemBehaviour              mainButtonClick;
    private ClickItemBehaviour              magnesButtonClick;
    private ClickItemBehaviour              lightButtonClick;
    private ClickItemBehaviour              lifeButtonClick;
    
    /// <summary>
    /// World positions computed once in InitMenu from the camera. Opening the menu puts the helper
    /// buttons back at these positions before they animate out.
    /// </summary>
    private Vector3                         mainButtonPosition;
    private Vector3                         lifeButtonPosition;
    private Vector3                         lightButtonPosition;
    private Vector3                         magnesButtonPosition;
    private Vector3                         dotsPosition;
    
    /// <summary>
    /// Both scales come from the same buttonSize in InitMenu, so helper buttons rest at the main
    /// button's size until opening sets them to 120%.
    /// </summary>
    private Vector3                         mainButtonScale;
    private Vector3                         otherButtonScale;
    /// <summary>
    /// Radius at which helper buttons sit from the main button, 55% of buttonSize. It is also
    /// passed to the show and hide animations.
    /// </summary>
    private float                           distance;
    
    private StatisticsController            stats;
    
    private GameObject                      shop;
    private ParticleEmitter                 heartParticleEmitter;
    
    private ObjectManager                   objectManager;
    
    /// <summary>
    /// Steps of the guided life sequence. The Shown values keep the AnimateFirstHand and
    /// AnimateSecondHand loops repeating, and OnAddLifeClicked accepts a click only at
    /// SecondArrowShown.
    /// </summary>
    private enum ForceAddLifeMode
    {
        FirstDialog         = 0,    
        FirstArrowShowing   = 1,
        FirstArrowShown     = 2,
        SecondArrowShowing  = 3,
        SecondArrowShown    = 4,
        SecondDialog        = 5,
    }
    
    /// <summary>
    /// Cleared after a magnes use and set again only by Start and OnLevelStart, so magnes works at
    /// most once between those calls. SetButtonColors also uses it to pick the greyed sprite.
    /// </summary>
    private bool                            allowUseMagnes;
    /// <summary>
    /// True from ForceAddLife until OnForceAddLifeFinished. While it is set, the close, magnes and
    /// light handlers ignore clicks and the menu stays blocked after opening.
    /// </summary>
    private bool                            forceAddLife;
    private ForceAddLifeMode                forceMode;
    
    private GameObject                      hand1;                          
    private GameObject                      hand2;
    private int                             hand2TransformId;  
    private Vector3                         hand1Pos;
    private Vector3                         hand2Pos;
    /// <summary>
    /// Holds the latest second-hand loop so onLifeEffectFinished can cancel it.
    /// </summary>
    private TransformExecutor               secondHandExecutor;
    
    /// <summary>
    /// If left unset, FindElements falls back to Camera.main. The same camera is handed to every
    /// button's ClickItemBehaviour and drives the layout in InitMenu.
    /// </summary>
    public  Camera                          usedCamera;

    /// <summary>
    /// Hides the heart sprite and caches its child particle emitter, both used by the life helper
    /// effect. Each looked-up object must exist, or the member access that follows throws.
    /// </summary>
    public void Awake()
    {
        stats = FindObjectOfType(typeof(StatisticsController))  as StatisticsController;
        shop = GameObject.Find("ShopHelpersMenu");
        heart = transform.FindChild("Heart").gameObject;
        heart.renderer.enabled = false;
        heartParticleEmitter = heart.transform.FindChild("Particles").GetComponent<ParticleEmitter>();
        objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
        lifeBehaviour = FindObjectOfType(typeof(LifeBehaviour)) as LifeBehaviour;
    }
    
    /// <summary>
    /// FindElements must run before InitMenu, which reads the buttons and camera it resolves. The
    /// component then disables itself, so Update stays off until something enables it again.
    /// </summary>
    public void Start()
    {
        FindElements();
        InitMenu();
        Blocked = false;
        PauseMenuOpen = false;
        allowUseMagnes = true;
        forceAddLife = false;
        enabled = false;
    }
    
    /// <summary>
    /// Shared input gate checked first by every click handler. Completion callbacks of animations,
    /// dialogs and instructions clear it.
    /// </summary>
    public bool Blocked { get; set; }
    
    /// <summary>
    /// When true, opening this menu first closes the pause menu.
    /// </summary>
    public bool PauseMenuOpen { get; set; }
    
    public bool IsOpen {get; set;}
    
    /// <summary>
    /// Keeps the main button visible only while addLightBehaviour allows a commit. It runs only
    /// while the component is enabled, which Start and CommitLight switch off.
    /// </summary>
    public void Update()
    {
        mainButton.renderer.enabled = addLightBehaviour.AllowCommit;
    }
    
    /// <summary>
    /// Closes without brightening or unpausing, and rebinds the main button to open the menu.
    /// </summary>
    public void Close()
    {
        HideMenu(false, false);
    }
    
    public void OnLevelStart()
    {
        Debug.Log("HELP MENU:START");
        // Allows one magnes use again.
        allowUseMagnes = true;
    }
    
    public void ForceAddLife()
    {
        // One life helper is granted and saved up front. The guided life click later subtracts
        // one, so the counter ends where it started.
        stats.CounterLifeHelper += 1;
        stats.NotifySave();
        
        forceAddLife = true;
        forceMode = ForceAddLifeMode.FirstDialog;
        
        // Darkens and pauses the game, blocks both menus and pauses life recharge until
        // OnForceAddLifeFinished resumes it.
        gameplayManager.Darken(null);
        gameplayManager.PauseGame();
        pauseMenu.Blocked = true;
        Blocked = true;
        lifeBehaviour.PauseRecharge(true);
        
        // One-button dialog whose click continues the sequence in OnForceFirstDialogClicked.
        gameplayManager.ShowDialog(LanguageManager.Instance.Text[290], 1, OnForceFirstDialogClicked);
    }
    
    private void OnForceFirstDialogClicked(DialogWindowManager dialog, int button)
    {
        // When the fade-in list finishes, input is unblocked and the first hand starts its looping
        // animation.
        TransformExecutionDelegate fadeEvent = delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if (t == TransformEventType.OnListFinished)
            {
                Blocked = false;
                forceMode = ForceAddLifeMode.FirstArrowShown;
                AnimateFirstHand(null, false);
            }
        };
        forceMode = ForceAddLifeMode.FirstArrowShowing;
        // The hand is reset to the local position stored in FindElements, then fades in over 1
        // second.
        hand1.transform.localPosition = hand1Pos;
        ST.VisiblityTransform showArrow = new ST.VisiblityTransform(1.0f, true);
        TransformManager.Instance.AddTransform(hand1, fadeEvent, new ITransform[] { showArrow });
    }
    
    private void AnimateFirstHand(TransformExecutor executor, bool canceled)
    {
        // Runs "Hand1" and passes itself as the completion callback, so the animation repeats
        // while forceMode stays FirstArrowShown. Once the mode moves on, the next completion ends
        // the loop; the executor and canceled arguments are not read.
        if (forceMode == ForceAddLifeMode.FirstArrowShown)
        {  
            ComplexTransform handTransform = TransformManager.Instance.ComplexTransforms["Hand1"];
            TransformExecutor arrowExecutor = new TransformExecutor();
            arrowExecutor.Run(hand1, handTransform, AnimateFirstHand);
        }
    }
    
    private void AnimateSecondHand(TransformExecutor executor, bool canceled)
    {
        // Same self-repeating loop for the second hand, kept alive only while forceMode is
        // SecondArrowShown.
        if (forceMode == ForceAddLifeMode.SecondArrowShown)
        { 
            ComplexTransform handTransform = TransformManager.Instance.ComplexTransforms["Hand2"];

            // Each pass replaces the executor so secondHandExecutor always refers to the running
            // one when it is cancelled.
            secondHandExecutor = new TransformExecutor();
            secondHandExecutor.Run(hand2, handTransform, AnimateSecondHand);
        }
        
    }
    
    private void FindElements()
    {
        // The camera must be settled before it is handed to the buttons below.
        if (usedCamera == null) usedCamera = Camera.main;
        
        gameplayBehaviour   = FindObjectOfType(typeof(AvatarGameplayBehaviour)) as AvatarGameplayBehaviour;
        cameraBehaviour     = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
        addLightBehaviour   = FindObjectOfType(typeof(AddLightBehaviour)) as AddLightBehaviour;
        transformHelper     = FindObjectOfType(typeof(TransformHelper)) as TransformHelper;
        gameplayManager     = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
        pauseMenu          = FindObjectOfType(typeof(PauseGameplayMenu)) as PauseGameplayMenu;
        
        // Each named child must exist under this object, since .gameObject is read straight from
        // the lookup.
        mainButton          = transform.FindChild("MainButton").gameObject;
        magnesButton        = transform.FindChild("MagnesButton").gameObject;
        lifeButton          = transform.FindChild("LifeButton").gameObject;
        lightButton         = transform.FindChild("LightButton").gameObject;
        dots                = transform.FindChild("Dots").gameObject;
        
        mainButtonClick     = mainButton.GetComponent<ClickItemBehaviour>();
        magnesButtonClick   = magnesButton.GetComponent<ClickItemBehaviour>();
        lifeButtonClick     = lifeButton.GetComponent<ClickItemBehaviour>();
        lightButtonClick    = lightButton.GetComponent<ClickItemBehaviour>();
        
        hand1               = mainButton.transform.FindChild("Hand1").gameObject;
        hand2               = lifeButton.transform.FindChild("Hand2").gameObject;
        // Start positions are saved so each guided step can reset its hand before fading it in.
        hand1Pos            = hand1.transform.localPosition;
        hand2Pos            = hand2.transform.localPosition;
        
        mainButtonClick.usedCamera      = usedCamera;
        magnesButtonClick.usedCamera    = usedCamera;
        lifeButtonClick.usedCamera      = usedCamera;
        lightButtonClick.usedCamera     = usedCamera;
        
        // Only the open handler is bound at first. OnMenuOpenClicked later swaps it for
        // OnMenuCloseClicked.
        mainButtonClick.OnClicked += OnMenuOpenClicked;
        
    }
    
    private void InitMenu()
    {
        // Only the main button starts visible.
        magnesButton.renderer.enabled = false;
        lifeButton.renderer.enabled = false;
        lightButton.renderer.enabled = false;
        mainButton.renderer.enabled = true;
        dots.renderer.enabled = false;
        
        // cameraWidth is half the visible width. For example, orthographicSize 5 with aspect 1.6
        // gives cameraWidth 8, buttonSize 4.8 and distance 2.64.
        float cameraSize = usedCamera.orthographicSize;
        float cameraWidth = usedCamera.orthographicSize * usedCamera.aspect;
        float buttonSize = 0.6f * cameraWidth;
        mainButtonScale = new Vector3(buttonSize, buttonSize, 0.1f);
        otherButtonScale = mainButtonScale;
        
        mainButton.transform.localScale = mainButtonScale;
        magnesButton.transform.localScale = otherButtonScale;
        lightButton.transform.localScale = otherButtonScale;
        lifeButton.transform.localScale= otherButtonScale;
        
                                        
                                        
        distance = 0.55f * buttonSize;
        // All three helper angles are 0, so their resting positions are the same point, (distance,
        // 0, 0.1·distance) from the main button. The dots sit at 135 degrees, a quarter of that
        // distance away.
        const float angle0 = 0f;
        const float angle3 = 135f * Mathf.PI / 180f;
        float MagnesAngle = angle0;
        float LifesAngle = angle0;
        float LightAngle = angle0;
        float dotsAngle = angle3;
        
        float offX = 0;
        float offY = 0;
        
        // Anchors the main button at 0.92 of the half-width right of and 0.87 of the half-height
        // below the camera centre. With the camera at the origin, size 5 and width 8, that is
        // (7.36, -4.35, 0). offX and offY are 0, so the (1 - off) factors are 1.
        mainButtonPosition =
            new Vector3(
                usedCamera.transform.position.x + 0.92f * (1 - offX) * cameraWidth,
                usedCamera.transform.position.y - 0.87f * (1 - offY) * cameraSize,
                0f);
        
        lifeButtonPosition = mainButtonPosition + distance *
            new Vector3(Mathf.Cos(LifesAngle), Mathf.Sin(LifesAngle), .1f);

        lightButtonPosition = mainButtonPosition + distance *
            new Vector3(Mathf.Cos(LightAngle), Mathf.Sin(LightAngle), .1f);
                        
        magnesButtonPosition = mainButtonPosition + distance *
            new Vector3(Mathf.Cos(MagnesAngle), Mathf.Sin(MagnesAngle), .1f);
        
        dotsPosition =  mainButtonPosition + 0.25f * distance *
            new Vector3(Mathf.Cos(dotsAngle), Mathf.Sin(dotsAngle), .1f);

        mainButton.transform.position = mainButtonPosition;
        magnesButton.transform.position = magnesButtonPosition;
        lightButton.transform.position = lightButtonPosition;
        lifeButton.transform.position = lifeButtonPosition;
        
        // Holding a helper button shows its instruction; the main button's hold handler is empty.
        mainButtonClick.OnHold   += OnMainButtonHold;
        lifeButtonClick.OnHold   += OnLifeButtonHold;
        lightButtonClick.OnHold  += OnLightButtonHold;
        magnesButtonClick.OnHold += OnMagnesButtonHold;
    }
    
    /// <summary>
    /// Copies the three stats counters into the buttons' count labels. Commit makes each
    /// tk2dTextMesh rebuild with its new text.
    /// </summary>
    public void SetHelpersCountText()
    {
        tk2dTextMesh lifeTm     = transform.FindChild("LifeButton/Count/Text").GetComponent<tk2dTextMesh>();
        tk2dTextMesh lightTm    = transform.FindChild("LightButton/Count/Text").GetComponent<tk2dTextMesh>();
        tk2dTextMesh magnesTm   = transform.FindChild("MagnesButton/Count/Text").GetComponent<tk2dTextMesh>();
        
        lifeTm.text   = Convert.ToString(stats.CounterLifeHelper);
        lightTm.text  = Convert.ToString(stats.CounterLightHelper);
        magnesTm.text = Convert.ToString(stats.CounterMagnesHelper);
        
        lifeTm.Commit();
        lightTm.Commit();
        magnesTm.Commit();
    }
    
    /// <summary>
    /// returnToGame brightens the screen and then re-enables gates and unpauses. With false the
    /// game stays paused, as Close and the light helper need. startLight decides the main button's
    /// state once its 1.3-second animation ends: false rebinds it to open the menu, true only
    /// clears Blocked and leaves the button unbound until CommitLight.
    /// </summary>
    private void HideMenu(bool returnToGame, bool startLight)
    {
        
        ActionDelegate endActionDelegate = delegate ()
        {
            
            // The pause menu is unblocked only after the main button's animation, including the
            // trailing 1-second empty transform.
            pauseMenu.Blocked = false;

            
            if (!startLight)
            {
                mainButtonClick.OnClicked += OnMenuOpenClicked;
            }
            else
            {
                Blocked = false;
            }
            
            
        };
        
        ActionDelegate unpauseActionDelegate = delegate ()
        {
            foreach (GateBehaviour gate in objectManager.Gates) 
                    gate.enabled = true;
            gameplayManager.UnpauseGame();
        };
        
        if (returnToGame)
            gameplayManager.Brighten(unpauseActionDelegate);
        
        Vector3 A = mainButtonScale;
        // The main button shrinks to 60% in 0.1 s and returns to full size in 0.2 s. The empty
        // transform then delays endActionDelegate by another second.
        Vector3 B = 0.6f * mainButtonScale;
        Vector3 C = A;
        
        mainButton.transform.localScale = mainButtonScale;
        TransformHelper.ITransform       stT1 = new TransformHelper.LinearSizeTransform(B, 0.1f);
        TransformHelper.ITransform       stT2 = new TransformHelper.LinearSizeTransform(C, 0.2f);
        TransformHelper.ITransform       esT = new TransformHelper.EmptyTransform(1.0f);
        
        transformHelper.AddTransform(mainButton, endActionDelegate, stT1, stT2, esT);
        
        // Helper buttons animate back toward the main button; angles are passed in radians.
        gameplayManager.AnimateButtonHide(magnesButton, mainButtonPosition, distance, 270 * Mathf.PI/180, 90  * Mathf.PI / 180);
        gameplayManager.AnimateButtonHide(lifeButton,   mainButtonPosition, distance, 270 * Mathf.PI/180, 180 * Mathf.PI / 180);
        gameplayManager.AnimateButtonHide(lightButton,  mainButtonPosition, distance, 270 * Mathf.PI/180, 135 * Mathf.PI / 180);
        
        // Removes the handlers OnMenuOpenClicked bound. Removing a handler that is not bound
        // leaves the event unchanged.
        mainButtonClick.OnClicked   -= OnMenuCloseClicked;
        magnesButtonClick.OnClicked -= OnMagnesClicked;
        lightButtonClick.OnClicked  -= OnAddLightClicked;
        lifeButtonClick.OnClicked   -= OnAddLifeClicked;
        
        gameplayManager.AnimateButtonHide(dots, new Vector3(110, 110, 110),
                  mainButtonPosition - new Vector3(0,0,-0.1f));
        
        pauseMenu.HelpMenuOpen = false;
    }
    
    private void OnMenuOpenClicked(ClickItemBehaviour obj)
    {
        // Ignored while blocked or while a light is being placed.
        if (Blocked) return;
        if (addLightBehaviour.IsWorking) return;
        
        // Sprites are chosen before the buttons appear: magnes goes grey after its use and life
        // goes grey at full lives.
        SetButtonColors();
        
        PluginFactory.GetAnalytics().trackPageView("/Game/Helpers");
        
        // Closes the pause menu so both menus are not open at once.
        if (PauseMenuOpen == true)
        {
            pauseMenu.Close(false);
            PauseMenuOpen = false;
            Blocked = false;
        }
        
        if (forceAddLife)
        {
            // In the guided sequence the first hand fades out over 0.6 s as the menu opens.
            ITransform transform = new ST.VisiblityTransform(0.6f, false);
            TransformManager.Instance.AddTransform(hand1, transform);
        }
        
        // Runs when the second hand has faded in: it unblocks this menu, sets SecondArrowShown so
        // the life click is accepted, and starts the second-hand loop.
        TransformExecutionDelegate handVisible = delegate(int id, GameObject handObj, ITransform transform, TransformEventType t)
        {
            if (t == TransformEventType.OnListFinished)
            {
                Blocked = false;
                forceMode = ForceAddLifeMode.SecondArrowShown;
                AnimateSecondHand(null, false);
            }
        };
        
        // Runs once darkening ends. Outside the guided sequence both menus unblock here. Inside it
        // they stay blocked, and the second hand fades in from its stored position.
        ActionDelegate ad = delegate ()
        {
            if (!forceAddLife)
            {
                Blocked = false;
                pauseMenu.Blocked = false;
            }
            pauseMenu.HelpMenuOpen = true;
            IsOpen = true;
            
            if (forceAddLife)
            {
                hand2.transform.localPosition = hand2Pos;
                ITransform transform = new ST.VisiblityTransform(0.6f, true);
                TransformManager.Instance.AddTransform(hand2, handVisible, new ITransform[] { transform });
            }
        };
        
        SetHelpersCountText();
        
        // Pausing comes first; ad only fires when darkening completes, so clicks stay blocked
        // until then.
        gameplayManager.PauseGame();
        gameplayManager.Darken(ad);
        
        
        magnesButton.renderer.enabled = true;
        lifeButton.renderer.enabled = true;
        lightButton.renderer.enabled = true;
        
        Vector3 A = mainButtonScale;
        // The main button dips to 70% in 0.1 s and settles at 120% in 0.2 s. It stays at 120%
        // while the menu is open and is set back to full size on hide.
        Vector3 B = 0.7f * A;
        Vector3 C = 1.2f * A;
        
        mainButton.transform.localScale = mainButtonScale;
        TransformHelper.ITransform       stT1 = new TransformHelper.LinearSizeTransform(B, 0.1f);
        TransformHelper.ITransform       stT2 = new TransformHelper.LinearSizeTransform(C, 0.2f);
        
        transformHelper.AddTransform(mainButton, stT1, stT2);
        
                
        // Helper buttons start from their resting positions at 120% scale before the show
        // animation moves them.
        magnesButton.transform.position = magnesButtonPosition;
        lightButton.transform.position = lightButtonPosition;
        lifeButton.transform.position = lifeButtonPosition;
        
        magnesButton.transform.localScale = C;
        lightButton.transform.localScale = C;
        lifeButton.transform.localScale = C;

        gameplayManager.AnimateButtonShow(magnesButton, mainButtonPosition, distance, 270 * Mathf.PI/180, 100 * Mathf.PI / 180);
        gameplayManager.AnimateButtonShow(lifeButton,   mainButtonPosition, distance, 270 * Mathf.PI/180, 170 * Mathf.PI / 180);
        gameplayManager.AnimateButtonShow(lightButton,  mainButtonPosition, distance, 270 * Mathf.PI/180, 135 * Mathf.PI / 180);
                
        // The open handler is removed and the close handler added, so the next main-button tap
        // closes the menu.
        mainButtonClick.OnClicked -= OnMenuOpenClicked;
        
        dots.renderer.enabled = true;
        // Subtracting a negative z places the dots 0.1 further along z than the main button, and
        // they start at zero scale.
        dots.transform.position = mainButtonPosition - new Vector3(0,0,-0.1f);
        dots.transform.localScale = Vector3.zero;
        gameplayManager.AnimateButtonShow(dots, dotsPosition, 
                  Vector3.zero, new Vector3(110, 110, 110));
        
        pauseMenu.Blocked = true;
        
        mainButtonClick.OnClicked += OnMenuCloseClicked;
        magnesButtonClick.OnClicked += OnMagnesClicked;
        lightButtonClick.OnClicked += OnAddLightClicked;
        lifeButtonClick.OnClicked += OnAddLifeClicked;
        
        // Gates stay disabled while the menu is open. HideMenu's unpause callback or CommitLight
        // re-enables them.
        foreach (GateBehaviour gate in objectManager.Gates) 
                gate.enabled = false;
        
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
        
        // Blocked stays true until ad runs after darkening, or until handVisible in the guided
        // sequence.
        Blocked = true;
    }
    
    public void OnMenuCloseClicked(ClickItemBehaviour obj)
    {
        // Ignored while blocked, during the guided sequence, or while a light is being placed.
        if (Blocked) return;
        if (forceAddLife) return;
        if (addLightBehaviour.IsWorking) return;
        
        HideMenu(true, false);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
        IsOpen = false;
        
    }
    
    private void OnMagnesClicked(ClickItemBehaviour obj)
    {
        if (Blocked) return;
        if (forceAddLife) return;
        
        // Saves the pause menu's block state before this click forces it on, so both outcomes can
        // restore it.
        bool pauseBlocked = pauseMenu.Blocked;
        
        // A second use before OnLevelStart only plays the fail sound.
        if (!allowUseMagnes)
        {
            Debug.Log("MAGNES JUZ BYL UZYTY");
            SoundManager.Instance.ForcePlaySound("Fail", 0.7f);
            return;
        }
        
        
        // Spends and saves one magnes, blocks further use, triggers the effect on the avatar, and
        // closes the menu with the game resumed.
        ActionDelegate realDoMagnesClicked = delegate ()
        {
            allowUseMagnes = false;
            PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Magnet");
            stats.CounterMagnesHelper -= 1;
            stats.WasMagnesUsed = true;
            SetHelpersCountText();
            gameplayBehaviour.Magnes();
            HideMenu(true, false);
            pauseMenu.Blocked = pauseBlocked;
            stats.NotifySave();
            
        };
        
        // Runs after the click animation. The first use goes through an instruction that proceeds
        // on release. An empty counter opens the shop at index 2 with the menu left open.
        ActionDelegate ad = delegate ()
        {
            if (stats.CounterMagnesHelper > 0)
            {
                if (stats.WasMagnesUsed)
                {
                    realDoMagnesClicked();
                }
                else
                {
                    gameplayManager.ShowInstruction(9, realDoMagnesClicked, GameplayManager.InstructionHideAction.RELEASE);
                }
            }
            else
            {
                pauseMenu.Blocked = pauseBlocked;
                PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Empty");
                GoToShop(2);
            }
        };
        
        pauseMenu.Blocked = true;
        gameplayManager.AnimateButtonClick(magnesButton, ad);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
    }
    
    private void OnAddLightClicked(ClickItemBehaviour obj)
    {
        if (Blocked) return;
        if (forceAddLife) return;
        
        // The pause menu is blocked at once; the success path unblocks it inside doRealAddLight.
        pauseMenu.Blocked = true;
        // The game stays paused while the light is placed, because HideMenu gets returnToGame
        // false; CommitLight later brightens and unpauses. addLightBehaviour is looked up again
        // before AddLight.
        ActionDelegate doRealAddLight = delegate ()
        {
            pauseMenu.Blocked = false;
            PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Light");
            stats.CounterLightHelper -= 1;
            stats.WasLightUsed = true;
            stats.NotifySave();
            SetHelpersCountText();
            addLightBehaviour = FindObjectOfType(typeof(AddLightBehaviour)) as AddLightBehaviour;
            addLightBehaviour.AddLight();
            
            // startLight true leaves the main button unbound, and HideMenu clears Blocked after
            // its animation.
            HideMenu(false, true);
            
            // Makes sure no open handler is left on the main button until CommitLight rebinds it.
            mainButtonClick.OnClicked   -= OnMenuOpenClicked;
            
        };
        
        ActionDelegate ad = delegate ()
        {
            if (stats.CounterLightHelper > 0)
            {
                if (stats.WasLightUsed)
                {
                    doRealAddLight();
                }
                else
                {
                    gameplayManager.ShowInstruction(8, doRealAddLight, GameplayManager.InstructionHideAction.RELEASE);
                }
            }
            else
            {
                PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Empty");
                GoToShop(1);
            }
        };
        
        // Recalculates the tap-hand position before the light is placed.
        HandsBehaviour handBehaviour = FindObjectOfType(typeof(HandsBehaviour)) as HandsBehaviour;
        handBehaviour.CalculateTapHandPosition();
        
        // Set before the click animation. On the success path HideMenu(false, true) clears it.
        Blocked = true;
        gameplayManager.AnimateButtonClick(lightButton, ad);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
    }
    
    /// <summary>
    /// Ends the guided sequence: clears its flag and both blocks, and resumes the life recharge
    /// paused in ForceAddLife.
    /// </summary>
    private void OnForceAddLifeFinished(DialogWindowManager dialog, int button)
    {
        forceAddLife = false;
        Blocked = false;
        pauseMenu.Blocked = false;
        lifeBehaviour.PauseRecharge(false);
        
    }
    
    private void OnAddLifeClicked(ClickItemBehaviour obj)
    {
        if (Blocked) return;
        // During the guided sequence a click is accepted only once the second hand is shown.
        if ((forceAddLife) && (forceMode != ForceAddLifeMode.SecondArrowShown)) return;
        // At full lives the click plays the fail sound and changes nothing.
        if (gameplayManager.CurrLifes >= gameplayManager.TotalLifes)
        {
            SoundManager.Instance.ForcePlaySound("Fail", 0.7f);
            return;
        }
        Blocked = true;
        
        // Runs when the heart's flight ends. It spends and saves one life helper, stops the
        // particles, adds the life and fades the heart out over 0.4 s.
        TransformExecutor.ExecuteDelegate onLifeEffectFinished = delegate (TransformExecutor executor, bool canceled)
        {
            stats.CounterLifeHelper -= 1;
            stats.WasLifeUsed = true;
            stats.NotifySave();
            SetHelpersCountText();
            
            heartParticleEmitter.emit = false;
            gameplayManager.IncreamentLife();
            
            ITransform transform = new ST.VisiblityTransform(0.4f, false);
            TransformManager.Instance.AddTransform(heart, transform);
            
            // In the guided sequence, also stops the second-hand loop, hides that hand and shows
            // the closing dialog.
            if (forceAddLife)
            {
                secondHandExecutor.Cancel();
                
                ITransform hideArrow = new ST.VisiblityTransform(0.4f, false);
                TransformManager.Instance.AddTransform(hand2, hideArrow);
                
                LifeBehaviour lifeBehaviour = FindObjectOfType(typeof(LifeBehaviour)) as LifeBehaviour;
                // [x] becomes LifeRechargeTime divided by 60 and truncated; for example, 1530
                // gives 25.
                string text = LanguageManager.Instance.Text[291].Replace("[x]", Convert.ToString((int)(lifeBehaviour.LifeRechargeTime / 60f)));
                
                gameplayManager.ShowDialog(text, 1, OnForceAddLifeFinished);
            }
            
            // Cleared here even in the guided sequence. forceAddLife still makes the close, magnes
            // and light handlers ignore clicks until the dialog closes.
            Blocked = false;
        };
        
        ActionDelegate doRealAddLife = delegate ()
        {
            PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Life");
            
            // The heart starts white at the life button's position and scale, with particles on.
            tk2dSprite heartSprite = heart.GetComponent<tk2dSprite>();
            heartSprite.color = Color.white;
            heart.renderer.enabled = true;
            heart.transform.position = lifeButton.transform.position;
            heart.transform.localScale = lifeButton.transform.localScale;
            heartParticleEmitter.emit = true; 
            
            ComplexTransform complexTransform = TransformManager.Instance.ComplexTransforms["HeartTransform"];
            // The second simple transform of "HeartTransform" gets the life icon's position as its
            // Target before each run.
            complexTransform.SimpleTransforms[1].SetValue("Target", GameObject.Find("GameUI/IconLife").transform.position);
            
            TransformExecutor transformExecutor = new TransformExecutor();
            transformExecutor.Run(heart, complexTransform, onLifeEffectFinished);
            
            // The menu closes and the game resumes while the heart is still flying.
            HideMenu(true, false);
        };
        
        // Unlike the other helpers, there is no click animation; ad runs at once. The guided
        // sequence skips the first-use instruction, and an empty counter opens the shop at index
        // 0.
        ActionDelegate ad = delegate ()
        {
            if (stats.CounterLifeHelper > 0)
            {
                if (stats.WasLifeUsed || forceAddLife)
                {
                    doRealAddLife();
                }
                else
                {
                    gameplayManager.ShowInstruction(7, doRealAddLife, GameplayManager.InstructionHideAction.RELEASE);
                }
            }
            else
            {
                PluginFactory.GetAnalytics().trackPageView("/Game/Helpers/Empty");
                GoToShop(0);
            }
        };
        
        ad();
        
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
    }
    
    
    
    
    /*
     * Wciskajac CommitLight wciskamy tez mainButton - dlatego wywalamy
     * metode z callbacka
     * 
     */
    public void CommitLight()
    {
        // Finishes a light placement. After brightening, the light is committed, the game
        // unpaused, the pause menu unblocked and gates re-enabled.
        ActionDelegate ad = delegate ()
        {
            addLightBehaviour.Commit();
            gameplayManager.UnpauseGame();
            pauseMenu.Blocked = false;
            foreach (GateBehaviour gate in objectManager.Gates) 
                    gate.enabled = true;
        };
        
        addLightBehaviour.StopMoving();
        gameplayManager.AnimateButtonClick(mainButton, null);
        // Clearing the event first leaves OnMenuOpenClicked as the main button's only handler,
        // whatever was bound during placement.
        mainButtonClick.OnClicked = null;
        mainButtonClick.OnClicked += OnMenuOpenClicked;
            
        gameplayManager.Brighten(ad);
        
        
        // Turns Update off, so main-button visibility stops following AllowCommit.
        enabled = false;
    }
    
    private void OnMainButtonHold(ClickItemBehaviour obj)
    {
    }
    
    /// <summary>
    /// Holding a helper button blocks both menus and shows the same instruction index its click
    /// uses on first use. OnInstructionHidden unblocks both menus when it is released.
    /// </summary>
    private void OnLifeButtonHold(ClickItemBehaviour obj)
    {
        Debug.Log("Life hold");
        Blocked = true;
        pauseMenu.Blocked = true;
        gameplayManager.ShowInstruction(7,
            new ActionDelegate(OnInstructionHidden),
            GameplayManager.InstructionHideAction.RELEASE);        
    }
    private void OnLightButtonHold(ClickItemBehaviour obj)
    {
        Debug.Log("Light hold");
        Blocked = true;
        pauseMenu.Blocked = true;
        gameplayManager.ShowInstruction(8,
            new ActionDelegate(OnInstructionHidden),
            GameplayManager.InstructionHideAction.RELEASE);    
    }
    
    private void OnMagnesButtonHold(ClickItemBehaviour obj)
    {
        Debug.Log("Magnes hold");
        Blocked = true;
        pauseMenu.Blocked = true;
        gameplayManager.ShowInstruction(9,
            new ActionDelegate(OnInstructionHidden),
            GameplayManager.InstructionHideAction.RELEASE);
    }
    
    /// <summary>
    /// Completion callback for the hold instructions.
    /// </summary>
    private void OnInstructionHidden()
    {
        Blocked = false;
        pauseMenu.Blocked = false;
    }
    
    /// <summary>
    /// index picks the shop page; the callers pass 0 for life, 1 for light and 2 for magnes.
    /// </summary>
    private void GoToShop(int index)
    {
        FlymeTransitionManager flymeTransition = FindObjectOfType(typeof(FlymeTransitionManager)) as FlymeTransitionManager;
        flymeTransition.ShareElements("ShopHelpersMenu");
        
        TouchMenuManager shopMenu = MainMenuManager.Instance.Menus["ShopHelpersMenu"];
        // Every shop button goes to frame 0 except HelpersButton, which goes to frame 2.
        foreach (MenuElement element in shopMenu.Elements.Values)
        {
            ButtonBehavior button = element as ButtonBehavior;
            if (button != null)
                button.setFrame(button.name == "HelpersButton" ? 2 : 0);
        }
        (shopMenu.Elements["ScreenBlinds2"] as ScreenBehavior).setFrame(0);
        // HelpersButton stops responding and StarsButton responds.
        shopMenu.Elements["HelpersButton"].ResponseForEvents = false;
        shopMenu.Elements["StarsButton"].ResponseForEvents = true;
        ScrollableWindow scrollableWindow = shopMenu.Elements["Ekran"] as ScrollableWindow;
        // The "Ekran" scroll window jumps straight to the page for index, and its elements are
        // repositioned to match.
        scrollableWindow.Position = scrollableWindow.NumberToPosition(index);
        scrollableWindow.UpdateElementPositions();
        
        // Centres the shop midway between this menu's and the pause menu's main buttons; for
        // example, x positions 7 and 5 give 6.
        Vector3 pos = 0.5f * (GameObject.Find("HelpMenu/MainButton").transform.position + GameObject.Find("PauseMenu/MainButton").transform.position);
        shop.transform.position = pos;
        
        MainMenuManager.Instance.SetActiveMenu("ShopHelpersMenu");
    
        
        // The gameplay GUI and menus are turned off and background music plays while the shop is
        // active.
        gameplayManager.DisableGUI();
        gameplayManager.DisableMenu();
        SoundManager.Instance.PlayMusic("BackgroundSound");
    }
    
    /// <summary>
    /// Picks each helper sprite by name. Magnes uses the black variant after its use, and life uses
    /// it when lives are full.
    /// </summary>
    private void SetButtonColors()
    {
        tk2dSprite magnesSprite = magnesButton.GetComponent<tk2dSprite>();
        string spriteName = (allowUseMagnes ? "HM_magnes" : "HM_magnes_black");
        magnesSprite.spriteId = magnesSprite.GetSpriteIdByName(spriteName);
        
        tk2dSprite lifeSprite = lifeButton.GetComponent<tk2dSprite>();
        spriteName = (gameplayManager.CurrLifes < gameplayManager.TotalLifes ? "HM_lifes" : "HM_lifes_black");
        lifeSprite.spriteId = lifeSprite.GetSpriteIdByName(spriteName);
    }
}
