// Stand-in for the engine's BoxCollider: a box (fitted to the object's mesh until its size is set) through the transform.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3? boxSize;

		public Vector3 center { get { return MeshBounds()?.center ?? Vector3.zero; } }

		public Vector3 size { get { return boxSize ?? (MeshBounds()?.size ?? Vector3.one); } set { boxSize = value; } }

		public override Bounds bounds { get { return WorldBox(transform, center, size); } }
	}
}
