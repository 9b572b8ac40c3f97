using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// scn_game: the level scene and the prefabs its scripts load. World units: a tile is 1 x 1, the
/// level's upper left tile corner at (-0.5, 0.5); the main camera shows 30 x 20 of them. The HUD
/// (GUI texts, the pause and help buttons, hands, instructions) lies under the HUD camera at
/// x 1000, 3 units high. Prefab sprites come from the world atlases (Atlases/Theme<n>_Data/data),
/// which hold every sprite name the level's scripts use.
/// </summary>
public static partial class Scenes
{
	static readonly Type ClickItem = typeof(ClickItemBehaviour), Box = typeof(BoxCollider);

	/// <summary>The world atlases' sprites: name and size in units ("name:size").</summary>
	const string AtlasSprites = "tile:0.8 decor_square:0.8 decor_triangle:0.8 decor_circle_out:0.8 decor_circle_in:0.8 "
		+ "g_bulb1on_128x128:2 g_bulb2off_128x128:2 g_bulb1on2_128x128:2 g_bulb2off2_128x128:2 glow:3 fly:0.3 fly-1:0.3 "
		+ "t1_lightdecor_128x128:2 t2_lightdecor_128x128:2 t3_lightdecor_128x128:2 t4_lightdecor_128x128:2 t5_lightdecor_128x128:2 t6_lightdecor_128x128:2 "
		+ "fan:2 diamond:0.25 diamond-1:0.25 diamond-2:0.25 portal:2 decoration:1 leaf:1 stone:1 templight:2";

