/*
 * Runs a gate that cycles repeatedly through growing, staying, shrinking and hiding. Update steps
 * the state machine Appearing, Active, Disappearing, Nonactive, scaling by per-second speeds
 * derived from the initial size. The collider is re-enabled when Appearing begins and disabled
 * when Active ends. Create builds the gate from a prefab, sizes and textures it, and then calls
 * Init to record the full-size scale, position and phase times. Each gate adds itself to the
 * scene's ObjectManager in Awake and removes itself in OnDestroy, so that manager must exist when
 * a gate wakes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GateBehaviour : MonoBehaviour {


    private const string PrefabName = "Prefabs/Gate";
    public const string DefaultGateName = "Gate";

    public const float TIME_NONACTIVE = 2f;

	private float appearingTime;
	private float disappearingTime;

	private float activeTime;
	private float nonactiveTime;

	private Vector3 appearingSpeed;
	private Vector3 disappearingSpeed;

	private float	timeToEnd;


    /// <summary>
    /// State starts at Appearing, the enum's first value. Because Create leaves the object at full
    /// size, the first Update grows past it and switches straight to Active.
    /// </summary>
    public enum GateState { Appearing, Disappearing, Active, Nonactive };
    
	#region properties
	public float AppearingTime {
		set {
			appearingTime = value;
			RecalculateHelperFields();
		}
		get {
			return appearingTime;
		}
	}

	public float DisappearingTime {
		set {
			disappearingTime = value;
			RecalculateHelperFields();
		}
		get {
			return disappearingTime;
		}
	}

	public float ActiveTime { get; set; }

	public float NonactiveTime { get; set; }

	private Vector3 initialSize;
	private Vector3 initialPosition;

    public GateState State { get; private set; }

    public Vector3 Size {
        get {
            return initialSize;
        }
        set {
            initialSize = value;
            RecalculateHelperFields();
        }
    }

    private WorldTheme world;
    public WorldTheme World
    {
        get
        {
            return world;
        }
        set
        {
            world = value;
            SetTexture();
        }
    }

    private tk2dSprite sprite;
	#endregion

	public static GameObject Create(string name, Vector3 position, Vector3 size) {
        

        Vector2 UV_1 = new Vector2(0f, 0f);
        Vector2 UV_3 = new Vector2(1f, 1f);

        GameObject obj = (GameObject)Instantiate(Resources.Load(PrefabName));
        obj.name = name;

        PrimitiveHelper.CreatePlaneXY(obj, PrimitiveHelper.Direction.Negative, UV_1, UV_3);

        GateBehaviour gate = obj.AddComponent<GateBehaviour>();
        
        obj.AddComponent<BoxCollider>();

        obj.transform.position = position;
        obj.transform.localScale = size;

        Vector3 bound = obj.renderer.bounds.size;
        // Shifts the centre right and down by half the rendered bounds, so the given position
        // becomes the gate's top-left corner.
        obj.transform.position += new Vector3(bound.x / 2, -bound.y / 2, 0f);

        Shader s = Shader.Find("PixelPerfect");
        obj.renderer.material = new Material(s);

        gate.SetGraphic(WorldManager.Instance.CurrTheme);

        // Init runs last so it captures the final scale and position as initialSize and
        // initialPosition.
        gate.Init();

        return obj;
    }

    public static GameObject Create(Vector3 position, Vector3 size) { return Create(DefaultGateName, position, size); }

	public void Awake() {
        (GameObject.FindObjectOfType(typeof(ObjectManager)) as ObjectManager).Gates.Add(this);
	}

	public void Start() {

        // The collider is 0.4 per side in local units, so it grows and shrinks with the gate's
        // scale.
        BoxCollider box = collider as BoxCollider;
        box.size = new Vector3(0.4f, 0.4f, 0.4f);
	}

    public static void RecalculateCirclesForAllGates()
    {
    }

    private static bool Contains(List<GateBehaviour> list, float x, float y, float delta)
    {

        foreach (GateBehaviour gate in list)
        {
            // A gate matches when both coordinates are within delta of (x, y), which is a square
            // test, not a circular distance.
            if (Mathf.Abs(gate.transform.position.x - x) < delta)
                if (Mathf.Abs(gate.transform.position.y - y) < delta)
                    return true;
        }
        return false;
    }

	// Update is called once per frame
	public void Update () {
		float deltaTime = Time.deltaTime;

		switch(State) {
			case GateState.Active:
				timeToEnd -= deltaTime;
				if (timeToEnd < 0) {
                    collider.enabled = false;
					State = GateState.Disappearing;
				}
				
				
				break;
			case GateState.Nonactive:
				timeToEnd -= deltaTime;
				if (timeToEnd < 0) {
                    collider.enabled = true;
					State = GateState.Appearing;
				}
				
				break;
			case GateState.Appearing:
				transform.localScale += appearingSpeed * deltaTime;
				
				// Compares squared lengths, so growth stops once the scale vector is longer than
				// the full size. The snap back to initialSize and initialPosition then removes the
				// overshoot.
				if (transform.localScale.sqrMagnitude > initialSize.sqrMagnitude) {
					transform.localScale = initialSize;
					transform.position = initialPosition;
                    collider.enabled = true;
					State = GateState.Active;
					timeToEnd = ActiveTime;
				}
				break;
			case GateState.Disappearing:
				transform.localScale += disappearingSpeed * deltaTime;
				
				// The dot product turns negative only once the shrinking scale passes zero and
				// points opposite the initial size. With size (4, 4, 1) and 0.3 s, the shrink
				// speed is about -13.3 per second on x and y.
				if (Vector3.Dot(transform.localScale, initialSize) < 0) {
					transform.localScale = Vector3.zero;
                    collider.enabled = false; 
					State = GateState.Nonactive;
					timeToEnd = NonactiveTime;
				}
				
				break;
		}
	}

	public void OnDestroy() {
        ObjectManager manager = GameObject.FindObjectOfType(typeof(ObjectManager)) as ObjectManager;

        if (manager != null)
        {
            manager.Gates.Remove(this);
        }
	}



    public void Init()
    {


        initialSize = transform.localScale;
        initialPosition = transform.position;

        // The times are set after initialSize is recorded, so RecalculateHelperFields derives the
        // speeds from the real size: 0.3 s each way means initialSize / 0.3 per second.
        AppearingTime = 0.3f;
        DisappearingTime = 0.3f;
        ActiveTime = 2f;
        NonactiveTime = TIME_NONACTIVE;

    }

	public void Restart() {
        transform.localScale = Vector3.zero;
        // Restart grows from zero scale up to full size, with the collider on from the first
        // frame.
        collider.enabled = true;
		State = GateState.Appearing;
		timeToEnd = AppearingTime;
	}

    public void SetGraphic(WorldTheme theme)
    {
		// The texture path ends in the theme's numeric value.
		String s = "Textures/Gate/Brama" + Convert.ToString((int) theme);
		
		Texture2D tx = Resources.Load(s) as Texture2D;
		
		renderer.material.mainTexture = tx;
    }
    
    public void SetCircles(bool left, bool right, bool up, bool down)
    {

        // Each side has two child markers toggled together, and all eight children must exist
        // under these exact names.
        transform.FindChild("Left1").renderer.enabled = left;
        transform.FindChild("Left2").renderer.enabled = left;
        transform.FindChild("Right1").renderer.enabled = right;
        transform.FindChild("Right2").renderer.enabled = right;
        transform.FindChild("Up1").renderer.enabled = up;
        transform.FindChild("Up2").renderer.enabled = up;
        transform.FindChild("Down1").renderer.enabled = down;
        transform.FindChild("Down2").renderer.enabled = down;
    }

    private void RecalculateHelperFields()
    {
        // Per-second speeds that cover the full size in the phase time, shrinking by the negative
        // of the size. A zero time makes the speed infinite.
        appearingSpeed = initialSize / appearingTime;
        disappearingSpeed = (-initialSize) / disappearingTime;
    }

    private void SetTexture()
    {
    }

}
