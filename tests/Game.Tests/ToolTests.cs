/*
 * Checks the developer tools drawn over a paused level on a host started with them: the balance
 * config menu, the level lists, and the avatar type and camera options. Each test builds its host
 * with Level, which may point the game at the shared ConfigServer, and then drives the GUI with
 * TestGame commands. It reads the results from the fans, from GUI.Shown and from the config file
 * in the save directory. Saved values are checked by starting again on the same directory.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tools drawn while the game is paused: balance config, test levels, server levels, avatar options.</summary>
public class ToolTests
{
	/// <summary>The config and level server stand-in, in this process, serving the test levels.</summary>
	static readonly string Server = ConfigServer.Start(0, Path.Combine(GameHost.FindResources(), "Levels", "Test"));

	/// <summary>
	/// The order in which the config menu must list the balance values.
	/// </summary>
	static readonly string[] Balance = { "FanOutDistance", "FanOutMaxForce", "FanInDistance", "FanInMaxForce", "VelocityLimit",
		"BurnTime", "LightForce", "MaxDistance", "GateNonActiveTime", "MyValue", "MyAnotherValue", "MyIntValue" };

	/// <summary>
	/// On a host started with the tools, the first level of the first world (it waits paused behind
	/// its instruction), then the test level with a fan.
	/// </summary>
	static string Level(string data = null, bool server = true)
	{
		// Without a directory a fresh save is made, and the same directory can be passed again to
		// restart on its stored values.
		if (data == null)
			data = TestGame.Start();
		GameHost.Start(data, true);
		if (server)
			GameHost.UseServer(Server);
		// Loading scn_game directly, without the menus, opens level 1-1 paused behind its
		// instruction, where the tools are drawn.
		Application.LoadLevel("scn_game");
		// Opens the level list and picks Bieznia, whose fan is what the config tests read.
		TestGame.Run("wait 2", "gui Levels", "gui Bieznia", "wait 1");
		return data;
	}

	static FanBehaviour Fan()
	{
		return Object.FindObjectOfType(typeof(FanBehaviour)) as FanBehaviour;
	}

	static string Values(string data)
	{
		// The config file is a text of name=value lines in the save directory, rewritten whenever
		// values are saved.
		return File.ReadAllText(Path.Combine(data, AppConfigPreferences.CONFIG_FILE_NAME));
	}

	[Fact]
	public void TheConfigMenuListsTheBalanceValuesInOrderAndSaveHandsAnEditToTheFans()
	{
		string data = Level();
		// 9 is the default fan reach, which the edits below change.
		Assert.Equal(9f, Fan().Distance);
		string menu = TestGame.Run("gui Config Menu", "frames 1");
		Assert.Equal(Balance, GUI.Shown.Where(s => s.StartsWith("label: ")).Select(s => s.Substring(7)).ToArray());
		// 120 is the default fan force, so the fields show the current values.
		Assert.Contains("gui field: 120", menu);
		Assert.DoesNotContain("Server Levels", menu);
		// An emptied field, before a new number is typed, keeps the menu whole and the value.
		string emptied = TestGame.Run("type");
		Assert.Contains("gui label: MyIntValue", emptied);
		Assert.Contains("gui button: Save", emptied);
		// The empty field falls back to 9 on the next frame.
		Assert.Contains("gui field: 9\n", TestGame.Run("frames 1"));

		// Save passes the typed value to the fan in the scene, writes it to the file and closes
		// the menu.
		string after = TestGame.Run("type 5", "gui Save", "frames 1");
		Assert.Equal(5f, Fan().Distance);
		Assert.Contains("FanOutDistance=5\n", Values(data));
		Assert.Contains("gui button: Config Menu", after);
		Assert.DoesNotContain("gui label: FanOutDistance", after);
	}

	[Fact]
	public void PublishUploadsTheValuesAndDownloadBringsThemBack()
	{
		string data = Level();
		TestGame.Run("gui Config Menu", "type 5", "gui Save & Publish", "frames 1");
		// The local edit after publishing is what Download must overwrite.
		TestGame.Run("gui Config Menu", "type 7", "gui Save", "frames 1");
		Assert.Equal(7f, Fan().Distance);

		// Download restores the published 5 in the fan, the field and the file, replacing the 7
		// saved locally.
		string menu = TestGame.Run("gui Config Menu", "gui Download", "frames 1");
		Assert.Equal(5f, Fan().Distance);
		Assert.Contains("gui field: 5", menu);
		Assert.Contains("FanOutDistance=5\n", Values(data));
		Assert.Contains("version=1.0", Values(data));
		// Escape closes the menu without saving.
		Assert.DoesNotContain("gui label: FanOutDistance", TestGame.Run("gui Config Menu", "key Escape", "frames 1"));
	}

	[Fact]
	public void LevelsListsTheTestLevelsAndStartsTheChosenOne()
	{
		Level();
		string list = TestGame.Run("gui Levels", "frames 1");
		foreach (string name in new[] { "2-2", "Bieznia", "druga", "Gangbang", "piata", "slalom", "szosta", "Tunel" })
			Assert.Contains("gui button: " + name + "\n", list);
		// Tunel is 36 tiles wide and has no fan, so both show that it, and not Bieznia, is
		// running.
		TestGame.Run("gui Tunel", "wait 1");
		Assert.Equal(36, (Object.FindObjectOfType(typeof(StageManager)) as StageManager).WidthInTiles);
		Assert.Null(Fan());
		// Choosing a level closes the list.
		Assert.DoesNotContain("gui button: Tunel", TestGame.Run("frames 1"));
	}

	[Fact]
	public void ServerLevelsListsTheServersFilesAndStartsTheDownloadedOne()
	{
		Level();
		// Moving to Tunel first means that a fan appearing later can only come from the downloaded
		// level.
		TestGame.Run("gui Levels", "gui Tunel", "wait 1");
		string list = TestGame.Run("gui Server Levels", "frames 1");
		Assert.Contains("gui button: Bieznia.txt", list);
		Assert.Contains("gui button: Close", list);
		// While the server list is open the other tool buttons are hidden, and Close brings them
		// back.
		Assert.DoesNotContain("gui button: Config Menu", list);

		TestGame.Run("gui Bieznia.txt", "wait 1");
		Assert.NotNull(Fan());
		RemoteGUI remote = GameObject.Find("RemoteGUI").GetComponent<RemoteGUI>();
		// RemoteGUI keeps the path of the last server level it loaded.
		Assert.Equal("Bieznia.txt", remote.GetLastPath());

		TestGame.Run("gui Server Levels", "frames 1");
		string back = TestGame.Run("gui Close", "frames 1");
		Assert.Contains("gui button: Config Menu", back);
		Assert.Contains("gui button: Server Levels", back);
	}

	[Fact]
	public void AvatarTypeAndCameraModeChangeWhilePausedAndComeBackOnTheNextLevel()
	{
		Level();
		AvatarTypeBehaviour type = Object.FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
		Assert.Equal(AvatarType.Basic, type.Type);
		// One press of Type moves the avatar from Basic to Fly, and the camera button switches to
		// the static mode.
		string shown = TestGame.Run("gui Type", "gui Camera: Center", "frames 1");
		Assert.Equal(AvatarType.Fly, type.Type);
		Assert.Contains("gui box: Camera: Static", shown);
		Assert.Contains("gui button: Camera: Static", shown);

		// Reloading the scene without restarting the host keeps both choices, and Normal turns the
		// static camera off.
		Application.LoadLevel("scn_game");
		TestGame.Run("wait 2");
		Assert.Equal(AvatarType.Fly, (Object.FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour).Type);
		Assert.True((Object.FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour).StaticCamera);
		Assert.Contains("gui box: Camera: Static", TestGame.Run("frames 1"));
		TestGame.Run("gui Normal", "frames 1");
		Assert.False((Object.FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour).StaticCamera);
	}

	[Fact]
	public void AStoredValueWinsOverTheDefaultAndSavedValuesAreReadBackAtTheNextStart()
	{
		string data = TestGame.Start();
		// Written before the host starts, so the stored value is read in place of the default.
		File.WriteAllText(Path.Combine(data, AppConfigPreferences.CONFIG_FILE_NAME), "FanOutMaxForce=200\n");
		Level(data);
		Assert.Equal(200f, Fan().MaxForce);
		// Values without a stored one keep their default, which is stored at once.
		Assert.Equal(9f, Fan().Distance);
		// Starting writes every value to the file at once, the stored one unchanged and the rest
		// at their defaults.
		Assert.Contains("FanOutMaxForce=200\n", Values(data));
		Assert.Contains("FanOutDistance=9\n", Values(data));
		Assert.Contains("MyIntValue=1\n", Values(data));

		TestGame.Run("gui Config Menu", "type 4.5", "gui Save", "frames 1");
		// Restarting on the same directory reads 4.5 back from the file and keeps the 200 stored
		// earlier.
		Level(data);
		Assert.Equal(4.5f, Fan().Distance);
		Assert.Equal(200f, Fan().MaxForce);
	}

	[Fact]
	public void WithoutAServerDownloadKeepsTheValuesAndTheLevelListShowsTheError()
	{
		// This host is not given a level server.
		Level(null, false);
		// The download must bring nothing back from this address, so the values saved locally stay
		// in place.
		AppConfigConnect.Server = "http://127.0.0.1:9";
		TestGame.Run("gui Config Menu", "type 5", "gui Save", "frames 1");
		string menu = TestGame.Run("gui Config Menu", "gui Download", "frames 1");
		Assert.Contains("gui field: 5", menu);
		Assert.Equal(5f, Fan().Distance);
		TestGame.Run("key Escape", "frames 1");

		string list = TestGame.Run("gui Server Levels", "frames 1");
		// No level server is set: the list holds only the error and Close.
		Assert.Contains("gui label: Value cannot be null", list);
		Assert.Contains("gui button: Close", list);
		Assert.Contains("gui button: Config Menu", TestGame.Run("gui Close", "frames 1"));
	}
}
