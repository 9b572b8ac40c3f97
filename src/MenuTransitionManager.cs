using UnityEngine;

/// <summary>
/// Changes the main active menu from the current one (source) to another (destination). The
/// subclass's DoChangeMenu does the change with its animations and returns true when it is
/// already done; otherwise it calls NotifyChange when it finishes. Input is blocked meanwhile.
/// </summary>
public abstract class MenuTransitionManager : MonoBehaviour
{
	public delegate void MenuChangedDelegate(string source, string destination);

	protected string source;
	protected string destination;
	private MenuChangedDelegate listener;

	public MainMenuManager MainManager
	{
		get { return MainMenuManager.Instance; }
	}

	/// <summary>
	/// Returns true when the menu has already changed; false when the listener is called later.
	/// </summary>
	public bool ChangeMenu(string name, MenuChangedDelegate listener)
	{
		this.listener = listener;
		source = MainManager.ActiveMainMenu;
		destination = name;
		MainManager.BlockInput = true;

		if (MainManager.Menus.ContainsKey(source))
		{
			MainManager.Menus[source].EventCallback.BeforeTransition(false);
		}
		MainManager.Menus[destination].EventCallback.BeforeTransition(true);

		if (DoChangeMenu())
		{
			NotifyChange();
			return true;
		}
		return false;
	}

	protected abstract bool DoChangeMenu();

	protected void NotifyChange()
	{
		MainManager.BlockInput = false;

		if (MainManager.Menus.ContainsKey(source))
		{
			MainManager.Menus[source].EventCallback.AfterTransition(false);
		}
		MainManager.Menus[destination].EventCallback.AfterTransition(true);

		if (listener != null)
		{
			listener(source, destination);
		}
	}
}
