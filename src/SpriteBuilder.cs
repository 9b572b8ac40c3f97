using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A container whose child sprites are drawn as one mesh: Join copies the children's meshes into
/// the container's mesh and hides their renderers (their colliders stay), Disjoin shows them again.
/// Unlike StageBuilder's one-off batch, the children are kept, so a stage can be taken apart.
/// </summary>
public class SpriteBuilder : MonoBehaviour {

	MeshFilter meshFilter;

	void Awake () {
		meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null) {
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		if (GetComponent<MeshRenderer>() == null) {
			gameObject.AddComponent<MeshRenderer>();
		}
	}

	public void AddObject(GameObject go) {
		go.transform.parent = transform;
	}

	/// <summary>
	/// Taken out of the container at once, so a later Join in the same frame does not see an object
	/// that is only waiting to be destroyed.
	/// </summary>
	public void RemoveObject(GameObject go) {
		go.transform.parent = null;
	}

	public void Join(Material material) {
		JoinMeshes(false, 0f);
		renderer.sharedMaterial = material;
	}

	/// <summary>
	/// Joins at the given local depth, with the material of the first child.
	/// </summary>
	public void Join(float z) {
		Material material = null;
		for (int i = 0; i < transform.childCount && material == null; i++) {
			Renderer r = transform.GetChild(i).renderer;
			if (r != null) {
				material = r.sharedMaterial;
			}
		}
		JoinMeshes(true, z);
		renderer.sharedMaterial = material;
	}

	public void Disjoin() {
		meshFilter.sharedMesh = null;
		renderer.enabled = false;
		SetChildRenderers(true);
	}

	void JoinMeshes(bool setDepth, float z) {
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<Vector2> uv1 = new List<Vector2>();
		List<int> triangles = new List<int>();

		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			MeshFilter filter = child.GetComponent<MeshFilter>();
			if (filter == null || filter.sharedMesh == null) {
				continue;
			}
			Mesh mesh = filter.sharedMesh;
			int first = vertices.Count;

			foreach (Vector3 v in mesh.vertices) {
				Vector3 p = transform.InverseTransformPoint(child.TransformPoint(v));
				if (setDepth) {
					p.z = z;
				}
				vertices.Add(p);
			}
			Vector2[] meshUv = mesh.uv;
			Vector2[] meshUv1 = mesh.uv1;
			for (int k = 0; k < mesh.vertices.Length; k++) {
				uv.Add(k < meshUv.Length ? meshUv[k] : Vector2.zero);
				uv1.Add(k < meshUv1.Length ? meshUv1[k] : Vector2.zero);
			}
			foreach (int t in mesh.triangles) {
				triangles.Add(first + t);
			}
		}

		Mesh joined = new Mesh();
		joined.vertices = vertices.ToArray();
		joined.uv = uv.ToArray();
		joined.uv1 = uv1.ToArray();
		joined.triangles = triangles.ToArray();
		meshFilter.sharedMesh = joined;
		renderer.enabled = vertices.Count > 0;

		SetChildRenderers(false);
	}

	void SetChildRenderers(bool enable) {
		for (int i = 0; i < transform.childCount; i++) {
			Renderer r = transform.GetChild(i).renderer;
			if (r != null) {
				r.enabled = enable;
			}
		}
	}
}
