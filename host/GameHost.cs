using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game's scripts: sets the engine stand-in up, loads scn_preload,
/// runs frames at the fixed frame time and turns command lines into input, frames and printouts.
/// </summary>
public static class GameHost
{
	public static TextWriter Out = Console.Out;

	/// <summary>
	/// Starts the game the way the engine does: scn_preload first, then frames until the menu
	/// scene has shown its first menu. With tools, scn_game gets the development tools.
	/// </summary>
	public static void Start(string dataFolder, bool tools = false)
	{
		FreshStatics();
		told = new int[4];
		Engine.Reset();
		Engine.DataFolder = dataFolder;
		Directory.CreateDirectory(dataFolder);
		Engine.ResourcesFolder = FindResources();
		Scenes.Register(tools);
		Application.LoadLevel("scn_preload");
		Frames(15);
	}

	/// <summary>Points the balance-config and level-file server at the address, e.g. the stand-in (stubs/ConfigServer).</summary>
	public static void UseServer(string address)
	{
		AppConfigConnect.Server = address;
		ServerFileList.ServerURL = address + "/levels/";
	}

	static Dictionary<FieldInfo, object> statics;

	/// <summary>
	/// The game's static fields as a new process has them: recorded at the first start, put back
	/// at each later start in the same process (tests start the game many times).
	/// </summary>
	static void FreshStatics()
	{
		bool first = statics == null;
		if (first)
			statics = new Dictionary<FieldInfo, object>();
		foreach (Type t in typeof(StatisticsController).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition)
				continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral || f.IsInitOnly)
					continue;
				if (first)
					statics[f] = Copy(f.GetValue(null));
				else
					f.SetValue(null, Copy(statics[f]));
			}
		}
	}

	static object Copy(object v)
	{
		if (v is IList && v.GetType().IsGenericType)
			return Activator.CreateInstance(v.GetType(), v);
		if (v is IDictionary && v.GetType().IsGenericType)
			return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	public static string FindResources([System.Runtime.CompilerServices.CallerFilePath] string source = "")
	{
		// The source folder too, for builds whose output lies outside the tree (--artifacts-path).
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(source) })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj")))
					return Path.Combine(d.FullName, "Resources");
		return Path.GetFullPath("Resources");
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
			Engine.Frame();
	}

	public static void Wait(float seconds)
	{
		Frames((int)Math.Ceiling(seconds / Engine.FrameTime - 0.001f));
	}

	/// <summary>
	/// The app goes to the background for the given seconds and comes back (OnApplicationPause).
	/// No frames run meanwhile; the wall clock moves on, so the time the game saved on leaving
	/// ("CurrentDate") is moved back by that much.
	/// </summary>
	public static void Away(float seconds)
	{
		Engine.Pause(true);
		string date = PlayerPrefs.GetString("CurrentDate", "");
		if (date != "")
			PlayerPrefs.SetString("CurrentDate", DateTime.Parse(date).AddSeconds(-seconds).ToString());
		Engine.Pause(false);
		Frames(1);
	}

	/// <summary>Runs one command line; false when the program should end.</summary>
	public static bool Do(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(a[0].Length).Trim();
		switch (a[0])
		{
			case "tap":
				if (a.Length == 3 && float.TryParse(a[1], out float x) && float.TryParse(a[2], out float y))
					Touch(new Vector2(x, y), new Vector2(x, y), 0);
				else
					TouchObject(rest, 0);
				break;
			case "hold":
				TouchObject(string.Join(" ", a, 1, a.Length - 2), float.Parse(a[a.Length - 1]));
				break;
			case "drag":
				Touch(new Vector2(float.Parse(a[1]), float.Parse(a[2])), new Vector2(float.Parse(a[3]), float.Parse(a[4])), 10 * Engine.FrameTime);
				break;
			case "swipe":
				Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
				Touch(centre, centre + new Vector2(float.Parse(a[1]), float.Parse(a[2])), 10 * Engine.FrameTime);
				break;
			case "key":
				Input.SimulateKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				Frames(1);
				break;
			case "gui":
				GUI.SimulateClick(rest);
				Frames(1);
				break;
			case "type":
				GUI.SimulateText(rest);
				Frames(1);
				break;
			case "field":
				GUI.SimulateText(rest.Substring(rest.IndexOf(' ') + 1), int.Parse(rest.Split(' ')[0]) - 1);
				Frames(1);
				break;
			case "wait":
				Wait(float.Parse(rest));
				break;
			case "away":
				Away(float.Parse(rest));
				break;
			case "frames":
				Frames(int.Parse(rest));
				break;
			case "show":
				Out.Write(Show());
				break;
			case "prefs":
				foreach (string f in Directory.GetFiles(Engine.DataFolder))
					foreach (string pref in File.ReadAllLines(f))
						Out.WriteLine(pref.Contains('\t') ? string.Join(" = ", pref.Split('\t').Skip(1)) : pref);
				break;
			case "pause":
			case "resume":
				Engine.Pause(a[0] == "pause");
				Frames(1);
				break;
			case "menu":
				// A menu of another camera (the HUD's, over the game) goes to its middle, on top of the
				// active menus, as the game's own dialogs do.
				TouchMenuManager shown = MainMenuManager.Instance.Menus[rest];
				if (shown.MenuCamera != null && shown.MenuCamera != Camera.main)
				{
					Vector3 middle = shown.MenuCamera.transform.position;
					shown.transform.position = new Vector3(middle.x, middle.y, shown.transform.position.z);
					MainMenuManager.Instance.AddActiveMenu(rest);
					Frames(1);
					break;
				}
				// It gets the shared buttons (sound, language, stars counter) as a menu change hands them on.
				((FlymeTransitionManager)MainMenuManager.Instance.TransitionManager).ShareElements(rest);
				MainMenuManager.Instance.InitActiveMenu = rest;
				MainMenuManager.Instance.LoadInitMenu();
				Frames(1);
				break;
			case "quit":
				return false;
			default:
				Out.WriteLine("unknown command: " + a[0] + " (tap, hold, drag, swipe, key, gui, type, wait, away, frames, show, prefs, pause, resume, menu, quit)");
				break;
		}
		return !Engine.QuitRequested;
	}

	/// <summary>
	/// Presses at one screen point and releases at another, moving over the given time.
	/// </summary>
	static void Touch(Vector2 from, Vector2 to, float seconds)
	{
		Input.SimulateTouch(TouchPhase.Began, from);
		Frames(1);
		int steps = (int)Math.Round(seconds / Engine.FrameTime);
		for (int i = 1; i <= steps; i++)
		{
			Input.SimulateTouch(from == to ? TouchPhase.Stationary : TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / steps));
			Frames(1);
		}
		Input.SimulateTouch(TouchPhase.Ended, to);
		Frames(1);
	}

	static void TouchObject(string path, float seconds)
	{
		GameObject go = GameObject.Find(path);
		Camera cam = go == null ? null : CameraShowing(go);
		if (cam == null)
		{
			Out.WriteLine("not on screen: " + path);
			return;
		}
		Vector3 p = cam.WorldToScreenPoint(Centre(go));
		Touch(new Vector2(p.x, p.y), new Vector2(p.x, p.y), seconds);
	}

	static Vector3 Centre(GameObject go)
	{
		if (go.renderer != null)
			return go.renderer.bounds.center;
		if (go.collider != null)
			return go.collider.bounds.center;
		return go.transform.position;
	}

	/// <summary>As in the engine the scripts were written for, each object has its own active flag.</summary>
	static bool Active(GameObject go)
	{
		return go.active;
	}

	/// <summary>The first enabled camera whose view holds the object's centre.</summary>
	static Camera CameraShowing(GameObject go)
	{
		Vector3 c = Centre(go);
		foreach (GameObject o in Engine.AllObjects())
		{
			Camera cam = o.camera;
			if (cam == null || !cam.enabled || !Active(o))
				continue;
			Vector3 p = cam.WorldToScreenPoint(c);
			if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height)
				return cam;
		}
		return null;
	}

	static bool Visible(GameObject go)
	{
		return Active(go) && go.renderer != null && go.renderer.enabled && CameraShowing(go) != null;
	}

	public static string PathOf(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			p = t.gameObject.name + "/" + p;
		return p;
	}

	static string SpriteName(tk2dSprite s)
	{
		tk2dSpriteDefinition[] defs = s.collection == null ? null : s.collection.spriteDefinitions;
		return defs == null || s.spriteId < 0 || s.spriteId >= defs.Length ? "?" : defs[s.spriteId].name;
	}

	/// <summary>What a player would see now, then what the outside services were asked since the last show.</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName);
		MainMenuManager menus = UnityEngine.Object.FindObjectOfType(typeof(MainMenuManager)) as MainMenuManager;
		if (menus != null)
			s.AppendLine("menu: " + menus.ActiveMainMenu + (menus.EnableInput && !menus.BlockInput ? "" : " (input blocked)"));
		foreach (GameObject go in Engine.AllObjects().ToList())
		{
			if (go.GetComponent<DialogWindowManager>() != null && Visible(go.transform.FindChild("Window").gameObject))
				s.AppendLine("dialog: " + go.name);
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if (text != null && Visible(go))
				s.AppendLine("text " + PathOf(go) + ": " + text.text.Replace("\n", "\\n"));
			tk2dSprite sprite = go.GetComponent<tk2dSprite>();
			if (sprite != null && sprite.color.a > 0 && Visible(go) && LevelObject(go.transform.root.gameObject) == null)
				s.AppendLine("sprite " + PathOf(go) + ": " + SpriteName(sprite));
		}
		TileManager tiles = UnityEngine.Object.FindObjectOfType(typeof(TileManager)) as TileManager;
		if (tiles != null && tiles.containsTile != null)
			s.Append(Level(tiles));
		foreach (string g in GUI.Shown)
			s.AppendLine("gui " + g);
		s.Append(Asked(0, "opened URL: ", Engine.OpenedUrls));
		s.Append(Asked(1, "posted: ", SocialControllerBehaviour.Posts));
		s.Append(Asked(2, "billing: ", WrapperPurchaseControllerBehaviour.Calls));
		s.Append(Asked(3, "reminder: ", PluginFactory.Reminders));
		return s.ToString();
	}

	/// <summary>How many entries of each stand-in's record show has printed.</summary>
	static int[] told = new int[4];

	/// <summary>The entries of the record that show has not printed yet, one a line after the label.</summary>
	static string Asked(int record, string label, List<string> entries)
	{
		StringBuilder s = new StringBuilder();
		for (; told[record] < entries.Count; told[record]++)
			s.AppendLine(label + entries[told[record]]);
		return s.ToString();
	}

	/// <summary>
	/// scn_game's level: size, tiles, tile decorations and world graphics, the game state and the
	/// view, then each kind of object with the world positions of its objects (the avatar's with its type).
	/// </summary>
	static string Level(TileManager tiles)
	{
		StringBuilder s = new StringBuilder();
		int count = tiles.containsTile.Cast<bool>().Count(t => t);
		Vector3 view = Camera.main.transform.position;
		GameManager game = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
		s.AppendLine("level: " + tiles.WidthInTiles + " x " + tiles.HeightInTiles + ", " + count + " tiles (" + GameObject.Find("ContainerTile1").renderer.sharedMaterial.name
			+ "), " + GameObject.Find("ContainerDecors").transform.childCount + " tile decorations, world " + WorldManager.Instance.CurrTheme);
		s.AppendLine("state: " + game.CurrState + ", view at " + view.x.ToString("0.#") + " " + view.y.ToString("0.#"));
		var kinds = new SortedDictionary<string, List<string>>();
		foreach (GameObject go in Engine.AllObjects())
		{
			string kind = go.active && (go.transform.parent == null || go.GetComponent<DecorationBehaviour>() != null) ? LevelObject(go) : null;
			if (kind == null)
				continue;
			if (!kinds.ContainsKey(kind))
				kinds[kind] = new List<string>();
			AvatarTypeBehaviour avatar = go.GetComponent<AvatarTypeBehaviour>();
			kinds[kind].Add(go.transform.position.x.ToString("0.#") + " " + go.transform.position.y.ToString("0.#") + (avatar != null ? " (" + avatar.Type + ")" : ""));
		}
		foreach (var kind in kinds)
			s.AppendLine(kind.Key + ": " + string.Join(", ", kind.Value));
		return s.ToString();
	}

	/// <summary>What kind of level object the object is (null for none).</summary>
	static string LevelObject(GameObject go)
	{
		LightWhiteBehaviour white = go.GetComponent<LightWhiteBehaviour>();
		LightColourBehaviour colour = go.GetComponent<LightColourBehaviour>();
		FanBehaviour fan = go.GetComponent<FanBehaviour>();
		GateBehaviour gate = go.GetComponent<GateBehaviour>();
		if (white != null || colour != null)
			return (white != null ? "white light" : "colour light") + ((white != null ? white.isActive() : colour.isActive()) ? " on" : " off")
				+ " (" + SpriteName(go.transform.FindChild("LightDecor").GetComponent<tk2dSprite>()) + ")";
		if (fan != null)
			return "fan " + fan.getMode().ToString().ToLower() + " " + fan.AngleDirection + " reach " + fan.Distance + " force " + fan.MaxForce;
		if (go.GetComponent<DecorationBehaviour>() != null)
			return "decoration " + SpriteName(go.GetComponent<tk2dSprite>());
		if (gate != null)
			return "gate " + gate.State.ToString().ToLower();
		string[] names = { "avatar", "lady", "portal", "crystal" };
		Type[] types = { typeof(AvatarGameplayBehaviour), typeof(AvatarLadyBehaviour), typeof(PortalBehaviour), typeof(HeartBehaviour) };
		for (int i = 0; i < types.Length; i++)
			if (go.GetComponent(types[i]) != null)
				return names[i];
		return null;
	}
}
