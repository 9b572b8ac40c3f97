/*
 * Re-aims slow particles of the child emitter named "FanParticles". Each LateUpdate, any particle
 * moving slower than 0.5 gets a fixed-speed velocity along the stored direction, turned by a
 * random angle within the spread. SetDirection supplies that direction and spread.
 */
using UnityEngine;

public class FanParticleBehaviour : MonoBehaviour {

	private ParticleEmitter emitter;
	private Vector3 direction;
	private int angleSpread;
	public float velocity = 5;

	// Use this for initialization
	void Awake () {
		Transform v = transform.Find("FanParticles");
		emitter = v.GetComponent<ParticleEmitter>();
	}

	void Start () {
		emitter.localVelocity = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {		
	}

	void LateUpdate() {
		Particle[] particles = emitter.particles;
		
		for (int i = 0; i < particles.Length; ++i) {
			// Start zeroes localVelocity, so freshly emitted particles begin still and are caught
			// here on their first frame.
			if (particles[i].velocity.magnitude < 0.5f) {
				Vector3 dir = RandomRotate(direction, angleSpread);
				dir.Normalize();
				dir *= velocity;
				
				particles[i].velocity = dir;
			}
		}
		// The particle array is written back so the changed velocities take effect.
		emitter.particles = particles;
	}
	
	public void SetDirection(Vector3 direction, int angleSpread) {
		Debug.Log("Particles: SetDirection: "+direction+" , angleSpread: " + angleSpread);
		this.direction = direction;
		this.angleSpread = angleSpread;
		
		Vector3 dir = direction.normalized*velocity;
		dir.y *= -1;
	}
	
	/* Obraca vektor direction losowo pomiêdzy -range i range. */
	private Vector3 RandomRotate(Vector3 v, int range) {
		float multi = 1.5f;
		// Drawing from 1.5 times the range and then clamping piles extra weight on the two edge
		// angles. For range 10 the integer draw is -15 to 14, and every value beyond ±10 becomes
		// ±10.
		int angle = UnityEngine.Random.Range((int) (-range*multi), (int) (range*multi));
		
		if (angle < -range)
			angle = -range;
		else if (angle > range)
			angle = range;
		
		Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward);
		
		return rot*direction;
	}
}
