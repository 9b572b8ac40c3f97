using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu driven by touch events. Every element that accepts an event processes it, between the
/// callback's OnEventStart and OnEventEnd. An event no element takes goes to OnUncaughtEvent; when
/// that returns true the callback takes the event itself (OnEventStart/OnEventEnd with no element).
/// </summary>
public class TouchMenuManager : MenuManager
{
	/// <summary>
	/// Returns true when this menu took the event, so the menus behind it do not get it.
	/// </summary>
	public bool HandleEvent(MenuEvent evt)
	{
		MainMenuManager main = MainMenuManager.Instance;
		bool taken = false;
		// A copy: handlers may move elements between menus.
		foreach (MenuElement element in new List<MenuElement>(Elements.Values))
		{
			if (element == null || !element.ResponseForEvents || !element.gameObject.active || !element.CheckEvent(evt))
			{
				continue;
			}
			taken = true;
			Dispatch(element, evt);
			// A transition or a handler still working blocks the rest of the event too.
			if (main.BlockInput || !main.EnableInput)
			{
				return true;
			}
		}

		if (!taken && EventCallback.OnUncaughtEvent(evt))
		{
			taken = true;
			Dispatch(null, evt);
		}
		return taken;
	}

	/// <summary>
	/// A handler that returns false has not finished: input stays blocked until it calls the
	/// listener it was given.
	/// </summary>
	private void Dispatch(MenuElement element, MenuEvent evt)
	{
		MainMenuManager main = MainMenuManager.Instance;
		bool called = false;
		bool waiting = false;
		ActionDelegate listener = delegate
		{
			called = true;
			if (waiting)
			{
				waiting = false;
				main.BlockInput = false;
			}
		};

		bool finished = EventCallback.OnEventStart(element, evt, listener);
		if (element != null)
		{
			element.ProcessEvent(evt);
		}
		finished = EventCallback.OnEventEnd(element, evt, listener) && finished;

		if (!finished && !called)
		{
			waiting = true;
			main.BlockInput = true;
		}
	}
}
