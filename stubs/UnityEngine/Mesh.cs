// Stand-in for the engine's Mesh: holds vertex data and its bounds; draws nothing.
namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds { get; set; }

		public Mesh() { }

		internal Mesh(Mesh m)
		{
			name = m.name; verts = (Vector3[])m.verts.Clone(); uv = (Vector2[])m.uv.Clone(); uv2 = (Vector2[])m.uv2.Clone();
			colors = (Color[])m.colors.Clone(); normals = (Vector3[])m.normals.Clone(); triangles = (int[])m.triangles.Clone(); bounds = m.bounds;
		}

		// Setting the vertices recalculates the bounds.
		public Vector3[] vertices { get { return verts; } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }

		// The older name of the second texture coordinate set.
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
	}
}
