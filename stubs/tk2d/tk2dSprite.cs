// Stand-in for 2D Toolkit's tk2dSprite: a sprite of a collection chosen by id, with colour and
// scale. It keeps a quad in its MeshFilter sized from the sprite definition and the scale, so
// the engine's Renderer.bounds gives the region the sprite covers.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData _collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = new Vector3(1, 1, 1);
	public bool pixelPerfect;

	public tk2dSpriteCollectionData collection { get { return _collection; } set { _collection = value; Build(); } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; Build(); } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Build(); } }

	public int GetSpriteIdByName(string name)
	{
		return _collection == null ? 0 : _collection.GetSpriteIdByName(name);
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		_collection = newCollection;
		spriteId = newSpriteId;
	}

	void Awake()
	{
		Build();
	}

	// Rebuilds the quad, centred on the object, from the current definition and scale.
	void Build()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null)
			filter = gameObject.AddComponent<MeshFilter>();
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
		Vector2 size = Vector2.zero;
		if (_collection != null && _spriteId >= 0 && _spriteId < _collection.spriteDefinitions.Length)
			size = _collection.spriteDefinitions[_spriteId].size;
		float x = size.x * _scale.x / 2, y = size.y * _scale.y / 2;
		// A new mesh each time, so a copy made by Instantiate never changes the original's mesh.
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		filter.sharedMesh = mesh;
	}
}
