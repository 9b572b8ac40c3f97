using System;

/// <summary>
/// The order in which the worlds are shown and played; a world's number is its place in that
/// order, counted from 0.
/// </summary>
public static class LevelOrder
{
	private const int LEVELS_IN_WORLD = 8;

	private static readonly WorldTheme[] ORDER = new WorldTheme[] {
		WorldTheme.Theme1, WorldTheme.Theme2, WorldTheme.Theme6, WorldTheme.Theme4
	};

	public static int ThemeCount
	{
		get { return ORDER.Length; }
	}

	/// <summary>
	/// -1 for a world that is not in the order.
	/// </summary>
	public static int ThemeToNumber(WorldTheme theme)
	{
		return Array.IndexOf(ORDER, theme);
	}

	public static WorldTheme NumberToTheme(int number)
	{
		return ORDER[number];
	}

	/// <summary>
	/// The level after the given one: the next in its world, else the first of the next world.
	/// False after the last level of the last world (the outputs then keep the given level).
	/// </summary>
	public static bool GetNextLevel(WorldTheme theme, int level, out WorldTheme nextTheme, out int nextLevel)
	{
		nextTheme = theme;
		nextLevel = level;
		if (level < LEVELS_IN_WORLD)
		{
			nextLevel = level + 1;
			return true;
		}
		int number = ThemeToNumber(theme);
		if (number < 0 || number + 1 >= ThemeCount)
		{
			return false;
		}
		nextTheme = NumberToTheme(number + 1);
		nextLevel = 1;
		return true;
	}
}
