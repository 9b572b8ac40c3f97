// Stand-in for the engine's Rigidbody: marks an object (and its children's colliders) for trigger detection; no dynamics.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
