using System;
using System.IO;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host on a new, empty save folder.</summary>
public static class TestGame
{
	public static string Start()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		GameHost.Start(data);
		return data;
	}

	/// <summary>Runs the command lines and returns what `show` prints after them.</summary>
	public static string Run(params string[] lines)
	{
		foreach (string line in lines)
			GameHost.Do(line);
		return GameHost.Show();
	}

	/// <summary>Starts scn_game with the level, as the level selection does (level 1-1 opens behind its tutorial).</summary>
	public static string Play(WorldTheme world, int level)
	{
		LevelStarter.ThemeToLoad = world;
		LevelStarter.LevelNumberToLoad = level;
		UnityEngine.Application.LoadLevel("scn_game");
		return Run("frames 30");
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>Whether the named sound plays now: the sound manager plays each on its own AudioSource.</summary>
	public static bool Playing(string sound)
	{
		return Array.Exists(SoundManager.Instance.gameObject.GetComponents<UnityEngine.AudioSource>(), s => s.isPlaying && s.clip.name == sound);
	}
}
