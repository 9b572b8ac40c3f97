/*
 * Runs the helpers shop for three packs (life, light and magnet), shown as three elements of a
 * ScrollableWindow with numbered buttons. RetrievePricesAndNames puts life at index 0, light at 1
 * and magnet at 2 in the price, name id and pack count arrays. Update calls SetNumber every frame
 * to enlarge the centred button and show that pack's price and its name with the pack count filled
 * in. Clicking the centred button opens a confirmation dialog; a Yes answer takes the stars and
 * adds the pack to the matching helper counter in the StatisticsController. In game, the menu
 * takes over the shared elements and is shown only while loaded.
 */
using System;
using UnityEngine;


public class ShopHelpersMenuEventCallback : FlyMeMenuEventCallback
{
    private enum BuyType
    {
        Magnes,
        Light,
        Life
    }

    /// <summary>
    /// With 1.4, a centred button of scale 1 grows to 1.4.
    /// </summary>
    private const float CurrentElementButtonPercentSize = 1.4f;

    private Vector3 normalSize;
    private Vector3 currentSize;

    private int elementsCount;

    private ActionDelegate listener;

    private int[] prices;
    private int[] idNames;
    private int[] count;
    private StatisticsController stats;

    /// <summary>
    /// Pack type and size chosen in OnBuy, kept for OnBuyAccept, which the dialog calls later.
    /// </summary>
    BuyType toBuy;
    int amount;

    private bool buttonsInitialized = false;

    private int currentNumber = -1;
    public void Awake()
    {
        base.Awake();
        enabled = true;
        stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
        // Button1's base scale serves as the normal size of all three buttons.
        normalSize = Elements["Button1"].transform.localScale;
        currentSize = normalSize * CurrentElementButtonPercentSize;
    }

    public void Update()
    {
        SetNumber();

        ScrollableWindow window = Elements["Ekran"] as ScrollableWindow;
        int activeNumber = window.ActiveElementNumber;

        Elements["PreviousElementButton"].gameObject.active = (activeNumber > 0);
        // With three packs, Next hides at index 2, the last pack, because no extra element follows
        // it.
        Elements["NextElementButton"].gameObject.active = (activeNumber < elementsCount - 1);
    }

    public override void Initialize()
    {
        // InitButtons must run first, because RetrievePricesAndNames sizes its arrays from the
        // elementsCount that InitButtons sets.
        InitButtons();
        RetrievePricesAndNames();
        SetNumber();
    }

    public override void OnLoad()
    {
        if (IsInGame)
        {
            FlymeTransitionManager transition = FindObjectOfType(typeof(FlymeTransitionManager)) as FlymeTransitionManager;
            // In game, the elements shared by the transition manager are handed to this menu's
            // manager, the object is shown, and the manager retrieves its elements again after the
            // object is turned on.
            MainManager.ChangeElementsOwner(MenuManager, transition.ElementsToShare, true);
            MainManager.ChangeElementsOwner(MenuManager, transition.ElementsToShareMainMenu, true);
            gameObject.SetActiveRecursively(true);
            MenuManager.RetrieveElements();
        }

        DoStandardInit();
        // All eight diodes are switched off before the DiodeAnimator sets them up again.
        TurnOffDiodes();
        currentNumber = -1;
        SetNumber();
        SetButtonsSize();
        (Elements["Diodes"] as DiodeAnimator).InitDiodes();

        // The intro dialog shows on the first visit; its flag is cleared and saved right after it
        // is shown.
        if (stats.FirstVisitShopHelpers)
        {
            ShowDialog(189, 1, null);
            stats.FirstVisitShopHelpers = false;
            stats.NotifySave();
        }

        PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Helpers");
        // Paired with the false call in OnUnload.
        SetCameraSizeInGame(true);
    }

    public override void OnUnload()
    {
        SetCameraSizeInGame(false);
        // In game the shop shows only while open, as OnLoad turned it on.
        if (IsInGame)
            gameObject.SetActiveRecursively(false);
    }

    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        this.listener = listener;

        bool result;
        // The standard transition is tried first, and BackButton is checked only when that
        // transition does not handle the event.
        if (DoStandardTransition(evt, element, listener, out result))
        {
            return result;
        }

        if (evt.Type == MenuEventType.Release && element.name == "BackButton")
        {
            return OnBack();
        }

