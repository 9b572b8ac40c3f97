/*
 * Plays levels in scn_game and checks, through TestGame's text dump, how StageManager built them:
 * size, tiles, material, object positions, GUI texts and the game state. The tests cover a level's
 * start, through the tutorial for level 1-1 or the scrollable overview for a wide level, through
 * to STATE_PLAY. They also cover loading the graphics of another world, saving the last level
 * played across a GameHost.Start restart, and GameManager.StartGame building a level from text
 * written in the test.
 */
using UnityEngine;
using Xunit;

/// <summary>scn_game: a level read by StageManager and built as the scene starts it.</summary>
public class StageTests
{
	[Fact]
	public void LevelOneOneIsBuiltWithItsGuiAndOpensWithItsTutorialThenPlays()
	{
		TestGame.Start();
		string shown = TestGame.Play(WorldTheme.Theme1, 1);
		Assert.Contains("scene: scn_game", shown);
		// Theme1's tiles use atlas0_material: the atlas number is one below the world's number, as
		// Theme6 with atlas5 shows below.
		Assert.Contains("level: 14 x 10, 54 tiles (atlas0_material), 49 tile decorations, world Theme1", shown);
		// Objects sit at tile centres: x is column plus 0.5, y is minus row minus 0.5.
		Assert.Contains("avatar: 1.5 -4.5", shown);
		Assert.Contains("lady: 11.5 -4.5", shown);
		Assert.Contains("white light off (t1_lightdecor_128x128): 4.5 -1.5, 7.5 -7.5", shown);
		Assert.Contains("crystal: 3.5 -3.5, 5.5 -5.5, 8.5 -3.5", shown);
		Assert.Contains("text GameUI/TextCrystals: 0/3", shown);
		// The time limit shows as minutes:seconds, remaining over total.
		Assert.Contains("text GameUI/TextTime: 1:30/1:30", shown);
		Assert.Contains("text GameUI/TextLife: 2/2", shown);
		Assert.Contains("state: STATE_TUTORIAL", shown);
		Assert.Contains("sprite Instructions/Screen1: instruction_screen1", shown);

		// A tap closes the instruction screen and play starts.
		string played = TestGame.Run("tap 480 320", "wait 1");
		Assert.Contains("state: STATE_PLAY", played);
		Assert.DoesNotContain("Instructions/Screen1", played);
	}

	[Fact]
	public void AWideLevelOpensInTheOverviewWhereASwipeScrollsAndATapStartsPlay()
	{
		TestGame.Start();
		string overview = TestGame.Play(WorldTheme.Theme1, 8);
		Assert.Contains("level: 34 x 10", overview);
		// A level wider than the screen opens in STATE_INIT, with the view on the lady's end and
		// hands showing what to do.
		Assert.Contains("state: STATE_INIT, view at 14.5 0.5", overview);
		Assert.Contains("sprite ArrowLady: arrow", overview);
		Assert.Contains("sprite Hands/MoveHand/Hand: hand", overview);

		string scrolled = TestGame.Run("swipe -300 0", "frames 2");
		// A swipe of -300 moves the view 4 units to the right, from 14.5 to 18.5, and the hint
		// changes from the lady to the avatar.
		Assert.Contains("state: STATE_INIT, view at 18.5 0.5", scrolled);
		Assert.Contains("sprite ArrowAvatar: arrow", scrolled);
		Assert.Contains("sprite Hands/TapHand/Hand: hand", scrolled);

		string played = TestGame.Run("tap 480 320", "wait 2");
		Assert.Contains("state: STATE_PLAY", played);
		// Every arrow is gone once play starts.
		Assert.DoesNotContain("Arrow", played);
	}

	[Fact]
	public void EachWorldLoadsWithItsGraphicsAndIsSavedAsTheLastPlayed()
	{
		string data = TestGame.Start();
		string shown = TestGame.Play(WorldTheme.Theme6, 2);
		Assert.Contains("tiles (atlas5_material)", shown);
		Assert.Contains("world Theme6", shown);
		Assert.Contains("(t6_lightdecor_128x128)", shown);
		// The background plane's material is switched to the world's own plane6 as well.
		Assert.Equal("plane6", GameObject.Find("Plane").renderer.sharedMaterial.name);

		GameHost.Start(data);
		// Thirty frames let the restarted game load its saved statistics before they are read.
		TestGame.Run("frames 30");
		StatisticsController stats = UnityEngine.Object.FindObjectOfType<StatisticsController>();
		Assert.Equal(WorldTheme.Theme6, stats.LastWorld);
		Assert.Equal(2, stats.LastLevel[WorldTheme.Theme6]);
	}

	[Fact]
	public void TheLevelTextPlacesEveryKindOfObjectAndSkipsCommentsAndBlankLines()
	{
		TestGame.Start();
		TestGame.Play(WorldTheme.Theme1, 1);
		// Restarts the running game with a level given as text. Per the assertions: "time 0 45"
		// sets 45 seconds, the map lies between "map" and "end", and each object line gives a
		// kind, its coordinates and sometimes options.
		UnityEngine.Object.FindObjectOfType<GameManager>().StartGame("// a test level\n\ntime 0 45\nmap\n########\n#a....e#\n#......#\n#......#\n#......#\n#......#\n########\nend\n"
			+ "avatar 1 1\nlady 5 3\ncolour 3 1 2\nfan out 1 3 90\nfan in 3 3 180\ngate 6 1 1 2\nportal 1 4 5 1\nheart 3 4\ndecor 2 5 leaf\ndecor 4 5\n", true);
		string shown = TestGame.Run("frames 2");
		Assert.Contains("level: 8 x 7, 28 tiles", shown);
		Assert.Contains("avatar: 1.5 -1.5", shown);
		Assert.Contains("lady: 5.5 -3.5", shown);
		Assert.Contains("colour light off (t1_lightdecor_128x128): 3.5 -1.5", shown);
		// An angle given on a fan line is kept, while its reach of 9 and force of 120 are the
		// balance defaults.
		Assert.Contains("fan out 90 reach 9 force 120: 1.5 -3.5", shown);
		Assert.Contains("fan in 180 reach 9 force 120: 3.5 -3.5", shown);
		// A gate line "6 1 1 2" gives two cells on whole coordinates, with no half-tile offset.
		Assert.Contains("gate appearing: 6 -1, 6 -2", shown);
		// A portal line holds both ends: 1 4 becomes 1.5 -4.5 and 5 1 becomes 5.5 -1.5.
		Assert.Contains("portal: 1.5 -4.5, 5.5 -1.5", shown);
		// The heart becomes the level's only crystal, so the crystal counter reads 0/1.
		Assert.Contains("crystal: 3.5 -4.5", shown);
		// Decorations sit on whole coordinates. One with no name on its line gets the name
		// "decoration".
		Assert.Contains("decoration leaf: 2 -5", shown);
		Assert.Contains("decoration decoration: 4 -5", shown);
		Assert.Contains("text GameUI/TextCrystals: 0/1", shown);
		Assert.Equal(45, UnityEngine.Object.FindObjectOfType<GameplayManager>().TotalTime);
	}
}
