using UnityEngine;

/// <summary>
/// Event callback for the world selection menu (the main menu): the standard icons and counters on
/// load, and the standard buttons and Back (which asks whether to quit).
/// </summary>
public class WorldSelectionMenu : FlyMeMenuEventCallback
{
	public override void OnLoad()
	{
		DoStandardInit();
	}

	public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
	{
		bool result;
		if (DoStandardTransition(evt, element, listener, out result))
		{
			return result;
		}
		return true;
	}
}
