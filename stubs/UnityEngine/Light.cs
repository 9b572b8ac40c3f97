// Stand-in for the engine's Light: a switchable intensity; lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity = 1f;
	}
}
