using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads a level and builds it: tiles through TileManager, objects through their own factories,
/// the totals, the camera bounds and the world's graphics; resets it after a lost life.
///
/// Level text: one "keyword arguments..." a line, separated by spaces; empty lines and lines
/// starting with "//" are skipped. x is the tile column from the left, y the tile row from the top,
/// both from 0. Objects two tiles big (avatar, lady, lights, fans, portals, hearts) are given by
/// their upper left tile.
///   time m s                  time limit in minutes and seconds
///   map                       the tile grid: each next line is a row, one character
///   ...                       a tile, all rows as wide, up to the line "end".
///   end                         .  empty        #  square
///                               a b c d  triangle with its full corner down-right, up-right,
///                                        up-left, down-left
///                               e f g h  outer quarter circle, i j k l  inner quarter circle,
///                                        corners in the same order
///   avatar x y                the player
///   lady x y                  the one to reach
///   white x y                 a white light
///   colour x y s              a colour light starting green (s 0), yellow (1) or red (2)
///   fan in|out x y a          a fan pulling in or blowing out towards angle a in degrees
///                             (0 left, 90 down, 180 right, 270 up); reach and force are balance values
///   gate x y w h              a gate over w x h tiles from tile x y
///   portal x1 y1 x2 y2        two portals leading to each other
///   heart x y                 a crystal; their number is the level's crystal total
///   decor x y [sprite]        a decoration on tile x y, a sprite of the world's atlas
/// The world (graphics) is the one GameManager plays.
/// </summary>
public class StageManager : MonoBehaviour {

	const string LIGHT_WHITE_PREFAB = "Prefabs/LightWhite";
	const string LIGHT_COLOUR_PREFAB = "Prefabs/LightColour";
	const string PORTAL_PREFAB = "Prefabs/Portal";
	const string DECORATION_PREFAB = "Prefabs/Decoration";

	const string TILE_CHARS = "abcdefghijkl";

	TileManager tileManager;
	ObjectManager objectManager;
	DecorationManager decorationManager;
	LightManager lightManager;
	GameplayManager gameplayManager;
	GameManager gameManager;

	GameObject avatar;
	GameObject avatarLady;

	string[] rows;
	int timeMinutes;
	int timeSeconds;
	List<string[]> objects = new List<string[]>();

	List<Vector3> additionalLightPositions = new List<Vector3>();
	List<ILight> additionalLights = new List<ILight>();

	bool balanceRegistered = false;

	/// <summary>
	/// The avatar and the lady are made here, before the other scripts look for them in Start.
	/// </summary>
	void Awake () {
		avatar = GameObject.Find(AvatarMaker.DefaultAvatarName);
		if (avatar == null) {
			avatar = AvatarMaker.CreateAvatar(Vector3.zero);
		}
		avatarLady = GameObject.Find(AvatarLadyBehaviour.DefaultAvatarLadyName);
		if (avatarLady == null) {
			avatarLady = AvatarLadyBehaviour.CreateAvatarLady(Vector3.zero);
		}
	}

	void Start () {
		tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
		objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
		decorationManager = FindObjectOfType(typeof(DecorationManager)) as DecorationManager;
		lightManager = FindObjectOfType(typeof(LightManager)) as LightManager;
		gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
		gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
	}

	public int WidthInTiles {
		get { return tileManager.WidthInTiles; }
	}

	public int HeightInTiles {
		get { return tileManager.HeightInTiles; }
	}

