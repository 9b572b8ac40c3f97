/*
 * Pulls hearts toward this object while enabled. StartPullIn turns on Update and the particle
 * ring. Each frame, hearts from ObjectManager within MaxDistance that are not yet tracked are
 * passed to their Magnes method and tracked until their destroy callback removes them. The
 * particles get a wide, fast burst when tracking starts from none, and a small, slow ring on
 * frames that catch no new heart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MagnesBehaviour : MonoBehaviour
{
	private float MaxVelocity = 8;
	
	int count;
	List<HeartBehaviour> hearts;
	private ObjectManager manager;
	
	private MagnesParticleBehaviour magnesParticle;
	
	public ActionDelegate OnStart;
	
	public float MaxDistance
	{
		get;
		set;
	}
	
	public void Start()
	{
		enabled = false;
		MaxDistance = 10;
		hearts = new List<HeartBehaviour>();
		manager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
		
		magnesParticle = this.gameObject.GetComponent<MagnesParticleBehaviour>();
	}
	
	public void Update()
	{
		// Comparing squared distances avoids a square root: MaxDistance 10 catches hearts nearer
		// than 10 units, that is, a squared distance under 100.
		float sqrDist = MaxDistance * MaxDistance;
		Vector3 pos = this.transform.position;
		
		bool isFreshStart;
		if(hearts.Count > 0)
			isFreshStart = false;
		else
			isFreshStart = true;
		
		int apporchingHearts = 0;
		foreach(HeartBehaviour h in manager.Hearts)
		{
			if(hearts.Contains(h))
			{
				continue;
			}
			
			if((pos - h.transform.position).sqrMagnitude < sqrDist)
			{
				h.Magnes(this.gameObject, OnHeartDestroyed);
				hearts.Add(h);
				apporchingHearts++;
			}
		}
		
		if(isFreshStart &&
			apporchingHearts > 0)
		{
			magnesParticle.ParticleScope = MaxDistance;
			magnesParticle.ParticleVelocity = MaxVelocity;
			magnesParticle.EmissionInterval = 0.3f;
			magnesParticle.ParticlesPerEmission = 30;
			magnesParticle.EmmitImediately();
		}
		
		if(apporchingHearts == 0)
		{
			magnesParticle.ParticleScope = 0.2f * MaxDistance;
			magnesParticle.ParticleVelocity = 0.14f * MaxVelocity;
			magnesParticle.EmissionInterval = 0.6f;
			magnesParticle.ParticlesPerEmission = 14;
		}
	}
	
	public void StartPullIn()
	{
		this.enabled = true;
		magnesParticle.StartEmission();
	}
	
	public void StopPullIn()
	{
		this.enabled = false;
		magnesParticle.StopEmission();
	}
	
	private void OnHeartDestroyed(HeartBehaviour heart)
	{
		hearts.Remove(heart);
	}
	
}
