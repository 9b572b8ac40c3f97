// Stand-in for the engine's Renderer: visibility, materials and world bounds; draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[System.NonSerialized] bool ownsMaterial;

		// Art that was never given is a blank material.
		public Material sharedMaterial
		{
			get { if (shared == null) shared = new Material((Shader)null); return shared; }
			set { shared = value; ownsMaterial = false; }
		}

		// The renderer's own copy of its material, made at the first read.
		public Material material
		{
			get { if (!ownsMaterial) { shared = new Material(sharedMaterial); ownsMaterial = true; } return shared; }
			set { sharedMaterial = value; }
		}

		// World box of the object's mesh (through its transform), else a unit box scaled by the transform at its position.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh mesh = filter != null ? filter.sharedMesh : null;
				Bounds local = mesh != null && mesh.vertices.Length > 0 ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Collider.WorldBox(transform, local.center, local.size);
			}
		}
	}
}
