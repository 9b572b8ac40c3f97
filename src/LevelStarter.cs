/// <summary>
/// What the game scene loads next, and what the menu scene shows on return; set before a scene
/// load and read after it.
/// </summary>
public static class LevelStarter
{
	public static WorldTheme ThemeToLoad = WorldTheme.Theme1;
	public static int LevelNumberToLoad = 1;
	public static bool LevelLoadFromMenu = false;
	public static bool WasRateShowUntilLastMenu = false;
	public static bool GoToCommingSoonInMenu = false;
	public static WorldTheme ThemeToSetInMenu = WorldTheme.Theme1;
}
