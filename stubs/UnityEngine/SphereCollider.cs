// Stand-in for the engine's SphereCollider: a sphere through the transform (its box is what is tested).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(WorldBox(transform, center, Vector3.zero).center, new Vector3(2 * r, 2 * r, 2 * r));
			}
		}
	}
}
