/*
 * A collectible that, once attracted by Magnes, flies toward a target object and reports its own
 * destruction. It starts disabled, so Update does nothing until Magnes runs. It registers with the
 * scene's ObjectManager in Awake and unregisters in OnDestroy. Magnes enables it and records the
 * target and a listener, and Update then moves it along a path that starts sideways and bends onto
 * the target. OnDestroy calls the listener if one was given.
 */
using System;
using UnityEngine;

public class HeartBehaviour : MonoBehaviour {

    private const string PrefabName = "Prefabs/Heart";
    private const string DiamondPrefabName = "Prefabs/Diamond";

    public const string DefaultHeartName = "Heart";
    public const float DefaultHeartSize = 8;


    public const float DefaultHeartSizeUts = 2f;
    
    
    public delegate void HeartDestroyListener(HeartBehaviour heart);
    
    HeartDestroyListener magnesListener;
    


    Vector3 target;
    float percent;

    Transform objectTransform;




    public static GameObject Create(String name, Vector3 position, float scale)
    {
        
        GameObject obj = (GameObject)Instantiate(Resources.Load(name));
        obj.transform.position = position;
        obj.transform.localScale = new Vector3(scale, scale, scale);
        obj.transform.position += new Vector3(1, -1, 0);
        return obj;
    }

    public static GameObject Create(Vector3 position)
    {
        // The position-only Create spawns the diamond prefab, not the heart prefab, at scale 8.
        GameObject heart = Create(DiamondPrefabName, position, DefaultHeartSize);

        return heart;
    }

	// Use this for initialization
	public void Awake () {
        this.enabled = false;
        magnesListener = null;

        (GameObject.FindObjectOfType(typeof(ObjectManager)) as ObjectManager).Hearts.Add(this);
	}
	
    public void Start()
    {
    }

	// Update is called once per frame
	public void Update () {
        target = objectTransform.position;

        float v = 23;
        Vector3 diff = target - transform.position;
        Vector3 newDir = diff.normalized;
        Vector3 newLat = Vector3.Cross(Vector3.forward, newDir);
        // Blends the direct heading with a sideways heading perpendicular to it in the xy plane.
        // percent starts at 1, so the first step is fully sideways, and the path turns toward the
        // target as percent falls.
        Vector3 newVec = ((1 - percent) * newDir + percent * newLat).normalized;
        // Moves 23 units per second but never farther than the remaining distance, so it cannot
        // step past the target.
        float realDistance = Mathf.Min(diff.magnitude, Time.deltaTime * v);
        Vector3 newDiff = realDistance * newVec;
        // percent drops 0.4 per second with no floor. After 2.5 s it reaches zero and the heart
        // heads straight in; beyond that it goes negative and tilts the sideways part to the other
        // side.
        percent -= 0.4f*Time.deltaTime;

        transform.position += newDiff;


	}

	public void OnDestroy() {
        
        ObjectManager manager = GameObject.FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
        if (manager != null)
            manager.Hearts.Remove(this);

	    if(magnesListener != null)
        {
            magnesListener(this);
        }

    }


    public void Magnes(GameObject obj, HeartDestroyListener listener)
    {
        this.enabled = true;
        objectTransform = obj.transform;

        // Adds a kinematic Rigidbody, so the heart is moved only by the transform changes in
        // Update.
        Rigidbody body = (Rigidbody)this.gameObject.AddComponent(typeof(Rigidbody));
        body.isKinematic = true;

        target = objectTransform.position;
        magnesListener = listener;
        percent = 1;
    }
}
