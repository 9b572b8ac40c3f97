/*
 * Keeps every light in the level and chooses which one is active. Start finds its collaborators
 * and subscribes onPressStarted to InputManager. A press that is neither paused nor blocked is
 * checked against the HUD buttons and the screen borders, then raycast against each light's Bulb
 * collider, and the hit nearest the press in world space replaces the active light. BurnTime and
 * LightForce are registered with AppConfigController and pushed to the lights through
 * UpdateLights. Turning a light on counts fresh colour lights, plays a sound and may send the
 * avatar into the active portal.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightManager : MonoBehaviour
{
	private const float DEFAULT_FORCE = 50f;
	public const float LIGHT_DEFAULT_SIZE_UTS = 2f;

	private InputManager inputManager;
	private StatisticsController stats;
	private AvatarGameplayBehaviour avatar;
	private ObjectManager objectManager;

	private List<ILight> lights; //here we store every damn light
	private ILight activeLight;
	private GameplayManager gameplayManager;
	private float burnTime;
	private float lightForce;
	/// <summary>
	/// Set by StartManager and turnOn, cleared by registerInput and disableTimeMeasure, and read
	/// through isStarted.
	/// </summary>
	private bool started;

	private Collider pauseMenuButtonCollider;
	private Collider helpMenuButtonCollider;

	private Camera hudCamera;

	private AvatarCameraBehaviour cameraBehaviour;

	private bool block;
	
	private string[] LIGHTDECOR_NAMES = {
		"t1_lightdecor_128x128",
		"t2_lightdecor_128x128",
		"t3_lightdecor_128x128",
		"t4_lightdecor_128x128",
		"t5_lightdecor_128x128",
		"t6_lightdecor_128x128"
	};

	// Use this for initialization
	void Start ()
	{
		gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
		inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
		avatar = FindObjectOfType(typeof(AvatarGameplayBehaviour)) as AvatarGameplayBehaviour;
		objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;

		pauseMenuButtonCollider = GameObject.Find("PauseMenu/MainButton").collider;
		helpMenuButtonCollider = GameObject.Find("HelpMenu/MainButton").collider;

		hudCamera = GameObject.Find("HUD Camera").camera;

		cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;

		lights = new List<ILight>();
		activeLight = null;

		registerInput();
		started = false;
	}
	
	public void StartManager()
	{
		started = true;
	}

	void Update()
	{
	}

	private void InitBalance()
	{
		burnTime = 4.2f;
		lightForce = DEFAULT_FORCE;
		// Passing true also updates white lights, so every light gets the default force.
		UpdateLights(true);
	}

	public void RegisterBalance()
	{
		Debug.Log("Register Light Balance");
		InitBalance();
		AppConfigController.Instance.RegisterFloat("BurnTime", this, Config.ORDER_LIGHT);
		AppConfigController.Instance.RegisterFloat("LightForce", this, Config.ORDER_LIGHT_FORCE);
	}

	public float BurnTime
	{
		get { return burnTime; }
		set
		{
			burnTime = value;
			UpdateLights(false);
		}
	}

	public float LightForce
	{
		get { return lightForce; }
		set
		{
			lightForce = value;
			UpdateLights(true);
		}
	}

	private void UpdateLights(bool all)
	{
		foreach (ILight light in lights)
		{
			// Colour lights get a third of the burn time: 4.2 becomes 1.4. Any light that isn't
			// COLOR is cast to LightWhiteBehaviour, so another light type would throw here.
			if (light.getType() == LightClass.COLOR)
			{
				LightColourBehaviour color_light = (LightColourBehaviour)light;
				color_light.BurnTime = burnTime / 3.0f;
				color_light.MaxForce = lightForce;
			}
			else if (all)
			{
				LightWhiteBehaviour white_light = (LightWhiteBehaviour)light;
				white_light.MaxForce = lightForce;
			}
		}
	}

	public void Add(ILight light)
	{
		lights.Add(light);
	}

	public void Remove(ILight light)
	{
		lights.Remove(light);
		// activeLight is cleared before the object is destroyed, so getActiveLight can't return a
		// removed light.
		if (light == activeLight)
		{
			activeLight = null;
		}
		Destroy(((MonoBehaviour)light).gameObject);
	}

	public void Reset()
	{
		foreach (ILight light in lights)
		{
			Destroy(((MonoBehaviour)light).gameObject);
		}
		lights.Clear();
		activeLight = null;
	}

	public void registerInput()
	{
		// Each call adds another subscription, so calling this twice runs onPressStarted twice per
		// press.
		inputManager.delegateOnPressStarted += new OnPressStartedDelegate(onPressStarted);
		started = false;
	}
	
	public void unregisterInput()
	{
		// Removal works with a new delegate instance, because delegates compare equal by target
		// and method.
		inputManager.delegateOnPressStarted -= new OnPressStartedDelegate(onPressStarted);
	}
	
	private void onPressStarted(Press[] p)
	{
		// Only the first press in the array is used.
		Vector3 clickPos = new Vector3(p[0].position.x, p[0].position.y);

		if(gameplayManager.IsPaused || block)
		{
			return;
		}

		// Raycasts need screen coordinates, so the position is converted to world space only after
		// the hits are gathered.
		List<GameObject> objects = GetLightsClicked(clickPos);

		clickPos = Camera.main.ScreenToWorldPoint(clickPos);
		ILight clickedLight = ChooseClosest(clickPos, objects);

		// Clicking a burnt light or the light that is already on does nothing. Otherwise the old
		// light is turned off with userIntent true before the new one is turned on.
		if (clickedLight != null && !(clickedLight.isBurnt()) && clickedLight != activeLight)
		{
			if (activeLight != null)
			{
				turnOff(activeLight, true);
			}
			turnOn(clickedLight);
		}
	}

	private List<GameObject> GetLightsClicked(Vector3 pos)
	{
		List<GameObject> clickedLights = new List<GameObject>();

		Ray worldRay = Camera.main.ScreenPointToRay(pos);
		float worldDistance = Camera.main.far;

		Ray hudRay = hudCamera.ScreenPointToRay(pos);
		float hudDistance = hudCamera.far;

		RaycastHit hitInfo;

		// A press on the pause or help button in the HUD selects no light.
		if (pauseMenuButtonCollider.Raycast(hudRay, out hitInfo, hudDistance) ||
		    helpMenuButtonCollider.Raycast(hudRay, out hitInfo, hudDistance))
		{
			return clickedLights;
		}

		// Example: with Screen.width 1024 and BorderRight 100, presses with x above 924 are
		// ignored.
		if (pos.x < cameraBehaviour.BorderLeft || pos.x > Screen.width - cameraBehaviour.BorderRight ||
		    pos.y < cameraBehaviour.BorderDown || pos.y > Screen.height - cameraBehaviour.BorderUp)
		{
			return clickedLights;
		}

		foreach(ILight l in lights)
		{
			MonoBehaviour mono = l as MonoBehaviour;
			// Each light must have a child named Bulb with a collider.
			Collider lightOnColl = mono.transform.FindChild("Bulb").collider;
			
			if (lightOnColl.Raycast(worldRay, out hitInfo, worldDistance))
			{
				clickedLights.Add(mono.gameObject);
			}	
		}
		return clickedLights;
	}

	private ILight ChooseClosest(Vector3 pos, List<GameObject> lights)
	{
		float min_dist = float.MaxValue;
		ILight closest_light = null;
		foreach(GameObject light in lights)
		{
			Vector3 light_pos = light.transform.position;

			// Squared distances keep the same order as real distances without a square root. On
			// ties the first light stays, and an empty list returns null.
			float sqrDist = (pos - light_pos).sqrMagnitude;
			if (sqrDist < min_dist)
			{
				min_dist = sqrDist;
				closest_light = (ILight)light.GetComponent(typeof(ILight));
			}
		}
		return closest_light;
	}

	public void Block()
	{
		block = true;
	}
	
	public void Unblock()
	{
		block = false;
	}

	public bool isStarted()
	{
		return started;
	}

	public IInfluential getActiveLight()
	{
		return activeLight;
	}

	public void turnOn(ILight light)
	{
		activeLight = light;
		activeLight.turnOn();

		if(activeLight.getType() == LightClass.COLOR && activeLight.isFresh())
		{
			stats.IncrementLights();
		}
		SoundManager.Instance.PlaySound("Light", 0.6f);
		PortalBehaviour portal = objectManager.ActivePortal;
		// The portal check runs only when ObjectManager has an active portal.
		if(portal != null) checkPortalInfluence(avatar, portal, activeLight);
		started = true;
		
		Debug.Log("active light: " + activeLight.getType());
	}

	public void turnOff(ILight light, bool userIntent)
	{
		light.turnOff(userIntent);
		// Turning off a light that isn't active leaves activeLight unchanged.
		if (light == activeLight)
		{
			activeLight = null;
			Debug.Log("active light: NONE");
		}
	}

	public void disableTimeMeasure()
	{
		started = false;
	}

	private void checkPortalInfluence(AvatarGameplayBehaviour avatar, PortalBehaviour portal, ILight light)
	{
		Debug.Log("checkPortalInfluence");
		int power = 1;
		Vector3 avatarToLight = light.getGameObject().transform.position - portal.gameObject.transform.position;
		Vector3 movDir = avatar.Velocity;

		// (360 − 90) / 2 = 135°, whose cosine is about −0.707. The avatar enters when its velocity
		// points more than 135° away from the portal-to-light direction. A zero velocity
		// normalizes to zero and gives dot 0, so it never triggers entry.
		float angle = (360.0f - 90.0f)* Mathf.Deg2Rad/2.0f;
		float cos = Mathf.Cos(angle);
		float dot = Vector3.Dot(avatarToLight.normalized, movDir.normalized);
		if( dot < cos) avatar.EnterPortal(portal, power);
	}

	public string GetDecorName(int worldIndex)
	{
		// Indexes 0 to 5 are valid; any other value throws.
		return LIGHTDECOR_NAMES[worldIndex];
	}
}
