/*
 * Drives scn_game through the TestGame command runner to check the pause and help menus, the shops
 * opened over play, the free life helper, the win summary, where the next level leads, the rating
 * request and life recharge. Each test calls TestGame.Start, enters a level with TestGame.Play,
 * then sends command strings such as "tap path", "wait seconds", "key" or "frames" to TestGame.Run
 * and asserts on the text dump it returns, which lists sprites, texts, the menu, dialog, scene and
 * object positions. Persistence is checked by keeping the string Start returns, passing it to
 * GameHost.Start and reading the StatisticsController through Stats again. Meet skips flying by
 * moving the avatar straight onto its goal.
 */
using UnityEngine;
using Xunit;

/// <summary>scn_game's pause and help menus, the summary after a win and the life charger.</summary>
public class GameMenuTests
{
	/// <summary>
	/// Looks the controller up again on every call, so after GameHost.Start it returns whatever
	/// instance the scene holds then.
	/// </summary>
	static StatisticsController Stats()
	{
		return Object.FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
	}

	/// <summary>The avatar is put where it meets the lady (a win) or a wall (a lost life).</summary>
	static string Meet(string what, float seconds)
	{
		// Any value other than "lady" puts the avatar on the tile at column 0, row 0, which these
		// tests use as a wall hit; the wait in Run then lets the win or the lost life play out.
		GameObject.Find("Avatar").transform.position = what == "lady" ? GameObject.Find("AvatarLady").transform.position : new Vector3(0.5f, -0.5f, 0);
		return TestGame.Run("wait " + seconds);
	}

	[Fact]
	public void ThePauseMenuPausesSwitchesTheSoundAndClosesWithEscapeOrItsButton()
	{
		// Kept so the end of the test can start again from this data and see what was saved.
		string data = TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// The pause button pauses at once; the 1.5 s wait lets the menu come up before its sound
		// and restart sprites are read.
		string open = TestGame.Run("tap PauseMenu/MainButton", "wait 1.5");
		Assert.True(GameplayManager.gameIsPaused());
		Assert.Contains("sprite PauseMenu/SoundButton: PM_sound", open);
		Assert.Contains("sprite PauseMenu/RestartButton", open);

		// One tap swaps the icon to PM_soundoff and turns the SoundManager off together.
		Assert.Contains("sprite PauseMenu/SoundButton: PM_soundoff", TestGame.Run("tap PauseMenu/SoundButton", "wait 1"));
		Assert.False(SoundManager.Instance.Enabled);
		// Escape closes the menu as its button does, unpausing and removing its buttons from the
		// dump.
		string closed = TestGame.Run("key Escape", "wait 1.5");
		Assert.False(GameplayManager.gameIsPaused());
		Assert.DoesNotContain("PauseMenu/SoundButton", closed);

		// The same main button both opens and closes the menu, so two taps leave the game
		// unpaused.
		TestGame.Run("tap PauseMenu/MainButton", "wait 1.5", "tap PauseMenu/MainButton", "wait 1.5");
		Assert.False(GameplayManager.gameIsPaused());
		// After the restart the saved statistics still have sound off, so the switch reached the
		// saved data.
		GameHost.Start(data);
		Assert.False(Stats().SoundEnabled);
	}

	[Fact]
	public void ThePauseMenuRestartsTheLevelAndGoesToTheMenu()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// (3.5, -2.5) is the first crystal listed below, so a second of waiting collects it and
		// shows 1/4 before the menu opens.
		GameObject.Find("Avatar").transform.position = new Vector3(3.5f, -2.5f, 0);
		Assert.Contains("text GameUI/TextCrystals: 1/4", TestGame.Run("wait 1", "tap PauseMenu/MainButton", "wait 1.5"));
		string restarted = TestGame.Run("tap PauseMenu/RestartButton", "wait 2");
		// Restart puts the avatar back at its start, returns the collected crystal to the list and
		// resets the counter to 0/4, all unpaused.
		Assert.Contains("avatar: 1.5 -3.5", restarted);
		Assert.Contains("crystal: 3.5 -2.5, 5.5 -4.5, 8.5 -1.5, 10.5 -3.5", restarted);
		Assert.Contains("text GameUI/TextCrystals: 0/4", restarted);
		Assert.False(GameplayManager.gameIsPaused());