	/// <summary>
	/// data is a Resources path of a level text, or the level text itself when content is true.
	/// </summary>
	public void LoadStage(string data, bool content) {
		string text = data;
		if (!content) {
			text = (Resources.Load(data, typeof(TextAsset)) as TextAsset).text;
		}
		Read(text);

		tileManager.Reset();
		decorationManager.Reset();
		objectManager.Reset();
		lightManager.Reset();
		additionalLightPositions.Clear();
		additionalLights.Clear();

		SetTheme();
		BuildTiles();

		AvatarCameraBehaviour cameraBehaviour = avatar.GetComponent<AvatarCameraBehaviour>();
		cameraBehaviour.SetLevelBounds(0, -rows.Length, rows[0].Length, 0);

		int hearts = 0;
		foreach (string[] t in objects) {
			switch (t[0]) {
			case "fan":
				FanBehaviour.FanMode mode = t[1] == "in" ? FanBehaviour.FanMode.IN : FanBehaviour.FanMode.OUT;
				GameObject fan = FanBehaviour.Create(mode, Corner(t, 2), Int(t[4]));
				objectManager.Fans.Add(fan.GetComponent<FanBehaviour>());
				break;
			case "gate":
				for (int i = 0; i < Int(t[3]); i++) {
					for (int j = 0; j < Int(t[4]); j++) {
						GateBehaviour.Create(Corner(t, 1) + new Vector3(i * tileManager.GetTileWidth(), -j * tileManager.GetTileHeight(), 0f), Vector3.one);
					}
				}
				break;
			case "portal":
				PortalBehaviour first = CreatePortal(Corner(t, 1));
				PortalBehaviour second = CreatePortal(Corner(t, 3));
				first.AssignedPortal = second;
				second.AssignedPortal = first;
				break;
			case "heart":
				hearts++;
				break;
			case "decor":
				CreateDecoration(t);
				break;
			}
		}
		decorationManager.Build();
		RenewHearts();
		CreateLights();

		gameplayManager.SetTotalDiamonds(hearts);
		gameplayManager.SetTotalLifes(Config.LIFES);
		gameplayManager.SetTotalTime(timeMinutes, timeSeconds);

		PlaceAvatars();
		ApplyBalance();
	}

	/// <summary>
	/// Puts the avatar and the lady back and relights the level's lights (and the added ones); a
	/// full reset also brings back every crystal.
	/// </summary>
	public void ResetStage(bool full) {
		lightManager.Reset();
		CreateLights();
		if (full) {
			RenewHearts();
		}
		PlaceAvatars();
		ApplyBalance();
	}

	public void RenewHearts() {
		objectManager.ResetHearts();
		foreach (string[] t in objects) {
			if (t[0] == "heart") {
				HeartBehaviour.Create(Corner(t, 1));
			}
		}
	}

	/// <summary>
	/// A white light placed by the player at a tile-snapped point; it stays through lost lives
	/// until ClearAdditionalLights.
	/// </summary>
	public void AddAdditionalLight(Vector3 position) {
		additionalLightPositions.Add(position);
		ILight light = CreateLight(LIGHT_WHITE_PREFAB, position, 0);
		((LightWhiteBehaviour)light).MaxForce = lightManager.LightForce;
		additionalLights.Add(light);
	}

	public void ClearAdditionalLights() {
		foreach (ILight light in additionalLights) {
			lightManager.Remove(light);
		}
		additionalLights.Clear();
		additionalLightPositions.Clear();
	}

	// ---------------------------------------------------------------------------------------------
	// Building

	void SetTheme() {
		WorldManager.Instance.CurrTheme = (WorldTheme)gameManager.CurrTheme;

		BackgroundBehaviour background = FindObjectOfType(typeof(BackgroundBehaviour)) as BackgroundBehaviour;
		if (background != null) {
			background.SwitchTheme(WorldManager.Instance.CurrTheme);
		}
		ParallaxBehaviour parallax = FindObjectOfType(typeof(ParallaxBehaviour)) as ParallaxBehaviour;
		if (parallax != null) {
			parallax.SwitchTheme(WorldManager.Instance.CurrTheme);
		}
	}

	void BuildTiles() {
		tileManager.Init();
		tileManager.CreateMatrix(Vector3.zero, rows[0].Length, rows.Length);
		for (int j = 0; j < rows.Length; j++) {
			for (int i = 0; i < rows[j].Length; i++) {
				char c = rows[j][i];
				if (c == '#') {
					tileManager.CreateTile((int)TileId.SQUARE, 0, i, j);
				}
				else if (c != '.') {
					int k = TILE_CHARS.IndexOf(c);
					tileManager.CreateTile((int)TileId.TRIANGLE + k / 4, k % 4, i, j);
				}
			}
		}
		tileManager.MakeDecoration();
		tileManager.Build();
	}

	void CreateLights() {
		foreach (string[] t in objects) {
			if (t[0] == "white") {
				CreateLight(LIGHT_WHITE_PREFAB, Corner(t, 1) + new Vector3(1, -1, Config.DEPTH_LIGHT), 0);
			}
			else if (t[0] == "colour") {
				CreateLight(LIGHT_COLOUR_PREFAB, Corner(t, 1) + new Vector3(1, -1, Config.DEPTH_LIGHT), Int(t[3]));
			}
		}
		additionalLights.Clear();
		foreach (Vector3 position in additionalLightPositions) {
			additionalLights.Add(CreateLight(LIGHT_WHITE_PREFAB, position, 0));
		}
	}

