/*
 * Spurts blood particles: Awake finds the emitter on the child named Blood, and MakeBlood switches
 * emission on and starts a coroutine that switches it off 0.4 seconds later.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BloodBehaviour : MonoBehaviour
{
	
	public void Awake()
	{
		bloodObject = transform.FindChild("Blood").gameObject;
		emitter = bloodObject.GetComponent<ParticleEmitter>();
		tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
	}
	
	/* Particle settings
	 */
	private const int ParticleCount = 30;
	private const float Angle = 60.0f;
	private const float AngleRandom = 2.0f;
	private const float MinParticleVelocity = 7.0f;
	private const float MaxParcitleVelocity = 13.0f;	
	private static Color color = new Color(1f, 0.1f, 0.1f, 0.7f);
	private const float MinimalVelocity = 4.0f;
	
	/* Object structure
	 */
	private GameObject bloodObject;
	private ParticleEmitter emitter;
	
	private TileManager tileManager;

	/// <summary>
	/// A second call before the first coroutine finishes does not extend the burst; emission still
	/// stops 0.4 s after the first call.
	/// </summary>
	public void MakeBlood()
	{
		emitter.emit = true;
		StartCoroutine(stopEmitter(0.4f));
		
	}
	
	
	private System.Collections.IEnumerator stopEmitter(float val)
	{
		yield return new WaitForSeconds(val);
		emitter.emit = false;
	}
}
