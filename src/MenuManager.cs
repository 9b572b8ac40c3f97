using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A menu: an object whose MenuElements are found among its children (by object name) and whose
/// MenuEventCallback script sits on the same object.
/// </summary>
public class MenuManager : MonoBehaviour
{
	private Dictionary<string, MenuElement> elements;

	/// <summary>
	/// The camera that shows this menu (set in the scene, e.g. the HUD camera over the game); the
	/// main camera when not set.
	/// </summary>
	public Camera MenuCamera;

	public Dictionary<string, MenuElement> Elements
	{
		get
		{
			if (elements == null)
			{
				RetrieveElements();
			}
			return elements;
		}
	}

	public MenuEventCallback EventCallback
	{
		get { return GetComponent<MenuEventCallback>(); }
	}

	/// <summary>
	/// Collects the elements now under this object, inactive ones too, and makes this menu their
	/// owner.
	/// </summary>
	public void RetrieveElements()
	{
		elements = new Dictionary<string, MenuElement>();
		foreach (MenuElement element in GetComponentsInChildren<MenuElement>(true))
		{
			element.MenuManager = this;
			elements[element.name] = element;
		}
	}
}
