using UnityEngine;

/// <summary>
/// Something on a menu that can take menu events. The menu asks CheckEvent first and, when it
/// accepts, gives the event to ProcessEvent. Elements with ResponseForEvents off, or whose object
/// is inactive, get no events.
/// </summary>
public class MenuElement : MonoBehaviour
{
	public bool ResponseForEvents = true;

	/// <summary>
	/// The menu that owns this element now; shared elements move between menus.
	/// </summary>
	public MenuManager MenuManager { get; set; }

	public Camera MenuCamera
	{
		get { return MenuManager != null && MenuManager.MenuCamera != null ? MenuManager.MenuCamera : Camera.main; }
	}

	public virtual bool CheckEvent(MenuEvent e)
	{
		return false;
	}

	public virtual void ProcessEvent(MenuEvent e)
	{
	}

	/// <summary>
	/// Whether the event's screen point lies over the renderer, in the menu camera's world space.
	/// </summary>
	protected bool IsOver(Renderer r, MenuEvent e)
	{
		Vector3 point = MenuCamera.ScreenToWorldPoint(new Vector3(e.X, e.Y, 0));
		Bounds bounds = r.bounds;
		return bounds.min.x <= point.x && bounds.min.y <= point.y && bounds.max.x >= point.x && bounds.max.y >= point.y;
	}
}
