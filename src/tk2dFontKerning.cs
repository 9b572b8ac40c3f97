using UnityEngine;

/// <summary>
/// Storage class for kerning data.
/// </summary>
[System.Serializable]
public class tk2dFontKerning
{
	/// <summary>
	/// ASCII code 0
	/// </summary>
	public int c0;
	
	/// <summary>
	/// ASCII code 1
	/// </summary>
	public int c1;
	
	/// <summary>
	/// The amount to modify spacing by 
	/// when character c0 is followed by character c1
	/// </summary>
	public float amount;
}