	static void BuildGame()
	{
		// The main camera at the origin carries the MainCamera tag, so Camera.main returns it. The
		// HUD camera sits at x 1000, where GameUI, PauseMenu, HelpMenu, Hands and Instructions are
		// made below. The frame camera sits at x 3000, where the frame sides go.
		MakeCamera("Main Camera", 0, 0, 10).gameObject.tag = "MainCamera";
		Camera hud = MakeCamera("HUD Camera", 1000, 0, 1.5f);
		MakeCamera("FrameCamera", 3000, 0, 10);
		Camera back = MakeCamera("BackgroundCamera", -3000, 0, 10);
		back.orthographic = false;
		Make("BackgroundCamera", 0, 0, typeof(BackgroundCameraBehaviour));
		// Plane gives 1 x 1 quads, so a scale of 100 makes the background and parallax planes 100
		// units square.
		Plane("Plane", -3000, 0, typeof(BackgroundBehaviour)).transform.localScale = new Vector3(100, 100, 1);
		Plane("Parallax", -3000, 0, typeof(ParallaxBehaviour)).transform.localScale = new Vector3(100, 100, 1);

		// The managers, in the order their Awakes need each other.
		Make("Plugins", 0, 0, typeof(WrapperPlugin), typeof(TapjoyController), typeof(SocialControllerBehaviour), typeof(WrapperPurchaseControllerBehaviour));
		Make("StatisticsController", 0, 0, typeof(StatisticsController));
		Make("StageMemory", 0, 0, typeof(StageMemory));
		Make("LanguageStarter", 0, 0, typeof(LanguageStarter));
		Make("TransformManager", 0, 0, typeof(TransformManager));
		Make("TransformHelper", 0, 0, typeof(TransformHelper));
		Make("InputManager", 0, 0, typeof(InputManager));
		// LifeRechargeTime is set right after the component is added, so in a scene build it is in
		// place before LifeBehaviour's Awake runs.
		Make("LifeCharger", 0, 0, typeof(LifeBehaviour)).GetComponent<LifeBehaviour>().LifeRechargeTime = 240;
		// Six sprite containers, each with its own SpriteBuilder, exist before TileManager and the
		// other managers that follow, so they wake first.
		foreach (string c in new[] { "ContainerTile1", "ContainerTile2", "ContainerTile3", "ContainerTile4", "ContainerDecors", "ContainerDecoration" })
			Make(c, 0, 0, typeof(SpriteBuilder));
		Make("TileManager", 0, 0, typeof(TileManager));
		Make("ObjectManager", 0, 0, typeof(ObjectManager));
		Make("DecorationManager", 0, 0, typeof(DecorationManager));
		Make("LightManager", 0, 0, typeof(LightManager));
		Make("AddLight", 0, 0, typeof(AddLightBehaviour));
		Make("RemoteGUI", 0, 0, typeof(RemoteGUI));
		// The avatar and the lady wait off the level (apart, so that they do not meet) until a
		// level places them; their scripts start before the GUI and menus below, which read the avatar's camera.
		foreach (string who in new[] { "Avatar", "AvatarLady" })
		{
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + who));
			go.name = who;
			go.transform.position = new Vector3(who == "Avatar" ? -100 : -200, 100, 0);
		}

		// The overview's arrows to the avatar and the lady, with their faces beside them.
		foreach (string who in new[] { "Avatar", "AvatarLady" })
		{
			// The names come out as ArrowAvatar and ArrowLady, and the faces as AvatarFace/Face
			// and AvatarLadyFace/Face; all start with their renderers off.
			Sprite("Arrow" + (who == "Avatar" ? "Avatar" : "Lady"), 0, 0, "arrow", 1, 1, typeof(DirectionBehaviour)).renderer.enabled = false;
			Sprite(who + "Face/Face", 0, 0, who == "Avatar" ? "avatar_face" : "lady_face", 1.5f, 1.5f).renderer.enabled = false;
		}

		// The frame around the play area (shown when the screen is wider or taller than 3:2).
		foreach (string f in new[] { "FrameLeft", "FrameRight", "FrameUp", "FrameDown" })
		{
			// Each side gets a background plane and a foreground plane as children; the side
			// itself is then made at x 3000, where the frame camera is.
			Plane(f + "/PlaneBg", 0, 0);
			Plane(f + "/PlaneFg", 0, 0);
			Make(f, 3000, 0);
		}
		Make("FrameManager", 0, 0, typeof(FrameManagerBehaviour), typeof(FrameBehaviour));

		Hud(hud);
		SummaryScreen("Summary/", -5000);
		Dialog("DialogQuestionWindow");
		// The transition manager's shared-element arrays are set to empty arrays before its Awake.
		// MainMenuManager is then added to the same object.
		FlymeTransitionManager transitions = Add<FlymeTransitionManager>("MainMenuManager");
		transitions.ElementsToShare = new MenuElement[0];
		transitions.ElementsToShareMainMenu = new MenuElement[0];
		transitions.ElementsToShareShopMenu = new MenuElement[0];
		Add<MainMenuManager>("MainMenuManager");
		GameMenus(hud);

		// These four come last, so their components wake after every object above, the HUD and the
		// menus included.
		Make("GameplayManager", 0, 0, typeof(GameplayManager));
		Make("GameManager", 0, 0, typeof(GameManager), typeof(Starter));
		Make("HeartEffect", 0, 0, typeof(HeartEffectBehaviour));
		Make("StageManager", 0, 0, typeof(StageManager), typeof(MapScrollBehaviour));
	}

	/// <summary>The GUI texts, the pause and help menus, the hands and the instruction screens.</summary>
	static void Hud(Camera hud)
	{
		string u = "GameUI/";
		// The life, crystals and time icons sit at x -1.35, -0.85 and -0.4; each text in the loop
		// below sits 0.15 to the right of its icon.
		Sprite(u + "IconLife", -1.35f, 0, "icon_life", 0.15f, 0.15f);
		Plane(u + "IconLife/Content", 0, 0).transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
		Make(u + "IconLife", 0, 0, typeof(LifeViewBehaviour));
		Sprite(u + "IconCrystals", -0.85f, 0, "icon_crystals", 0.15f, 0.15f);
		Sprite(u + "IconTime", -0.4f, 0, "icon_time", 0.15f, 0.15f);
		foreach (string t in new[] { "Life:-1.2", "Crystals:-0.7", "Time:-0.25" })
		{
			// Each entry is "Name:x", parsed with the invariant culture so that the decimal point
			// reads the same in any locale. For example, "Life:-1.2" gives TextLifeShadow at
			// (-1.19, -0.01) and TextLife at (-1.2, 0).
			float x = float.Parse(t.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			Text(u + "Text" + t.Split(':')[0] + "Shadow", x + 0.01f, -0.01f, "");
			Text(u + "Text" + t.Split(':')[0], x, 0, "");
		}
		Make("GameUI", 1000, 0, typeof(GUIBehaviour));

		string p = "PauseMenu/";
		foreach (string b in new[] { "MainButton", "SoundButton", "RestartButton", "MenuButton" })
			Sprite(p + b, 0, 0, "pause_" + b.Replace("Button", "").ToLower(), 0.2f, 0.2f, Box, ClickItem);
		Sprite(p + "Dots", 0, 0, "dots", 0.002f, 0.002f);
		// As with LifeRechargeTime, usedCamera is set before the menu's Awake during a scene
		// build.
		Make("PauseMenu", 1000, 0, typeof(PauseGameplayMenu)).GetComponent<PauseGameplayMenu>().usedCamera = hud;

		string h = "HelpMenu/";
		Sprite(h + "Heart", 0, 0, "heart", 0.2f, 0.2f);
		Make(h + "Heart/Particles", 0, 0, typeof(ParticleEmitter), typeof(ParticleRenderer));
		foreach (string b in new[] { "MainButton", "MagnesButton", "LifeButton", "LightButton" })
		{
			Sprite(h + b, 0, 0, "help_" + b.Replace("Button", "").ToLower(), 0.2f, 0.2f, Box, ClickItem);
			// Only the three item buttons get a count text, which starts at "0" and sits at (0.3,
			// -0.3).
			if (b != "MainButton")
				Text(h + b + "/Count/Text", 0.3f, -0.3f, "0");
		}
		// Both help hands start fully transparent, with alpha 0.
		Sprite(h + "MainButton/Hand1", 0, 0.6f, "hand", 0.5f, 0.5f).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
		Sprite(h + "LifeButton/Hand2", 0, 0.6f, "hand", 0.5f, 0.5f).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
		Sprite(h + "Dots", 0, 0, "dots", 0.05f, 0.05f);
		Make("HelpMenu", 1000, 0, typeof(HelpGameplayMenu)).GetComponent<HelpGameplayMenu>().usedCamera = hud;

		Sprite("Hands/MoveHand/Hand", 0, 0, "hand", 0.3f, 0.3f);
		for (int i = 1; i <= 4; i++)
			Sprite("Hands/MoveHand/Arrow" + i, 0.3f * (i == 2 ? 1 : i == 4 ? -1 : 0), 0.3f * (i == 1 ? 1 : i == 3 ? -1 : 0), "move_arrow", 0.1f, 0.1f);
		Sprite("Hands/TapHand/Hand", 0, 0, "hand", 0.3f, 0.3f);
		Sprite("Hands/TapHand/Tap", 0, 0.15f, "tap", 0.2f, 0.2f);
		Sprite("Hands/TapHand/BlockCommit", 0, 0, "block_commit", 0.2f, 0.2f).renderer.enabled = false;
		Make("Hands", 1000, 0, typeof(HandsBehaviour));

		// The instruction screens fade in from transparent when shown.
		for (int i = 1; i <= 6; i++)
		{
			// i = 1 to 5 gives Screen1 to Screen5 with the sprites instruction_screen1 to
			// instruction_screen5, and i = 6 gives GameOver with instruction_gameover.
			string name = i <= 5 ? "Screen" + i : "GameOver";
			Sprite("Instructions/" + name, 0, 0, "instruction_" + name.ToLower(), 1.6f, 1.2f).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
		}
		Make("Instructions", 1000, 0);
	}

	/// <summary>The summary after a won level, a menu away from the level until the camera moves to it.</summary>
	static void SummaryScreen(string m, float x)
	{
		// Every name starts with m, so with m = "Summary/" the window's parts land under
		// Summary/DialogWindow/. The root itself is made last, at x (-5000 from BuildGame).
		string w = m + "DialogWindow/";
		Sprite(m + "background", 0, 0, "summary_background", 20, 14);
		Sprite(m + "decoration1", 0, 5, "summary_decoration", 16, 3);
		Text(w + "level", 0, 5, "");
		string[] texts = { "heartsText1", "heartsText2", "timeText1", "timeText2", "crystalsText1", "crystalsText2", "scoreValue" };
		for (int i = 0; i < texts.Length; i++)
			Text(w + texts[i], -3 + 3 * (i % 2), 3 - i / 2 * 1.5f, "");
		Defs("SUM_star1 SUM_star2 SUM_star3", 1.5f, 1.5f);
		for (int i = 1; i <= 3; i++)
			Sprite(w + "star" + i, -3 + 2 * i, -3, "SUM_star2", 1.5f, 1.5f);
		string[] buttons = { "retry", "facebook", "twitter", "nextLevel", "sendScore" };
		for (int i = 0; i < buttons.Length; i++)
			Sprite(w + buttons[i], -6 + 3 * i, -5, "summary_" + buttons[i].ToLower(), 1.5f, 1.5f, Box, ClickItem);
		Make(m, x, 0, Menu, typeof(SummaryBehaviour));
	}

	/// <summary>A 1 x 1 plane (mesh and renderer) at the path.</summary>
	static GameObject Plane(string path, float x, float y, params Type[] components)
	{
		// The plane mesh goes onto the object before the components are passed to the second Make
		// on the same path, so they are added to an object that already has its mesh.
		GameObject go = Make(path, x, y);
		PrimitiveHelper.CreatePlaneXY(go, PrimitiveHelper.Direction.Negative, Vector2.zero, Vector2.one);
		return Make(path, x, y, components);
	}

	// ---------------------------------------------------------------------------------------------
	// Prefabs

	static void RegisterGamePrefabs()
	{
		// Every world's atlas path gets the same builder, so all themes list the same sprites; Art
		// itself only reads Theme1's.
		for (int n = 1; n <= WorldManager.NUM_WORLDS; n++)
			Engine.RegisterPrefab("Atlases/Theme" + n + "_Data/data", Atlas);

		string[] tiles = { "Tile11", "Tile22", "Tile33", "Tile44" };
		string[] decors = { "square", "triangle", "circle_out", "circle_in" };
		for (int i = 0; i < 4; i++)
		{
			// decor is copied into a variable of this iteration because the lambda runs later,
			// when the prefab is first loaded. Reading decors[i] there would see the single loop
			// variable i at 4, past the array's end.
			string decor = "decor_" + decors[i];
			// Each tile puts the "tile" sprite and TileBehaviour on its root, then adds a
			// BoxCollider to the same root.
			Prefab("Prefabs/Tiles/" + tiles[i], r => { Art(r, "tile", typeof(TileBehaviour)); Make(r, 0, 0, Box); });
			Prefab("Prefabs/Decors/Decor" + (i + 1), r => Art(r, decor));
		}

		Prefab("Prefabs/Avatar", r =>
		{
			foreach (string part in new[] { "Plane", "Plane.001", "Plane.002" })
				Plane(r + "Armature/" + part, 0, 0).transform.localScale = new Vector3(2, 2, 1);
			Make(r + "Particles", 0, 0, typeof(ParticleEmitter), typeof(ParticleRenderer));
			Make(r + "Blood", 0, 0, typeof(ParticleEmitter));
			Make(r + "ParticleTrail", 0, 0, typeof(ParticleEmitter), typeof(ParticleRenderer), typeof(ParticleTrailBehaviour));
			Make(r, 0, 0, typeof(Animation), typeof(Light), typeof(AvatarGameplayBehaviour), typeof(AvatarCameraBehaviour), typeof(AvatarTypeBehaviour),
				typeof(MagnesBehaviour), typeof(MagnesParticleBehaviour), typeof(BloodBehaviour), typeof(SphereCollider), typeof(Rigidbody));
			// Trigger changes the first collider found, here the SphereCollider, and the avatar's
			// Rigidbody is made kinematic.
			Trigger(r).GetComponent<Rigidbody>().isKinematic = true;
		});
		Prefab("Prefabs/AvatarLady", r =>
		{
			foreach (string part in new[] { "Plane.002", "Plane.003", "Plane.005" })
				Plane(r + "Armature/" + part, 0, 0).transform.localScale = new Vector3(2, 2, 1);
			Make(r, 0, 0, typeof(Animation), typeof(AvatarLadyBehaviour), typeof(SphereCollider));
			Trigger(r);
		});

		foreach (string light in new[] { "LightWhite", "LightColour" })
		{
			// behaviour is chosen per iteration, outside the lambda, so LightWhite gets
			// LightWhiteBehaviour and LightColour gets LightColourBehaviour.
			Type behaviour = light == "LightWhite" ? typeof(LightWhiteBehaviour) : typeof(LightColourBehaviour);
			Prefab("Prefabs/" + light, r =>
			{
				Art(r + "Glow", "glow");
				// Only the bulb has a collider, and the Trigger call below makes it a trigger.
				Art(r + "Bulb", "g_bulb2off_128x128", typeof(SphereCollider));
				Art(r + "FX", "g_bulb2off2_128x128");
				Art(r + "Fly", "fly", typeof(FlyBehaviour));
				Art(r + "LightDecor", "t1_lightdecor_128x128");
				Trigger(r + "Bulb");
				Make(r, 0, 0, typeof(GlowBehaviour), behaviour);
			});
		}

		foreach (string fan in new[] { "FanOut", "FanIn" })
			Prefab("Prefabs/" + fan, r =>
			{
				Art(r + "Fan", "fan");
				Make(r + "FanParticles", 0, 0, typeof(ParticleEmitter), typeof(ParticleRenderer));
				Make(r, 0, 0, typeof(FanParticleInBehaviour), typeof(FanBehaviour), Box);
				// The fan's trigger box is 1.2 x 1.2, a little wider than a 1 x 1 tile.
				Trigger(r).GetComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 1);
			});

		Prefab("Prefabs/Gate", r =>
		{
			foreach (string side in new[] { "Left", "Right", "Up", "Down" })
				for (int i = 1; i <= 2; i++)
					Plane(r + side + i, 0, 0).transform.localScale = new Vector3(0.2f, 0.2f, 1);
		});
		Prefab("Prefabs/Diamond", r =>
		{
			Art(r, "diamond", typeof(HeartBehaviour), typeof(DisappearEffect), typeof(CapsuleCollider));
			CapsuleCollider c = Trigger(r).GetComponent<CapsuleCollider>();
			// The height of 0.16 is twice the radius of 0.08, so the capsule is a sphere 0.16
			// across, smaller than the diamond sprite's 0.25.
			c.radius = 0.08f;
			c.height = 0.16f;
		});
		Prefab("Prefabs/Portal", r => { Art(r, "portal", typeof(PortalBehaviour), typeof(SphereCollider)); Trigger(r); });
		Prefab("Prefabs/Decoration", r => Art(r, "decoration", typeof(DecorationBehaviour)));
		Prefab("Prefabs/TempLight", r => { Art(r, "templight", typeof(MoveObjectBehaviour), typeof(TempLightBehaviour), typeof(SphereCollider)); Trigger(r); });
	}

	/// <summary>A world atlas: every sprite name of AtlasSprites.</summary>
	static GameObject Atlas()
	{
		GameObject go = new GameObject("data");
		List<tk2dSpriteDefinition> defs = new List<tk2dSpriteDefinition>();
		// Entries must be separated by exactly one space and each must hold "name:size", or the
		// parse below fails. For example, "glow:3" gives a definition named glow of size 3 x 3.
		foreach (string s in AtlasSprites.Split(' '))
		{
			tk2dSpriteDefinition def = new tk2dSpriteDefinition();
			def.name = s.Split(':')[0];
			float size = float.Parse(s.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			def.size = new Vector2(size, size);
			defs.Add(def);
		}
		go.AddComponent<tk2dSpriteCollectionData>().spriteDefinitions = defs.ToArray();
		return go;
	}

	/// <summary>
	/// Registers a prefab built by build (given the root's path prefix, "Name/") from its own set
	/// of paths, so that its objects never mix with the scene's.
	/// </summary>
	static void Prefab(string path, Action<string> build)
	{
		// Engine.LoadPrefab runs this builder on the first load of the path and caches the result.
		// While it runs, every GameObject created is marked as a template, so no Awake runs on
		// prefab objects.
		Engine.RegisterPrefab(path, () =>
		{
			// made is swapped for a fresh dictionary while build runs and is restored in finally,
			// even if build throws. This way, paths such as "Avatar/Particles" resolve within the
			// prefab and the scene's objects stay untouched.
			Dictionary<string, GameObject> scene = made;
			made = new Dictionary<string, GameObject>();
			// "Prefabs/Tiles/Tile11" gives the root Tile11 and the prefix "Tile11/". The final
			// Make on the bare root name returns the prefab's top object.
			string root = path.Substring(path.LastIndexOf('/') + 1);
			try
			{
				build(root + "/");
				return Make(root, 0, 0);
			}
			finally
			{
				made = scene;
			}
		});
	}

	/// <summary>A sprite of the first world atlas (animated, with "name-1".. frames, when the atlas has them).</summary>
	static GameObject Art(string path, string name, params Type[] components)
	{
		GameObject go = Make(path, 0, 0);
		// The atlas is always loaded from Theme1's path.
		tk2dSpriteCollectionData atlas = ((GameObject)Resources.Load("Atlases/Theme1_Data/data")).GetComponent<tk2dSpriteCollectionData>();
		// A sprite counts as animated when the atlas also lists name-1; in AtlasSprites this holds
		// for fly and diamond.
		bool animated = atlas.GetSpriteIdByName(name + "-1") > 0;
		tk2dSprite s = animated ? go.AddComponent<tk2dAnimatedSprite>() : go.AddComponent<tk2dSprite>();
		s.collection = atlas;
		s.spriteId = atlas.GetSpriteIdByName(name);
		if (animated)
		{
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
			clip.name = name;
			clip.fps = 10;
			List<tk2dSpriteAnimationFrame> frames = new List<tk2dSpriteAnimationFrame>();
			// The pass with i = 0 always adds the base sprite. After that, name-1, name-2 and so
			// on are added while the atlas finds them, so diamond gets the frames diamond,
			// diamond-1 and diamond-2 at 10 fps.
			for (int i = 0; i == 0 || atlas.GetSpriteIdByName(name + "-" + i) > 0; i++)
			{
				tk2dSpriteAnimationFrame f = new tk2dSpriteAnimationFrame();
				f.spriteId = atlas.GetSpriteIdByName(i == 0 ? name : name + "-" + i);
				frames.Add(f);
			}
			clip.frames = frames.ToArray();
			((tk2dAnimatedSprite)s).clips = new tk2dSpriteAnimationClip[] { clip };
		}
		// The components are added only after the sprite and its clip are set up.
		return Make(path, 0, 0, components);
	}

	/// <summary>Makes the object's collider a trigger.</summary>
	static GameObject Trigger(string path)
	{
		// The object must already have a collider, or go.collider is null and this throws. With
		// several colliders, only the first one found is changed.
		GameObject go = Make(path, 0, 0);
		go.collider.isTrigger = true;
		return go;
	}
}
