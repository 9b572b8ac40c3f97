/*
 * Covers world and level selection reached from the menu: buying a world with stars, paging and
 * drag in the worlds shop, level selection's stars, locks and centring, the loading screen's hint,
 * and the order of the worlds. Tests start either from a fresh save or from StartOnSave, which
 * writes a PlayerPrefs file into a new directory before the host starts on it. They read the text
 * dump from TestGame.Run, sprite names and scales from scene objects, and the state of
 * ScrollableWindow.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Issue 4: the worlds shop, level selection, the loading screen and the order of the worlds.</summary>
public class WorldTests
{
	/// <summary>
	/// Starts on a save prepared beforehand: 20 stars, world 1 with levels 1-1 and 1-2 open, and
	/// level 1-1 won with its first and third star.
	/// </summary>
	static string StartOnSave()
	{
		// A directory of its own for each run, named with a GUID, so saves from earlier runs never
		// leak in.
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// Each line is a type letter, a key and a value separated by tabs, in the format the host
		// reads from PlayerPrefs.txt.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "i\tIsSavedInFile\t1\ni\t5\t41\ni\tWorldsPlayerPrefs1\t5\n" +
			"i\tWorldsPlayerPrefs1L1\t5\ni\tWorldsPlayerPrefs1L2\t5\ns\t2\t1;1;0;1;0;\n");
		GameHost.Start(data);
		return data;
	}

	static string Sprite(string path)
	{
		tk2dSprite s = GameObject.Find(path).GetComponent<tk2dSprite>();
		// Name of the sprite definition the sprite currently shows.
		return s.collection.spriteDefinitions[s.spriteId].name;
	}

	static float Scale(string button)
	{
		// The button's name gives its parent: "Button2" is found under "Level2".
		return GameObject.Find("LevelSelectionMenu/Ekran/" + button.Replace("Button", "Level") + "/" + button).transform.localScale.x;
	}

	[Fact]
	public void BuyingAWorldTakesItsStarsAndItStaysUnlockedAfterARestart()
	{
		string data = StartOnSave();
		string shop = TestGame.Run("tap 480 320", "frames 60", "tap WorldSelectionMenu/LevelsButton", "frames 60");
		Assert.Contains("text DialogQuestionWindow/Dialog: Worlds shop: unlock new worlds with stars.", shop);

		shop = TestGame.Run("tap DialogQuestionWindow/YesButton", "frames 30", "tap ShopWorldsMenu/NextElementButton", "frames 60");
		Assert.Contains("text ShopWorldsMenu/WorldName: Desert", shop);
		Assert.Contains("text ShopWorldsMenu/PriceStar/Price: 15", shop);
		// Tapping the shop's page asks to buy the world shown on it.
		Assert.Contains("text DialogQuestionWindow/Dialog: Buy Desert for 15 stars?", TestGame.Run("tap ShopWorldsMenu/Ekran", "frames 30"));

		shop = TestGame.Run("tap DialogQuestionWindow/YesButton", "frames 30");
		// 20 stars minus Desert's price of 15 leaves 5.
		Assert.Contains("text ShopWorldsMenu/StarsCounter/Text: 5", shop);
		Assert.Contains("sprite ShopWorldsMenu/Ekran/World2/Light: world_light", shop);
		Assert.Contains("sprite ShopWorldsMenu/Unlocked: unlocked", shop);

		GameHost.Start(data);
		shop = TestGame.Run("tap 480 320", "frames 60", "tap WorldSelectionMenu/LevelsButton", "frames 60", "tap ShopWorldsMenu/NextElementButton", "frames 60");
		// After the restart no intro dialog shows, because it was answered before the restart.
		Assert.DoesNotContain("dialog:", shop);
		Assert.Contains("text ShopWorldsMenu/StarsCounter/Text: 5", shop);
		Assert.Contains("sprite ShopWorldsMenu/Ekran/World2/Light: world_light", shop);
		// An owned world opens level selection instead of asking to buy it.
		Assert.Contains("menu: LevelSelectionMenu", TestGame.Run("tap ShopWorldsMenu/Ekran", "frames 60"));
		Assert.Equal(WorldTheme.Theme2, ((LevelSelectionMenu)MainMenuManager.Instance.Menus["LevelSelectionMenu"].EventCallback).Theme);
		// The first level is labelled with the bought world, 2-1.
		Assert.Contains("text LevelSelectionMenu/Ekran/Level1/Button1/Text: 2-1", TestGame.Run());
	}

	[Fact]
	public void TooFewStarsOfferTheStarsShopAndADragPagesTheWorlds()
	{
		TestGame.Start();
		TestGame.Run("tap 480 320", "frames 60", "tap WorldSelectionMenu/LevelsButton", "frames 60", "tap DialogQuestionWindow/YesButton", "frames 30");
		// Dragging leftwards across the screen moves one page on, to Desert at element 1.
		string shop = TestGame.Run("drag 700 320 300 320", "frames 60");
		Assert.Equal(1, GameObject.Find("ShopWorldsMenu/Ekran").GetComponent<ScrollableWindow>().ActiveElementNumber);
		Assert.Contains("text ShopWorldsMenu/WorldName: Desert", shop);
		Assert.Contains("sprite ShopWorldsMenu/PreviousElementButton: arrow_left", shop);

		shop = TestGame.Run("tap ShopWorldsMenu/Ekran", "frames 10");
		Assert.Contains("text DialogQuestionWindow/Dialog: You do not have enough stars. Do you want to get more?", shop);
		// The refusal also plays the Fail sound.
		Assert.True(TestGame.Playing("Fail"));
		// No returns to the worlds shop.
		Assert.Contains("menu: ShopWorldsMenu", TestGame.Run("tap DialogQuestionWindow/NoButton", "frames 30"));
	}

	[Fact]
	public void LevelSelectionShowsStarsAndLocksEnlargesTheCentredLevelAndScrollsToATappedOne()
	{
		StartOnSave();
		string levels = TestGame.Run("tap 480 320", "frames 60", "tap WorldSelectionMenu/LevelsButton", "frames 60",
			"tap DialogQuestionWindow/YesButton", "frames 30", "tap ShopWorldsMenu/Ekran", "frames 60");
		Assert.Contains("menu: LevelSelectionMenu", levels);
		Assert.Contains("text LevelSelectionMenu/Ekran/Level1/Button1/Text: 1-1", levels);
		// Level 1-1 was won with its first and third stars, so the middle one stays empty.
		Assert.Equal("levelstar_full levelstar_empty levelstar_full",
			string.Join(" ", Sprite("LevelSelectionMenu/Ekran/Level1/Button1/Star1"), Sprite("LevelSelectionMenu/Ekran/Level1/Button1/Star2"), Sprite("LevelSelectionMenu/Ekran/Level1/Button1/Star3")));
		Assert.DoesNotContain("Button2/Lock", levels);
		// Tapping the open level 2 centres it. Level 3 stays locked.
		Assert.Contains("sprite LevelSelectionMenu/Ekran/Level3/Button3/Lock: lock", TestGame.Run("tap LevelSelectionMenu/Ekran/Level2/Button2", "frames 60"));
		// The centred level is drawn at scale 192 and the others at 120.
		Assert.Equal(120f, Scale("Button1"));
		Assert.Equal(192f, Scale("Button2"));

		TestGame.Run("tap LevelSelectionMenu/Ekran/Level3/Button3", "frames 60");
		// Tapping a level off centre first scrolls to it, even if it is locked.
		Assert.Equal(2, GameObject.Find("LevelSelectionMenu/Ekran").GetComponent<ScrollableWindow>().ActiveElementNumber);
		Assert.Equal(192f, Scale("Button3"));
		// A second tap on the now centred locked level plays Fail and the menu stays open.
		string locked = TestGame.Run("tap LevelSelectionMenu/Ekran/Level3/Button3", "frames 5");
		Assert.True(TestGame.Playing("Fail"));
		Assert.Contains("menu: LevelSelectionMenu", locked);
	}

	[Fact]
	public void TheCentredOpenLevelStartsBehindTheLoadingScreenWithAHint()
	{
		TestGame.Start();
		// The preload scene's loader showed a hint while the menu scene loaded, and hid its camera when the menu woke.
		Assert.StartsWith("Tip:", GameObject.Find("Loader/Hint").GetComponent<tk2dTextMesh>().text);
		Assert.False(GameObject.Find("Loader/LoadingCamera").camera.enabled);

		TestGame.Run("tap 480 320", "frames 60", "tap WorldSelectionMenu/LevelsButton", "frames 60",
			"tap DialogQuestionWindow/YesButton", "frames 30", "tap ShopWorldsMenu/Ekran", "frames 60");
		tk2dTextMesh hint = GameObject.Find("Loading/Hint").GetComponent<tk2dTextMesh>();
		// Cleared so that a Tip: found later can only come from this level start.
		hint.text = "";
		string started = TestGame.Run("tap LevelSelectionMenu/Ekran/Level1/Button1", "frames 1");
		Assert.StartsWith("Tip:", hint.text);
		Assert.Contains("scene: scn_game", started);
		Assert.Contains("level: 14 x 10, 54 tiles", started);
	}

	[Fact]
	public void TheNextLevelFollowsTheWorldOrderAndAWorldOutsideItHasNone()
	{
		WorldTheme theme;
		int level;
		Assert.True(LevelOrder.GetNextLevel(WorldTheme.Theme2, 8, out theme, out level));
		// The test expects Theme2's eighth level to be followed by Theme6's first.
		Assert.Equal((WorldTheme.Theme6, 1), (theme, level));
		// Theme3 is outside the order, so its last level has no next one.
		Assert.False(LevelOrder.GetNextLevel(WorldTheme.Theme3, 8, out theme, out level));
	}
}
