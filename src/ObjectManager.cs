/*
 * Keeps the scene's lists of fans, portals, gates and hearts and pushes tuning values out to them.
 * The objects add and remove themselves. Each balance property stores a value and immediately
 * applies it to every fan or gate of the matching kind. RegisterBalance applies the default
 * values, then registers each property name with AppConfigController under its ordering constant.
 * Reset destroys everything the lists hold. The lists exist only once Start has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    private List<GameObject> objects;
    public List<FanBehaviour> Fans { get; private set; }
    public List<PortalBehaviour> Portals { get; private set; }
    public List<GateBehaviour> Gates { get; private set; }
    public List<HeartBehaviour> Hearts { get; private set; }

    public PortalBehaviour ActivePortal { get; set; }

    private float fanOutDistance;
    private float fanOutMaxForce;

    private float fanInDistance;
    private float fanInMaxForce;

    private float gateNonActiveTime;

    void Start()
    {
        Fans = new List<FanBehaviour>();
        Portals = new List<PortalBehaviour>();
        Gates = new List<GateBehaviour>();
        Hearts = new List<HeartBehaviour>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// These defaults match FanBehaviour's DEFAULT_DISTANCE and DEFAULT_MAX_ACCEL and
    /// GateBehaviour's TIME_NONACTIVE. Applying them at once overwrites any per-fan distance and
    /// maximum force passed through Create.
    /// </summary>
    private void InitBalance()
    {
        fanOutDistance = 9f;
        fanOutMaxForce = 120f;

        fanInDistance = 9f;
        fanInMaxForce = 120f;

        gateNonActiveTime = GateBehaviour.TIME_NONACTIVE;

        UpdateFans();
        UpdateGates();
    }

    public void RegisterBalance()
    {
        Debug.Log("Register Object Balance");
        InitBalance();
        // Each string matches the name of a float property on this class.
        AppConfigController.Instance.RegisterFloat("FanOutDistance", this, Config.ORDER_FAN_OUT_DISTANCE);
        AppConfigController.Instance.RegisterFloat("FanOutMaxForce", this, Config.ORDER_FAN_OUT_FORCE);
        AppConfigController.Instance.RegisterFloat("FanInDistance", this, Config.ORDER_FAN_IN_DISTANCE);
        AppConfigController.Instance.RegisterFloat("FanInMaxForce", this, Config.ORDER_FAN_IN_FORCE);
        AppConfigController.Instance.RegisterFloat("GateNonActiveTime", this, Config.ORDER_GATE);
    }

    public float FanOutDistance
    {
        get
        {
            return fanOutDistance;
        }
        set
        {
            fanOutDistance = value;
            UpdateFans();
        }
    }

    public float FanOutMaxForce
    {
        get
        {
            Debug.Log("FanOutMaxForce get value: " + fanOutMaxForce);
            return fanOutMaxForce;
        }
        set
        {
            Debug.Log("FanOutMaxForce set value: " + value);
            fanOutMaxForce = value;
            UpdateFans();
        }
    }

    public float FanInDistance
    {
        get
        {
            return fanInDistance;
        }
        set
        {
            fanInDistance = value;
            UpdateFans();
        }
    }

    public float FanInMaxForce
    {
        get
        {
            return fanInMaxForce;
        }
        set
        {
            fanInMaxForce = value;
            UpdateFans();
        }
    }

    public float GateNonActiveTime
    {
        get
        {
            return gateNonActiveTime;
        }
        set
        {
            gateNonActiveTime = value;
            UpdateGates();
        }
    }

    private void UpdateFans()
    {
        foreach (FanBehaviour fan in Fans)
        {
            if (fan.getMode() == FanBehaviour.FanMode.OUT)
            {
                fan.Distance = fanOutDistance;
                fan.MaxForce = fanOutMaxForce;
                // Reassigning AngleDirection to itself reruns its setter. That rebuilds the reach
                // vector from the new Distance and resends it to the particles; without it, the
                // new distance would not reach isInfluencing.
                fan.AngleDirection = fan.AngleDirection;
            }
            else
            {
                fan.Distance = fanInDistance;
                fan.MaxForce = fanInMaxForce;
                fan.AngleDirection = fan.AngleDirection;
            }
        }
    }

    private void UpdateGates()
    {
        foreach(GateBehaviour gate in Gates)
        {
            // Only NonactiveTime is pushed, so a gate already in Nonactive keeps its current
            // countdown until its next cycle.
            gate.NonactiveTime = gateNonActiveTime;
        }
    }

    /// <summary>
    /// Returns only the fans list.
    /// </summary>
    public List<FanBehaviour> getObjects()
    {
        return Fans;
    }

    public void ResetHearts()
    {
        Clear(Hearts);
    }

    public void Reset()
    {
        Clear(Fans);
        Clear(Portals);
        Clear(Gates);
        Clear(Hearts);
    }

    /// <summary>
    /// Destroys each entry's whole game object, then empties the list. Destroy takes effect at the
    /// end of the frame, so each object's own OnDestroy removal runs after the list is already
    /// cleared.
    /// </summary>
    private void Clear<T>(List<T> objects) where T : MonoBehaviour
    {
		foreach(T data in objects) {
			Destroy(data.gameObject);
		}
		objects.Clear();
    }
}
