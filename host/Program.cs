using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project host -- [script] [--data folder] [--verbose] [--screen WxH] [--server http://127.0.0.1:port] [--tools]
/// Reads commands one a line from the script or from standard input.
/// The saved progress (PlayerPrefs) lives in --data, else $GAME_DATA_DIR, else ~/.game-data.
/// --server points the config and level server at the stand-in (stubs/ConfigServer).
/// --tools puts the development tools (balance config, test levels, avatar options) into scn_game.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string script = null;
		bool tools = false;
		string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data")
				data = args[++i];
			else if (args[i] == "--server")
				GameHost.UseServer(args[++i]);
			else if (args[i] == "--screen")
				Screen.SetSize(int.Parse(args[++i].Split('x')[0]), int.Parse(args[i].Split('x')[1]));
			else if (args[i] == "--verbose")
				Debug.Verbose = true;
			else if (args[i] == "--tools")
				tools = true;
			else
				script = args[i];
		}
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
		TextReader input = script == null ? Console.In : new StreamReader(script);
		GameHost.Start(data, tools);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (script != null)
				Console.WriteLine("> " + line);
			if (!GameHost.Do(line))
				break;
		}
		return 0;
	}
}