		// The menu button leaves scn_game for scn_menu, landing on world selection.
		string menu = TestGame.Run("tap PauseMenu/MainButton", "wait 1.5", "tap PauseMenu/MenuButton", "wait 1");
		Assert.Contains("scene: scn_menu", menu);
		Assert.Contains("menu: WorldSelectionMenu", menu);

		// A restart into the overview of a wide level: past it, its gate goes down on its cycle, no dots
		// stay shown and the button opens the menu again.
		TestGame.Play(WorldTheme.Theme1, 8);
		// Level 1-8 opens with an overview; "tap 480 320" at the screen's centre passes it, then
		// the level is restarted from the pause menu.
		TestGame.Run("tap 480 320", "wait 4", "tap PauseMenu/MainButton", "wait 1.5", "tap PauseMenu/RestartButton", "wait 2");
		// STATE_INIT after the restart shows the overview came back.
		Assert.Contains("state: STATE_INIT", TestGame.Run());
		Assert.Contains("gate active: 29 -1", TestGame.Run("tap 480 320", "wait 4"));
		// Three more seconds take the gate at (29, -1) from active to nonactive on its own cycle.
		string cycled = TestGame.Run("wait 3");
		Assert.Contains("gate nonactive: 29 -1", cycled);
		Assert.DoesNotContain("PauseMenu/Dots", cycled);
		TestGame.Run("tap PauseMenu/MainButton", "wait 1.5");
		Assert.True(GameplayManager.gameIsPaused());
	}

	[Fact]
	public void GoingToTheBackgroundWhilePlayingOpensThePauseMenu()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// "pause" and "resume" play the app going to the background and back; five frames are
		// enough for the pause menu to open by itself.
		Assert.Contains("sprite PauseMenu/MenuButton", TestGame.Run("pause", "resume", "frames 5"));
		Assert.True(GameplayManager.gameIsPaused());
		TestGame.Run("key Escape", "wait 1.5");
		Assert.False(GameplayManager.gameIsPaused());
	}

	[Fact]
	public void TheMagnetAndTheLightEachUseOneHelperWhichIsSaved()
	{
		string data = TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// Opening the help menu pauses play; each fresh game starts with one magnet, one light and
		// one life helper.
		string help = TestGame.Run("tap HelpMenu/MainButton", "wait 1.5");
		Assert.True(GameplayManager.gameIsPaused());
		Assert.Contains("text HelpMenu/MagnesButton/Count/Text: 1", help);
		Assert.Contains("text HelpMenu/LightButton/Count/Text: 1", help);
		// The black life sprite marks the button as unusable while lives are full.
		Assert.Contains("sprite HelpMenu/LifeButton: HM_lifes_black", help);
		// At full lives the life helper is refused and nothing is spent.
		Assert.Contains("text HelpMenu/LifeButton/Count/Text: 1", TestGame.Run("tap HelpMenu/LifeButton", "frames 2"));
		// The refusal plays the Fail sound and the count stays at 1.
		Assert.True(TestGame.Playing("Fail"));

		// The first use of a helper shows its instruction; a tap hides it and the helper works.
		Assert.Contains("sprite Instructions/Screen9", TestGame.Run("tap HelpMenu/MagnesButton", "wait 1"));
		// The tap at (480, 600) hides the instruction; the magnet then pulls all four crystals in
		// and play resumes with the magnet count at 0.
		string pulled = TestGame.Run("tap 480 600", "wait 3");
		Assert.Contains("text GameUI/TextCrystals: 4/4", pulled);
		Assert.False(GameplayManager.gameIsPaused());
		Assert.Equal(0, Stats().CounterMagnesHelper);

		// The light: placed below the view's middle, dragged into the level, a tap keeps it.
		TestGame.Run("tap HelpMenu/MainButton", "wait 1.5", "tap HelpMenu/LightButton", "wait 1", "tap 480 600", "wait 2");
		Assert.Contains("sprite TempLight(Clone): templight", TestGame.Run());
		// The drag moves the temporary light from screen (480, 256) to (352, 128); the tap
		// elsewhere fixes it, turning it into a real light.
		string placed = TestGame.Run("drag 480 256 352 128", "wait 0.5", "tap 300 300", "wait 2");
		// The new light, at (10.5, -3.5), is the fourth in the level's list of lights, after its
		// three own ones.
		Assert.Contains("white light off (t1_lightdecor_128x128): 5.5 -1.5, 9.5 -5.5, 13.5 -2.5, 10.5 -3.5", placed);
		Assert.DoesNotContain("TempLight", placed);
		Assert.Equal(0, Stats().CounterLightHelper);

		GameHost.Start(data);
		// Both counts stay 0 after the restart, so using a helper saves at once; the unused life
		// helper is still 1.
		Assert.Equal(0, Stats().CounterMagnesHelper + Stats().CounterLightHelper);
		Assert.Equal(1, Stats().CounterLifeHelper);
	}

	[Fact]
	public void WithNoHelperLeftTheHelpersShopOpensOverTheGameAndGoesBackToIt()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// With no light helpers the light button opens the helpers shop instead of the light.
		Stats().CounterLightHelper = 0;
		string shop = TestGame.Run("tap HelpMenu/MainButton", "wait 1.5", "tap HelpMenu/LightButton", "wait 1");
		Assert.Contains("menu: ShopHelpersMenu", shop);
		Assert.Contains("text ShopHelpersMenu/HelperName: x3 Light", shop);
		// The shop covers the game: the pause button is absent from the dump.
		Assert.DoesNotContain("PauseMenu/MainButton", shop);

		// Yes dismisses the dialog shown as the shop opens; Back closes the shop and returns to
		// the help menu.
		string back = TestGame.Run("tap DialogQuestionWindow/YesButton", "wait 0.5", "tap ShopHelpersMenu/BackButton", "wait 1");
		Assert.DoesNotContain("ShopHelpersMenu", back);
		// No menu holds the input then, as while playing: no hidden dialog.
		Assert.Contains("menu: \n", back);
		// The help menu is still open under the shop and still shows 0 lights.
		Assert.Contains("text HelpMenu/LightButton/Count/Text: 0", back);

		// Its stars tab opens the stars shop over the game, which goes back to the game too.
		string stars = TestGame.Run("tap HelpMenu/LightButton", "wait 1", "tap ShopHelpersMenu/StarsButton", "wait 3");
		Assert.Contains("menu: ShopStarsMenu\n", stars);
		Assert.Contains("text ShopStarsMenu/HelperName: ? stars", stars);
		// Yes dismisses the stars shop's opening dialog and Back leaves no shop at all in the
		// dump.
		Assert.DoesNotContain("Shop", TestGame.Run("tap DialogQuestionWindow/YesButton", "tap ShopStarsMenu/BackButton", "wait 1"));
		// Tapping the help button closes the help menu that stayed open, and play resumes.
		TestGame.Run("tap HelpMenu/MainButton", "wait 2");
		Assert.False(GameplayManager.gameIsPaused());
	}

	[Fact]
	public void TheHelpersShopsAvatarsTabOpensTheAvatarsShopOverTheGameWhichChangesTheLevelsAvatar()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// Emptying the light count is the way into the helpers shop, as in the test above.
		Stats().CounterLightHelper = 0;
		TestGame.Run("tap HelpMenu/MainButton", "wait 1.5", "tap HelpMenu/LightButton", "wait 1", "tap DialogQuestionWindow/YesButton", "wait 0.5");
		// The avatars tab swaps to the avatars shop over the game; 3 s lets the change finish.
		string shop = TestGame.Run("tap ShopHelpersMenu/AvatarsButton", "wait 3");
		Assert.Contains("menu: ShopAvatarsMenu\n", shop);
		// Its tabs lead only to the shops of the game scene.
		Assert.DoesNotContain("LotteryButton", shop);
		Assert.DoesNotContain("LevelsButton", shop);

		// Yes dismisses the opening dialog, the arrow scrolls to the second avatar, and buying it
		// with no stars brings up the get-more-stars question.
		string refused = TestGame.Run("tap DialogQuestionWindow/YesButton", "tap ShopAvatarsMenu/NextElementButton", "wait 1", "tap ShopAvatarsMenu/Ekran/Avatar2/Button2");
		Assert.Contains("Dialog: You do not have enough stars. Do you want to get more?", refused);
		// Exactly the price is enough, so the purchase can go through.
		Stats().CounterStars = Prices.AvatarFly;
		// No closes the stars question; the second buy tap asks for confirmation and Yes buys,
		// putting the Fly avatar at the level's start.
		string bought = TestGame.Run("tap DialogQuestionWindow/NoButton", "tap ShopAvatarsMenu/Ekran/Avatar2/Button2", "tap DialogQuestionWindow/YesButton");
		Assert.Contains("avatar: 1.5 -3.5 (Fly)", bought);
		// Back closes the avatars shop, leaving the game.
		Assert.DoesNotContain("ShopAvatarsMenu", TestGame.Run("tap ShopAvatarsMenu/BackButton", "wait 1"));
	}

	[Fact]
	public void TheFirstLostLifeIsGivenBackThroughTheLifeHelperOnce()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// The first wall hit takes one of two lives and gives a free life helper, raising the
		// count from 1 to 2 with a dialog.
		string lost = Meet("wall", 3);
		Assert.Contains("text GameUI/TextLife: 1/2", lost);
		Assert.Contains("text DialogQuestionWindow/Dialog: You lost a life. Here is a free life helper", lost);
		Assert.Equal(2, Stats().CounterLifeHelper);

		// Yes closes the dialog and a hand points at the help button; opening the menu moves the
		// hand to the life button.
		Assert.Contains("sprite HelpMenu/MainButton/Hand1: hand", TestGame.Run("tap DialogQuestionWindow/YesButton", "wait 2"));
		Assert.Contains("sprite HelpMenu/LifeButton/Hand2: hand", TestGame.Run("tap HelpMenu/MainButton", "wait 2"));
		// The helper restores 2/2 and a dialog says lives come back every 4 minutes; the count
		// falls back to 1.
		string given = TestGame.Run("tap HelpMenu/LifeButton", "wait 2");
		Assert.Contains("text GameUI/TextLife: 2/2", given);
		Assert.Contains("comes back every 4 minutes", given);
		Assert.Equal(1, Stats().CounterLifeHelper);
		Assert.True(Stats().WasFirstLifeLost);

		TestGame.Run("tap DialogQuestionWindow/YesButton", "wait 1");
		// WasFirstLifeLost is set now, so a second wall hit shows no dialog.
		Assert.DoesNotContain("dialog:", Meet("wall", 3));
	}

	[Fact]
	public void TheSummaryCountsUpThenRestartsOrGoesToTheNextLevel()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// Half a second after the win the summary is up with its counters still at zero.
		string start = Meet("lady", 0.5f);
		Assert.Contains("menu: Summary", start);
		Assert.Contains("text Summary/DialogWindow/crystalsText2: /4", start);
		Assert.Contains("text Summary/DialogWindow/scoreValue: 0", start);
		// The first win's achievement slides in over the game.
		Assert.Contains("text AchievementCamera/AchievementStars/AchivementName: Lost and found", TestGame.Run("wait 1"));
		// The lives star pops with its sound during the count.
		TestGame.Run("wait 1");
		Assert.True(TestGame.Playing("BottlePop"));

		// By now the count is done: 0 crystals at 100 plus 2 lives at 170 plus 200 gives 540, the
		// same 200 term the score tests in PlayTests expect.
		string counted = TestGame.Run("wait 2.3");
		Assert.Contains("text Summary/DialogWindow/level: 1-2", counted);
		Assert.Contains("text Summary/DialogWindow/heartsText1: 2", counted);
		Assert.Contains("text Summary/DialogWindow/timeText1: 0:00", counted);
		Assert.Contains("text Summary/DialogWindow/scoreValue: 540", counted);
		// The lives star is lit (SUM_star1) and the crystals star is not (SUM_star2), as no
		// crystal was collected.
		Assert.Contains("sprite Summary/DialogWindow/star1: SUM_star1", counted);
		Assert.Contains("sprite Summary/DialogWindow/star3: SUM_star2", counted);
		// Each star popped once: the sound is over soon after the count.
		Assert.False(TestGame.Playing("BottlePop"));
		// Winning 1-2 unlocks level 3 of the first world.
		Assert.True(Stats().LevelAvailable[WorldTheme.Theme1][3]);
		// The lady's happy animation has ended and she is back to her idle one.
		Assert.Equal(AvatarLadyBehaviour.AvatarLadyState.Normal, TestGame.Find<AvatarLadyBehaviour>().State);

		// Retry restarts the same level, with the avatar back at its start and the summary gone.
		string again = TestGame.Run("tap Summary/DialogWindow/retry", "wait 2");
		Assert.Contains("avatar: 1.5 -3.5", again);
		Assert.DoesNotContain("Summary/DialogWindow", again);

		Meet("lady", 5);
		// Next level loads level 3, whose map is 12 by 10 tiles.
		string next = TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1");
		Assert.Contains("level: 12 x 10", next);
		Assert.Equal(3, LevelStarter.LevelNumberToLoad);
	}

	[Fact]
	public void OnALevelWithoutCrystalsTheCrystalStarComesAtTheEndOfTheCount()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		// A one-row map ten tiles wide with no crystals; the level text starts with the time, then
		// the map rows until "end", then objects by tile.
		TestGame.Find<GameManager>().StartGame("time 1 0\nmap\n..........\nend\navatar 1 0\nlady 8 0\n", true);
		TestGame.Run("frames 2");
		string start = Meet("lady", 1);
		Assert.Contains("text Summary/DialogWindow/crystalsText2: /0", start);
		// With zero crystals the crystals star starts unlit and no pop has played yet.
		Assert.Contains("sprite Summary/DialogWindow/star3: SUM_star2", start);
		Assert.False(TestGame.Playing("BottlePop"));
		// After five seconds the count has lit it, last of all.
		Assert.Contains("sprite Summary/DialogWindow/star3: SUM_star1", TestGame.Run("wait 5"));
	}

	[Fact]
	public void TheShareButtonsPostAndSendingTheScoreAsksForANickname()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 2);
		Meet("lady", 5);
		// The first share button posts its message at once.
		Assert.Contains("posted: FACEBOOK: I have just finished a level!\n", TestGame.Run("tap Summary/DialogWindow/facebook", "wait 1"));
		// The second asks first; its post is made only after Yes.
		TestGame.Run("tap Summary/DialogWindow/twitter", "wait 1", "tap DialogQuestionWindow/YesButton", "wait 1");
		Assert.Contains("TWITTER: I have just finished a level!", SocialControllerBehaviour.Posts);

		// Sending the score asks for a nickname first (nobody is signed in to the platform).
		string nick = TestGame.Run("wait 1", "tap Summary/DialogWindow/sendScore", "wait 1");
		Assert.Contains("text DialogQuestionWindow/Dialog: Enter your nickname:", nick);
		Assert.Contains("billing: showNickInput\n", nick);
		// No closes the nickname dialog and hides the nickname input again.
		Assert.DoesNotContain("dialog:", TestGame.Run("tap DialogQuestionWindow/NoButton", "wait 1"));
		Assert.Contains("hideNickInput", WrapperPurchaseControllerBehaviour.Calls);
	}

	[Fact]
	public void NextLevelGoesIntoTheNextWorldOnlyWhenItIsUnlockedAndEndsInTheMenu()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 8);
		// Level 1-8 starts with an overview, which this tap passes.
		TestGame.Run("tap 480 320", "wait 1");
		Meet("lady", 5);
		// Theme2 is still locked, so next level returns to scn_menu with Theme2 set as the world
		// to show and saved as the last world.
		Assert.Contains("scene: scn_menu", TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1"));
		Assert.Equal(WorldTheme.Theme2, LevelStarter.ThemeToSetInMenu);
		Assert.Equal(WorldTheme.Theme2, Stats().LastWorld);
		// The worlds shop opens on it, ready to buy.
		string shop = TestGame.Run("tap WorldSelectionMenu/LevelsButton", "frames 60");
		// From there the worlds shop opens on the desert world at 15 stars.
		Assert.Contains("text ShopWorldsMenu/WorldName: Desert", shop);
		Assert.Contains("text ShopWorldsMenu/PriceStar/Price: 15", shop);

		// With Theme2 unlocked the same next level stays in scn_game and loads the next world.
		Stats().WorldAvailable[WorldTheme.Theme2] = true;
		TestGame.Play(WorldTheme.Theme1, 8);
		TestGame.Run("tap 480 320", "wait 1");
		Meet("lady", 5);
		Assert.Contains("world Theme2", TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1"));

		// The last level of the last world: the outro, then the menu.
		TestGame.Play(WorldTheme.Theme4, 8);
		TestGame.Run("tap 480 320", "wait 1");
		Meet("lady", 5);
		Assert.Contains("scene: scn_menu", TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1"));
	}

	[Fact]
	public void LevelFiveReachedByNextLevelAsksForARatingOnce()
	{
		string data = TestGame.Start();
		TestGame.Play(WorldTheme.Theme2, 4);
		Meet("lady", 5);
		// Moving from level 2-4 to 2-5 by next level brings up the rating request.
		string asked = TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1");
		Assert.Contains("text DialogQuestionWindow/Dialog: Do you like the game? Please rate it!", asked);
		Assert.Contains("opened URL: market://details?id=", TestGame.Run("tap DialogQuestionWindow/YesButton", "wait 1"));
		// Yes opens exactly one URL.
		Assert.Single(Engine.OpenedUrls);

		GameHost.Start(data);
		TestGame.Play(WorldTheme.Theme2, 4);
		Meet("lady", 5);
		// After starting again from the saved data the same route shows no dialog, so the request
		// is shown only once.
		Assert.DoesNotContain("dialog:", TestGame.Run("tap Summary/DialogWindow/nextLevel", "wait 1"));
	}

	[Fact]
	public void TimeAwayRechargesLivesOneAtATimeAndTheReminderWaitsMeanwhile()
	{
		TestGame.Start();
		// Skips the free-helper dialog so both wall hits just take a life.
		Stats().WasFirstLifeLost = true;
		TestGame.Play(WorldTheme.Theme1, 2);
		Meet("wall", 3);
		Assert.Contains("text GameUI/TextLife: 0/2", Meet("wall", 3));

		// Two lives lost: 240 s for the first, 240 more for the second.
		Engine.Pause(true);
		// Going to the background with two lives lost schedules the "LIFE" reminder; two 240 s
		// recharges are 480 s, less the few seconds already passed, so 470 to 480.
		Assert.InRange(PluginFactory.Scheduled["LIFE"], 470, 480);
		Assert.Contains("reminder: Your lives are full again. Come back and play! in " + PluginFactory.Scheduled["LIFE"] + " s\n", TestGame.Run());
		// Coming back cancels the scheduled reminder.
		Engine.Pause(false);
		Assert.False(PluginFactory.Scheduled.ContainsKey("LIFE"));
		// 300 s away covers one 240 s recharge, 1/2; 170 s more is not yet the second, and 10 s
		// after that it is, 2/2.
		Assert.Contains("text GameUI/TextLife: 1/2", TestGame.Run("away 300"));
		Assert.Contains("text GameUI/TextLife: 1/2", TestGame.Run("wait 170"));
		Assert.Contains("text GameUI/TextLife: 2/2", TestGame.Run("wait 10"));
	}
}
