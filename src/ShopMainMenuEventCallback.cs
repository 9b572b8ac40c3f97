/*
 * Returns from the shop to the "Background1" menu when the back button is released, and the
 * ChangeMenu callback then calls the stored listener; every other event returns true and does
 * nothing else.
 */
using System;
using UnityEngine;


public class ShopMainMenuEventCallback : MenuEventCallback
{
    public const string ButtonBack = "AnimatedButton7s";

    private ActionDelegate listener;

    public override bool OnEventStart(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        return true;
    }

    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        this.listener = listener;

        if (evt.Type == MenuEventType.Release && element.name == ButtonBack)
        {
            return TransitionManager.ChangeMenu("Background1", OnMenuChanged);
        }

        return true;
    }

    private void OnMenuChanged(string source, string destination)
    {
        if (listener != null)
        {
            listener.Invoke();
        }
    }
}
