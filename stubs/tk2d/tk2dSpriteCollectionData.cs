// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the sprite definitions (names and sizes) of
// one atlas; the host builds collections holding the sprite names the scripts use.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public bool allowMultipleAtlases;

	// As in 2D Toolkit, an unknown name gives the first sprite.
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i].name == name)
				return i;
		return 0;
	}
}
