/*
 * Keeps one lazily created, shared manager that loads six tk2d sprite collections from Resources
 * when constructed and remembers the current theme. Callers fetch a collection for a given theme
 * or for the current one; theme numbers 1 to 6 map to array slots 0 to 5.
 */
using UnityEngine;
public class WorldManager {
	public const int NUM_WORLDS = 6;
	const string ATLAS_PATH = "Atlases";
	const string ATLAS_NAME = "Theme";
	const string ATLAS_DATA = "data";
	static WorldManager instance;
	tk2dSpriteCollectionData[] collections;
	WorldTheme world;
	public WorldManager()
	{
		LoadCollections();
		CurrTheme = WorldTheme.Theme1;
	}
	//PUBLIC:
	public static WorldManager Instance 
	{
		get
		{
			if(instance == null) 
			{
				instance = new WorldManager();
			}
			return instance;
		}
	}
	public WorldTheme CurrTheme
	{
		get{return world;}
		set{world = value;}
	}
	public tk2dSpriteCollectionData GetCollection(WorldTheme theme)
	{
		// Theme value 3 reads slot 2, which was loaded from Atlases/Theme3_Data/data; a value
		// outside 1 to 6 throws IndexOutOfRangeException.
		return collections[(int)theme-1];
	}
	public tk2dSpriteCollectionData GetCollection()
	{
		return collections[(int)CurrTheme-1];
	}
	//PRIVATE:
	void LoadCollections()
	{
		collections = new tk2dSpriteCollectionData[NUM_WORLDS];
		for (int i=0; i<NUM_WORLDS; i++)
		{
			string path = GetCollectionPath(i+1);
			collections[i] = LoadCollection(path);
		}
	}
	tk2dSpriteCollectionData LoadCollection(string path)
	{
		Debug.Log("LoadCollection: "+path);
		// If no asset exists at the path, Load returns null and GetComponent throws.
		GameObject obj = (GameObject) Resources.Load(path, typeof(GameObject));
		tk2dSpriteCollectionData worldCollection = obj.GetComponent<tk2dSpriteCollectionData>();
		return worldCollection;
	}
	string GetCollectionPath(int indexWorld)
	{
		string prefixedName = ATLAS_NAME + indexWorld.ToString() + "_Data";
		string path = ATLAS_PATH + "/" + prefixedName + "/" + ATLAS_DATA;
		return path;
	}
}
