/*
 * Checks scn_menu through the TestGame runner: menu changes and their input blocking, the quit
 * dialog, sound and language switches that must survive a restart, paging of both instruction
 * windows, plugin overlays, the two backgrounds and the frame and platform removers.
 * StartOnWorldSelection starts a fresh game and taps past the first screen, returning the saved
 * data so a test can call GameHost.Start with it and check what persisted. Taps are strings sent
 * to TestGame.Run, which returns a text dump of the current menu, dialog and sprites that the
 * assertions search.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Sent after a shop or the lottery opens, to dismiss the DialogQuestionWindow shown then,
	/// before the menu is checked.
	/// </summary>
	static string Yes = "tap DialogQuestionWindow/YesButton";

	static string StartOnWorldSelection()
	{
		string data = TestGame.Start();
		// (480, 320) is the centre of the default 960 by 640 screen; 30 frames let world selection
		// come up.
		TestGame.Run("tap 480 320", "frames 30");
		return data;
	}

	/// <summary>
	/// Local position, relative to the parent menu, so layout checks don't depend on where the
	/// camera is.
	/// </summary>
	static Vector3 Local(string path)
	{
		return GameObject.Find(path).transform.localPosition;
	}

	[Fact]
	public void ShopsLotteryAndCreditsOpenWithTheirTransitionsAndBackReturns()
	{
		StartOnWorldSelection();
		// Full change: the buttons and the screen close, input is blocked, a tap meanwhile is lost.
		string closing = TestGame.Run("tap WorldSelectionMenu/StarsButton", "frames 3");
		Assert.Contains("menu: WorldSelectionMenu (input blocked)", closing);
		Assert.Contains("sprite WorldSelectionMenu/LevelsButton: button_play-", closing);
		Assert.Contains("sprite WorldSelectionMenu/Screen: worldselectionmenu-", closing);
		// This tap falls inside the change and is dropped: the stars shop opens, not the credits.
		TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 2");
		string stars = TestGame.Run(Yes);
		Assert.Contains("menu: ShopStarsMenu\n", stars);
		Assert.Contains("sprite ShopStarsMenu/StarsButton: tab_stars-2", stars);
		Assert.Contains("sprite ShopStarsMenu/Sign: sign_shopstarsmenu", stars);
		Assert.Contains("sprite ShopStarsMenu/ButtonSound: soundicon_1", stars);
		// The sign sits at local height 77, to 0 decimal places, and the camera is centred on the
		// shop.
		Assert.Equal(77, Local("ShopStarsMenu/Sign").y, 0);
		Assert.Equal(GameObject.Find("ShopStarsMenu").transform.position.x, Camera.main.transform.position.x);

		// Simple change between shops: the shop-shared offer wall button goes along.
		string helpers = TestGame.Run("tap ShopStarsMenu/HelpersButton", "wait 2", Yes);
		Assert.Contains("menu: ShopHelpersMenu\n", helpers);
		Assert.Contains("sprite ShopHelpersMenu/HelpersButton: tab_helpers-2", helpers);
		Assert.Contains("sprite ShopHelpersMenu/TapJoy: button_tapjoy", helpers);

		Assert.Contains("menu: LotteryMenu\n", TestGame.Run("tap ShopHelpersMenu/LotteryButton", "wait 2", Yes));
		// The right curtain is at about 99.27 while the lottery is open and back at 200 after
		// Back.
		Assert.Equal(99.27f, Local("LotteryMenu/RightCourtain").x, 1);
		TestGame.Run("tap LotteryMenu/BackButton", "wait 2");
		Assert.Equal(200, Local("LotteryMenu/RightCourtain").x, 1);

		// Escape goes back to world selection, whose play button is back on its plain sprite.
		string world = TestGame.Run("key Escape", "wait 2");
		Assert.Contains("menu: WorldSelectionMenu\n", world);
		Assert.Contains("sprite WorldSelectionMenu/LevelsButton: button_play\n", world);
		Assert.Contains("menu: Credits", TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 2"));
		Assert.Contains("menu: WorldSelectionMenu\n", TestGame.Run("tap Credits/BackButton", "wait 2"));
	}

	[Fact]
	public void BackOnWorldSelectionAsksToQuitNoStaysYesQuitsAfterItsDelay()
	{
		StartOnWorldSelection();
		// The dialog holds the input: a tap on the menu under it is lost.
		string dialog = TestGame.Run("key Escape", "frames 2", "tap WorldSelectionMenu/AuthorsButton", "wait 2");
		Assert.Contains("menu: WorldSelectionMenu\n", dialog);
		Assert.Contains("dialog: DialogQuestionWindow", dialog);
		// The dialog text is entry 35 of the current language's table.
		Assert.Contains("text DialogQuestionWindow/Dialog: " + LanguageManager.Instance.Text[35], dialog);

		string stays = TestGame.Run("tap DialogQuestionWindow/NoButton", "frames 5");
		Assert.DoesNotContain("dialog:", stays);
		Assert.Contains("menu: WorldSelectionMenu\n", stays);
		Assert.False(Engine.QuitRequested);

		// Yes does not quit on the same frame; the quit request comes within the next 0.3 s.
		TestGame.Run("key Escape", "frames 2", Yes);
		Assert.False(Engine.QuitRequested);
		TestGame.Run("wait 0.3");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SoundSwitchTurnsSoundOffSavesItAndTheNextStartKeepsItOff()
	{
		string data = StartOnWorldSelection();
		// soundicon_2 is the off state; the switch turns the SoundManager off and writes it to the
		// statistics.
		Assert.Contains("sprite WorldSelectionMenu/ButtonSound: soundicon_2", TestGame.Run("tap WorldSelectionMenu/ButtonSound"));
		Assert.False(SoundManager.Instance.Enabled);
		Assert.False(TestGame.Find<StatisticsController>().SoundEnabled);
		// With sound off a requested sound does not play at all.
		SoundManager.Instance.PlaySound("Press");
		Assert.False(TestGame.Playing("Press"));

		GameHost.Start(data);
		// After the restart the icon and the manager are still off; one more tap turns both back
		// on.
		Assert.Contains("sprite WorldSelectionMenu/ButtonSound: soundicon_2", TestGame.Run("tap 480 320", "frames 30"));
		Assert.False(SoundManager.Instance.Enabled);
		Assert.Contains("sprite WorldSelectionMenu/ButtonSound: soundicon_1", TestGame.Run("tap WorldSelectionMenu/ButtonSound"));
		Assert.True(SoundManager.Instance.Enabled);
	}

	[Fact]
	public void LanguageSwitchReloadsTheMenuInTheNextLanguageAndTheNextStartKeepsIt()
	{
		string data = StartOnWorldSelection();
		Assert.Contains("text Credits/Title: Credits", TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 2"));
		// The language button reloads the menu: for the first frames input is blocked and the old
		// title is still shown.
		string reloading = TestGame.Run("tap Credits/ButtonLanguage", "frames 3");
		Assert.Contains("menu: Credits (input blocked)", reloading);
		Assert.Contains("text Credits/Title: Credits", reloading);

		// A second later the title and flag are Polish and the choice is in the statistics.
		string polish = TestGame.Run("wait 1");
		Assert.Contains("text Credits/Title: Autorzy", polish);
		Assert.Contains("sprite Credits/ButtonLanguage: iconpl", polish);
		Assert.Equal(Language.Polish, TestGame.Find<StatisticsController>().Language);

		GameHost.Start(data);
		TestGame.Run("tap 480 320", "frames 30");
		Assert.Equal(Language.Polish, LanguageManager.Instance.CurrentLanguage);
		Assert.Contains("text Credits/Title: Autorzy", TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 2"));
		// The last language wraps round to the first.
		LanguageManager.Instance.CurrentLanguage = Language.Russian;
		Assert.Contains("sprite Credits/ButtonLanguage: iconeng", TestGame.Run("tap Credits/ButtonLanguage", "wait 1"));
	}

	[Fact]
	public void InstructionsPageWithTheArrowsAndByDragSnappingToAPage()
	{
		StartOnWorldSelection();
		string first = TestGame.Run("tap WorldSelectionMenu/InstructionButton", "wait 2");
		Assert.Contains("text InstructionsMenu/Text: 1/5", first);
		Assert.DoesNotContain("PreviousElementButton", first);

		string second = TestGame.Run("tap InstructionsMenu/NextElementButton", "wait 1");
		Assert.Contains("sprite InstructionsMenu/Ekran/Page2: instruction2", second);
		Assert.Contains("text InstructionsMenu/Text: 2/5", second);

		// Half a page and a bit to the left, then the window snaps to the third page.
		TestGame.Run("drag 700 320 200 320", "wait 1");
		ScrollableWindow window = GameObject.Find("InstructionsMenu/Ekran").GetComponent<ScrollableWindow>();
		Assert.Equal(window.NumberToPosition(2), window.Position);
		Assert.Contains("text InstructionsMenu/Text: 3/5", TestGame.Run());
		// The left arrow steps back one page, to 2/5.
		Assert.Contains("text InstructionsMenu/Text: 2/5", TestGame.Run("tap InstructionsMenu/PreviousElementButton", "wait 1"));
	}

	[Fact]
	public void InGameInstructionsPageWithTheArrowsAndATapOnThePageClosesThem()
	{
		TestGame.Start();
		LevelStarter.ThemeToLoad = WorldTheme.Theme1;
		LevelStarter.LevelNumberToLoad = 2;
		// Loads scn_game directly at level 1-2 and opens GameInstructions with the "menu" command
		// instead of through the game's own route.
		Application.LoadLevel("scn_game");
		string first = TestGame.Run("frames 30", "menu GameInstructions");
		Assert.Contains("sprite GameInstructions/Ekran/Page1: instruction1", first);
		Assert.Contains("text GameInstructions/Text: 1/5", first);
		Assert.DoesNotContain("PreviousElementButton", first);
		Assert.Contains("text GameInstructions/Text: 2/5", TestGame.Run("tap GameInstructions/NextElementButton", "wait 1"));
		// Three more taps take the window from page 2 to page 5, the last, where the right arrow
		// is gone.
		for (int i = 0; i < 3; i++)
			TestGame.Run("tap GameInstructions/NextElementButton", "wait 1");
		string last = TestGame.Run();
		Assert.Contains("text GameInstructions/Text: 5/5", last);
		Assert.DoesNotContain("NextElementButton", last);

		// Blocked as by an opener, the pause and help menus are unblocked by a tap on the page, which
		// closes the instructions: the arrows take no more taps.
		TestGame.Find<PauseGameplayMenu>().Blocked = true;
		TestGame.Find<HelpGameplayMenu>().Blocked = true;
		TestGame.Run("tap GameInstructions/Ekran");
		Assert.False(TestGame.Find<PauseGameplayMenu>().Blocked || TestGame.Find<HelpGameplayMenu>().Blocked);
		// After the close the left arrow does nothing, so the page stays 5/5.
		Assert.Contains("text GameInstructions/Text: 5/5", TestGame.Run("tap GameInstructions/PreviousElementButton", "wait 1"));
	}

	[Fact]
	public void OverlayButtonsCallTheirPluginsBlockInputAndResumeGivesItBack()
	{
		StartOnWorldSelection();
		// The cross-promotion button calls its plugin and darkens and blocks the menu until the
		// app resumes.
		string dark = TestGame.Run("tap WorldSelectionMenu/PlayHeavenButton");
		Assert.Contains("ShowCrossPromotionWidget", PlayHavenManager.Calls);
		Assert.Contains("menu: WorldSelectionMenu (input blocked)", dark);
		Assert.Contains("sprite DarkPlane: darkplane", dark);
		// Taps while blocked are dropped; the menu stays on world selection.
		Assert.Contains("menu: WorldSelectionMenu (input blocked)", TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 1"));
		string back = TestGame.Run("resume");
		Assert.Contains("menu: WorldSelectionMenu\n", back);
		Assert.DoesNotContain("DarkPlane", back);

		// The TQP tap blocks input, so the highscores tap after it is lost and the wrapper saw
		// only its start-up calls.
		TestGame.Run("tap WorldSelectionMenu/TQPButton", "tap WorldSelectionMenu/HighscoresButton", "wait 0.5");
		Assert.Equal(new[] { "RealAwake", "startWrapper" }, WrapperPlugin.Calls);
		// After a resume the highscores tap gets through and asks for the leaderboards.
		TestGame.Run("resume", "tap WorldSelectionMenu/HighscoresButton", "wait 0.5", "resume");
		Assert.Contains("showLeaderboards", WrapperPlugin.Calls);

		// The offer wall button in the stars shop starts its plugin while the stars tab stays
		// selected.
		string shop = TestGame.Run("tap WorldSelectionMenu/StarsButton", "wait 2", Yes, "tap ShopStarsMenu/TapJoy");
		Assert.Contains("startTapjoy", TapjoyController.Calls);
		Assert.Contains("sprite ShopStarsMenu/StarsButton: tab_stars-2", shop);
	}

	[Fact]
	public void Background1AndBackground2SwitchAndPlayOpensLevelSelectionOnARandomWorld()
	{
		StartOnWorldSelection();
		// The menu command hands the menu the shared buttons, as a menu change does.
		Assert.Contains("sprite LevelSelectionMenu/ButtonSound: soundicon_1", TestGame.Run("menu LevelSelectionMenu"));
		// The backgrounds switch to each other by their animated buttons, each change taking up to
		// 2 s.
		Assert.Contains("menu: Background1\n", TestGame.Run("menu Background1"));
		Assert.Contains("menu: Background2\n", TestGame.Run("tap Background1/AnimatedButton4", "wait 2"));
		Assert.Contains("menu: Background1\n", TestGame.Run("tap Background2/AnimatedButton7s", "wait 2"));

		string levels = TestGame.Run("tap Background1/AnimatedButton7", "wait 2");
		// The theme is read back from the level selection menu's callback, as it is picked at
		// random.
		WorldTheme theme = ((LevelSelectionMenu)MainMenuManager.Instance.Menus["LevelSelectionMenu"].EventCallback).Theme;
		Assert.Contains("menu: LevelSelectionMenu\n", levels);
		Assert.InRange(LevelOrder.ThemeToNumber(theme), 0, LevelOrder.ThemeCount - 1);
		// The background sprite name is built from the theme's number, so it matches the chosen
		// world.
		Assert.Contains("sprite LevelSelectionMenu/Background: Theme" + (int)theme + "_illu", levels);
	}

	[Fact]
	public void RemoversTakeAwayTheFramesTheScreenShapeDoesNotNeedAndPlatformElements()
	{
		// A 1024 by 768 screen: the top frame stays, the left one is removed and the camera's
		// orthographic size becomes 180.
		Screen.SetSize(1024, 768);
		try
		{
			StartOnWorldSelection();
			string shown = TestGame.Run();
			Assert.Contains("sprite WorldSelectionMenu/MenuFrameUp: frame_top", shown);
			Assert.Null(GameObject.Find("WorldSelectionMenu/MenuFrameLeft"));
			Assert.Equal(180, Camera.main.orthographicSize, 1);
		}
		finally
		{
			// Restores the default size even when an assertion fails, since later tests tap at
			// coordinates for 960 by 640.
			Screen.SetSize(960, 640);
		}
		StartOnWorldSelection();
		// At 960 by 640 the credits' top frame is removed instead.
		Assert.Null(GameObject.Find("Credits/MenuFrameUp"));
		// The language button is set to go on iOS only, so it stays here.
		Assert.NotNull(GameObject.Find("WorldSelectionMenu/ButtonLanguage"));

		// Set to go on Android, it leaves its menu and the shared elements; the menus still change.
		PlatformDependentRemover remover = GameObject.Find("WorldSelectionMenu/ButtonLanguage").AddComponent<PlatformDependentRemover>();
		remover.RemoveOnAndroid = true;
		// Set to run on Start, the new remover acts on the next frame.
		remover.TriggerScript = PlatformDependentRemover.StartMethod.Start;
		TestGame.Run("frames 1");
		Assert.Null(GameObject.Find("WorldSelectionMenu/ButtonLanguage"));
		// The transition manager keeps its slot for the button but empties it, and the next menu
		// change still works, handing over the sound button.
		Assert.Null(TestGame.Find<FlymeTransitionManager>().ElementsToShare[0]);
		Assert.Contains("sprite Credits/ButtonSound: soundicon_1", TestGame.Run("tap WorldSelectionMenu/AuthorsButton", "wait 2"));
	}
}
