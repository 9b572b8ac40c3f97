/*
 * Draws rings of particles that converge on the centre. Owners set the interval, count, speed,
 * scope and colour, then call StartEmission, and Update emits a full ring each interval.
 * StopEmission only raises a flag; Update then waits for the longest particle lifetime emitted
 * since the last shutdown before disabling the emitter, the renderer and itself.
 */
using UnityEngine;

public class MagnesParticleBehaviour : MonoBehaviour
{
		
	private const string ParticleElementName = "Particles";
	
	private ParticleEmitter emitter;
	private ParticleRenderer particleRenderer;
	
	public float EmissionInterval
	{
		get;
		set;
	}
	
	public int ParticlesPerEmission
	{
		get;
		set;
	}
	
	public float ParticleVelocity
	{
		get;
		set;
	}
	
	public float ParticleScope
	{
		get;
		set;
	}
	
	public Color ParticleColor
	{
		get;
		set;
	}
	
	private float timeToNextEmission;
	private float timeToTurnOff;
	
	private bool shouldTurnOff;
	
	
	public void Start()
	{
		Transform particleTransform = this.transform.FindChild(ParticleElementName);
		this.emitter = particleTransform.GetComponent<ParticleEmitter>();
		particleRenderer = particleTransform.GetComponent<ParticleRenderer>();
		
		this.EmissionInterval = 0.3f;
		this.ParticlesPerEmission = 30;
		this.ParticleVelocity = 8;
		this.ParticleScope = 10;
		this.ParticleColor = Color.white;
		
		StopEmission();
	}

	public void Update()
	{
		if(shouldTurnOff)
		{
			timeToTurnOff -= Time.deltaTime;
			if(timeToTurnOff <= 0)
			{
				RealTurnOff();
			}
		}
		
		else
		{
			timeToNextEmission -= Time.deltaTime;
			if(timeToNextEmission < 0)
			{
				Emit();
				// Adding the interval instead of resetting the timer keeps the average rate steady
				// when a frame overshoots.
				timeToNextEmission += EmissionInterval;
			}
		}
		
	}
	
	public void StartEmission(float percent)
	{
		this.enabled = true;
		emitter.enabled = true;
		particleRenderer.enabled = true;
		// percent scales the first wait: 0 emits on the next frame, 1 waits a full interval.
		timeToNextEmission = EmissionInterval * percent;
		shouldTurnOff = false;
	}
	
	public void StartEmission()
	{
		StartEmission(0f);
	}
	
	public void StopEmission()
	{
		shouldTurnOff = true;
	}
	
	public void EmmitImediately()
	{
		Emit();
		timeToNextEmission = EmissionInterval;
	}
	
	
	private void Emit()
	{
		
		// Particles start at equal angles on a circle of radius ParticleScope and move inward at
		// ParticleVelocity. Each lives scope divided by velocity seconds, so it dies at the
		// centre: scope 10 and velocity 8 give 1.25 s.
		float radians = 2 * Mathf.PI / (float)ParticlesPerEmission;
		float currentRadians = 0;
		
		
		
		float lifetime = ParticleScope / ParticleVelocity;
		
		if(lifetime > timeToTurnOff)
			timeToTurnOff = lifetime;
		
		for(int i = 0; i < ParticlesPerEmission; i++)
		{
			Vector3 posMod = new Vector3(Mathf.Cos(currentRadians), Mathf.Sin(currentRadians), 0);
			emitter.Emit(ParticleScope * posMod, -ParticleVelocity * posMod, emitter.maxSize, lifetime, ParticleColor);
			currentRadians += radians;
		
		}
		
	}
	
	private void RealTurnOff()
	{
		this.enabled = false;
		emitter.enabled = false;
		particleRenderer.enabled = false;
	}
}