	ILight CreateLight(string prefab, Vector3 position, int state) {
		GameObject obj = Instantiate(Resources.Load(prefab)) as GameObject;
		obj.transform.position = position;
		ILight light = obj.GetComponent(typeof(ILight)) as ILight;
		if (light.getType() == LightClass.COLOR) {
			((LightColourBehaviour)light).init((LightState)state);
		}
		else {
			((LightWhiteBehaviour)light).init((LightState)state);
		}
		lightManager.Add(light);
		return light;
	}

	PortalBehaviour CreatePortal(Vector3 corner) {
		GameObject obj = Instantiate(Resources.Load(PORTAL_PREFAB)) as GameObject;
		obj.transform.position = corner + new Vector3(1, -1, Config.DEPTH_PORTAL);
		PortalBehaviour portal = obj.GetComponent<PortalBehaviour>();
		objectManager.Portals.Add(portal);
		return portal;
	}

	void CreateDecoration(string[] t) {
		GameObject obj = Instantiate(Resources.Load(DECORATION_PREFAB)) as GameObject;
		obj.transform.position = Corner(t, 1) + new Vector3(0.5f * tileManager.GetTileWidth(), -0.5f * tileManager.GetTileHeight(), Config.DEPTH_DECORATION);
		if (t.Length > 3) {
			tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
			tk2dSpriteCollectionData collection = WorldManager.Instance.GetCollection();
			sprite.SwitchCollectionAndSprite(collection, 0);
			sprite.SwitchCollectionAndSprite(collection, sprite.GetSpriteIdByName(t[3]));
		}
		decorationManager.Add(obj);
	}

	void PlaceAvatars() {
		foreach (string[] t in objects) {
			if (t[0] == "avatar") {
				avatar.transform.position = Corner(t, 1) + new Vector3(1, -1, 0);
			}
			else if (t[0] == "lady") {
				avatarLady.transform.position = Corner(t, 1) + new Vector3(1, -1, 0);
			}
		}
		avatar.GetComponent<AvatarGameplayBehaviour>().Reset();
		avatar.GetComponent<AvatarCameraBehaviour>().ResetWin();
	}

	/// <summary>
	/// The balance defaults are registered once a scene; later lights and fans get the values in
	/// force through the setters, which pass them on to every registered object.
	/// </summary>
	void ApplyBalance() {
		if (!balanceRegistered) {
			balanceRegistered = true;
			lightManager.RegisterBalance();
			objectManager.RegisterBalance();
			avatar.GetComponent<AvatarGameplayBehaviour>().RegisterBalance();
		}
		else {
			lightManager.LightForce = lightManager.LightForce;
			objectManager.FanOutDistance = objectManager.FanOutDistance;
			objectManager.GateNonActiveTime = objectManager.GateNonActiveTime;
		}
	}

	/// <summary>
	/// The world point of the upper left corner of tile (x, y), where the object factories put the
	/// upper left corner of an object.
	/// </summary>
	Vector3 Corner(string[] t, int index) {
		float w = tileManager.GetTileWidth();
		float h = tileManager.GetTileHeight();
		return new Vector3((Int(t[index]) - 0.5f) * w, (0.5f - Int(t[index + 1])) * h, 0f);
	}

	// ---------------------------------------------------------------------------------------------
	// Reading

	void Read(string text) {
		List<string> grid = new List<string>();
		List<string[]> read = new List<string[]>();
		bool inMap = false;

		foreach (string raw in text.Split('\n')) {
			string line = raw.Trim();
			if (inMap) {
				if (line == "end") {
					inMap = false;
				}
				else {
					grid.Add(line);
				}
				continue;
			}
			if (line.Length == 0 || line.StartsWith("//")) {
				continue;
			}
			string[] t = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (t[0] == "map") {
				inMap = true;
			}
			else if (t[0] == "time") {
				timeMinutes = Int(t[1]);
				timeSeconds = Int(t[2]);
			}
			else {
				read.Add(t);
			}
		}

		rows = grid.ToArray();
		objects = read;
	}

	static int Int(string s) {
		return int.Parse(s, CultureInfo.InvariantCulture);
	}
}
