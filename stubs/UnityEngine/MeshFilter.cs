// Stand-in for the engine's MeshFilter: the mesh an object's renderer shows.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[System.NonSerialized] bool ownsMesh;

		// The filter's own copy of its mesh, made at the first read.
		public Mesh mesh
		{
			get { if (!ownsMesh) { sharedMesh = sharedMesh != null ? new Mesh(sharedMesh) : new Mesh(); ownsMesh = true; } return sharedMesh; }
			set { sharedMesh = value; ownsMesh = true; }
		}
	}
}
