using UnityEngine;

/// <summary>
/// scn_game's development tools, built only when the host starts with --tools, drawn with the
/// immediate-mode GUI while the game is paused: the balance config menu, the test levels and the
/// avatar options (camera box on, as set on the avatar). The server levels' RemoteGUI is the
/// scene's own.
/// </summary>
public static partial class Scenes
{
	static void BuildTools()
	{
		Add<ClassFromApp>("ClassFromApp");
		Add<LocalGUI>("LocalGUI");
		GameObject.Find(AvatarMaker.DefaultAvatarName).AddComponent<AvatarOptionsMenu>().cameraGUI = true;
	}
}
