/*
 * Tests scn_game's play itself: lit lights pulling the avatar and the camera following it, burning
 * colour lights, crystals and the magnet, portals, gates, fans, deadly lights, the countdown and
 * score, winning and what it saves, deaths, game over and the skip offer. Custom builds small
 * levels from text on top of level 1-2, Tap turns world points into screen taps, and Avatar reads
 * the avatar's position. Objects are placed by tile column and row; the avatar's world position is
 * then column + 0.5 and -(row + 0.5), so "avatar 2 9" starts it at (2.5, -9.5). Saving is checked
 * by passing the data from TestGame.Start to GameHost.Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>scn_game's play: lights, the avatar, the level's objects, winning and losing.</summary>
public class PlayTests
{
	/// <summary>Plays a level given as text on an empty map of w x h tiles (after level 1-2, which has no tutorial).</summary>
	static string Custom(string objects, int w = 30, int h = 20)
	{
		TestGame.Play(WorldTheme.Theme1, 2);
		// A map of h rows, each w dots, joined by newlines; with the defaults that is 20 rows of
		// 30.
		string map = string.Join("\n", Enumerable.Repeat(new string('.', w), h));
		// The level text is a "time 1 0" line, the map between "map" and "end", then one object
		// per line; 2 frames let the level build.
		TestGame.Find<GameManager>().StartGame("time 1 0\nmap\n" + map + "\nend\n" + objects, true);
		return TestGame.Run("frames 2");
	}

	/// <summary>A tap on the world point through the main camera.</summary>
	static string Tap(float x, float y, string then)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		// Screen coordinates are cut to whole pixels for the tap command.
		return TestGame.Run("tap " + (int)p.x + " " + (int)p.y, then);
	}

	static Vector3 Avatar()
	{
		return TestGame.Find<AvatarGameplayBehaviour>().transform.position;
	}

	/// <summary>Level 1-1 past its tutorial: the first tap hides it (the instruction hides on the press) and lights nothing.</summary>
	static void LevelOneOne()
	{
		TestGame.Play(WorldTheme.Theme1, 1);
		// The first tap only hides the tutorial; the assertions check that it lit no light and
		// left the game playing.
		string played = TestGame.Run("tap 480 320", "wait 2");
		Assert.Contains("state: STATE_PLAY", played);
		Assert.DoesNotContain("Instructions/Screen1", played);
		Assert.DoesNotContain("Hands/TapHand", played);
		Assert.DoesNotContain("light on", played);
	}

	[Fact]
	public void ATappedLightPullsTheAvatarAndTheCameraFollowsButHudButtonsLightNothing()
	{
		TestGame.Start();
		// 40 x 20: the overview first; lights under the pause button (upper left) and the help button (lower right).
		Custom("avatar 2 9\nlady 37 1\nwhite 0 0\nwhite 28 18\nwhite 26 9\n", 40);
		// The tap passes the overview, after which the camera sits at x 14.5.
		TestGame.Run("tap 480 320", "wait 2");
		Assert.Equal(14.5f, Camera.main.transform.position.x, 1);

		// Taps on the pause and help buttons open their menus but never light the lights placed
		// under them.
		Assert.DoesNotContain("light on", TestGame.Run("tap PauseMenu/MainButton", "wait 1"));
		TestGame.Run("key Escape", "wait 2");
		Assert.DoesNotContain("light on", TestGame.Run("tap HelpMenu/MainButton", "wait 1"));
		TestGame.Run("key Escape", "wait 2");

		// Two seconds after lighting (26, 9) the avatar is part way, between x 12 and 16 on its
		// row, with the camera within one unit of it.
		string lit = Tap(26.5f, -9.5f, "wait 2");
		Assert.Contains("white light on (t1_lightdecor_128x128): 26.5 -9.5", lit);
		Assert.InRange(Avatar().x, 12f, 16f);
		Assert.Equal(-9.5f, Avatar().y, 1);
		Assert.InRange(Camera.main.transform.position.x, Avatar().x - 1, Avatar().x + 1);

		TestGame.Run("wait 4");
		// After four more seconds it rests on the light's centre and the camera has stopped at x
		// 24.5.
		Assert.Equal(new Vector3(26.5f, -9.5f, 0), Avatar());
		Assert.Equal(24.5f, Camera.main.transform.position.x, 1);

		// A centring at its own speed gives the camera its former speed back when it ends.
		AvatarCameraBehaviour follow = TestGame.Find<AvatarCameraBehaviour>();
		float speed = follow.MaxVelocity;
		bool centred = false;
		// Centring at half the usual speed runs its callback within a second and leaves
		// MaxVelocity as it was.
		follow.Center(() => centred = true, speed / 2);
		TestGame.Run("wait 1");
		Assert.True(centred);
		Assert.Equal(speed, follow.MaxVelocity);
	}

	[Fact]
	public void AColourLightBurnsOutAndIsGoneWhileTheAvatarFliesOn()
	{
		TestGame.Start();
		Custom("avatar 2 9\nlady 26 1\ncolour 20 9 2\n");
		int lights = TestGame.Find<StatisticsController>().CounterLights;
		// Lighting the colour light counts one more lit light in the statistics.
		Assert.Contains("colour light on (t1_lightdecor_128x128): 20.5 -9.5", Tap(20.5f, -9.5f, "wait 1"));
		Assert.Equal(lights + 1, TestGame.Find<StatisticsController>().CounterLights);
		Assert.DoesNotContain("colour light", TestGame.Run("wait 0.6"));
		float x = Avatar().x;
		TestGame.Run("wait 0.5");
		// The light has burned out but the avatar keeps flying: 3 units in 0.5 s, 6 units a
		// second.
		Assert.Equal(x + 3f, Avatar().x, 1);
	}

	[Fact]
	public void ALitLightTakenAwayPullsNoMoreAndAnotherLightComesOn()
	{
		TestGame.Start();
		Custom("avatar 2 9\nlady 26 1\nwhite 20 9\nwhite 2 3\n");
		Tap(20.5f, -9.5f, "wait 0.5");
		LightManager lights = TestGame.Find<LightManager>();
		// The lit light is taken out of the manager while the avatar flies to it.
		lights.Remove((ILight)lights.getActiveLight());
		// The avatar flies on past where the light was, no longer pulled to it.
		TestGame.Run("wait 3.5");
		// Past x 22, beyond the removed light at 20.5, the avatar has not been pulled back.
		Assert.True(Avatar().x > 22f);
		Assert.Contains("white light on (t1_lightdecor_128x128): 2.5 -3.5", Tap(2.5f, -3.5f, "wait 0.5"));
	}

	[Fact]
	public void AnInstructionHidesOnThePressOrTheReleaseItWaitsFor()
	{
		TestGame.Start();
		LevelOneOne();
		// Instruction 2 waits for a release, so a touch that only begins leaves it shown.
		TestGame.Find<GameplayManager>().ShowInstruction(2, null, GameplayManager.InstructionHideAction.RELEASE);
		Input.SimulateTouch(TouchPhase.Began, new Vector2(900, 600));
		Assert.Contains("sprite Instructions/Screen2", TestGame.Run("wait 1"));
		Input.SimulateTouch(TouchPhase.Ended, new Vector2(900, 600));
		Assert.DoesNotContain("Instructions/Screen2", TestGame.Run("wait 1"));
	}

	[Fact]
	public void CrystalsAreCountedAndTheMagnetPullsThemToTheAvatar()
	{
		TestGame.Start();
		Custom("avatar 2 9\nlady 26 1\nwhite 20 9\nheart 13 9\nheart 4 3\n");
		// The magnet is called straight on the avatar: the crystal at (4.5, -3.5) is pulled in and
		// counted, while the one at (13.5, -9.5) stays.
		TestGame.Find<AvatarGameplayBehaviour>().Magnes();
		string pulled = TestGame.Run("wait 2");
		Assert.Contains("text GameUI/TextCrystals: 1/2", pulled);
		Assert.Contains("crystal: 13.5 -9.5", pulled);

		// The flight to (20.5, -9.5) passes the remaining crystal, bringing the count to 2/2.
		string counted = Tap(20.5f, -9.5f, "wait 3");
		Assert.Contains("text GameUI/TextCrystals: 2/2", counted);
		Assert.DoesNotContain("crystal:", counted);
	}

	/// <summary>A tap on the light whose flight enters a portal; returns when the avatar has come out of the other one.</summary>
	static void FlyIntoAPortal(float x, float y)
	{
		AvatarGameplayBehaviour avatar = TestGame.Find<AvatarGameplayBehaviour>();
		// The avatar is disabled while inside the portal; the loop runs frames until it is enabled
		// again, and runs on for good if it never is.
		Tap(x, y, "wait 1");
		Assert.False(avatar.enabled);
		while (!avatar.enabled)
			TestGame.Run("frames 1");
	}

	[Fact]
	public void APortalTakesTheAvatarThroughAndALightLitBehindItSendsItBack()
	{
		TestGame.Start();
		// The portal joins tile (8, 9) to (8, 15), so a flight along row 9 comes out at (8.5,
		// -15.5).
		Custom("avatar 2 9\nlady 26 1\nwhite 14 9\nwhite 1 15\nportal 8 9 8 15\n");
		FlyIntoAPortal(14.5f, -9.5f);
		Assert.Equal(new Vector3(8.5f, -15.5f, 0), Avatar());
		// A fade in no time on the avatar that is already shown ends at once and says so.
		AvatarTypeBehaviour type = TestGame.Find<AvatarTypeBehaviour>();
		bool shown = false;
		type.SetVisible(() => shown = true, 0);
		TestGame.Run("frames 2");
		Assert.True(shown);
		Assert.False(type.enabled);
		// Lighting (1, 15) turns the first light off; the flight goes back through the portal onto
		// row 9, west of x 8.
		Assert.Contains("white light off (t1_lightdecor_128x128): 14.5 -9.5", Tap(1.5f, -15.5f, "wait 3"));
		Assert.Equal(-9.5f, Avatar().y, 1);
		Assert.True(Avatar().x < 8f);
	}

	[Fact]
	public void AGateComesAndGoesOnItsCycleAndKillsOnContactWhileThere()
	{
		TestGame.Start();
		TestGame.Find<StatisticsController>().WasFirstLifeLost = true;
		// The avatar flies along the top row of a gate four tiles high: each tile has its gate.
		Custom("avatar 2 9\nlady 26 1\nwhite 14 9\ngate 8 10 1 4\n");
		GateBehaviour gate = TestGame.Find<GateBehaviour>();
		// The gate is active when the avatar arrives, so the contact costs a life and sets the
		// barrier death mode.
		string killed = Tap(14.5f, -9.5f, "wait 1");
		Assert.Equal(GateBehaviour.GateState.Active, gate.State);
		Assert.Contains("text GameUI/TextLife: 1/2", killed);
		Assert.Equal(AvatarGameplayBehaviour.AvatarMode.DestroyOnBarrier, TestGame.Find<AvatarGameplayBehaviour>().Mode);
		// Two seconds later the avatar is back at its start and the gate has gone nonactive with
		// its collider off.
		Assert.Contains("avatar: 2.5 -9.5", TestGame.Run("wait 2"));
		Assert.Equal(GateBehaviour.GateState.Nonactive, gate.State);
		Assert.False(gate.collider.enabled);

		// This time the avatar reaches the light while the gate is away; the gate is back by then
		// and lives are still 1.
		Tap(14.5f, -9.5f, "wait 2");
		Assert.Equal(new Vector3(14.5f, -9.5f, 0), Avatar());
		Assert.Equal(GateBehaviour.GateState.Active, gate.State);
		Assert.Equal(1, TestGame.Find<GameplayManager>().CurrLifes);

		// Back from its nonactive time, the gate can be hit again while it appears.
		while (gate.State != GateBehaviour.GateState.Appearing)
			TestGame.Run("frames 1");
		Assert.True(gate.collider.enabled);
	}

	[Fact]
	public void FansPullInAndBlowOutAndKillOnContactAsDoesALitLightWithDeathOn()
	{
		TestGame.Start();
		TestGame.Find<StatisticsController>().WasFirstLifeLost = true;
		// A fan blowing out at (10, 13) pushes the avatar above its row, higher than y -9.
		Custom("avatar 2 9\nlady 26 1\nwhite 20 9\nfan out 10 13 270\n");
		Tap(20.5f, -9.5f, "wait 1.5");
		Assert.True(Avatar().y > -9f);
		// The same fan pulling in draws it below y -10 and kills it on contact, leaving one life.
		Custom("avatar 2 9\nlady 26 1\nwhite 20 9\nfan in 10 13 270\n");
		Tap(20.5f, -9.5f, "wait 2");
		Assert.Equal(1, TestGame.Find<GameplayManager>().CurrLifes);
		Assert.True(Avatar().y < -10f);

		Custom("avatar 2 9\nlady 26 1\nwhite 8 9\n");
		// With death on, reaching the lit light kills the avatar, taking lives to 0 and restarting
		// it.
		TestGame.Find<AvatarGameplayBehaviour>().DeathEnabled = true;
		Tap(8.5f, -9.5f, "wait 1.2");
		Assert.Equal(AvatarGameplayBehaviour.AvatarMode.DestroyOnLight, TestGame.Find<AvatarGameplayBehaviour>().Mode);
		Assert.Equal(0, TestGame.Find<GameplayManager>().CurrLifes);
		Assert.Contains("avatar: 2.5 -9.5", TestGame.Run("wait 1"));
	}

	[Fact]
	public void TheCountdownRunsFromTheFirstLitLightAndTheScoreCountsCrystalsLivesAndTime()
	{
		TestGame.Start();
		LevelOneOne();
		GameplayManager game = TestGame.Find<GameplayManager>();
		// Level 1-1 starts with 90 s, shown as 1:30.
		Assert.Equal(90f, game.CurrTime);
		// The countdown starts with this first lit light; three seconds later about 87 s are left.
		Tap(4.5f, -1.5f, "wait 3");
		Assert.InRange(game.CurrTime, 86.8f, 87.2f);
		Assert.Contains("text GameUI/TextTime: 1:26/1:30", TestGame.Run("wait 0.5"));
		// 640 is the breakdown this expects: 100 plus two lives at 170 plus a 200 time term.
		Assert.Equal(100 + 2 * 170 + 200, game.Score);

		// CalculateScore(5, 2, 90) takes 100 per crystal and 170 per life: 500 + 340 + 200 = 1040.
		Assert.Equal(500 + 340 + 200, game.CalculateScore(5, 2, 90f));
	}

	/// <summary>Level 4-7 won through its portal: the first light's flight enters it, and from where the avatar comes out two more lights take it past the lady.</summary>
	static string WinThroughAPortal()
	{
		TestGame.Play(WorldTheme.Theme4, 7);
		FlyIntoAPortal(5.5f, -1.5f);
		// The portal's far side on level 4-7 is (9.5, -1.5); two more lights carry the avatar on
		// to the lady.
		Assert.Equal(new Vector3(9.5f, -1.5f, 0), Avatar());
		Tap(11.5f, -2.5f, "wait 1.5");
		return Tap(7.5f, -7.5f, "wait 1");
	}

	[Fact]
	public void ReachingTheLadyWinsStoresStarsAndBestScoreUnlocksTheNextLevelAndKeepsItAfterARestart()
	{
		string data = TestGame.Start();
		Assert.Contains("menu: Summary", WinThroughAPortal());
		string summary = TestGame.Run("wait 4");
		// One crystal, two lives: 100 + 340 + 200 = 640.
		Assert.Contains("text Summary/DialogWindow/scoreValue: 640", summary);
		Assert.Contains("text Summary/DialogWindow/crystalsText1: 1", summary);

		StageState stage = TestGame.Find<StageMemory>().GetStage(4, 7);
		Assert.True(stage.IsFinished());
		Assert.True(stage.IsUnlocked(StageState.StarType.STAR_LIFE));
		Assert.True(stage.IsUnlocked(StageState.StarType.STAR_TIME));
		Assert.False(stage.IsUnlocked(StageState.StarType.STAR_DIAMOND));
		Assert.Equal(640, stage.GetScore());
		StatisticsController stats = TestGame.Find<StatisticsController>();
		// The count the test expects: the two stars from the stage plus one more.
		Assert.Equal(2 + 1, stats.CounterStars);
		Assert.True(stats.LevelAvailable[WorldTheme.Theme4][8]);

		GameHost.Start(data);
		// The saved stage reads finished, life star, time star, crystal star and score, matching
		// the checks above.
		Assert.Equal("1;1;1;0;640;", TestGame.Find<StageMemory>().GetStage(4, 7).BuildToString());
		Assert.Equal(3, TestGame.Find<StatisticsController>().CounterStars);
		Assert.True(TestGame.Find<StatisticsController>().LevelAvailable[WorldTheme.Theme4][8]);
	}

	/// <summary>A death on a barrier and the restart after its animation; a release dismisses a game over.</summary>
	static string Die()
	{
		TestGame.Find<AvatarGameplayBehaviour>().Die(AvatarGameplayBehaviour.DeathReason.Barrier);
		string shown = TestGame.Run("wait 1.5");
		// When the death ends the game, the tap dismisses game over so the caller can keep dying.
		return shown.Contains("Instructions/GameOver") ? TestGame.Run("tap 480 320", "wait 1") : shown;
	}

	[Fact]
	public void ADeathLosesALifeAndRestartsAndWithNoLivesLeftGameOverShowsUntilARelease()
	{
		TestGame.Start();
		LevelOneOne();
		TestGame.Find<StatisticsController>().WasFirstLifeLost = true;
		// On level 1-1 the flight toward (7.5, -7.5) ends in a death, leaving 1/2.
		Assert.Contains("text GameUI/TextLife: 1/2", Tap(7.5f, -7.5f, "wait 1.5"));
		Assert.Contains("avatar: 1.5 -4.5", TestGame.Run("wait 1"));
		Assert.Contains("text GameUI/TextLife: 0/2", Die());

		// A death with no lives left shows game over and stops play until a release.
		TestGame.Find<AvatarGameplayBehaviour>().Die(AvatarGameplayBehaviour.DeathReason.Barrier);
		string over = TestGame.Run("wait 1.5");
		Assert.Contains("sprite Instructions/GameOver: instruction_gameover", over);
		Assert.Contains("state: STATE_GAME_OVER", over);
		string again = TestGame.Run("tap 480 320", "wait 1.5");
		Assert.Contains("state: STATE_PLAY", again);
		Assert.DoesNotContain("GameOver", again);
		// After the release play resumes with lives still 0/2.
		Assert.Contains("text GameUI/TextLife: 0/2", again);
	}

	[Fact]
	public void TheSkipOfferComesAtTheSixthLossInARowWhenTheNextLevelIsLockedAndStarsPayForIt()
	{
		TestGame.Start();
		LevelOneOne();
		StatisticsController stats = TestGame.Find<StatisticsController>();
		stats.WasFirstLifeLost = true;
		stats.CounterStars = 2;
		// Two stars, saved before the deaths start.
		stats.NotifySave();
		for (int i = 0; i < 5; i++)
			Assert.DoesNotContain("Skip this level", Die());
		// The sixth loss in a row offers the skip for one star.
		Assert.Contains("text DialogQuestionWindow/Dialog: Skip this level for 1 stars? You have 2 stars.", Die());
		TestGame.Run("tap DialogQuestionWindow/YesButton", "wait 2");
		// Paying unlocks 1-2, leaves one star and moves on to level 2.
		Assert.True(TestGame.Find<StatisticsController>().LevelAvailable[WorldTheme.Theme1][2]);
		Assert.Equal(1, TestGame.Find<StatisticsController>().CounterStars);
		Assert.Equal(2, TestGame.Find<GameManager>().CurrentLevelNumber);

		LevelOneOne();
		for (int i = 0; i < 6; i++)
			Assert.DoesNotContain("Skip this level", Die());
		stats = TestGame.Find<StatisticsController>();
		// With 1-2 locked again but no stars, there is still no offer after six losses.
		stats.LevelAvailable[WorldTheme.Theme1][2] = false;
		stats.CounterStars = 0;
		stats.NotifySave();
		LevelOneOne();
		for (int i = 0; i < 6; i++)
			Assert.DoesNotContain("Skip this level", Die());
	}

	[Fact]
	public void StarsComeForAllCrystalsTimeLeftAndNoLifeLostAndOnlyNewStarsAndABetterScoreCount()
	{
		TestGame.Start();
		LevelOneOne();
		GameplayManager game = TestGame.Find<GameplayManager>();
		StatisticsController stats = TestGame.Find<StatisticsController>();
		// Three crystals, one life left and no time remaining before finishing.
		for (int i = 0; i < 3; i++)
			game.IncrementDiamonds();
		game.SetLifes(1);
		game.SetTotalTime(0, 0);
		TestGame.Find<GameManager>().FinishGame();
		StageState stage = TestGame.Find<StageMemory>().GetStage(1, 1);
		// Only the crystal star: 3 × 100 + 1 × 170 + 200 = 670, and one star counted.
		Assert.Equal("1;0;0;1;670;", stage.BuildToString());
		Assert.Equal(1, stats.CounterStars);

		game.SetLifes(2);
		// Two lives and 1:30 earn the life and time stars: 300 + 340 + 200 = 840, two new stars
		// plus the achievement's reward.
		game.SetTotalTime(1, 30);
		TestGame.Find<GameManager>().FinishGame();
		Assert.Equal("1;1;1;1;840;", stage.BuildToString());
		Assert.Equal(1 + 2 + AchievementReward.StarsReward[AchievementType.ACHV_TWINKLE], stats.CounterStars);

		// A worse finish with no lives keeps the stage record and the total of 6 stars unchanged.
		game.SetLifes(0);
		TestGame.Find<GameManager>().FinishGame();
		Assert.Equal("1;1;1;1;840;", stage.BuildToString());
		Assert.Equal(6, stats.CounterStars);
	}
}
