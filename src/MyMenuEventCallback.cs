/*
 * Handles releases in the main menu. The shop button changes to the "Background2" menu. The play
 * button first gives the level selection menu a random theme and then changes to that menu. Every
 * other event, and every start event, returns true and does nothing else.
 */
using System;
using UnityEngine;


public class MyMenuEventCallback : MenuEventCallback
{
    public const string ButtonSound = "Sound";
    public const string ButtonInstructions = "Instructions";
    public const string ButtonAuthors = "Authors";
    public const string ButtonTQP = "tqp";
    public const string ButtonLanguage = "language";
    public const string ButtonShop = "AnimatedButton4";
    public const string ButtonHighscores = "highscores";
    public const string ButtonAchievements = "achievements";
    public const string ButtonPlay = "AnimatedButton7";

    private ActionDelegate listener;


    public override bool OnEventStart(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        return true;
    }

    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        // Kept so that OnMenuChanged can invoke it when ChangeMenu calls back; each call
        // overwrites the listener stored by the previous event.
        this.listener = listener;

        if (evt.Type == MenuEventType.Release)
        {
            if (element.name == ButtonShop)
            {
                return TransitionManager.ChangeMenu("Background2", OnMenuChanged);
            }

            if (element.name == ButtonPlay)
            {
                // The level selection callback is taken from the shared menu table and cast, and
                // its theme is set before the transition to that menu begins.
                LevelSelectionMenu levelSelection = MainManager.Menus["LevelSelectionMenu"].EventCallback as LevelSelectionMenu;
                // One of the worlds played (LevelOrder; the others have no levels saved). Random.Range
                // leaves out its upper end, so the index always lies in range.
                levelSelection.Theme = LevelOrder.NumberToTheme(UnityEngine.Random.Range(0, LevelOrder.ThemeCount));
                return TransitionManager.ChangeMenu("LevelSelectionMenu", OnMenuChanged);
            }
        }

        return true;
    }

    /// <summary>
    /// Callback passed to ChangeMenu; it forwards to the listener from the last OnEventEnd and
    /// skips a null one.
    /// </summary>
    private void OnMenuChanged(string source, string destination)
    {
        if (listener != null)
        {
            listener.Invoke();
        }
    }
}
