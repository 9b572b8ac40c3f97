// Stand-in for the engine's ParticleEmitter and Particle: keeps emitted particles until their energy runs out; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 velocity;
		internal float born, startEnergy;
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public Vector3 localVelocity;
		public Vector3 rndVelocity;
		public float maxSize = 1f;
		List<Particle> live = new List<Particle>();

		// The particles still alive.
		public Particle[] particles
		{
			get
			{
				live.RemoveAll(p => Time.time - p.born >= p.startEnergy);
				return live.ToArray();
			}
			set { live = new List<Particle>(value); }
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			live.Add(new Particle { velocity = velocity, born = Time.time, startEnergy = energy });
		}
	}
}
