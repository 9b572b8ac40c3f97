using UnityEngine;

/// <summary>
/// Builds simple meshes: a 1 x 1 square in the XY plane around the object's origin, sized and
/// placed through the object's transform.
/// </summary>
public static class PrimitiveHelper
{
	/// <summary>
	/// The side a plane faces: Negative towards -z, where the cameras look from.
	/// </summary>
	public enum Direction
	{
		Negative
	}

	public static GameObject CreatePlaneXY(string name, Direction direction)
	{
		GameObject obj = new GameObject(name);
		CreatePlaneXY(obj, direction, Vector2.zero, Vector2.one);
		return obj;
	}

	/// <summary>
	/// Gives obj the square as its mesh (adding a mesh filter and renderer where missing), with
	/// texture coordinates uv1 at the lower left corner and uv3 at the upper right.
	/// </summary>
	public static void CreatePlaneXY(GameObject obj, Direction direction, Vector2 uv1, Vector2 uv3)
	{
		MeshFilter filter = obj.GetComponent<MeshFilter>();
		if (filter == null)
		{
			filter = obj.AddComponent<MeshFilter>();
		}
		if (obj.renderer == null)
		{
			obj.AddComponent<MeshRenderer>();
		}

		Vector3 normal = -Vector3.forward;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(-0.5f, -0.5f, 0f),
			new Vector3(0.5f, -0.5f, 0f),
			new Vector3(0.5f, 0.5f, 0f),
			new Vector3(-0.5f, 0.5f, 0f)
		};
		mesh.uv = Corners(uv1, uv3);
		mesh.normals = new Vector3[] { normal, normal, normal, normal };
		// Front faces wind clockwise as seen from the side they face.
		mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2 };
		filter.mesh = mesh;
	}

	/// <summary>
	/// Second texture coordinates for a plane made by CreatePlaneXY, corners as there.
	/// </summary>
	public static void AddSecondTextureCoordinatesToPlane(GameObject obj, Vector2 uv1, Vector2 uv3)
	{
		obj.GetComponent<MeshFilter>().mesh.uv2 = Corners(uv1, uv3);
	}

	private static Vector2[] Corners(Vector2 uv1, Vector2 uv3)
	{
		return new Vector2[] {
			uv1,
			new Vector2(uv3.x, uv1.y),
			uv3,
			new Vector2(uv1.x, uv3.y)
		};
	}
}
