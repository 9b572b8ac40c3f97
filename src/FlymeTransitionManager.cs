/*
 * Drives the animated switch between menus. DoChangeMenu sorts each pair of menu names into one of
 * three cases: a direct jump to "Loading", a simple change between two menus of the same kind, or
 * a full change in all other cases. Closing animations report back through callbacks that count
 * down the shared operationsCount field. When the count reaches zero, the camera or the menu is
 * moved, shared elements are handed over and the opening animations start. A second countdown on
 * the same field ends in NotifyChange. The lottery curtains and the shop sign are animated as
 * extra steps, and each curtain animation adds one to the count.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;

/// <summary>
/// Helper class used to compare cuurent and destination menu and determine necessary actions.
/// </summary>
public class FlymeTransitionManager : MenuTransitionManager
{

    /// <summary>
    /// Returns true is the current menu is main menu (title screen or shop).
    /// </summary>
    public bool IsInMenu
    {
        get { return inMenu; }
    }


    /// <summary>
    /// Returns true is the current menu is one of the gameplay menus (not main menu).
    /// </summary>
    public bool IsInGame
    {
        get { return !inMenu; }
    }


    /// <summary>
    /// Classifies menus by name once at startup. Any name missing from the table later makes a
    /// transition a full change.
    /// </summary>
    public void Awake()
    {
        // The scene is treated as the title/shop scene when an object named "Credits" exists, and
        // as gameplay otherwise; DoRealMenuChange branches on this.
        inMenu = GameObject.Find("Credits") != null;

        types = new Dictionary<string, MenuType>();
        types.Add("WorldSelectionMenu", MenuType.MainMenu);
        types.Add("LevelSelectionMenu", MenuType.MainMenu);
        types.Add("Credits", MenuType.MainMenu);
        types.Add("InstructionsMenu", MenuType.MainMenu);
        types.Add("ShopAvatarsMenu", MenuType.Shop);
        types.Add("ShopHelpersMenu", MenuType.Shop);
        types.Add("ShopStarsMenu", MenuType.Shop);
        types.Add("ShopWorldsMenu", MenuType.Shop);
        types.Add("LotteryMenu", MenuType.Shop);

        // These two buttons are used only in gameplay, where their midpoint is where the
        // destination menu gets placed.
        helpMenuMainButton = GameObject.Find("HelpMenu/MainButton");
        pauseMenuMainButton = GameObject.Find("PauseMenu/MainButton");

        tapjoy = FindObjectOfType(typeof(TapjoyController)) as TapjoyController;
    }


    /// <summary>
    /// Returns true after an immediate switch; the other paths return false and finish later in the
    /// callbacks that call NotifyChange. Examples: LevelSelectionMenu to Credits are both MainMenu,
    /// so the change is simple; WorldSelectionMenu to ShopAvatarsMenu differ in kind, so it is
    /// full; a name not in the table is always full.
    /// </summary>
    protected override bool DoChangeMenu()
    {
        if (destination == "Loading")
        {
            DoRealMenuChange();
            return true;
        }

        // Both ends must be classified before their kinds can be compared; indexing types with an
        // unknown key would throw.
        if (!types.ContainsKey(source) || !types.ContainsKey(destination))
        {
            return DoFullChange();
        }
        else
        {
            MenuType sourceType = types[source], destinationType = types[destination];

            if (sourceType == destinationType)
            {
                return DoSimpleChange();
            }
            else
            {
                return DoFullChange();
            }
        }
    }


    /// <summary>
    /// Sets menu elements that are not the part of main transition chain.
    /// </summary>
    /// <param name="menuName"></param>
    public void ShareElements(string menuName)
    {
        // Grants ownership of the common elements, then the main-menu or shop set by the menu's
        // kind; unclassified menus get only the common set.
        TouchMenuManager menu = MainManager.Menus[menuName] as TouchMenuManager;
        MainManager.ChangeElementsOwner(menu, ElementsToShare, true);

        if (types.ContainsKey(menuName))
        {
            if (types[menuName] == MenuType.MainMenu)
            {
                MainManager.ChangeElementsOwner(menu, ElementsToShareMainMenu, true);
            }
            else
            {
                MainManager.ChangeElementsOwner(menu, ElementsToShareShopMenu, true);
            }
        }
    }


    /// <summary>
    /// The counter starts at two, for one completion from the button pass and one from the screen
    /// pass. Leaving LotteryMenu adds one more for the curtain, because each curtain animation
    /// reports once through the right curtain.
    /// </summary>
    private bool DoFullChange()
    {
        operationsCount = 2;

        // Only shop menus have a sign to slide away.
        if (types.ContainsKey(source) && types[source] == MenuType.Shop)
        {
            HideSign(source);
        }

        CloseButtons(source, OnElementsClosedFullChange);
        CloseScreen(source, OnElementsClosedFullChange);

        if (source == "LotteryMenu")
        {
            operationsCount++;
            OpenCurtain(OnElementsClosedFullChange);
        }
        return false;
    }


    /// <summary>
    /// The shop sign is placed at once, since in a simple change the destination shows the same
    /// kind of menu.
    /// </summary>
    private bool DoSimpleChange()
    {
        if (types[destination] == MenuType.Shop)
        {
            ShowSignImmediately(destination);
        }

        // Clears every source button, then marks the button named by the destination's
        // DisabledButtonName as disabled and unresponsive while the change runs.
        SetAllButtonsClicked(source, false);
        SetDisabledButtonClicked(source, false);    

        SetDisabledButtonClicked(source, destination, true);

        // Only the screen close reports back here; buttons stay as they are in a simple change.
        operationsCount = 1;

        CloseScreen(source, OnElementsClosedSimpleChange);

        // Entering WorldSelectionMenu hides the back button; OnElementsClosedSimpleChange plays
        // the reverse when leaving it.
        if (destination == "WorldSelectionMenu")
        {
            CloseBackButton(source);
        }

        if (source == "LotteryMenu")
        {
            OpenCurtain(OnElementsClosedSimpleChange);
            operationsCount++;
        }
        return false;
    }


    private void CloseBackButton(string menu)
    {
        TouchMenuManager manager = MainManager.Menus[menu] as TouchMenuManager;
        if (manager.Elements.ContainsKey("BackButton"))
        {
            ButtonBehavior backButton = (manager.Elements["BackButton"] as ButtonBehavior);
            backButton.playTransitionAnimation(null);
        }
    }


    private void OpenBackButton(string menu)
    {
        TouchMenuManager manager = MainManager.Menus[menu] as TouchMenuManager;
        if (manager.Elements.ContainsKey("BackButton"))
        {
            ButtonBehavior backButton = (manager.Elements["BackButton"] as ButtonBehavior);
            backButton.playTransitionAnimationBack(null);          
        }       
    }


    /// <summary>
    /// Only BackButton, and AchievementButton when leaving WorldSelectionMenu, get the listener;
    /// other buttons animate with no callback, so they do not affect the counter.
    /// </summary>
    private void CloseButtons(string menu, ActionDelegate listener)
    {
        TouchMenuManager manager = MainManager.Menus[menu] as TouchMenuManager;
        foreach (MenuElement element in manager.Elements.Values)
        {
            ButtonBehavior but = element as ButtonBehavior;
            if (but != null)
            {
                if (but.name == "BackButton" || (source == "WorldSelectionMenu" && but.name == "AchievementButton"))
                {
                    but.playTransitionAnimation(listener);
                }
                else
                {
                    but.playTransitionAnimation(null);
                }
            }
        }
    }


    private void CloseScreen(string name, ActionDelegate listener)
    {
        TouchMenuManager manager = MainManager.Menus[name] as TouchMenuManager;
        foreach (MenuElement element in manager.Elements.Values)
        {
            ScreenBehavior screen = element as ScreenBehavior;
            if (screen != null)
            {
                screen.playTransitionAnimation(listener);
            }
        }
    }


    /// <summary>
    /// Skips the menu's disabled button so it stays hidden. Each other button is set to its last
    /// frame first, so the reverse animation plays from the closed pose.
    /// </summary>
    private void OpenButtons(string name, ActionDelegate listener)
    {
        TouchMenuManager manager = MainMenuManager.Instance.Menus[name] as TouchMenuManager;
        FlyMeMenuEventCallback callback = manager.EventCallback as FlyMeMenuEventCallback;
        string disabledName = callback == null ? string.Empty : callback.DisabledButtonName;

        foreach (MenuElement element in manager.Elements.Values)
        {
            ButtonBehavior but = element as ButtonBehavior;
            if (but != null)
            {
                if (but.name != disabledName)
                {
                    but.setLastFrame();
                    but.playTransitionAnimationBack(null);
                }
            }
        }
    }

    /// <summary>
    /// Every screen element reports to the listener after playing its reverse animation from the
    /// last frame.
    /// </summary>
    private void OpenScreen(string name, ActionDelegate listener)
    {
        TouchMenuManager manager = MainMenuManager.Instance.Menus[name] as TouchMenuManager;
        foreach (MenuElement element in manager.Elements.Values)
        {
            ScreenBehavior screen = element as ScreenBehavior;
            if (screen != null)
            {
                screen.setLastFrame();
                screen.playTransitionAnimationBack(listener);
            }
        }
    }


    /// <summary>
    /// In the menu scene the camera moves to the destination's x and y and keeps its own z. In
    /// gameplay the destination menu is moved to the midpoint of the help and pause main buttons
    /// instead.
    /// </summary>
    private void DoRealMenuChange()
    {
        if (IsInMenu)
        {
            Camera cam = Camera.main;
            Vector3 pos = cam.transform.position;

            TouchMenuManager model = MainMenuManager.Instance.Menus[destination] as TouchMenuManager;
            pos = new Vector3(model.transform.position.x, model.transform.position.y, pos.z);
            cam.transform.position = pos;
        }
        else
        {
            Vector3 pos = 0.5f * (helpMenuMainButton.transform.position + pauseMenuMainButton.transform.position);
            TouchMenuManager model = MainMenuManager.Instance.Menus[destination] as TouchMenuManager;
            model.transform.position = pos;
        }

        ShareElements();
        MainMenuManager.Instance.SetActiveMenu(destination);
    }


    /// <summary>
    /// An empty or null DisabledButtonName skips the step; otherwise that button in the same menu
    /// is set to the disabled frame and ignores events when clicked is true.
    /// </summary>
    private void SetDisabledButtonClicked(string menuName, bool clicked)
    {
        FlyMeMenuEventCallback callback = MainManager.Menus[menuName].EventCallback as FlyMeMenuEventCallback;
        if (callback != null && callback.DisabledButtonName != null && callback.DisabledButtonName != string.Empty)
        {
            Debug.Log(callback.DisabledButtonName);
            (callback.Elements[callback.DisabledButtonName] as ButtonBehavior).setFrame(clicked ? BUTTON_FRAME.FRAME_DISABLED : BUTTON_FRAME.FRAME_NORMAL);
            callback.Elements[callback.DisabledButtonName].ResponseForEvents = !clicked;
        }
    }


    private void SetBackButtonClicked(string menuName, bool clicked)
    {
        FlyMeMenuEventCallback callback = MainManager.Menus[menuName].EventCallback as FlyMeMenuEventCallback;
        if (callback != null && MainManager.Menus[menuName].Elements.ContainsKey("BackButton"))
        {
            Debug.Log("ustawiam");
            (MainManager.Menus[menuName].Elements["BackButton"] as ButtonBehavior).setFrame(clicked ? BUTTON_FRAME.FRAME_DISABLED : BUTTON_FRAME.FRAME_NORMAL);
            MainManager.Menus[menuName].Elements["BackButton"].ResponseForEvents = !clicked;
        }
    }


    /// <summary>
    /// Reads the disabled name from otherMenu but changes the button with that name inside
    /// menuName. That key must exist in menuName's Elements or the lookup throws.
    /// </summary>
    private void SetDisabledButtonClicked(string menuName, string otherMenu, bool clicked)
    {
        FlyMeMenuEventCallback callback = MainManager.Menus[otherMenu].EventCallback as FlyMeMenuEventCallback;
        if (callback != null && callback.DisabledButtonName != null && callback.DisabledButtonName != string.Empty)
        {
            (MainManager.Menus[menuName].Elements[callback.DisabledButtonName] as ButtonBehavior).setFrame(clicked ? BUTTON_FRAME.FRAME_DISABLED : BUTTON_FRAME.FRAME_NORMAL);
            MainManager.Menus[menuName].Elements[callback.DisabledButtonName].ResponseForEvents = !clicked;
        }
    }


    private void SetAllButtonsClicked(string menu, bool clicked)
    {
        TouchMenuManager manager = MainMenuManager.Instance.Menus[menu] as TouchMenuManager;
        foreach (MenuElement element in manager.Elements.Values)
        {
            ButtonBehavior but = element as ButtonBehavior;
            if (but != null)
            {
                but.setFrame(clicked ? BUTTON_FRAME.FRAME_DISABLED : BUTTON_FRAME.FRAME_NORMAL);
                but.ResponseForEvents = !clicked;
            }
        }
    }


    /// <summary>
    /// Only the right curtain's transform reports completion, so one curtain close gives exactly
    /// one call to curtainListener. The right curtain moves by closed minus open, -100.7262 in x,
    /// and the left by 100.21851.
    /// </summary>
    private void CloseCurtain(ActionDelegate listener)
    {
        Debug.Log("CLOSE CURTAIN");
        // A single slot shared by opening and closing; a later curtain call replaces the earlier
        // listener.
        curtainListener = listener;

        // Close right curtain.
        GameObject rightCurtain = GameObject.Find("LotteryMenu/RightCourtain");
        rightCurtain.transform.localPosition = OpenRightCurtainPosition;

        Vector3 transVec = ClosedRightCurtainPosition - OpenRightCurtainPosition;
        PositionTransform pt = new PositionTransform(transVec, 1, true);
        TransformManager.Instance.AddTransform(rightCurtain, OnCurtainEffectFinished, pt);

        // Close left curtain.
        GameObject leftCurtain = GameObject.Find("LotteryMenu/LeftCourtain");
        leftCurtain.transform.localPosition = OpenLeftCurtainPosition;

        transVec = ClosedLeftCurtainPosition - OpenLeftCurtainPosition;
        pt = new PositionTransform(transVec, 1, true);
        TransformManager.Instance.AddTransform(leftCurtain, pt);

    }


    /// <summary>
    /// Mirror of CloseCurtain. Both curtains are first snapped to their closed positions so the
    /// move always starts from a known place.
    /// </summary>
    private void OpenCurtain(ActionDelegate listener)
    {
        curtainListener = listener;

        // Open right curtain.
        GameObject rightCurtain = GameObject.Find("LotteryMenu/RightCourtain");
        rightCurtain.transform.localPosition = ClosedRightCurtainPosition;

        Vector3 transVec = OpenRightCurtainPosition - ClosedRightCurtainPosition;
        PositionTransform pt = new PositionTransform(transVec, 1, true);
        TransformManager.Instance.AddTransform(rightCurtain, OnCurtainEffectFinished, pt);

        // Open left curtain.
        GameObject leftCurtain = GameObject.Find("LotteryMenu/LeftCourtain");
        leftCurtain.transform.localPosition = ClosedLeftCurtainPosition;

        transVec = OpenLeftCurtainPosition - ClosedLeftCurtainPosition;
        pt = new PositionTransform(transVec, 1, true);
        TransformManager.Instance.AddTransform(leftCurtain, pt);
    }


    /// <summary>
    /// Runs once per closing callback; the menu switch and the opening phase happen only on the
    /// last one.
    /// </summary>
    private void OnElementsClosedFullChange()
    {
        --operationsCount;
        if (operationsCount != 0)
        {
            return;
        }

        DoRealMenuChange();

        SetAllButtonsClicked(destination, false);
        SetDisabledButtonClicked(destination, true);

        // Reused for the opening phase: one for the screens, plus one for the curtain when
        // entering LotteryMenu.
        operationsCount = 1;

        if (types.ContainsKey(destination) && types[destination] == MenuType.Shop)
        {
            ShowSign(destination);
        }

        OpenButtons(destination, OnElementsOpenFullChange);
        OpenScreen(destination, OnElementsOpenFullChange);

        if (destination == "LotteryMenu")
        {
            operationsCount++;
            CloseCurtain(OnElementsOpenFullChange);
           
        }
    }


    private void OnElementsOpenFullChange()
    {
        --operationsCount;
        if (operationsCount != 0)
        {
            return;
        }

        // The disabled button is set again after opening, once the animations have finished.
        SetDisabledButtonClicked(destination, true);
        NotifyChange();
    }


    private void OnElementsClosedSimpleChange()
    {
        --operationsCount;
        if (operationsCount != 0)
        {
            return;
        }
        // Set before the switch so the opening phase counts from one; entering LotteryMenu raises
        // it to two.
        operationsCount = 1;

        DoRealMenuChange();

        SetAllButtonsClicked(destination, false);
        SetDisabledButtonClicked(destination, true);

        // Frame 4 is set before the reverse animation when arriving from WorldSelectionMenu,
        // undoing the CloseBackButton done on entry.
        if (source == "WorldSelectionMenu" && MainManager.Menus[destination].Elements.ContainsKey("BackButton"))
        {
            (MainManager.Menus[destination].Elements["BackButton"] as ButtonBehavior).setFrame(4);
            OpenBackButton(destination);    
        }

        if (destination == "LotteryMenu")
        {          
            CloseCurtain(OnElementsOpenedSimpleChange);
            operationsCount++;
        }

        OpenScreen(destination, OnElementsOpenedSimpleChange);
    }


    private void OnElementsOpenedSimpleChange()
    {
        --operationsCount;
        if (operationsCount != 0)
        {
            return;
        }

        NotifyChange();
    }


    private void OnCurtainEffectFinished(GameObject obj)
    {
        if (curtainListener != null)
        {
            curtainListener();
        }
    }


    private void ShowSignImmediately(string name)
    {
        TouchMenuManager manager = MainManager.Menus[name] as TouchMenuManager;
        GameObject sign = manager.transform.FindChild("Sign").gameObject;
        sign.transform.localPosition = SignShownPosition;
    }


    private void HideSignImmediately(string name)
    {
        TouchMenuManager manager = MainManager.Menus[name] as TouchMenuManager;
        GameObject sign = manager.transform.FindChild("Sign").gameObject;
        sign.transform.localPosition = SignHiddenPosition;
    }


    /// <summary>
    /// The sign starts at the hidden position and springs in world space toward the shown spot.
    /// Here distVec is (0,-73,0), so the second target lies 2.5 units further down along that
    /// direction.
    /// </summary>
    private void ShowSign(string name)
    {
        TouchMenuManager manager = MainManager.Menus[name] as TouchMenuManager;
        GameObject sign = manager.transform.FindChild("Sign").gameObject;
        sign.transform.localPosition = SignHiddenPosition;

        Vector3 distVec = SignShownPosition - SignHiddenPosition;
        Vector3 directionVec = distVec.normalized;
        ITransform spr = new SpringPositionTransform(sign.transform.position + distVec, 1.2f,
            sign.transform.position + distVec + 2.5f * directionVec, 0.96f);

        TransformManager.Instance.AddTransform(sign, spr);
    }


    /// <summary>
    /// Snaps to the shown position, then slides by (0,73,0) back to hidden.
    /// </summary>
    private void HideSign(string name)
    {
        TouchMenuManager manager = MainManager.Menus[name] as TouchMenuManager;
        GameObject sign = manager.transform.FindChild("Sign").gameObject;
        sign.transform.localPosition = SignShownPosition;

        ITransform spr = new PositionTransform(SignHiddenPosition - SignShownPosition, 0.4f, true);

        TransformManager.Instance.AddTransform(sign, spr);
    }


    /// <summary>
    /// Same as the public overload, applied to the current destination.
    /// </summary>
    private void ShareElements()
    {
        TouchMenuManager menu = MainManager.Menus[destination] as TouchMenuManager;
        MainManager.ChangeElementsOwner(menu, ElementsToShare, true);

        if (types.ContainsKey(destination))
        {
            if (types[destination] == MenuType.MainMenu)
            {
                MainManager.ChangeElementsOwner(menu, ElementsToShareMainMenu, true);
            }
            else
            {
                MainManager.ChangeElementsOwner(menu, ElementsToShareShopMenu, true);
            }
        }
    }


    private enum MenuType
    {
        MainMenu,
        Shop
    }


    private Dictionary<string, MenuType> types;
    private ActionDelegate curtainListener;
    /// <summary>
    /// Shared by the close and open phases; each phase resets it before starting the animations
    /// that count it down.
    /// </summary>
    private int operationsCount;
    private bool inMenu;
    private GameObject helpMenuMainButton;
    private GameObject pauseMenuMainButton;

    private Vector3 OpenLeftCurtainPosition = new Vector3(-200, 80.0697f, -10);
    private Vector3 ClosedLeftCurtainPosition = new Vector3(-99.78149f, 80.0697f, -10);
    private Vector3 OpenRightCurtainPosition = new Vector3(200, 80.0697f, -10);
    private Vector3 ClosedRightCurtainPosition = new Vector3(99.2738f, 80.0697f, -10);

    public MenuElement[] ElementsToShare;
    public MenuElement[] ElementsToShareMainMenu;
    public MenuElement[] ElementsToShareShopMenu;

    private Vector3 SignShownPosition = new Vector3(-80, 77, -15);
    private Vector3 SignHiddenPosition = new Vector3(-80, 150, -15);

    private TapjoyController tapjoy;
}
