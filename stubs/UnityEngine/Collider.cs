// Stand-in for the engine's Collider and RaycastHit: a box in the world that rays and other colliders test against.
namespace UnityEngine
{
	public struct RaycastHit { }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public abstract Bounds bounds { get; }

		// The Rigidbody of this object or of its nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		// Hits the collider's world box (slab test); the point where the ray enters it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.active) return false;
			Bounds b = bounds;
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			float near = 0f, far = distance;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				near = Mathf.Max(near, t1); far = Mathf.Min(far, t2);
				if (near > far) return false;
			}
			return true;
		}

		// The world box of a local box through a transform.
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Bounds world = new Bounds(ToWorld(t, center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				world.Encapsulate(ToWorld(t, center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return world;
		}

		static Vector3 ToWorld(Transform t, Vector3 p) { return t.position + t.rotation * Vector3.Scale(p, t.lossyScale); }

		// The local bounds of the object's mesh, if it has one.
		internal Bounds? MeshBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null && f.sharedMesh.vertices.Length > 0 ? f.sharedMesh.bounds : (Bounds?)null;
		}
	}
}
