// Stand-in for 2D Toolkit's tk2dStaticSpriteBatcher: Build joins its batched sprites' quads into
// one mesh in its MeshFilter, so the batch keeps covering the region of the sprites it replaced.
using UnityEngine;

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public tk2dBatchedSprite[] batchedSprites;
	public tk2dSpriteCollectionData spriteCollection;

	public void Build()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
		Vector3[] vertices = new Vector3[batchedSprites.Length * 4];
		int[] triangles = new int[batchedSprites.Length * 6];
		for (int i = 0; i < batchedSprites.Length; i++)
		{
			tk2dBatchedSprite s = batchedSprites[i];
			Vector2 size = spriteCollection.spriteDefinitions[s.spriteId].size;
			for (int c = 0; c < 4; c++)
			{
				Vector3 corner = new Vector3((c % 2 == 0 ? -0.5f : 0.5f) * size.x, (c < 2 ? -0.5f : 0.5f) * size.y, 0);
				vertices[i * 4 + c] = s.position + s.rotation * Vector3.Scale(corner, s.localScale);
			}
			int[] quad = { 0, 2, 1, 2, 3, 1 };
			for (int t = 0; t < 6; t++)
				triangles[i * 6 + t] = i * 4 + quad[t];
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		filter.sharedMesh = mesh;
	}
}
