/*
 * Drives a timed light bulb. Once turned on, FixedUpdate counts down colour stages of transTime
 * seconds each, advancing state and blending the bulb tint from one entry of colours to the next,
 * with the glow tinted alongside. Reaching LightState.INACTIVE reports to
 * LightManager.turnOff(this, false). init sets the totals from the starting state, and Start looks
 * up the child sprites and resets through prepare. getAcceleration gives a constant-strength pull
 * toward the bulb.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class LightColourBehaviour : MonoBehaviour, IInfluential, ILight {
    public const string BULB_ACTIVE_NAME = "g_bulb1on_128x128";
    public const string BULB_INACTIVE_NAME = "g_bulb2off_128x128";
    public const string FX_ACTIVE_NAME = "g_bulb1on2_128x128";
    public const string FX_INACTIVE_NAME = "g_bulb2off2_128x128";

	public const float TRANSITION_TIME_NORMAL = 1.4f;
	public const float TRANSITION_TIME_FAST = 0.2f;

    public const float TRANSITION_ANGLES_NORMAL = 720f;
    public const float TRANSITION_ANGLES_FAST = 360f;
	public const int TRANSITIONS = 3;

    private static readonly Vector3 ROTATION_AXIS = new Vector3(0, 0, 1);

    private enum LightMode
    {
        MODE_NORMAL,
		MODE_FAST
    }

	/// <summary>
	/// Indexed by (int)state for the current colour and (int)state + 1 for the colour the stage
	/// blends toward.
	/// </summary>
	private Color[] colours = {Color.green, Color.yellow, Color.red, Color.red};
    private Color COLOR_INACTIVE = Color.red;

    private Transform bulb;
    private Transform fx;
    private tk2dSprite spriteBulb;
    private tk2dSprite spriteFX;
	private tk2dSprite spriteDecor;

    private FlyBehaviour fly;
    private GlowBehaviour glow;

    private LightManager manager;

	private LightState initState;
	private LightState state;
	private bool activated;
	private bool burnt;

	private float time;
	private float sumTime;
	private float transTimeNormal;
    
 
    
    private float totalTimeNormal;
    private float totalTimeFast;
	private float totalAnglesNormal;
    private float totalAnglesFast;
   
    private float rotTotalTime;
    private float rotTotalAngles;

    private float transTime;
	private float transTotalTime;
    
    public float BurnTime
    {
        get
        {
            return transTimeNormal;
        }
        set {
            transTimeNormal = value;
            // Changing the burn time re-runs init with the last starting state so all totals are
            // recomputed.
            init(initState);
        }
    }
	private float maxForce;
	public float MaxForce {
		get { return maxForce; }
		set { maxForce = value; }
	}

	private GameplayManager gameplayManager;
	
	public void init(LightState state) {
		initState = state;
	    // Totals scale with the stages left: TRANSITIONS minus the starting state's number, times
	    // the per-stage time or angle.
	    totalTimeNormal = (TRANSITIONS-(int)state)*transTimeNormal;
	    totalTimeFast = (TRANSITIONS-(int)state)*TRANSITION_TIME_FAST;
        totalAnglesNormal = (TRANSITIONS - (int)state) * TRANSITION_ANGLES_NORMAL;
        totalAnglesFast = (TRANSITIONS - (int)state) * TRANSITION_ANGLES_FAST;
        transTotalTime = totalTimeNormal;
        setMode(LightMode.MODE_NORMAL);
    }

    /// <summary>
    /// Rescales progress to the new mode. The remaining rotation time and angles keep the same
    /// fraction, and time within the current stage keeps its proportion; for example, 0.7 s left of
    /// 1.4 s becomes 0.1 s of 0.2 s in fast mode.
    /// </summary>
    private void setMode(LightMode mode)
    {
        switch (mode)
        {
            case LightMode.MODE_NORMAL:
                rotTotalTime = getRemainingTime(sumTime, totalTimeNormal, transTotalTime);
                rotTotalAngles = getRemainingAngles(sumTime, totalTimeNormal, totalAnglesNormal);
                time = time / transTime * transTimeNormal;
                transTime = transTimeNormal;
                transTotalTime = totalTimeNormal;
                break;
            case LightMode.MODE_FAST:
                rotTotalTime = getRemainingTime(sumTime, totalTimeFast, transTotalTime);
                rotTotalAngles = getRemainingAngles(sumTime, totalTimeNormal, totalAnglesFast);
                time = time / transTime * TRANSITION_TIME_FAST;
                transTime = TRANSITION_TIME_FAST;
                transTotalTime = totalTimeFast;
                break;
        }
    }

    private float getRemainingTime(float time, float currTotal, float prevTotal)
    {
        // Applies the remaining fraction of the previous total to the new one. For example, 2.1 s
        // spent of 4.2 s leaves half, so a new total of 0.6 gives 0.3.
        return currTotal - time / prevTotal * currTotal;
    }

    private float getRemainingAngles(float time, float totalTime, float distance)
    {
        return distance - time / totalTime * distance;
    }


	private void Awake()
	{
		transTimeNormal = TRANSITION_TIME_NORMAL;
	}

    // Use this for initialization
    private void Start () {
        manager = GameObject.Find("LightManager").GetComponent<LightManager>();
		bulb = transform.Find("Bulb");
		fx = transform.Find("FX");
        fly = transform.Find("Fly").GetComponent<FlyBehaviour>();
        glow = GetComponent<GlowBehaviour>();
        spriteBulb = bulb.GetComponent<tk2dSprite>();
        spriteFX = fx.GetComponent<tk2dSprite>();
        spriteDecor = transform.Find("LightDecor").GetComponent<tk2dSprite>();

        gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;

        SetGraphics();
        // prepare copies transTime, which only setMode assigns, so init must run before Start for
        // the first stage to have a length.
        prepare ();
	}

    // Update is called once per frame
    private void Update () {
	}

    private void FixedUpdate()
    {
        // Burning pauses while the light is off or the game is paused. Inside FixedUpdate, Unity's
        // Time.deltaTime returns the fixed step.
        if (isActive() && !gameplayManager.IsPaused)
        {
            burnLight();
        }
    }

    private void burnLight()
    {
        time -= Time.deltaTime;
        sumTime += Time.deltaTime;
        if (time <= 0) {
            state = state + 1;
            // Carries the overshoot into the next stage: with transTime 1.4 and time -0.02, the
            // next stage starts at 1.38.
            time = transTime + time;
			if (state == LightState.INACTIVE) {
                manager.turnOff(this, false);
            }
        }
        else
        {
            // Fraction of the current stage elapsed, from 0 at its start to 1 at its end.
            float currPercent = (transTime - time) / transTime;
            Color middle = getColor(colours[(int)state], colours[(int)state + 1], currPercent);
            Color colorNeeded = getColor(colours[(int)state], colours[(int)state + 1], currPercent);
            // In the red stage the bulb fades to transparent while the glow blends from the next
            // colour toward gray and fades too. In other stages the glow takes only the new RGB
            // and keeps its own alpha.
            if (state == LightState.RED)
            {
                middle = makeTransparent(middle, currPercent);
                colorNeeded = getColor(colours[(int) state + 1], Color.gray, currPercent);
                colorNeeded = makeTransparent(colorNeeded, currPercent);
                setGlowColor(colorNeeded, false);
            }else
            {
                 setGlowColor(colorNeeded, true);
            }
            setColor(middle);
        }

    }

	private void rotateLight()
    {
		bulb.Rotate(ROTATION_AXIS, Time.deltaTime*rotTotalAngles/(rotTotalTime));
    }

	private void prepare() {
        activated = false;
        burnt = false;
        state = initState;
        time = transTime;
        sumTime = 0;
		SwitchGraphics();
		setColor(colours[(int)state]);
    }

	public void turnOn() {
        activated = true;
        glow.Glow(true, GlowBehaviour.SHOW_TIME);
		SwitchGraphics();
	}

    public void turnOff(bool userIntent)
    {
        // A user switch-off only pauses burning. The other path marks the light burnt, resets
        // rotation and colour, and removes it from the manager.
        if (userIntent)
        {
            activated = false;
        }else
        {
            activated = false;
            burnt = true;
            state = LightState.INACTIVE;
            time = 0;
            bulb.transform.rotation = Quaternion.identity;
            setColor(COLOR_INACTIVE);
            manager.Remove(this);
        }
        glow.Glow(false, GlowBehaviour.HIDE_TIME);
		SwitchGraphics();
	}

    public LightClass getType() {
        return LightClass.COLOR;
    }

	public bool isBurnt() {
        return burnt;
    }

	public bool isFresh() {
        // True until the first burning step adds time.
        return sumTime == 0;
    }

	public bool isActive() {
		return activated;
	}

    private Color getColor(Color c1, Color c2, float percent)
    {
        float red = c1.r + (c2.r - c1.r) * percent;
		float green = c1.g + (c2.g - c1.g) * percent;
		float blue = c1.b + (c2.b - c1.b) * percent;
		return new Color(red, green, blue, c1.a);
	}

    private Color makeTransparent(Color color, float percent)
    {
        color.a = 1 - percent;
        return color;
    }

    private void setColor(Color color)
    {
		spriteBulb.color = color;
    }

    private void setGlowColor(Color color, bool omitAlpha)
	{
		glow.SetColor(color, omitAlpha);
    }

	private void SetGraphics()
	{
	    WorldTheme theme = WorldManager.Instance.CurrTheme;
        tk2dSpriteCollectionData data = WorldManager.Instance.GetCollection(theme);
		spriteDecor.SwitchCollectionAndSprite(data,0);
	    // Switches to the theme's collection first, then looks up the decor sprite by the name the
	    // manager gives for theme number minus one. It also sets every gate's graphic for the
	    // theme.
	    int id = spriteDecor.GetSpriteIdByName(manager.GetDecorName((int)theme-1));
		spriteDecor.SwitchCollectionAndSprite(data, id);

        ObjectManager objManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
        foreach (GateBehaviour gate in objManager.Gates)
        {
            gate.SetGraphic(theme);
        }
	}
	
	private void SwitchGraphics()
	{
		if (!activated)
		{
			spriteBulb.spriteId = spriteBulb.GetSpriteIdByName(BULB_INACTIVE_NAME);
			spriteFX.spriteId = spriteFX.GetSpriteIdByName(FX_INACTIVE_NAME);
		    fly.EndAnimation();
		}
		else
		{
			spriteBulb.spriteId = spriteBulb.GetSpriteIdByName(BULB_ACTIVE_NAME);
			spriteFX.spriteId = spriteFX.GetSpriteIdByName(FX_ACTIVE_NAME);
            fly.StartAnimation();
		}
	}

    public GameObject getGameObject()
    {
        return gameObject;
    }

    /// <summary>
    /// Pulls toward the bulb in the XY plane with fixed magnitude maxForce regardless of distance.
    /// At zero distance, Normalize leaves a zero vector.
    /// </summary>
    public Vector3 getAcceleration(Vector3 pos)
    {
        Vector3 res = bulb.transform.position - pos;
        res.z = 0;
        res.Normalize();
        res *= maxForce;
        return res;
    }
}
