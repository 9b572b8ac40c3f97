using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of a menu's script, on the menu object beside its TouchMenuManager. The main manager
/// calls Initialize once when the scene starts, OnLoad/OnUnload when the menu becomes active or
/// stops being active, Before/AfterTransition around each menu change (isDestination tells which
/// side this menu is on), and the event methods for its menu's events. The event methods return
/// true when the event is handled; false means the handler calls the listener when it is done.
/// </summary>
public class MenuEventCallback : MonoBehaviour
{
	public MenuManager MenuManager
	{
		get { return GetComponent<MenuManager>(); }
	}

	public Dictionary<string, MenuElement> Elements
	{
		get { return MenuManager.Elements; }
	}

	public MainMenuManager MainManager
	{
		get { return MainMenuManager.Instance; }
	}

	public Dictionary<string, TouchMenuManager> Menus
	{
		get { return MainManager.Menus; }
	}

	public MenuTransitionManager TransitionManager
	{
		get { return MainManager.TransitionManager; }
	}

	public Camera MenuCamera
	{
		get { return MenuManager != null && MenuManager.MenuCamera != null ? MenuManager.MenuCamera : Camera.main; }
	}

	public virtual void Initialize()
	{
	}

	public virtual void OnLoad()
	{
	}

	public virtual void OnUnload()
	{
	}

	public virtual void BeforeTransition(bool isDestination)
	{
	}

	public virtual void AfterTransition(bool isDestination)
	{
	}

	public virtual bool OnEventStart(MenuElement element, MenuEvent evt, ActionDelegate listener)
	{
		return true;
	}

	public virtual bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
	{
		return true;
	}

	public virtual bool OnUncaughtEvent(MenuEvent evt)
	{
		return false;
	}
}
