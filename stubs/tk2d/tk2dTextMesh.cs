// Stand-in for 2D Toolkit's tk2dTextMesh: holds its text, colour and the characters per line the
// dialogs use to size their windows. No glyphs are built, so Commit has nothing to do.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public int lineCharacters = 30;

	void Awake()
	{
		if (GetComponent<Renderer>() == null)
			gameObject.AddComponent<MeshRenderer>();
	}

	public void Commit()
	{
	}

	public void Commit(bool forceRecalculateBounds)
	{
	}
}
