/// <summary>
/// One menu event; X and Y are screen coordinates of the touch (zero for Back).
/// </summary>
public class MenuEvent
{
	public MenuEventType Type;
	public float X;
	public float Y;

	public MenuEvent(MenuEventType type, float x, float y)
	{
		Type = type;
		X = x;
		Y = y;
	}

	public MenuEvent Clone()
	{
		return new MenuEvent(Type, X, Y);
	}
}