        return true;
    }

    private void InitButtons()
    {
        // The count is fixed at three, and handlers are added only once, so calls made after a
        // purchase attach no duplicate handlers.
        elementsCount = 3;

        if (buttonsInitialized)
        {
            return;
        }

        (Elements["Button1"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["Button2"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["Button3"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["PreviousElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        (Elements["NextElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        buttonsInitialized = true;
    }

    private void OnButtonClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t)
    {
        ScrollableWindow scroll = Elements["Ekran"] as ScrollableWindow;

        if (button.name == "PreviousElementButton")
        {
            int activeNumber = scroll.ActiveElementNumber;
            if (activeNumber > 0)
            {
                scroll.MoveToNumber(activeNumber - 1);
            }
            return;
        }

        if (button.name == "NextElementButton")
        {
            int activeNumber = scroll.ActiveElementNumber;
            if (activeNumber < elementsCount - 1)
            {
                scroll.MoveToNumber(activeNumber + 1);
            }
            return;
        }

        // Only the last character is read, so button names hold a single digit: Button2 gives
        // number 2 and index 1.
        int number = button.name[button.name.Length - 1] - '0';

        // A click on the active element buys without waiting for the window to settle; a click on
        // any other element scrolls to it.
        if (number - 1 == scroll.ActiveElementNumber)
        {
            if (number >= 1 && number <= 3)
            {
                OnBuy(number - 1);
            }
        }
        else
        {
            scroll.MoveToNumber(number - 1);
        }
    }

    private void SetNumber()
    {
        // The number is one-based: 1 to 3 are packs, and -1 means the window lies between them.
        int number = CalculateCurrentNumber();

        if (number <= 0 || number > elementsCount)
        {
            tk2dTextMesh nameText = transform.FindChild("HelperName").GetComponent<tk2dTextMesh>();
            tk2dTextMesh priceText = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();
            priceText.text = string.Empty;
            priceText.Commit();
            nameText.text = string.Empty;
            nameText.Commit();
            transform.FindChild("PriceStar").renderer.enabled = false;
            return;
        }

        LanguageItem nameItem = transform.FindChild("HelperName").GetComponent<LanguageItem>();
        tk2dTextMesh price = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();

        // Reshown on every settled pack, since the early return hid it between packs.
        transform.FindChild("PriceStar").renderer.enabled = true;

        // Sizes change only when the centred pack changes; the previous button shrinks back and
        // the new one grows, each after its running transform is cancelled.
        if (number != currentNumber)
        {
            if (currentNumber > 0 && currentNumber <= elementsCount)
            {
                ProcedurallyAnimatedButton previous = Elements["Button" + Convert.ToString(currentNumber)] as ProcedurallyAnimatedButton;
                previous.CancelTransform();
                previous.transform.localScale = normalSize;
            }

            currentNumber = number;

            if (currentNumber > 0 && currentNumber <= elementsCount)
            {
                ProcedurallyAnimatedButton current = Elements["Button" + Convert.ToString(currentNumber)] as ProcedurallyAnimatedButton;
                current.CancelTransform();
                current.transform.localScale = currentSize;
            }
        }

        // The name id and price are set on every call, but only once RetrievePricesAndNames has
        // filled the arrays.
        if (currentNumber > 0 && currentNumber <= elementsCount)
        {
            if (idNames != null)
            {
                nameItem.id = idNames[currentNumber - 1];
            }

            if (prices != null)
            {
                price.text = Convert.ToString(prices[currentNumber - 1]);
            }
        }

        nameItem.Translate();
        price.Commit();

        // The replacement edits the text that Translate produced, so it must run after it: with a
        // count of 5, the [X] in the name reads 5.
        if (nameItem.Text != null && currentNumber <= count.Length && currentNumber > 0)
        {
            nameItem.Text.text = nameItem.Text.text.Replace("[X]", Convert.ToString(count[currentNumber - 1]));
            nameItem.Text.Commit();
        }
    }

    private int CalculateCurrentNumber()
    {
        ScrollableWindow scroll = Elements["Ekran"] as ScrollableWindow;
        float position = scroll.Position * (scroll.Elements.Length - 1);
        float rounded = Mathf.Round(position);

        if (Mathf.Abs(position - rounded) < 0.35f)
        {
            return 1 + (int)rounded;
        }

        return -1;
    }

    private void OnMenuChanged(string source, string destination)
    {
        if (listener != null)
        {
            listener.Invoke();
        }
    }

    private void TurnOffDiodes()
    {
        // Diodes are found by name, Diode1 to Diode8, under Diodes.
        for (int i = 1; i <= 8; ++i)
        {
            Transform diode = transform.Find("Diodes/Diode" + i);
            diode.gameObject.active = false;
        }
    }

    private void RetrievePricesAndNames()
    {
        // OnBuy and OnBuyAccept rely on this index order, so the three arrays must change
        // together.
        prices = new int[elementsCount];
        prices[0] = Prices.HelperLife;
        prices[1] = Prices.HelperLight;
        prices[2] = Prices.HelperMagnes;

        idNames = new int[elementsCount];
        idNames[0] = 136;
        idNames[1] = 135;
        idNames[2] = 134;

        count = new int[elementsCount];
        count[0] = Prices.LifePackCount;
        count[1] = Prices.LightPackCount;
        count[2] = Prices.MagnesPackCount;
    }

    private void SetButtonsSize()
    {
        for (int i = 1; i <= elementsCount; i++)
        {
            string number = Convert.ToString(i);
            string buttonName = "Button" + number;
            Elements[buttonName].transform.localScale = (i == currentNumber) ? currentSize : normalSize;
        }
    }

    private void OnBuy(int index)
    {
        // The star check happens here, before the dialog opens; OnBuyAccept charges without
        // checking again.
        if (prices[index] <= stats.CounterStars)
        {
            SoundManager.Instance.PlaySound("Press");

            switch (index)
            {
                case 0:
                    toBuy = BuyType.Life;
                    break;
                case 1:
                    toBuy = BuyType.Light;
                    break;
                case 2:
                    toBuy = BuyType.Magnes;
                    break;
            }

            amount = count[index];

            string message = LanguageManager.Instance.Text[140];
            message = message.Replace("[merch_amount]", Convert.ToString(amount));
            message = message.Replace("[merch_name]", LanguageManager.Instance.Text[idNames[index]]);
            message = message.Replace("[merch_price]", Convert.ToString(prices[index]));
            // After the other placeholders are filled, any "x[X] " left in the message is removed.
            message = message.Replace("x[X] ", string.Empty);
            ShowDialog(message, 3, OnBuyAccept);
        }
        else
        {
            ShowDialog(153, 3, OnBuyStarAccept);
            PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Helpers/NotEnoughStars");
            SoundManager.Instance.PlaySound("Fail");
        }
    }

    /// <summary>
    /// Reactivates the button named by DisabledButtonName and resets it to frame 0, then returns to
    /// the world selection menu.
    /// </summary>
    private bool OnBack()
    {
        (Elements[DisabledButtonName] as ButtonBehavior).buttonActive = true;
        (Elements[DisabledButtonName] as ButtonBehavior).setFrame(0);
        return TransitionManager.ChangeMenu("WorldSelectionMenu", OnMenuChanged);
    }

    private void OnBuyAccept(DialogWindowManager dialog, int button)
    {
        if (button == 1) // Button.Yes
        {
            // Each branch charges the price at its fixed index, adds the stored amount to the
            // matching helper counter and saves; analytics use the Shop category in the scn_menu
            // scene and the Game category anywhere else.
            switch (toBuy)
            {
                case BuyType.Life:
                    stats.CounterStars -= prices[0];
                    stats.CounterLifeHelper += amount;
                    stats.NotifySave();
                    if (Application.loadedLevelName.Equals("scn_menu"))
                    {
                        PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "Lives", amount);
                    }
                    else
                    {
                        PluginFactory.GetAnalytics().trackEvent("Game", "Buy", "Lives", amount);
                    }
                    break;
                case BuyType.Light:
                    stats.CounterStars -= prices[1];
                    stats.CounterLightHelper += amount;
                    stats.NotifySave();
                    if (Application.loadedLevelName.Equals("scn_menu"))
                    {
                        PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "Lights", amount);
                    }
                    else
                    {
                        PluginFactory.GetAnalytics().trackEvent("Game", "Buy", "Lights", amount);
                    }
                    break;
                case BuyType.Magnes:
                    stats.CounterStars -= prices[2];
                    stats.CounterMagnesHelper += amount;
                    stats.NotifySave();
                    if (Application.loadedLevelName.Equals("scn_menu"))
                    {
                        PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "Magnets", amount);
                    }
                    else
                    {
                        PluginFactory.GetAnalytics().trackEvent("Game", "Buy", "Magnets", amount);
                    }
                    break;
            }

            // InitButtons only resets elementsCount here, because its handlers are already
            // attached; the star counter and the shown pack are then refreshed.
            InitButtons();
            SetStarsCounter();        
            SetNumber();
        }
    }
}
