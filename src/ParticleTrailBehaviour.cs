/*
 * Controls the legacy ParticleEmitter on this object: it turns the trail on or off and points its
 * particles against the avatar's motion.
 */
using UnityEngine;

public class ParticleTrailBehaviour : MonoBehaviour
{
	
	private ParticleRenderer renderer;
	private ParticleEmitter emitter;
	
	
	
	public ParticleTrailBehaviour() {
	}
	
	
	
	private void Start () {
		renderer = gameObject.GetComponent<ParticleRenderer>();
		emitter = gameObject.GetComponent<ParticleEmitter>();
	}
	
	
	
	private void Update () {
			
	}
	
	
	
	public void DisableTrail () {
		emitter.emit = false;
	}	
	
	
	
	public void EnableTrail () {
		emitter.emit = true;
	}	
	
	
	
	public bool TrailEnabled () {
		return emitter.emit;
	}
	
	
	
	/// <summary>
	/// Base and random velocity both point backwards with length 2, whatever the avatar's speed; a
	/// zero velocity gives a zero vector.
	/// </summary>
	public void SetRandomVelocity (Vector3 avatarVelocity) {
		emitter.localVelocity = -(avatarVelocity.normalized) * 2;
		emitter.rndVelocity = -(avatarVelocity.normalized) * 2;
	}
}
