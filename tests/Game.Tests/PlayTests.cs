using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayTests
{
	readonly ITestOutputHelper output;
	public PlayTests(ITestOutputHelper o) { output = o; }

	static string Play(WorldTheme world, int level)
	{
		LevelStarter.ThemeToLoad = world;
		LevelStarter.LevelNumberToLoad = level;
		Application.LoadLevel("scn_game");
		return TestGame.Run("frames 30");
	}

	[Fact]
	public void Scratch()
	{
		TestGame.Start();
		Play(WorldTheme.Theme1, 1);
		foreach (string b in new[]{"PauseMenu/MainButton","HelpMenu/MainButton"}) {
			GameObject g = GameObject.Find(b);
			Vector3 sp = GameObject.Find("HUD Camera").camera.WorldToScreenPoint(g.transform.position);
			output.WriteLine(b + " " + g.transform.position + " screen " + sp + " world " + Camera.main.ScreenToWorldPoint(sp) + " bounds " + g.collider.bounds);
		}
		TestGame.Run("tap 480 320", "wait 2", "tap 160 256", "wait 1.5", "tap 160 64", "wait 1.5", "tap 256 64", "wait 1", "tap 416 192", "wait 2");
		GameObject av = GameObject.Find("Avatar");
		output.WriteLine("avatar scale " + av.transform.lossyScale + " bounds " + av.collider.bounds + " lady " + GameObject.Find("AvatarLady").collider.bounds);
		StageMemory sm = UnityEngine.Object.FindObjectOfType<StageMemory>();
		output.WriteLine("stage " + sm.GetStage(1,1).BuildToString());
		output.WriteLine(TestGame.Run("wait 4"));
	}
}
