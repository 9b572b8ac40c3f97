/*
 * Draws a fan's airflow by emitting bursts from the child emitter named "FanParticles". Update
 * fires five particles every 0.23 seconds, and Emit spaces them evenly across the spread.
 * CreateParticle then places each one according to the sibling FanBehaviour's mode. OUT particles
 * leave the fan outward, while IN particles start partway out along the reach and fly back toward
 * the fan. Direction and spread come from SetDirection, which FanBehaviour calls whenever its
 * AngleDirection is set.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class FanParticleInBehaviour : MonoBehaviour {
    private const int NUM_PARTICLES = 5;

    private ParticleEmitter emitter;
    private FanBehaviour fan;
    private Vector3 direction;
    private int angleSpread;
    
    private const float EMISSION_INTERVAL = 0.23f;
    private float timeInterval;

    private const float PARTICLE_SPEED = 6;

    // Use this for initialization
    void Awake()
    {
        fan = GetComponent<FanBehaviour>();

        Transform particles = this.transform.Find("FanParticles");
        emitter = particles.GetComponent<ParticleEmitter>();
    }

    void Start()
    {
        emitter.localVelocity = Vector3.zero;
        
        timeInterval = EMISSION_INTERVAL;
    }

    // Update is called once per frame
    void Update()
    {
        timeInterval -= Time.deltaTime;
        // The interval is reset rather than carrying the overshoot, so a slow frame stretches the
        // gap between bursts slightly.
        if(timeInterval < 0)
        {
            timeInterval = EMISSION_INTERVAL;
            Emit(direction, NUM_PARTICLES);
        }
    }

    public void SetDirection(Vector3 direction, int angleSpread)
    {
        Debug.Log("Particles: SetDirection: " + direction + " , angleSpread: " + angleSpread);
        this.direction = direction;
        this.angleSpread = angleSpread;
    }

    private void Emit(Vector3 v, int count)
    {
        float angle = 0;
        // Splits an arc of twice the spread into equal slices and places each particle at a slice
        // midpoint. A spread of 18 with 5 particles gives 7.2-degree steps at 3.6, 10.8, and so on
        // up to 32.4 degrees from the starting edge.
        float arc = 2 * angleSpread;
        float changeAngle = arc / count;

        angle += 0.5f*changeAngle;

        // Starts from the edge at -angleSpread and halves the length. That halved length is also
        // used for particle lifetime in CreateParticle.
        v = 0.5f*Rotate(v, -angleSpread);

        for (int i = 0; i < count; ++i)
        {
            CreateParticle(v, PARTICLE_SPEED, angle);
            angle += changeAngle;
        }
    }

    private void CreateParticle(Vector3 dir, float speed, float angle)
    {
        Vector3 rotated;

        Vector3 position = Vector3.zero;
        Vector3 velocity = Vector3.zero;
                
        switch(fan.getMode()) {
            case FanBehaviour.FanMode.IN:
                // Adding 180 turns the half-length offset back toward the fan. Added to the
                // full-length direction, it puts the start point about halfway out, shifted
                // sideways, and the velocity then points from there back to the fan's centre.
                rotated = Rotate(dir, angle + 180);
                position = rotated + direction;
                velocity = -position.normalized*speed;
                position += transform.position;
                break;
            case FanBehaviour.FanMode.OUT:
                rotated = Rotate(dir, angle);
                position = transform.position;
                velocity = rotated.normalized * speed;
                break;
        }

        // Lifetime is half the reach divided by the speed. With distance 9, the half-length 4.5 at
        // speed 6 gives 0.75 seconds, about the time an IN particle needs to reach the fan.
        float energy = dir.magnitude / speed;

        emitter.Emit(position, velocity, emitter.maxSize, energy, Color.white);
    }

    private Vector3 Rotate(Vector3 v, float angle)
    {
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
        return rot * v;
    }
}
