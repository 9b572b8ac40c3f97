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

	/// <summary>Whether the named sound plays now: the sound manager plays each on its own AudioSource.</summary>
	public static bool Playing(string sound)
	{
		return Array.Exists(SoundManager.Instance.gameObject.GetComponents<UnityEngine.AudioSource>(), s => s.isPlaying && s.clip.name == sound);
	}
}
