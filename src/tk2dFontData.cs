using UnityEngine;

/// <summary>
/// Font Data.
/// Used by <see cref="tk2dTextMesh"/> to build meshes.
/// </summary>
[AddComponentMenu("2D Toolkit/Backend/tk2dFontData")]
public class tk2dFontData : MonoBehaviour
{
	/// <summary>
	/// Line height for this font. Can be used to offset newlines correctly.
	/// </summary>
	public float lineHeight;
	
	/// <summary>
	/// Char info, used for building meshes
	/// </summary>
	public tk2dFontChar[] chars;
	
	/// <summary>
	/// Kerning table.
	/// </summary>
	public tk2dFontKerning[] kerning;
	
	/// <summary>
	/// Width of the longest line.
	/// </summary>
	public float largestWidth;
	
	/// <summary>
	/// The material to use when using this font.
	/// </summary>
	public Material material;
	
	/// <summary>
	/// The font's gradient texture.
	/// </summary>
	public Texture2D gradientTexture;
	
	/// <summary>
	/// Uses gradient colors.
	/// </summary>
	public bool textureGradients;
	
	/// <summary>
	/// The number of gradients in the font's gradient texture.
	/// </summary>
	public int gradientCount = 1;
}
