using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's scenes and prefabs, built in code: only the objects the scripts look up, with the
/// game's own components. Objects are made from paths "A/B/C"; sprites come from one collection
/// per scene that gets a definition (name and size) for every sprite name used.
/// </summary>
public static partial class Scenes
{
	static Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
	static tk2dSpriteCollectionData collection;
	static List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();

	public static void Register(bool tools)
	{
		Engine.RegisterScene("scn_preload", () => { Begin(); Make("Preload", 0, 0, typeof(PreloadBehaviour)); LoaderScreen(); });
		Engine.RegisterScene("scn_menu", () => { Begin(); BuildMenu(); });
		Engine.RegisterScene("scn_game", () => { Begin(); BuildGame(); if (tools) BuildTools(); });
		RegisterGamePrefabs();
	}

	/// <summary>The Loader's screen (kept across loads): its camera over a backdrop, a turning icon and a hint, away from the menus.</summary>
	static void LoaderScreen()
	{
		MakeCamera("Loader/LoadingCamera", -20000, 0, 160);
		Sprite("Loader/LoadingBackground", -20000, 0, "loading_background", 480, 320);
		Sprite("Loader/LoadingAnimation", -19800, -120, "loading_icon", 40, 40);
		Label("Loader/Hint", -20000, -60, 219);
		Make("Loader", 0, 0, typeof(Loader));
	}

	/// <summary>Starts a scene: its own sprite collection, off screen.</summary>
	static void Begin()
	{
		made.Clear();
		definitions.Clear();
		collection = Make("SpriteCollection", 0, 0, typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
	}

	/// <summary>The object at the path (made with the missing parents), placed at the local position, with the components added.</summary>
	public static GameObject Make(string path, float x, float y, params Type[] components)
	{
		GameObject go;
		path = path.TrimEnd('/');
		if (!made.TryGetValue(path, out go))
		{
			int cut = path.LastIndexOf('/');
			go = new GameObject(path.Substring(cut + 1));
			if (cut > 0)
				go.transform.parent = Make(path.Substring(0, cut), 0, 0).transform;
			made[path] = go;
			go.transform.localPosition = new Vector3(x, y, 0);
		}
		if (x != 0 || y != 0)
			go.transform.localPosition = new Vector3(x, y, go.transform.localPosition.z);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	public static T Add<T>(string path, float x = 0, float y = 0) where T : Component
	{
		return Make(path, x, y, typeof(T)).GetComponent<T>();
	}

	/// <summary>The id of the named sprite in the scene's collection, defined with the size at its first use.</summary>
	public static int Def(string name, float w = 32, float h = 32)
	{
		int i = definitions.FindIndex(d => d.name == name);
		if (i >= 0)
			return i;
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		def.size = new Vector2(w, h);
		definitions.Add(def);
		collection.spriteDefinitions = definitions.ToArray();
		return definitions.Count - 1;
	}

	/// <summary>Defines every sprite name the scripts switch to by name.</summary>
	public static void Defs(string names, float w = 32, float h = 32)
	{
		foreach (string n in names.Split(' '))
			Def(n, w, h);
	}

	public static GameObject Sprite(string path, float x, float y, string name, float w, float h, params Type[] components)
	{
		GameObject go = Make(path, x, y);
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		s.collection = collection;
		s.spriteId = Def(name, w, h);
		return Make(path, x, y, components);
	}

	/// <summary>
	/// An animated sprite with one clip of the given number of frames: frame 0 is the sprite
	/// itself, the others "name-1".. (a button's pressed and disabled frames, then its closing
	/// animation down to the last frame).
	/// </summary>
	public static GameObject Animated(string path, float x, float y, string name, float w, float h, int frames, params Type[] components)
	{
		GameObject go = Make(path, x, y);
		tk2dAnimatedSprite s = go.AddComponent<tk2dAnimatedSprite>();
		s.collection = collection;
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.fps = 15;
		clip.frames = new tk2dSpriteAnimationFrame[frames];
		for (int i = 0; i < frames; i++)
		{
			clip.frames[i] = new tk2dSpriteAnimationFrame();
			clip.frames[i].spriteId = Def(i == 0 ? name : name + "-" + i, w, h);
		}
		s.clips = new tk2dSpriteAnimationClip[] { clip };
		s.spriteId = clip.frames[0].spriteId;
		return Make(path, x, y, components);
	}

	public static tk2dTextMesh Text(string path, float x, float y, string text, params Type[] components)
	{
		tk2dTextMesh t = Add<tk2dTextMesh>(path, x, y);
		t.text = text;
		Make(path, x, y, components);
		return t;
	}

	/// <summary>A text mesh showing the language text with that id.</summary>
	public static LanguageItem Label(string path, float x, float y, int id)
	{
		Text(path, x, y, "");
		LanguageItem item = Add<LanguageItem>(path);
		item.id = id;
		return item;
	}

	public static Camera MakeCamera(string path, float x, float y, float size)
	{
		Camera cam = Add<Camera>(path, x, y);
		cam.orthographic = true;
		cam.orthographicSize = size;
		cam.transform.position = new Vector3(x, y, -100);
		return cam;
	}
}
