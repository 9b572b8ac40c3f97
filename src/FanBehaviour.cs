/*
 * Models a fan that pushes objects away (OUT) or pulls them in (IN) inside a cone. Create loads a
 * prefab and sets the mode, then distance, spread, direction and forces through the properties.
 * The AngleDirection setter builds the reach vector and passes it to the sibling
 * FanParticleInBehaviour. isInfluencing tests whether a point lies inside the cone and within
 * reach, and getAcceleration returns a force that falls off linearly with distance. Distance and
 * AngleSpread must be set before AngleDirection, because that setter reads both.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class FanBehaviour : MonoBehaviour, IInfluential {
	public enum FanMode 
	{
		OUT,
		IN
	};

	public const float DEFAULT_DISTANCE = 9f;
	public const float DEFAULT_MAX_ACCEL = 120f;
	public const float DEFAULT_MIN_ACCEL = 0f;
	public const int DEFAULT_ANGLE_SPREAD = 25;
	private const int ROTATION_ANGLES = 5;

	public const float DEFAULT_SIZE_UTS = 2f;

	private FanMode mode;

	private FanParticleInBehaviour particles;
	
	private Transform trFan;
	private float distance;
	private int angleDirection;
	private int angleSpread;
	private float minAccel;
	private float maxAccel;
	private float cosAngle;

	/// <summary>
	/// Axis for direction 0 points along negative x. AngleAxis turns it counter-clockwise about z,
	/// so an AngleDirection of 90 turns (-1, 0) into (0, -1).
	/// </summary>
	private Vector2 VECTOR_ZERO = new Vector2(-1, 0);

	private Vector2 direction;

	public static GameObject Create(FanMode mode, Vector3 pos, int direction)
	{
		GameObject obj = null;
		if (mode == FanMode.OUT)
			obj = (GameObject) Instantiate(Resources.Load("Prefabs/FanOut"));
		else
			obj = (GameObject) Instantiate(Resources.Load("Prefabs/FanIn"));
	
		obj.transform.position = pos;
		obj.transform.position += new Vector3(1, -1, 0);

		FanBehaviour fan = obj.GetComponent<FanBehaviour>();
		fan.setMode(mode);

		// Order matters: the AngleDirection setter below scales by Distance and hands AngleSpread
		// to the particles, so both must already hold their final values.
		fan.Distance = DEFAULT_DISTANCE;
		fan.AngleSpread = DEFAULT_ANGLE_SPREAD;
		fan.AngleDirection = direction;
		
		fan.MinForce = DEFAULT_MIN_ACCEL;
		fan.MaxForce = DEFAULT_MAX_ACCEL;

		return obj;
	}

    public static GameObject Create(FanMode mode, Vector3 pos, int direction, float distance, float minForce, float maxForce)
    {
        GameObject obj = null;
        if (mode == FanMode.OUT)
            obj = (GameObject)Instantiate(Resources.Load("Prefabs/FanOut"));
        else
            obj = (GameObject)Instantiate(Resources.Load("Prefabs/FanIn"));

        obj.transform.position = pos;
        obj.transform.position += new Vector3(1, -1, 0);

        FanBehaviour fan = obj.GetComponent<FanBehaviour>();
        fan.setMode(mode);

        fan.Distance = distance;
        fan.AngleSpread = DEFAULT_ANGLE_SPREAD;
        fan.AngleDirection = direction;

        fan.MinForce = minForce;
        fan.MaxForce = maxForce;

        return obj;
    }

	// Use this for initialization
	void Awake () {
		particles = GetComponent<FanParticleInBehaviour>();
		trFan = transform.Find("Fan");
	}

	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		float dir;
		
		// The blade turns 2.5 degrees per frame, in opposite directions for the two modes. The
		// rate is per frame, not per second, so it varies with frame rate.
		if (mode == FanMode.OUT)
			dir = 1 * ROTATION_ANGLES;
		else
			dir = -1 * ROTATION_ANGLES;
		 
		trFan.Rotate(0f, 0f, 0.5f*dir);
	}

	/** PROPERTIES **/
	public float Distance 
	{
		get { return distance; }
		set { 
			distance = value;
		}
	}

	public int AngleSpread 
	{ 
		get { return angleSpread; }
		set {
			angleSpread = value;
			// Stores the cosine that checkAngle compares against. With the default 25 degrees it
			// is about 0.906, so a point counts only if its direction is within 25 degrees of the
			// fan axis.
			cosAngle = Mathf.Abs(Mathf.Cos(angleSpread*Mathf.Deg2Rad));
			Debug.Log("cos("+angleSpread+") = "+cosAngle);
		}
	}

	public int AngleDirection 
	{
		get { return angleDirection; }
		set {
			angleDirection = value;

			Quaternion rot = Quaternion.AngleAxis(AngleDirection, Vector3.forward);
			direction = VECTOR_ZERO;
			direction = rot*direction;
			// direction carries both aim and reach: its length equals distance. checkDistance and
			// getAcceleration treat that length as the maximum range.
			direction *= distance;

			// Particles get three quarters of the spread, truncated to whole degrees; the default
			// 25 gives 18.
			particles.SetDirection(direction, (int)(0.75f*AngleSpread));
		}
	}

    public float MinForce
    {
        get { return minAccel; }
        set {
            minAccel = value;
        }
    }

    public float MaxForce
    {
        get { return maxAccel; }
        set
        {
            maxAccel = value;
        }
    }

	public void setMode(FanMode mode)
	{
		this.mode = mode;
	}

	public FanMode getMode()
	{
		return mode;
	}


    public bool isInfluencing(Vector3 pos) {
		Vector3 V = pos - transform.position;
		Vector2 vp = new Vector2(V.x, V.y);
		
		if (checkAngle(vp, direction) && checkDistance(vp))
			return true;
		
		return false;
	}
	
	private bool checkAngle(Vector2 vp, Vector2 normal) {
		float dot = Vector2.Dot(vp.normalized, normal.normalized);
		
		// Strictly greater, so a point exactly on the cone edge is outside. A point at the fan's
		// own position normalizes to zero, giving a dot of 0, and since cosAngle is never negative
		// it is rejected.
		if (dot > cosAngle)
			return true;
		
		return false;
	}
	
	private bool checkDistance(Vector2 vp) {
		// A point exactly at full reach still counts as inside.
		if (vp.magnitude > direction.magnitude)
			return false;
		return true;
	}
	
	public Vector3 getAcceleration(Vector3 pos) {
		// V here points from pos toward the fan, the reverse of the vector in isInfluencing.
		Vector3 V = transform.position - pos;
		Vector2 vp = new Vector2(V.x, V.y);
		
		// Falls linearly from maxAccel at the fan to minAccel at the edge of reach. With the
		// defaults 120 and 0 and a reach of 9, a point 3 units away gets 120 - 3/9 * 120 = 80.
		float accel = maxAccel - vp.magnitude / direction.magnitude * (maxAccel - minAccel);
		// IN keeps the vector toward the fan, which pulls; OUT negates it, which pushes away.
		accel *= (mode == FanMode.OUT ? -1 : 1);
		
		return V.normalized * accel;
	}
}
