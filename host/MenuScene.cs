using System;
using UnityEngine;

/// <summary>
/// scn_menu: the menu scene's scripts and its menus. Each menu is an object with a TouchMenuManager
/// and its MenuEventCallback, placed at its own x (the camera moves over the active one), with its
/// elements as children. Units are the menus' own (the camera shows 480 x 320 of them).
/// </summary>
public static partial class Scenes
{
	static readonly Type Menu = typeof(TouchMenuManager), Button = typeof(ButtonBehavior), Icon = typeof(ProcedurallyAnimatedButton);

	static void BuildMenu()
	{
		MakeCamera("Main Camera", 0, 0, 160).gameObject.tag = "MainCamera";
		Make("Plugins", 0, 0, typeof(WrapperPlugin), typeof(TapjoyController));
		Make("StatisticsController", 0, 0, typeof(StatisticsController), typeof(StageMemory));
		Make("LanguageStarter", 0, 0, typeof(LanguageStarter));
		Make("TransformManager", 0, 0, typeof(TransformManager));
		Make("MenuSceneOrder", 0, 0, typeof(MenuSceneOrder));
		Sprite("DarkPlane", 0, 0, "darkplane", 2000, 2000).renderer.enabled = false;
		Defs("iconeng iconpl iconfr iconesp iconger iconita inonport iconrus soundicon_1 soundicon_2", 36, 36);

		// The splash: a tap anywhere goes on to world selection.
		Make("SplashMenu", 0, 0);
		Sprite("SplashMenu/Background", 0, 0, "splash", 480, 320);
		Sprite("SplashMenu/Hand", 60, -40, "hand", 60, 80);
		Make("SplashMenu", 0, 0, Menu, typeof(SplashMenu));

		// World selection, the main menu; it starts out holding the elements the menus share.
		string w = "WorldSelectionMenu/";
		Make("WorldSelectionMenu", 2000, 0);
		MenuScreen(w);
		Animated(w + "LevelsButton", 0, 30, "button_play", 140, 70, 5, Button);
		string[] shops = { "HelpersButton", "AvatarsButton", "StarsButton", "LotteryButton" };
		for (int i = 0; i < shops.Length; i++)
			Animated(w + shops[i], -150 + 100 * i, -50, "button_" + shops[i].Replace("Button", "").ToLower(), 80, 60, 5, Button);
		string[] small = { "InstructionButton", "AuthorsButton", "TQPButton", "PlayHeavenButton", "AchievementButton", "HighscoresButton" };
		for (int i = 0; i < small.Length; i++)
			Animated(w + small[i], -200 + 80 * i, -115, "button_" + small[i].Replace("Button", "").ToLower(), 50, 50, 5, Button);
		MenuElement[] shared = {
			Sprite(w + "ButtonLanguage", 165, 130, "iconeng", 36, 36, Icon, typeof(PlatformDependentRemover)).GetComponent<MenuElement>(),
			Sprite(w + "ButtonSound", 210, 130, "soundicon_1", 36, 36, Icon).GetComponent<MenuElement>(),
			StarsCounter(w),
			Diodes(w),
		};
		Make("WorldSelectionMenu", 0, 0, Menu, typeof(WorldSelectionMenu));

		Make("Credits", 4000, 0);
		MenuScreen("Credits/");
		BackButton("Credits/");
		Label("Credits/Title", 0, 100, 300);
		Make("Credits", 0, 0, Menu, typeof(WorldSelectionMenu));

		Make("Loading", 6000, 0);
		MenuScreen("Loading/");
		Label("Loading/Hint", 0, -60, 219);
		Make("Loading", 0, 0, Menu, typeof(LoadingMenu));
		Make("LoadingCameraBehaviour", 0, 0, typeof(LoadingCameraBehaviour));

		LevelSelection("LevelSelectionMenu/", 8000);
		ShopWorlds("ShopWorldsMenu/", 10000);
		Instructions("InstructionsMenu/", 12000);
		ShopHelpers("ShopHelpersMenu/", 30000);
		ShopAvatars("ShopAvatarsMenu/", 32000);
		Make("Billing", 0, 0, typeof(WrapperPurchaseControllerBehaviour));
		ShopStars("ShopStarsMenu/", 34000);
		Lottery("LotteryMenu/", 36000);
		AchievementPopup("Main Camera");
		// The language button may be missing (SetLanguageIcon checks): its remover is set for iOS only.
		GameObject.Find(w + "ButtonLanguage").GetComponent<PlatformDependentRemover>().RemoveOniOS = true;
		// The offer wall button goes along the shops (ElementsToShareShopMenu).
		Animated("ShopStarsMenu/TapJoy", 205, -125, "button_tapjoy", 50, 50, 5, Button);
		// The older main-menu pair: Background1 (play, shop) and its shop hub Background2 (back). A full
		// change waits for two closings and they have no BackButton, so each has two screens.
		Background("Background1/", 20000, typeof(MyMenuEventCallback), "AnimatedButton7 play", "AnimatedButton4 shop");
		Background("Background2/", 22000, typeof(ShopMainMenuEventCallback), "AnimatedButton7s back");

		foreach (string d in new[] { "DialogQuestionWindow", "DialogWindowSms", "DialogTapjoyWindow" })
			Dialog(d);

		FlymeTransitionManager transitions = Add<FlymeTransitionManager>("MainMenuManager");
		transitions.ElementsToShare = shared;
		transitions.ElementsToShareMainMenu = new MenuElement[0];
		transitions.ElementsToShareShopMenu = new MenuElement[] { GameObject.Find("ShopStarsMenu/TapJoy").GetComponent<MenuElement>() };
		Add<MainMenuManager>("MainMenuManager");
		Make("FrameRemover", 0, 0, typeof(FrameRemover));
	}

