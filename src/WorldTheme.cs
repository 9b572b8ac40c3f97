/// <summary>
/// The worlds; values count from 1 (WorldManager, backgrounds and saves subtract 1 for an index).
/// </summary>
public enum WorldTheme
{
	Theme1 = 1,
	Theme2 = 2,
	Theme3 = 3,
	Theme4 = 4,
	Theme5 = 5,
	Theme6 = 6
}
