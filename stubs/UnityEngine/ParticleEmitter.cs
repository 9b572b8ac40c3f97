// Stand-in for the engine's ParticleEmitter and Particle: keeps emitted particles until their energy runs out; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float size;
		public Color color;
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

		// The particles still alive, with their remaining energy.
		public Particle[] particles
		{
			get
			{
				live.RemoveAll(p => Time.time - p.born >= p.startEnergy);
				Particle[] result = live.ToArray();
				for (int i = 0; i < result.Length; i++) result[i].energy = result[i].startEnergy - (Time.time - result[i].born);
				return result;
			}
			set { live = new List<Particle>(value); }
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			live.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color, born = Time.time, startEnergy = energy });
		}
	}
}