	/// <summary>A menu's backdrop, which closes and opens in the full transitions.</summary>
	static void MenuScreen(string menu)
	{
		string name = menu.TrimEnd('/').ToLower();
		Animated(menu + "Screen", 0, 0, name, 480, 320, 5, typeof(ScreenBehavior));
		// Frames round the picture for screens of other shapes; FrameRemover takes away those not needed.
		Sprite(menu + "MenuFrameLeft", -262, 0, "frame_side", 44, 400);
		Sprite(menu + "MenuFrameRight", 262, 0, "frame_side", 44, 400);
		Sprite(menu + "MenuFrameUp", 0, 170, "frame_top", 570, 20);
		Sprite(menu + "MenuFrameDown", 0, -170, "frame_top", 570, 20);
	}

	/// <summary>A menu of the older pair: screen, title and its buttons ("ElementName sprite").</summary>
	static void Background(string m, float x, Type callback, params string[] buttons)
	{
		Make(m, x, 0);
		MenuScreen(m);
		Animated(m + "Title", 0, 100, "title", 300, 80, 5, typeof(ScreenBehavior));
		for (int i = 0; i < buttons.Length; i++)
			Animated(m + buttons[i].Split(' ')[0], -80 + 160 * i, -40, "button_" + buttons[i].Split(' ')[1], 120, 60, 5, Button);
		Make(m, 0, 0, Menu, callback);
	}

	static void BackButton(string menu)
	{
		Animated(menu + "BackButton", -205, 125, "button_back", 50, 50, 5, Button);
	}

	static MenuElement StarsCounter(string menu)
	{
		GameObject counter = Sprite(menu + "StarsCounter", -200, 130, "star", 30, 30, typeof(MenuElement));
		Text(menu + "StarsCounter/Text", 35, 0, "0");
		return counter.GetComponent<MenuElement>();
	}

	static MenuElement Diodes(string menu)
	{
		for (int i = 1; i <= 8; i++)
			Sprite(menu + "Diodes/Diode" + i, -70 + 20 * (i - 1), 0, "diode", 10, 10);
		return Add<DiodeAnimator>(menu + "Diodes", 0, -150);
	}

	/// <summary>A scrolling strip of pages "page1".., each made under the window by make.</summary>
	static void Window(string path, float w, float h, float offset, string page, int count, Action<string> make)
	{
		ScrollableWindow window = Sprite(path, 0, 0, "window", w, h, typeof(ScrollableWindow)).GetComponent<ScrollableWindow>();
		window.ElementOffset = new Vector3(offset, 0, 0);
		window.Elements = new ScrollableWindowElement[count];
		for (int i = 1; i <= count; i++)
		{
			make(path + "/" + page + i);
			window.Elements[i - 1] = Add<ScrollableWindowElement>(path + "/" + page + i);
		}
		window.UpdateElementPositions();
	}

	static void Arrows(string menu)
	{
		Sprite(menu + "PreviousElementButton", -200, 0, "arrow_left", 40, 60, Icon);
		Sprite(menu + "NextElementButton", 200, 0, "arrow_right", 40, 60, Icon);
	}

