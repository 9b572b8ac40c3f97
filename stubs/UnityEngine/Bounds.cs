// Stand-in for the engine's Bounds (an axis-aligned box) and Ray.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		Vector3 ext;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; ext = size * 0.5f; }

		public Vector3 size { get { return ext * 2f; } }
		public Vector3 extents { get { return ext; } }
		public Vector3 min { get { return center - ext; } }
		public Vector3 max { get { return center + ext; } }

		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }

		public void SetMinMax(Vector3 lo, Vector3 hi) { ext = (hi - lo) * 0.5f; center = lo + ext; }
	}

	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		/// <summary>
		/// Direction is normalized only in the constructor; Unity's Ray also has a setter that
		/// normalizes.
		/// </summary>
		public Vector3 direction { get { return dir; } }
	}
}
