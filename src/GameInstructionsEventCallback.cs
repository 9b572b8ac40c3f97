/*
 * Callback for the instructions view shown from the pause or help menu. Initialize caches the
 * scrolling window and its page count and hooks both arrow buttons. Update then hides an arrow at
 * either end and shows an "n/total" counter each frame. A release inside the central area closes
 * the view and unblocks both gameplay menus.
 */
using UnityEngine;
using System;

/// <summary>
/// Event callback for view containing instructions in pause or help menu.
/// </summary>
public class GameInstructionsEventCallback : MenuEventCallback {

    private int elementsCount;
    private tk2dTextMesh textMesh;
    private ScrollableWindow window;
    private PauseGameplayMenu pauseMenu;
    private HelpGameplayMenu helpMenu;


    public void Awake()
    {
        pauseMenu = FindObjectOfType(typeof(PauseGameplayMenu)) as PauseGameplayMenu;
        helpMenu = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;

        textMesh = transform.FindChild("Text").GetComponent<tk2dTextMesh>();
    }


    public void Update()
    {
        int ord = (Elements["Ekran"] as ScrollableWindow).ActiveElementNumber;

        Elements["PreviousElementButton"].gameObject.active = ord > 0;
        // Example: with 5 pages, page 0 hides the previous arrow and shows "1/5"; page 4 hides the
        // next arrow. Before Initialize the count is 0, so the next arrow and the counter stay
        // hidden.
        Elements["NextElementButton"].gameObject.active = ord < elementsCount - 1;

        textMesh.text = Convert.ToString(ord + 1) + "/" + Convert.ToString(elementsCount);
        textMesh.renderer.enabled = ord >= 0 && ord < elementsCount;

        textMesh.Commit();
    }


    /// <summary>
    /// Initializes callback.
    /// </summary>
    public override void Initialize()
    {
        window = Elements["Ekran"] as ScrollableWindow;

        elementsCount = window.Elements.Length;

        (Elements["PreviousElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["NextElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
    }


    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        Vector3 clickedPoint = MenuCamera.ScreenToWorldPoint(new Vector3(evt.X, evt.Y, 0));
        Vector3 basePoint = transform.position;

        // Half of the first page's extents, so only a release within a quarter of the page's size
        // around this object's position counts.
        float extX = window.Elements[0].renderer.bounds.extents.x * 0.5f;
        float extY = window.Elements[0].renderer.bounds.extents.y * 0.5f;


        Vector3 distVec = clickedPoint - basePoint;

        // A release that ends a scroll drag does not close the view.
        if (!window.IsTargeting && Mathf.Abs(distVec.x) < extX && Mathf.Abs(distVec.y) < extY)
        {
            pauseMenu.Blocked = false;
            helpMenu.Blocked = false;

            MainManager.CloseMenu(name);
        }
        return true;
    }


    public override bool OnUncaughtEvent(MenuEvent evt)
    {
        // Clicks that no element handled are consumed here rather than passed on.
        if (evt.Type == MenuEventType.Click)
        {
            return true;
        }
        return false;
    }


    private void OnButtonClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t)
    {
        int ord = window.ActiveElementNumber;

        if (button.name == "PreviousElementButton" && ord > 0)
        {
            window.MoveToNumber(ord - 1);
            return;
        }

        if (button.name == "NextElementButton" && ord < elementsCount - 1)
        {
            window.MoveToNumber(ord + 1);
            return;
        }
    }
}
