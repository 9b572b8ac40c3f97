/*
 * A white light that LightManager turns on and off. While on, it shows the active bulb and FX
 * sprites, glows and runs the fly animation. getAcceleration pulls a position toward the bulb with
 * a strength of MaxForce. Start finds the child objects Bulb, FX, Fly and LightDecor and the
 * LightManager by name, picks the decoration for the current world theme, and then shows the light
 * as off. isBurnt is always false and isFresh always true, so the light can be chosen again at any
 * time.
 */
using UnityEngine;

public class LightWhiteBehaviour : MonoBehaviour, IInfluential, ILight
{
	private const string BULB_ACTIVE_NAME = "g_bulb1on_128x128";
	private const string BULB_INACTIVE_NAME = "g_bulb2off_128x128";
	private const string FX_ACTIVE_NAME = "g_bulb1on2_128x128";
	private const string FX_INACTIVE_NAME = "g_bulb2off2_128x128";
	
	private const float TOTAL_TIME = 4.2f;
	private const float TOTAL_ANGLES = 2160f;
	private const float ACCELERATION = 50f;
	
	private static readonly Vector3 ROTATION_AXIS = new Vector3(0f, 0f, 1f);
	
	private Transform bulb;
	private Transform fx;
	private tk2dSprite spriteBulb;
	private tk2dSprite spriteFX;
	private tk2dSprite spriteDecor;
	private FlyBehaviour fly;
	private GlowBehaviour glow;
	private LightManager manager;

	private LightState initState;
	private LightState state;  // stan żarówki
	private float time;        // czas świecenia
	private float maxForce;

	// Use this for initialization
	void Start ()
	{
		manager = GameObject.Find("LightManager").GetComponent<LightManager>();
		bulb = transform.Find("Bulb");
		fx = transform.Find("FX");
		fly = transform.Find("Fly").GetComponent<FlyBehaviour>();
		glow = GetComponent<GlowBehaviour>();
		spriteBulb = bulb.GetComponent<tk2dSprite>();
		spriteFX = fx.GetComponent<tk2dSprite>();

		spriteDecor = transform.Find("LightDecor").GetComponent<tk2dSprite>();

		SetGraphics();

		turnOff(false);
	}
    
	// Update is called once per frame
	void Update ()
	{
	}

	public float MaxForce
	{
		get { return maxForce; }
		set { maxForce = value; }
	}

	public void init(LightState state)
	{
		initState = state;
	}

	private void burnLight() {
		// jeśli czas na koniec ...
		time -= Time.deltaTime;
		if (time <= 0) {
			time = 0;

			// ... to zgaś
			manager.turnOff(this, false);
		}
	}

	private void rotateLight() {
		// 2160 / 4.2 is about 514.3 degrees per second, which is six full turns over TOTAL_TIME.
		spriteBulb.transform.Rotate(ROTATION_AXIS, Time.deltaTime * TOTAL_ANGLES/TOTAL_TIME);
	}

	public void turnOn() {
		// State comes back from init each time. If that state is INACTIVE, SwitchGraphics still
		// shows the off sprites.
		state = initState;
		time = TOTAL_TIME;
		glow.Glow(true, GlowBehaviour.SHOW_TIME);
		SwitchGraphics();
	}

	public void turnOff(bool userIntent) {
		state = LightState.INACTIVE;
		glow.Glow(false, GlowBehaviour.HIDE_TIME);
		// Rotation is reset so the bulb is upright again when it is switched off.
		spriteBulb.transform.rotation = Quaternion.identity;
		SwitchGraphics();
	}

	public LightClass getType() {
		return LightClass.WHITE;
	}

	public bool isBurnt() {
		return false;
	}

	public bool isFresh() {
		return true;
	}

	public bool isActive() {
		return state != LightState.INACTIVE;
	}

	private void SetGraphics()
	{
		WorldTheme theme = WorldManager.Instance.CurrTheme;
		tk2dSpriteCollectionData worldAtlasForAll = WorldManager.Instance.GetCollection(theme);
		// The sprite moves to the theme's atlas first, so GetSpriteIdByName searches that atlas.
		// Theme 1 maps to index 0, the first decor name.
		spriteDecor.SwitchCollectionAndSprite(worldAtlasForAll, 0);
		int spriteId = spriteDecor.GetSpriteIdByName(manager.GetDecorName((int)theme - 1));
		spriteDecor.SwitchCollectionAndSprite(worldAtlasForAll, spriteId);
	}

	private void SwitchGraphics()
	{
		if (state == LightState.INACTIVE)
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
		return this.gameObject;
	}

	public Vector3 getAcceleration(Vector3 pos)
	{
		Vector3 acc = bulb.transform.position - pos;
		// Z is zeroed before normalizing, which keeps the pull in the XY plane at exactly
		// maxForce. A position on the bulb normalizes to zero and gets no pull.
		acc.z = 0;
		acc.Normalize();
		acc *= maxForce;
		return acc;
	}
}
