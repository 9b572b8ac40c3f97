// Stand-in for the engine's CapsuleCollider: a capsule along an axis (0 x, 1 y, 2 z) through the transform (its box is what is tested).
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(2 * radius, 2 * radius, 2 * radius);
				size[direction] = Mathf.Max(height, 2 * radius);
				return WorldBox(transform, center, size);
			}
		}
	}
}
