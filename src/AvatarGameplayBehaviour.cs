/*
 * Moves the player avatar and tracks its mode. In Fly, FixedUpdate sums pulls from the active
 * light, fans and the lady, caps the speed and moves the transform. Update sets facing, enters
 * portals, restarts after a death animation and opens the pause menu. Trigger contacts lead to
 * Die, OnWin, a diamond pickup or a marked portal, and leaving Fly stops movement. A portal trip
 * is a callback chain: ListenPortal hides and disables the avatar, OnAvatarInvisibleAterPortal
 * teleports it and centers the camera, and OnAvatarVisibleAfterPortal re-enables it and replays a
 * win touched during the trip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarGameplayBehaviour : MonoBehaviour {

	// Constants

    private const string FlyAnimationName = "lot";
    private const string DestroyOnLightAnimationName = "prad";
    private const string DestroyOnBarrierAnimationName = "prad";

	// Public constants

	public const float DEFAULT_VELOCITY_LIMIT = 6.0f;

	public const float KeepVelocityAfterPortalTime = 0.25f;

	// Public enums

	public enum AvatarMode
	{
		Fly,
		DestroyOnLight,
		DestroyOnBarrier,
		Sex
	}
	
	public enum DeathReason
	{
		Light,
		Barrier
	}

	public enum XDirection
	{
		Left,
		Right
	}
	
	public enum YDirection
	{
		Up,
		Down
	}

	/// <summary>
	/// Selects how CalculateAcceleration uses the lady's pull: None skips it, Affect adds it to the
	/// other pulls, and AffectAndIgnoreRest replaces their sum whenever the lady's pull is
	/// non-zero.
	/// </summary>
	public enum LadyAffectType 
	{
		Affect, 
		AffectAndIgnoreRest,
		None
	}

	// Public properties

	public AvatarMode Mode{
		get{
			return mode;
		}
	}

	public bool DeathEnabled { get; set; }

	public LadyAffectType LadyAffect { get; set; }

	public Vector3 Velocity{
		get{ return velocity; }
	}

	public float VelocityLimit{
		get{ return velocityLimit; }
		set{
			velocityLimit = value;
			// sqrVelocityLimit holds the squared limit, so FixedUpdate can compare against
			// sqrMagnitude without a square root. Example: a limit of 6 stores 36.
			sqrVelocityLimit = velocityLimit * velocityLimit;
		}
	}

	public XDirection DirectionX { get; private set; }
	public YDirection DirectionY { get; private set; }

	// Private variables

	private AvatarMode mode;

	private Vector3 velocity;

  	// Properties

	private float velocityLimit = DEFAULT_VELOCITY_LIMIT;

    // Components

    AvatarTypeBehaviour typeBehaviour;
    AvatarLadyBehaviour lady;
    AvatarCameraBehaviour cameraBehaviour;
    MagnesBehaviour magnesBehaviour;

    //Managers

    ObjectManager objectManager;
    LightManager lightManager;
    GameplayManager gameplayManager;
    GameManager gameManager;
    StatisticsController stats;
    SummaryBehaviour summary;

    // Used variables

	private bool shouldMoveCameraToSummary;

	private int moveCameraToSummaryFrameDelay;

	// Portal variables
	private PortalBehaviour portalToGo;
	/// <summary>
	/// A portal that was touched but not yet entered; ListenPortal enters it once the avatar is
	/// within 2 units, and it is cleared after the camera recenters on the destination and by
	/// Reset.
	/// </summary>
	private PortalBehaviour portalToListen;
	/// <summary>
	/// Squared speed limit; it must be refreshed whenever velocityLimit changes,
	/// which the VelocityLimit setter and Start both do.
	/// </summary>
	private float sqrVelocityLimit;
	/// <summary>
	/// True from portal entry until the avatar is visible again; while it is set, touching the lady
	/// only sets winAfterPortal, which OnAvatarVisibleAfterPortal turns into a real win.
	/// </summary>
	private bool isInPortal;
	private bool winAfterPortal;
	private ParticleTrailBehaviour particleTrailBehaviour;

	// Portal2 variables
	private int enterPortalDelay;
	/// <summary>
	/// A portal queued by the delayed EnterPortal overload; enterPortalDelay holds its remaining
	/// Update count, and Update clears it once entered.
	/// </summary>
	private PortalBehaviour enterPortalBehaviour;
	
	//Other variables
	private bool wasRestart;

    //Initial glow variables

    private Light light;
    /// <summary>
    /// Before the light manager starts, this clock moves down and up between 0.5 and
    /// Config.INITIAL_GLOW_TIME, and its ratio to INITIAL_GLOW_TIME sets the light intensity.
    /// </summary>
    private float glowTimer = Config.INITIAL_GLOW_TIME;
    private bool glowTimerCountDown = true;

    //Gameplay variables
    private Vector3 velocityAfterPortal;
    /// <summary>
    /// Seconds left in the after-portal window; Start sets it to -1 so the reversal check stays off
    /// until the first portal exit, and velocityAfterPortal keeps the exit velocity it is compared
    /// with.
    /// </summary>
    private float afterPortalTime;

    private BloodBehaviour blood;
    /// <summary>
    /// Defaults are set here rather than in Start because every Awake runs before any Start, so
    /// values other scripts write in their Start, such as DeathEnabled restored by the options
    /// menu, are kept.
    /// </summary>
    public void Awake()
    {


        DirectionX = XDirection.Right;
        DirectionY = YDirection.Up;
        DeathEnabled = false;
        LadyAffect = LadyAffectType.None;
    } 
  
    // Methods

    public void Start() {
        // Get components
        typeBehaviour = gameObject.GetComponent<AvatarTypeBehaviour> ();
        cameraBehaviour = gameObject.GetComponent<AvatarCameraBehaviour> ();
        magnesBehaviour = gameObject.GetComponent<MagnesBehaviour>();
        light = gameObject.GetComponent<Light>();
        blood = gameObject.GetComponent<BloodBehaviour>();

        // Get managers
        lightManager = FindObjectOfType<LightManager> ();
		lady = FindObjectOfType<AvatarLadyBehaviour>();
		objectManager = FindObjectOfType<ObjectManager> ();
        gameplayManager = FindObjectOfType<GameplayManager>();
        gameManager = FindObjectOfType<GameManager>();
        stats = FindObjectOfType<StatisticsController>();
        summary = FindObjectOfType<SummaryBehaviour>();
        particleTrailBehaviour = GameObject.Find("ParticleTrail").GetComponent<ParticleTrailBehaviour>();


		mode = AvatarMode.Fly;
		velocity = Vector3.zero;

		shouldMoveCameraToSummary = false;

		portalToListen = null;

		sqrVelocityLimit = velocityLimit * velocityLimit;

		SetAnimation();

	    afterPortalTime = -1;
	}

	/// <summary>
	/// Only Fly moves the avatar; in the destroy and Sex modes the position stays put, while the
	/// glow still updates in every mode. Inside FixedUpdate, Time.deltaTime returns the fixed step.
	/// </summary>
	public void FixedUpdate(){
		switch(mode){
		case AvatarMode.Fly:
			float deltaTime = Time.deltaTime;

			// Calculate Acceleration

			Vector3 acceleration = 100 * CalculateAcceleration();
			if(acceleration.sqrMagnitude > 0.010000001f)
				velocity += acceleration * deltaTime;

			// Check velocity limit
			if(velocity.sqrMagnitude > sqrVelocityLimit){
				velocity = velocityLimit * velocity.normalized;
			}

			transform.position += velocity * deltaTime;

                // After portal expire checking
            if(afterPortalTime > 0)
            {
                afterPortalTime -= deltaTime;

                if(Vector3.Dot(velocityAfterPortal.normalized, velocity.normalized) < -0.5f)
                {
                    EnterPortal(objectManager.ActivePortal);
                }
            }

		    CheckParticleTrail(velocity);

			break;
		}
        UpdateInitialGlow();
	}
    
	// Update is called once per frame
	public void Update () {
        // In Sex mode a pending camera move counts frames down. In the destroy modes the restart
        // waits until the death clip, played once, has ended, and wasRestart limits RestartGame to
        // one call until Reset clears it.
        switch(mode){
		case AvatarMode.Sex:
			if(shouldMoveCameraToSummary){
				moveCameraToSummaryFrameDelay--;
				if(moveCameraToSummaryFrameDelay == 0){
                    // Move camera to summary
                    Vector3 summaryPos = GameObject.Find("Summary").transform.position;
                    Camera.main.transform.position = new Vector3(summaryPos.x, summaryPos.y, Camera.main.transform.position.z);
					shouldMoveCameraToSummary = false;

                    // HEART TEST
                    HeartEffectBehaviour effect = FindObjectOfType<HeartEffectBehaviour>();
                    effect.OnCameraMovedToSummary();
				}
			}
			break;
		case AvatarMode.DestroyOnLight:
		case AvatarMode.DestroyOnBarrier:
            if (!animation.isPlaying && !wasRestart) {
                wasRestart = true;
				gameManager.RestartGame(false,false);
            }
			break;
		}
		SetLookDirection();

		ListenPortal();
		// An entry asked for with a delay (LightManager) starts once that many frames have passed.
		if (enterPortalBehaviour != null && --enterPortalDelay < 0) {
			// The pre-decrement means a delay of 2 enters on the third Update after the call, and
			// a delay of 0 enters on the first.
			EnterPortal(enterPortalBehaviour);
			enterPortalBehaviour = null;
		}

        // Control
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
            // pause menu
            PauseGameplayMenu pause = FindObjectOfType<PauseGameplayMenu>();
            // The menu opens only during play and when not already paused, by handing the pause
            // menu its MainButton child as the clicked item.
            if (!gameplayManager.IsPaused && gameManager.CurrState==GameManager.GameState.STATE_PLAY)
            {
                Debug.Log("Po prostu uruchamiam pause menu");
                ClickItemBehaviour item = pause.transform.FindChild("MainButton").GetComponent<ClickItemBehaviour>();
                pause.OnMenuOpenClicked(item);
            }
	    }
	}

    /// <summary>
    /// While waiting, intensity is glowTimer / INITIAL_GLOW_TIME * 1.75, so it peaks at 1.75 and
    /// reads 0.875 at half the time. Once the light manager has started, the timer only falls from
    /// wherever it was, and the light turns off at zero, which ends these updates until Reset turns
    /// it back on.
    /// </summary>
    public void UpdateInitialGlow() {
        if (!lightManager.isStarted()) {

            float deltaTime = Time.deltaTime * Config.INITIAL_GLOW_SPEED;

            if (glowTimerCountDown)
            {
                glowTimer -= deltaTime;
            }
            else
            {
                glowTimer += deltaTime;
            }

            light.intensity = glowTimer / Config.INITIAL_GLOW_TIME * 1.75f;

            if (glowTimer <= 0.5f)
                glowTimerCountDown = false;
            if (glowTimer >= Config.INITIAL_GLOW_TIME)
                glowTimerCountDown = true;
        }
        else
        {
            
            if (light.enabled)
            {
                float deltaTime = Time.deltaTime * Config.INITIAL_GLOW_SPEED;

                glowTimer -= deltaTime;
                light.intensity = glowTimer / Config.INITIAL_GLOW_TIME * 1.75f;

                if (glowTimer <= 0)
                    light.enabled = false;
            }
            
        }
    }
    
	// Public methods

	public void RegisterBalance(){
		Debug.Log("Register Avatar Balance");
		// Registers, by name and with order constants from Config, this component's VelocityLimit
		// and the magnet's MaxDistance.
		AppConfigController.Instance.RegisterFloat("VelocityLimit", this, Config.ORDER_AVATAR_VELOCITY);
		AppConfigController.Instance.RegisterFloat("MaxDistance", magnesBehaviour, Config.ORDER_MAGNES);
	}

	public void Reset(){
		wasRestart = false;
		mode = AvatarMode.Fly;
		velocity = Vector3.zero;
		SetAnimation();
		portalToListen = null;
        light.enabled = true;
        glowTimer = Config.INITIAL_GLOW_TIME;
        glowTimerCountDown = true;
	}

    /// <summary>
    /// The light check kills only in Fly with DeathEnabled, and it does not stop the later checks.
    /// After it, the first matching component decides, in this order: lady, portal, gate, heart,
    /// tile, sprite, fan. Gates, tiles, sprites and fans call Die whatever DeathEnabled says.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        Debug.Log("Avatar: OnTriggerEnter, collider = " + other.name);

        // Check light triggering
        if (other.transform.parent != null ) {
            LightColourBehaviour col = other.transform.parent.gameObject.GetComponent<LightColourBehaviour>();
            LightWhiteBehaviour white = other.transform.parent.gameObject.GetComponent<LightWhiteBehaviour>();
            if ((col != null || white != null) && mode == AvatarGameplayBehaviour.AvatarMode.Fly) {
                if ((col != null && col.isActive()) || (white != null && white.isActive())) {
                    // Light kill
                    if(DeathEnabled)
                        Die(AvatarGameplayBehaviour.DeathReason.Light);
                }
            }
        }

        GameObject obj = other.gameObject;
        
        // Check if it's lady
        AvatarLadyBehaviour lady = obj.GetComponent<AvatarLadyBehaviour>();
        if(lady != null)
        {
            OnWin(lady);
            return;
        }

        // Check if it's portal
        PortalBehaviour portal = obj.GetComponent<PortalBehaviour>();
        // Touching a portal only marks it, and the trip starts in ListenPortal. Blocked portals
        // and a disabled behaviour are skipped, which keeps the destination that
        // OnAvatarInvisibleAterPortal blocks from starting a new trip.
        if(portal != null && !portal.IsBlocked && enabled)
        {
            portalToListen = portal;
            stats.IncrementPortals();
            return;
        }
        
        // Check if it's gate
        GateBehaviour gate = obj.GetComponent<GateBehaviour>();
        if(gate != null)
        {
            Die(DeathReason.Barrier);
            return;
        }

        HeartBehaviour heart = obj.GetComponent<HeartBehaviour>();
        if (heart != null) 
        {
            OnGainHeart(heart);

            gameplayManager.IncrementDiamonds();
            stats.IncrementDiamonds();
            return;
        }

        TileBehaviour tile = obj.GetComponent<TileBehaviour>();
        if(tile != null)
        {
            Die(AvatarGameplayBehaviour.DeathReason.Barrier);
            return;
        }

        SpriteBuilder sprite = obj.GetComponent<SpriteBuilder>();
        if(sprite != null)
        {
            Die(AvatarGameplayBehaviour.DeathReason.Barrier);
            return;
        }

        FanBehaviour fan = obj.GetComponent<FanBehaviour>();
        if (fan != null)
        {
            Die(AvatarGameplayBehaviour.DeathReason.Barrier);
            return;
        }
    }

	public void EnterPortal(PortalBehaviour portalBehaviour){
        Debug.Log("ENTER1");
		portalToListen = portalBehaviour;
        stats.IncrementPortals();
	}

	/// <summary>
	/// Queues the entry instead; Update calls the overload above once the delay runs out, and a
	/// second call replaces any entry already queued.
	/// </summary>
	public void EnterPortal(PortalBehaviour portalBehaviour, int delay){
        Debug.Log("ENTER2");
		enterPortalBehaviour = portalBehaviour;
		enterPortalDelay = delay;
	}

	/// <summary>
	/// The Fly guard makes each death count once: hits during the death animation, or after a win,
	/// cost no further life. The new mode's death clip plays once, and Update watches for its end
	/// to restart.
	/// </summary>
	public void Die(DeathReason reason){
		if(mode != AvatarMode.Fly) return;

		switch(reason){
		case DeathReason.Light:
			mode = AvatarMode.DestroyOnLight;
			break;
		case DeathReason.Barrier:
			mode = AvatarMode.DestroyOnBarrier;
			break;
		}
		gameplayManager.DecrementLife();
		SetAnimation();
        lightManager.disableTimeMeasure();
        particleTrailBehaviour.DisableTrail();
        SoundManager.Instance.PlaySound("Auuu", 0.6f);

        blood.MakeBlood();
	}

	/// <summary>
	/// Setting the event to null first drops earlier subscribers, so calling Magnes again does not
	/// stack handlers before the pull starts.
	/// </summary>
	public void Magnes(){
		magnesBehaviour.OnStart = null;
		magnesBehaviour.OnStart += OnMagnesStart;
		magnesBehaviour.OnStart += OnMagnesFinish;
		magnesBehaviour.StartPullIn();
	}	
	
	/// <summary>
	/// Stops the avatar and faces it the way asked. Using Abs on the x scale means forcing the same
	/// side twice leaves the sprite unchanged instead of flipping it back.
	/// </summary>
	public void ForceXDirection(XDirection dir){
		Debug.Log("FORCE DIRECTION " + dir);
		velocity = Vector3.zero;
		DirectionX = dir;
        switch (dir)
        {
            case XDirection.Right:
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                break;
            case XDirection.Left:
                transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                break;
        }
	}

    // Private methods
    
	private void SetLookDirection(){
		// Facing changes only when speed along an axis reaches 1; slower motion keeps the last
		// facing. For example, velocity (0.5, 2) keeps DirectionX and sets Up; (-1, 0) faces Left,
		// but y of exactly 1 changes nothing because the y tests are strict.
		int a = 1;
		if(velocity.x >= a){
            DirectionX = XDirection.Right;
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }else if(velocity.x <= -a){
            DirectionX = XDirection.Left;
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }

		if(velocity.y > a){
			DirectionY = YDirection.Up;
		}else if(velocity.y < -a){
			DirectionY = YDirection.Down;
		}	

	}

	/// <summary>
	/// Once the touched portal's centre is within 2 units, the trip starts: it stores the linked
	/// destination, fades the avatar out over 1 second, disables this behaviour so Update and
	/// FixedUpdate stop, turns off the active light and hides the trail.
	/// </summary>
	private void ListenPortal(){
        if (portalToListen != null){
			if((portalToListen.transform.position - transform.position).magnitude < 2f)
            {
                SoundManager.Instance.ForcePlaySound("Portal", 0.8f);
                portalToGo = portalToListen.AssignedPortal;
				typeBehaviour.SetInvisible(OnAvatarInvisibleAterPortal, 1f);
				enabled = false;
				DisableCurrentLight();
                isInPortal = true;
                winAfterPortal = false;
                DisableParticleTrail();
                // Avatar is going to portal
            }
		}
	}


	/// <summary>
	/// Fly and Sex share the looping flight clip. The destroy modes play once, so
	/// animation.isPlaying turns false at the end, which lets Update restart.
	/// </summary>
	private void SetAnimation(){
        Debug.Log("SET ANIMATION " + mode);
		switch(mode){
		case AvatarMode.Fly:
            animation.Play(FlyAnimationName);
            animation.wrapMode = WrapMode.Loop;
			break;
        case AvatarMode.DestroyOnLight:
        	animation.Play(DestroyOnLightAnimationName);
        	animation.wrapMode = WrapMode.Once;
        	break;
		case AvatarMode.DestroyOnBarrier:
            animation.Play(DestroyOnBarrierAnimationName);
            animation.wrapMode = WrapMode.Once;
            break;
        case AvatarMode.Sex:
            animation.Play(FlyAnimationName);
            animation.wrapMode = WrapMode.Loop;
            break;
		}
	}

	/// <summary>
	/// Within 0.4 units of the active light the avatar snaps onto it, stops and gets no pull, so
	/// fans and the lady are ignored there. Otherwise, with light (1,0,0), one influencing fan
	/// (0,2,0) and lady (-1,0,0): Affect gives (0,2,0), AffectAndIgnoreRest gives (-1,0,0) and None
	/// gives (1,2,0).
	/// </summary>
	private Vector3 CalculateAcceleration(){
		Vector3 acceleration = Vector3.zero;
		Vector3 pos = transform.position;

		// Get light affection
		IInfluential activeLight = lightManager.getActiveLight();
		if(activeLight!=null){
            GameObject go = (activeLight as MonoBehaviour).gameObject;
			if((go.transform.position - transform.position).magnitude > 0.4f){
				Vector3 ac = activeLight.getAcceleration(transform.position);
				acceleration += ac;
			}else{
				if(!go.transform.position.Equals(transform.position)){
					transform.position = go.transform.position;
				}
				velocity = Vector3.zero;
				return Vector3.zero;
			}
		}
        
		// Get objects influence
		List<FanBehaviour> objs = objectManager.getObjects();
		foreach(FanBehaviour fan in objs){
			if(fan.isInfluencing(transform.position)){
                Vector3 ac = fan.getAcceleration(pos);
				acceleration += ac;
			}
		}

        
		// Get lady influence
		if(LadyAffect != LadyAffectType.None){
			Vector3 ac = lady.getAcceleration(transform.position);
			if(ac != Vector3.zero){
				if(LadyAffect == LadyAffectType.AffectAndIgnoreRest){
                    acceleration = ac;
				}else{
					acceleration += ac;
				}
			}
		}

		return acceleration;
	}

	private void DisableCurrentLight(){
		ILight activeLight = lightManager.getActiveLight() as ILight;
		if(activeLight != null)
			lightManager.turnOff(activeLight, true);
	}

    private void OnGainHeart(HeartBehaviour heart)
    {
        SoundManager.Instance.PlaySound("Crystal", 0.6f);
        DisappearEffect effect = heart.gameObject.GetComponent<DisappearEffect>();
        effect.ShowEffect(DisappearEffect.Effect.UPSCALE);
    }

	private void OnWin(AvatarLadyBehaviour ladyBehaviour){
        // Portal interrupt: the win waits for the portal's end, when OnWin is called again, so
        // the summary values, menu, sound and timer stop below run once.
        if (isInPortal)
        {
            winAfterPortal = true;
            return;
        }

        // Ends the round: stores the summary values, shows the Summary menu, stops the light timer
        // and hides the gameplay menu until OnHeartEffectFinished shows it again. Switching to Sex
        // stops movement in FixedUpdate and turns later Die calls into no-ops.
        summary.storeValues();
        MainMenuManager.Instance.SetActiveMenu("Summary");

        SoundManager.Instance.PlaySound("Kisses", 0.6f);

        lightManager.disableTimeMeasure();

        gameplayManager.DisableMenu();
		// Set lady happy
		ladyBehaviour.State = AvatarLadyBehaviour.AvatarLadyState.Happy;

		// Set sex mode
		mode = AvatarMode.Sex;
		SetAnimation();
		OnCameraCenteredAfterWin();


        // Achievement
        AchievementManager.Instance.OnAchievement(AchievementType.ACHV_LOST_AND_FOUND);
    }
	
	/// <summary>
	/// Drops the summary's dialog bubble from 3 orthographic sizes above the HUD camera to half a
	/// size below it, through a spring toward a point 8% past the target. With the camera at (0,0)
	/// and orthographicSize 5: start (7.1, 15, -4), target (7.1, -2.5, -4), overshoot (7.1, -3.9,
	/// -4).
	/// </summary>
	private void OnCameraCenteredAfterWin(){
        GameObject bubble = summary.transform.FindChild("DialogWindow").gameObject;

		cameraBehaviour.enabled = false;
        Camera hudCamera = GameObject.Find("HUD Camera").camera;
        Vector3 camPosition = hudCamera.transform.position;
        Vector3 bubbleStartPosition = new Vector3(camPosition.x + 7.1f, camPosition.y + 3 * hudCamera.orthographicSize, -4);
        Vector3 bubbleOnePosition = new Vector3(camPosition.x + 7.1f, camPosition.y - .5f * hudCamera.orthographicSize, -4);
        Vector3 bubbleTwoPosition = 0.08f * (bubbleOnePosition - bubbleStartPosition);

        bubble.transform.position = bubbleStartPosition;
        ITransform bubbleTransform = new ST.SpringPositionTransform(bubbleOnePosition, 1.2f, bubbleOnePosition + bubbleTwoPosition, 0.9f);
        TransformManager.Instance.AddTransform(bubble, OnHeartEffectFinished, bubbleTransform);

        // darken

        GameplayManager manager = FindObjectOfType<GameplayManager>();
        manager.Darken(null);
	}

    private void OnHeartEffectFinished(GameObject obj)
    {
        cameraBehaviour.ResetWin();
        gameplayManager.EnableMenu();
        summary.startAnimation(true);
    }

	private void OnCameraCenteredAfterPortal(){
		// Avatar visible
		typeBehaviour.SetVisible(OnAvatarVisibleAfterPortal, 1f);
		cameraBehaviour.enabled = false;

		portalToListen = null;
	}

	/// <summary>
	/// Last step of the trip: the avatar moves again, and the after-portal window opens with the
	/// current velocity as the exit direction. A win touched during the trip is replayed now that
	/// isInPortal is false.
	/// </summary>
	private void OnAvatarVisibleAfterPortal(){
        isInPortal = false;
        enabled = true;
		cameraBehaviour.enabled = true;

        afterPortalTime = KeepVelocityAfterPortalTime;
        velocityAfterPortal = velocity;

        gameplayManager.EnableMenu();

        if (winAfterPortal)
        {
            AvatarLadyBehaviour lady = FindObjectOfType<AvatarLadyBehaviour>();
            OnWin(lady);
        }

        EnableParticleTrail();
	}

	/// <summary>
	/// Second step, once the avatar is invisible: it blocks the destination so that its trigger
	/// does not start a new trip, moves onto it and centers the camera, then continues in
	/// OnCameraCenteredAfterPortal.
	/// </summary>
	private void OnAvatarInvisibleAterPortal(){
		portalToGo.Block();
		transform.position = portalToGo.transform.position;
		cameraBehaviour.Center(OnCameraCenteredAfterPortal);
	}

	private void OnMagnesStart(){
	}

	private void OnMagnesFinish(){
	}

	/**
	 * Method that checks velocity and sets particle trail to active or inactive
	 * @param velocity avatar velocity
	 */
	private void CheckParticleTrail(Vector3 velocity)
	{
        // The trail shows only above a speed of about 0.55 (0.3 squared). It is switched only when
        // its state must change, and a moving avatar passes its velocity to the trail on every
        // step.
        if (velocity.sqrMagnitude <= 0.3f)
        {
			if(particleTrailBehaviour.TrailEnabled())
			{
				particleTrailBehaviour.DisableTrail();
			}
		}
		else
		{
			if(!particleTrailBehaviour.TrailEnabled())
			{
				particleTrailBehaviour.EnableTrail();
			}
			particleTrailBehaviour.SetRandomVelocity(velocity);
		}
	}

	/**
	 * Method that enables particle trail
	 */
	private void EnableParticleTrail()
	{
		particleTrailBehaviour.EnableTrail();
	}

	/**
	 * Method that disables particle trail
	 */
	private void DisableParticleTrail()
	{
		particleTrailBehaviour.DisableTrail();
	}

}