	static void LevelSelection(string m, float x)
	{
		Make(m, x, 0);
		MenuScreen(m);
		BackButton(m);
		Defs("Theme1_illu1 Theme2_illu Theme3_illu1 Theme4_illu1 Theme5_illu1 Theme6_illu1", 480, 200);
		Defs("levelbox_1 levelbox_2 levelbox_3 levelbox_4 levelbox_5 levelbox_6", 1, 1);
		Defs("levelstar_full levelstar_empty", 0.2f, 0.2f);
		Sprite(m + "Background", 0, 40, "Theme1_illu1", 480, 200);
		Window(m + "Ekran", 480, 200, 150, "Level", 8, p =>
		{
			string b = p + "/Button" + p.Substring(p.Length - 1);
			Sprite(b, 0, 0, "levelbox_1", 1, 1, Icon).transform.localScale = new Vector3(120, 120, 1);
			Text(b + "/Text", 0, 0.1f, "");
			for (int star = 1; star <= 3; star++)
				Sprite(b + "/Star" + star, -0.5f + 0.25f * star, -0.3f, "levelstar_empty", 0.2f, 0.2f);
			Sprite(b + "/Lock", 0, 0, "lock", 0.4f, 0.4f);
		});
		// The scene sets its world, as the menus that open it set the one picked (the menu command opens it as it is).
		Make(m, 0, 0, Menu, typeof(LevelSelectionMenu)).GetComponent<LevelSelectionMenu>().Theme = WorldTheme.Theme1;
	}

	/// <summary>
	/// A shop: the row of shop buttons (its own one disabled by its script), the back button and the sliding sign.
	/// The row leads only to shops the scene holds: a level (a scene without Credits, as the scripts tell) has no worlds shop or lottery.
	/// </summary>
	static void Shop(string m, float x)
	{
		Make(m, x, 0);
		MenuScreen(m);
		BackButton(m);
		string[] buttons = made.ContainsKey("Credits") ? new[] { "LevelsButton", "HelpersButton", "AvatarsButton", "StarsButton", "LotteryButton" }
			: new[] { "HelpersButton", "AvatarsButton", "StarsButton" };
		for (int i = 0; i < buttons.Length; i++)
			Animated(m + buttons[i], 60 * i - 30 * (buttons.Length - 1), 125, "tab_" + buttons[i].Replace("Button", "").ToLower(), 50, 40, 5, Button);
		Sprite(m + "Sign", -80, 150, "sign_" + m.TrimEnd('/').ToLower(), 120, 40);
	}

	static void ShopWorlds(string m, float x)
	{
		Shop(m, x);
		Arrows(m);
		Window(m + "Ekran", 300, 160, 240, "World", 5, p =>
		{
			Sprite(p, 0, 0, p.Substring(p.Length - 6).ToLower(), 300, 160);
			Sprite(p + "/Light", 0, 60, "world_light", 60, 20);
			Sprite(p + "/Lock", 0, 0, "world_lock", 50, 50);
		});
		Make(m + "Ekran", 0, 0).GetComponent<tk2dSprite>().spriteId = Def("worlds_window", 300, 160);
		Label(m + "WorldName", 0, -95, 128);
		Sprite(m + "PriceStar", 120, -95, "star", 30, 30);
		Text(m + "PriceStar/Price", 30, 0, "");
		Sprite(m + "Unlocked", 120, -95, "unlocked", 60, 30);
		Make(m, 0, 0, Menu, typeof(ShopWorldsMenuEventCallback));
	}

	static void Instructions(string m, float x)
	{
		Make(m, x, 0);
		MenuScreen(m);
		BackButton(m);
		Arrows(m);
		Window(m + "Ekran", 360, 220, 480, "Page", 5, p => Sprite(p, 0, 0, "instruction" + p.Substring(p.Length - 1), 360, 220));
		Text(m + "Text", 0, -125, "");
		Make(m, 0, 0, Menu, typeof(InstructionsMenu));
	}

	/// <summary>A dialog window, away from the menus until a menu shows it in front of the camera.</summary>
	static void Dialog(string name)
	{
		int x = name == "DialogQuestionWindow" ? -1000 : name == "DialogWindowSms" ? -2000 : -3000;
		Make(name, x, 0).transform.position = new Vector3(x, 0, -10);
		Sprite(name + "/Window", -82, 55, "dialog_window", 100, 100);
		Text(name + "/Dialog", 0, 30, "");
		Animated(name + "/YesButton", -60, -30, "button_yes", 80, 40, 5, Button);
		Animated(name + "/NoButton", 60, -30, "button_no", 80, 40, 5, Button);
		Make(name, 0, 0, Menu, typeof(DialogWindowManager));
	}
}
