// Stand-in for the engine's ParticleRenderer: a Renderer of an emitter's particles; draws nothing.
namespace UnityEngine
{
	public class ParticleRenderer : Renderer
	{
	}
}
