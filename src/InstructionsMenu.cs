using UnityEngine;
using System;

/// <summary>
/// Event callback for instructions menu.
/// </summary>
public class InstructionsMenu : FlyMeMenuEventCallback {

    private ActionDelegate listener;
    private int elementsCount;
    private tk2dTextMesh textMesh;
    private ScrollableWindow window;


    /// <summary>
    /// Setups callback.
    /// </summary>
    public void Awake()
    {
        base.Awake();
        textMesh = transform.FindChild("Text").GetComponent<tk2dTextMesh>();
    }


    public void Update()
    {
        // Same counter logic as the in-game instructions: zero-based page, one-based display,
        // buttons hidden at the ends.
        int ord = (Elements["Ekran"] as ScrollableWindow).ActiveElementNumber;

        Elements["PreviousElementButton"].gameObject.active = ord > 0;
        Elements["NextElementButton"].gameObject.active = ord < elementsCount - 1;

        textMesh.text = Convert.ToString(ord + 1) + "/" + Convert.ToString(elementsCount);
        textMesh.renderer.enabled = ord >= 0 && ord < elementsCount;

        textMesh.Commit();
    }


    public override void Initialize()
    {
        window = Elements["Ekran"] as ScrollableWindow;

        elementsCount = window.Elements.Length;

        (Elements["PreviousElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["NextElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
    }


    public override void OnLoad()
    {
        DoStandardInit();

        // Each time the menu opens it goes back to the first page.
        window.Position = window.NumberToPosition(0);
        window.UpdateElementPositions();
    }


    /// <summary>
    /// Triggers custom behaviors on menu element release event.
    /// </summary>
    /// <param name="element">An element to whom action is directed.</param>
    /// <param name="evt">An event.</param>
    /// <param name="listener">Delegate to calback method after the event is managed.</param>
    /// <returns>True if the event processing has finished, else false.</returns>
    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        // The listener is stored but not read in the code shown.
        this.listener = listener;

        bool ret;
        if (DoStandardTransition(evt, element, listener, out ret))
        {
            return ret;
        }

        return true;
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
