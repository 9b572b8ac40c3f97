using UnityEngine;

/// <summary>
/// Font base class.
/// Used by tk2dTextMesh
/// </summary>
[AddComponentMenu("2D Toolkit/Backend/tk2dFont")]
public class tk2dFont : MonoBehaviour
{
	/// <summary>
	/// Font data. All fonts need a <see cref="tk2dFontData"/> 
	/// object to be able to draw with <see cref="tk2dTextMesh"/>.
	/// </summary>
	public tk2dFontData data;
	
	/// <summary>
	/// Number of characters to allocate buffers for.
	/// </summary>
	[System.NonSerialized][HideInInspector]
	public int numCharacters = 1200;
	
	/// <summary>
	/// The target height of this font, that will be used to determine
	/// by how much to scale it.
	/// </summary>
	public int targetHeight = 640;
	
	/// <summary>
	/// The target orthographic size of this font.
	/// </summary>
	public float targetOrthoSize = 1f;
	
	/// <summary>
	/// Bm font.
	/// </summary>
	public Object bmFont;
	
	/// <summary>
	/// Underlying material of this font.
	/// </summary>
	public Material material;
	
	/// <summary>
	/// Underlying texture of this font.
	/// </summary>
	public Texture texture;
	
	/// <summary>
	/// The number of gradients in the font's gradient texture.
	/// </summary>
	public int gradientCount = 1;
	
	/// <summary>
	/// The font's gradient texture.
	/// </summary>
	public Texture2D gradientTexture;
	
	/// <summary>
	/// Duplicate capital letters.
	/// </summary>
	public bool dupeCaps;
	
	/// <summary>
	/// Flips the texture Y.
	/// </summary>
	public bool flipTextureY;
	
	/// <summary>
	/// Manage the material for this object.
	/// </summary>
	public bool manageMaterial;
	
	/// <summary>
	/// Horizontal character padding.
	/// </summary>
	public int charPadX;
}
