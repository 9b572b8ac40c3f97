using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the scene's menus (every TouchMenuManager, by object name), initializes their callbacks,
/// keeps which menus are active and turns the touch input into menu events for them. The main
/// active menu is the one the camera shows; dialogs and overlays are added on top of it. An event
/// goes to the top menu first and on to the menus below until one takes it; a dialog holds it.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	private static MainMenuManager instance;
	private static GameObject container;

	/// <summary>
	/// A press and release count as a Click when at most this many seconds and screen pixels apart.
	/// </summary>
	private const float ClickTime = 0.5f;
	private const float ClickDistance = 20f;

	/// <summary>
	/// The menu LoadInitMenu shows.
	/// </summary>
	public string InitActiveMenu = "SplashMenu";

	/// <summary>
	/// Input switched off by the game (e.g. while an outside overlay is open).
	/// </summary>
	public bool EnableInput = true;

	/// <summary>
	/// Input held back by the menus themselves while a transition or an event handler runs.
	/// </summary>
	public bool BlockInput = false;

	private Dictionary<string, TouchMenuManager> menus;
	private List<string> activeMenus = new List<string>();
	private string activeMainMenu = string.Empty;
	private bool initialized;
	private MenuTransitionManager transitionManager;

	private float pressTime;
	private Vector2 pressPosition;
	private bool pressSent;

	public static MainMenuManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (MainMenuManager)FindObjectOfType(typeof(MainMenuManager));
				if (!instance)
				{
					container = new GameObject();
					container.name = "MainMenuManager";
					instance = container.AddComponent(typeof(MainMenuManager)) as MainMenuManager;
				}
			}
			return instance;
		}
	}

	public Dictionary<string, TouchMenuManager> Menus
	{
		get
		{
			if (menus == null)
			{
				menus = new Dictionary<string, TouchMenuManager>();
				foreach (TouchMenuManager menu in FindObjectsOfType(typeof(TouchMenuManager)))
				{
					menu.RetrieveElements();
					menus[menu.name] = menu;
				}
			}
			return menus;
		}
	}

	public string ActiveMainMenu
	{
		get { return activeMainMenu; }
	}

	public MenuTransitionManager TransitionManager
	{
		get
		{
			if (!transitionManager)
			{
				transitionManager = FindObjectOfType(typeof(MenuTransitionManager)) as MenuTransitionManager;
			}
			return transitionManager;
		}
	}

	/// <summary>
	/// Callbacks are initialized after every object's Awake, so they can use the other managers.
	/// </summary>
	public void Start()
	{
		InitializeMenus();
	}

	public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SendEvent(new MenuEvent(MenuEventType.Back, 0, 0));
		}

		if (Input.touchCount == 0)
		{
			return;
		}

		Touch touch = Input.GetTouch(0);
		MenuEventType type;
		switch (touch.phase)
		{
		case TouchPhase.Began:
			pressTime = Time.time;
			pressPosition = touch.position;
			// A press held back by blocked input makes no Click either.
			pressSent = EnableInput && !BlockInput;
			SendEvent(new MenuEvent(MenuEventType.Press, touch.position.x, touch.position.y));
			return;
		case TouchPhase.Moved:
			type = MenuEventType.Move;
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			type = MenuEventType.Release;
			break;
		default:
			return;
		}

		SendEvent(new MenuEvent(type, touch.position.x, touch.position.y));

		if (touch.phase == TouchPhase.Ended && pressSent &&
			Time.time - pressTime <= ClickTime && (touch.position - pressPosition).magnitude <= ClickDistance)
		{
			SendEvent(new MenuEvent(MenuEventType.Click, touch.position.x, touch.position.y));
		}
	}

	/// <summary>
	/// Shows InitActiveMenu at once, without animations: the camera moves over it and it becomes
	/// the main active menu.
	/// </summary>
	public void LoadInitMenu()
	{
		InitializeMenus();

		TouchMenuManager source = Menus.ContainsKey(activeMainMenu) ? Menus[activeMainMenu] : null;
		TouchMenuManager destination = Menus[InitActiveMenu];
		if (source != null)
		{
			source.EventCallback.BeforeTransition(false);
		}
		destination.EventCallback.BeforeTransition(true);

		Transform cam = Camera.main.transform;
		cam.position = new Vector3(destination.transform.position.x, destination.transform.position.y, cam.position.z);
		SetActiveMenu(InitActiveMenu);

		if (source != null)
		{
			source.EventCallback.AfterTransition(false);
		}
		destination.EventCallback.AfterTransition(true);
	}

	/// <summary>
	/// Makes the menu the only active one and the main active menu.
	/// </summary>
	public void SetActiveMenu(string name)
	{
		foreach (string menu in activeMenus.ToArray())
		{
			Menus[menu].EventCallback.OnUnload();
		}
		activeMenus.Clear();
		activeMainMenu = name;
		activeMenus.Add(name);
		Menus[name].EventCallback.OnLoad();
	}

	/// <summary>
	/// Puts the menu on top of the active ones (a dialog over the main menu).
	/// </summary>
	public void AddActiveMenu(string name)
	{
		activeMenus.Remove(name);
		activeMenus.Add(name);
		Menus[name].EventCallback.OnLoad();
	}

	/// <summary>
	/// Takes the menu off the active ones; closing the main active menu leaves none main.
	/// </summary>
	public void CloseMenu(string name)
	{
		if (activeMenus.Remove(name))
		{
			Menus[name].EventCallback.OnUnload();
		}
		if (name == activeMainMenu)
		{
			activeMainMenu = string.Empty;
		}
	}

	/// <summary>
	/// Moves the elements to the menu (skipping empty slots); with changeParent their objects go
	/// under the menu object at the same local position, so they show at the same place on it.
	/// </summary>
	public void ChangeElementsOwner(MenuManager menu, MenuElement[] elements, bool changeParent)
	{
		foreach (MenuElement element in elements)
		{
			if (element == null)
			{
				continue;
			}
			if (element.MenuManager != null)
			{
				element.MenuManager.Elements.Remove(element.name);
			}
			element.MenuManager = menu;
			menu.Elements[element.name] = element;

			if (changeParent)
			{
				Vector3 local = element.transform.localPosition;
				element.transform.parent = menu.transform;
				element.transform.localPosition = local;
			}
		}
	}

	private void InitializeMenus()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		foreach (TouchMenuManager menu in Menus.Values)
		{
			menu.EventCallback.Initialize();
		}
	}

	/// <summary>
	/// Gives the event to the active menus from the top one down, until one takes it or a dialog
	/// holds it: while a dialog shows, the menus under it get no input.
	/// </summary>
	private void SendEvent(MenuEvent evt)
	{
		if (!EnableInput || BlockInput)
		{
			return;
		}
		string[] active = activeMenus.ToArray();
		for (int i = active.Length - 1; i >= 0; i--)
		{
			if (Menus[active[i]].HandleEvent(evt) || Menus[active[i]].EventCallback is DialogWindowManager)
			{
				return;
			}
		}
	}
}
