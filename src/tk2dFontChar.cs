using UnityEngine;

/// <summary>
/// Font character data.
/// Positions and uv coordinates are normalized.
/// </summary>
[System.Serializable]
public class tk2dFontChar
{
	/// <summary>
	/// Start position. Generally bottom left for quads.
	/// </summary>
	public Vector3 p0;
	
	/// <summary>
	/// End position. Generally top right for quads
	/// </summary>
	public Vector3 p1;
	
	/// <summary>
	/// Start UV coord. Generally bottom left for quads
	/// </summary>
	public Vector3 uv0;
	
	/// <summary>
	/// End UV coord. Generally top right for quads
	/// </summary>
	public Vector3 uv1;

    /// <summary>
    /// A set of UVs for the gradients, in (u, v) fashion
    /// </summary>
    public Vector2[] gradientUv;
	
	/// <summary>
	/// Advance, used to determine start position of next character.
	/// </summary>
	public float advance;
}
