using UnityEngine;

/// <summary>
/// scn_game's menus shown over the game, beside the pause and help menus and the summary: the
/// dialogs, the loading screen, the helpers, avatars and stars shops and the instructions. They are the menu scene's menus, in its
/// units, scaled to the HUD camera that shows them (their scripts move them to its middle when
/// shown, away they wait off screen). Also the sprites the pause and help menus switch to and the
/// helpers' instruction screens, and the achievement pop-up on a camera of its own.
/// </summary>
public static partial class Scenes
{
	static void GameMenus(Camera hud)
	{
		Defs("PM_sound PM_soundoff HM_magnes HM_magnes_black HM_lifes HM_lifes_black", 0.2f, 0.2f);
		for (int i = 7; i <= 9; i++)
			Sprite("Instructions/Screen" + i, 0, 0, "instruction_screen" + i, 1.6f, 1.2f).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

		// The helper counts sit on their buttons' inner corner, so they stay on screen.
		foreach (string b in new[] { "MagnesButton", "LifeButton", "LightButton" })
			Make("HelpMenu/" + b + "/Count/Text", -0.3f, 0.3f);

		Dialog("DialogWindowSms");
		// The achievement pop-up moves in the menus' units: a camera of its own shows it over the game.
		MakeCamera("AchievementCamera", -30000, 0, 160);
		AchievementPopup("AchievementCamera");
		Make("Loading", -6000, 0);
		Label("Loading/Hint", 0, -60, 219);
		Make("Loading", 0, 0, Menu, typeof(LoadingMenu));

		// The helpers shop with the elements the shops share (in the menu scene they go from menu
		// to menu; here only the shop takes them).
		string m = "ShopHelpersMenu/";
		ShopHelpers(m, -8000);
		Animated(m + "ScreenBlinds2", 0, 0, "screenblinds", 480, 320, 5, typeof(ScreenBehavior));
		Defs("soundicon_1 soundicon_2", 36, 36);
		FlymeTransitionManager transitions = Make("MainMenuManager", 0, 0).GetComponent<FlymeTransitionManager>();
		transitions.ElementsToShare = new MenuElement[] {
			Sprite(m + "ButtonSound", 210, 130, "soundicon_1", 36, 36, Icon).GetComponent<MenuElement>(),
			StarsCounter(m),
			Diodes(m),
		};

		// The stars shop, which the helpers shop's tab and its "get more stars" lead to (the billing is on Plugins).
		ShopStars("ShopStarsMenu/", -12000);
		// The avatars shop, the tab beside them: what it equips or sells changes the level's avatar at once.
		ShopAvatars("ShopAvatarsMenu/", -14000);

		// The instructions view of the pause and help menus: its pages with the arrows and the counter
		// (no script opens it; `menu GameInstructions` does).
		string g = "GameInstructions/";
		Make("GameInstructions", -10000, 0);
		Arrows(g);
		Window(g + "Ekran", 360, 220, 480, "Page", 5, p => Sprite(p, 0, 0, "instruction" + p.Substring(p.Length - 1), 360, 220));
		Text(g + "Text", 0, -125, "");
		Make("GameInstructions", 0, 0, Menu, typeof(GameInstructionsEventCallback));

		float k = 2 * hud.orthographicSize / 320f;
		foreach (string menu in new[] { "DialogQuestionWindow", "DialogWindowSms", "Loading", "ShopHelpersMenu", "ShopStarsMenu", "ShopAvatarsMenu", "GameInstructions" })
		{
			GameObject go = Make(menu, 0, 0);
			go.transform.localScale = new Vector3(k, k, 1);
			go.GetComponent<TouchMenuManager>().MenuCamera = hud;
		}
		Make("Summary", 0, 0).GetComponent<TouchMenuManager>().MenuCamera = hud;

		// After a win the summary's bubble springs to the HUD camera's middle plus (7.1, minus half
		// its height) (AvatarGameplayBehaviour): its contents, at a fifth of the HUD's units, lie
		// around the camera's middle from there; its buttons take taps through the HUD camera.
		Transform bubble = Make("Summary/DialogWindow", 0, 0).transform;
		bubble.localScale = new Vector3(0.2f, 0.2f, 1);
		foreach (Transform c in bubble)
		{
			c.localPosition += new Vector3(-7.1f, 0.5f * hud.orthographicSize, 0) / 0.2f;
			if (c.GetComponent<ClickItemBehaviour>() != null)
				c.GetComponent<ClickItemBehaviour>().usedCamera = hud;
		}
	}
}
