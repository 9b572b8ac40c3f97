/*
 * Instantiates the Avatar prefab from Resources, names it, scales it evenly by size and places it
 * at the given position shifted by (1, -1, 0), so (4, 2, 0) ends at (5, 1, 0).
 */
using UnityEngine;

public class AvatarMaker {

	public const string DefaultAvatarName = "Avatar";
	public const float DefaultAvatarSize = 1f;
	public const float DefaultSizeInUnits = 2f;
    private static string PrefabName = "Prefabs/Avatar";

	public static GameObject CreateAvatar(string name, Vector3 position, float size){
		GameObject obj = (GameObject)MonoBehaviour.Instantiate(Resources.Load(PrefabName));
		obj.name = name;

		obj.transform.position = position;
		obj.transform.Rotate(Vector3.up, Mathf.PI);
		obj.transform.localScale = new Vector3(size,size,size);

		obj.transform.position += new Vector3(1f, -1f, 0);

		return obj;
	}

	public static GameObject CreateAvatar(Vector3 position){
		return CreateAvatar(DefaultAvatarName, position, DefaultAvatarSize);
	}
}
