/*
 * Runs the avatar shop: a ScrollableWindow holds one element per avatar plus one extra final
 * element, and each avatar has a numbered button with a lock icon. Update calls SetNumber every
 * frame; it finds the centred element, enlarges its button and shows its name, its price while it
 * is locked, and a marker if it is the chosen avatar. Clicking a button scrolls the window to it.
 * If that element is already centred, the click selects an owned avatar or opens a star purchase
 * dialog, and a Yes answer unlocks, charges and selects the avatar through the
 * StatisticsController.
 */
using System;
using UnityEngine;


public class ShopAvatarsMenuEventCallback : FlyMeMenuEventCallback
{
    private Vector3 normalSize;
    private Vector3 currentSize;

    /// <summary>
    /// Scale factor for the centred button: with 1.6, a button of scale 1 grows to 1.6.
    /// </summary>
    public float CurrentElementButtonPercentSize = 1.6f;

#pragma warning disable 0414
    private int elementsCount;
#pragma warning restore 0414

    private ActionDelegate listener;

#pragma warning disable 0414
    private int[] prices;
    private int[] namesId;
#pragma warning restore 0414

    private StatisticsController stats;
    private bool buttonInitialized = false;
    private AvatarType typeToBuy;

    /// <summary>
    /// One-based number of the centred element, or -1 before one is found; OnLoad resets it so that
    /// the first SetNumber treats the centred button as newly changed.
    /// </summary>
    private int currentNumber = -1;

    private ScrollableWindow window;

    public void Awake()
    {
        base.Awake();
        // Names the button that OnEventEnd reactivates and resets to frame 0 when BackButton is
        // released.
        DisabledButtonName = "AvatarsButton";
        enabled = true;
        stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
    }

    public void Update()
    {
        SetNumber();

        ScrollableWindow window = Elements["Ekran"] as ScrollableWindow;
        int activeNumber = window.ActiveElementNumber;

        Elements["PreviousElementButton"].gameObject.active = (activeNumber > 0);
        // Next stays visible up to index elementsCount so the extra last element can be reached:
        // with five window elements, elementsCount is 4 and Next hides only at index 4.
        Elements["NextElementButton"].gameObject.active = (activeNumber < elementsCount);
    }

    public override void Initialize()
    {
        // Taken from Button1 and applied to every button as its normal scale.
        normalSize = Elements["Button1"].transform.localScale;
        currentSize = normalSize * CurrentElementButtonPercentSize;
        window = Elements["Ekran"] as ScrollableWindow;
        InitButtons();
    }

    public override void OnLoad()
    {
        // In game the shop shows only while open, as the helpers and stars shops do.
        if (IsInGame)
            gameObject.SetActiveRecursively(true);
        DoStandardInit();
        currentNumber = -1;
        // RetrieveNames and RetrievePrices size their arrays from elementsCount as InitButtons
        // last set it; the InitButtons call here also refreshes the lock icons.
        RetrieveNames();
        SetNumber();
        SetButtonsSize();
        InitButtons();
        RetrievePrices();

        if (stats.FirstVisitShopAvatars)
        {
            ShowDialog(190, 1, null);
            stats.FirstVisitShopAvatars = false;
            stats.NotifySave();
        }

        ScrollableWindow scroll = Elements["Ekran"] as ScrollableWindow;
        // The window opens on the avatar currently chosen in the statistics, found through
        // AvatarOrder.
        scroll.Position = scroll.NumberToPosition(AvatarOrder.AvatarToNumber(stats.Avatar));
        scroll.UpdateElementPositions();

        PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Avatars");
    }

    public override void OnUnload()
    {
        if (IsInGame)
            gameObject.SetActiveRecursively(false);
    }

    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        this.listener = listener;

        if (evt.Type == MenuEventType.Release && element.name == "BackButton")
        {
            (Elements[DisabledButtonName] as ButtonBehavior).buttonActive = true;
            (Elements[DisabledButtonName] as ButtonBehavior).setFrame(0);
        }

        bool result;
        if (DoStandardTransition(evt, element, listener, out result))
        {
            return result;
        }

        return true;
    }

    private void InitButtons()
    {
        // One button for each window element except the last: with five window elements the loop
        // handles Button1 to Button4 and leaves elementsCount at 4, and button k shows
        // AvatarOrder.NumberToAvatar(k - 1).
        elementsCount = 0;

        for (int i = 0; i < window.Elements.Length - 1; i++)
        {
            string number = Convert.ToString(elementsCount + 1);
            Transform avatar = transform.FindChild("Ekran/Avatar" + number);
            ProcedurallyAnimatedButton button = Elements["Button" + number] as ProcedurallyAnimatedButton;

            // The guard stops click handlers from being added again on each InitButtons call,
            // which would run OnButtonClicked several times per click.
            if (!buttonInitialized)
            {
                button.OnClick += OnButtonClicked;
            }

            if (IsAvatarAvailable(AvatarOrder.NumberToAvatar(elementsCount)))
            {
                button.transform.FindChild("Lock").renderer.enabled = false;
            }
            else
            {
                button.transform.FindChild("Lock").renderer.enabled = true;
            }

            elementsCount++;
        }

        if (!buttonInitialized)
        {
            (Elements["PreviousElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
            (Elements["NextElementButton"] as ProcedurallyAnimatedButton).OnClick += OnButtonClicked;
        }

        buttonInitialized = true;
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
                SetNumber();
            }
            return;
        }

        if (button.name == "NextElementButton")
        {
            int activeNumber = scroll.ActiveElementNumber;
            if (activeNumber < elementsCount)
            {
                scroll.MoveToNumber(activeNumber + 1);
                SetNumber();
            }
            return;
        }

        // The button number comes from the last digit of the name, and a '1' before that digit
        // means 10: Button3 gives 3 and Button10 gives 10.
        int number = button.name[button.name.Length - 1] - '0';
        if (button.name[button.name.Length - 2] == '1')
        {
            number = 10;
        }

        // Buys or selects only when the clicked element is already active and the window has
        // almost settled on it; with five elements the offset must be under 0.05. Otherwise the
        // click only scrolls to that element.
        if (number - 1 == scroll.ActiveElementNumber && Mathf.Abs(scroll.SignedPositionDistanceToWindow) < 0.25f / scroll.Elements.Length)
        {
            OnBuyAvatar(AvatarOrder.NumberToAvatar(number - 1), prices[number - 1]);
        }
        else
        {
            scroll.MoveToNumber(number - 1);
        }
    }

    private void SetNumber()
    {
        int number = CalculateCurrentNumber();

        // Between elements, or past the extra last one, the name, price and markers are cleared
        // and nothing else changes.
        if (number <= 0 || number > elementsCount + 1)
        {
            tk2dTextMesh nameText = transform.FindChild("AvatarName").GetComponent<tk2dTextMesh>();
            tk2dTextMesh priceText = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();
            priceText.text = string.Empty;
            priceText.Commit();
            nameText.text = string.Empty;
            nameText.Commit();
            transform.FindChild("PriceStar").renderer.enabled = false;
            transform.FindChild("Unlocked").renderer.enabled = false;
            return;
        }

        LanguageItem nameItem = transform.FindChild("AvatarName").GetComponent<LanguageItem>();
        tk2dTextMesh price = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();

        if (number != currentNumber)
        {
            // The previous button returns to normal size and the new one grows; each button's
            // running transform is cancelled first, then its scale is set directly.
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

                if (namesId != null)
                {
                    nameItem.id = namesId[currentNumber - 1];
                }
            }
            else if (currentNumber == elementsCount + 1)
            {
                // The extra last element has no button, so only its name id is set.
                nameItem.id = 246;
            }
        }

        // The price appears only for a locked avatar, and only once RetrievePrices has filled the
        // array; the extra last element never shows a price.
        if (currentNumber != elementsCount + 1 && !IsAvatarAvailable(AvatarOrder.NumberToAvatar(currentNumber - 1)) && prices != null)
        {
            price.text = Convert.ToString(prices[currentNumber - 1]);
            transform.FindChild("PriceStar").renderer.enabled = true;
        }
        else
        {
            transform.FindChild("PriceStar").renderer.enabled = false;
            price.text = string.Empty;
        }

        // The Unlocked marker shows for the avatar currently chosen in the statistics, not for
        // every owned one.
        if (currentNumber != elementsCount + 1 && AvatarOrder.NumberToAvatar(currentNumber - 1) == stats.Avatar)
        {
            transform.FindChild("Unlocked").renderer.enabled = true;
        }
        else
        {
            transform.FindChild("Unlocked").renderer.enabled = false;
        }

        nameItem.Translate();
        price.Commit();
    }

    private int CalculateCurrentNumber()
    {
        ScrollableWindow scroll = Elements["Ekran"] as ScrollableWindow;
        // Position is scaled to an element index and accepted only within 0.35 of a whole index:
        // with five elements, Position 0.5 gives 2.0 and number 3, while 0.6 gives 2.4 and returns
        // -1.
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

    private void RetrievePrices()
    {
        prices = new int[elementsCount];
        // Slots follow AvatarOrder numbering, so prices[k] belongs to NumberToAvatar(k) and to
        // button k + 1; a slot for an avatar not listed here stays 0.
        prices[AvatarOrder.AvatarToNumber(AvatarType.Basic)] = Prices.AvatarBasic;
        prices[AvatarOrder.AvatarToNumber(AvatarType.Fly)] = Prices.AvatarFly;
        prices[AvatarOrder.AvatarToNumber(AvatarType.Ladybug)] = Prices.AvatarLadybug;
        prices[AvatarOrder.AvatarToNumber(AvatarType.Zombie)] = Prices.AvatarZombie;
    }

    private void RetrieveNames()
    {
        namesId = new int[elementsCount];
        namesId[AvatarOrder.AvatarToNumber(AvatarType.Basic)] = 118;
        namesId[AvatarOrder.AvatarToNumber(AvatarType.Fly)] = 119;
        namesId[AvatarOrder.AvatarToNumber(AvatarType.Ladybug)] = 120;
        namesId[AvatarOrder.AvatarToNumber(AvatarType.Zombie)] = 122;
    }

    private bool IsAvatarAvailable(AvatarType type)
    {
        return stats.AvatarAvailable[type];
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

    private void OnBuyAvatar(AvatarType t, int price)
    {
        // An owned avatar is simply selected and saved, and the AvatarTypeBehaviour in the scene,
        // if there is one, switches to it.
        if (IsAvatarAvailable(t))
        {
            stats.Avatar = t;
            stats.NotifySave();

            AvatarTypeBehaviour behaviour = FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
            if (behaviour != null)
            {
                behaviour.Type = t;
            }
        }
        else if (stats.CounterStars >= prices[AvatarOrder.AvatarToNumber(t)])
        {
            SoundManager.Instance.PlaySound("Press", 0.7f);
            // Kept for OnBuyAccept, which the dialog calls later without any avatar argument.
            typeToBuy = t;

            string message = LanguageManager.Instance.Text[235];
            // The message fills its [merch_name] and [merch_price] placeholders with the avatar's
            // translated name and its price.
            message = message.Replace("[merch_name]", LanguageManager.Instance.Text[namesId[AvatarOrder.AvatarToNumber(t)]]);
            message = message.Replace("[merch_price]", Convert.ToString(prices[AvatarOrder.AvatarToNumber(t)]));
            ShowDialog(message, 3, OnBuyAccept);
        }
        else
        {
            ShowDialog(153, 3, OnBuyStarAccept);
            PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Avatars/NotEnoughStars");
            SoundManager.Instance.PlaySound("Fail");
        }
    }

    private void OnBuyAccept(DialogWindowManager dialog, int button)
    {
        if (button == 1) // Button.Yes
        {
            // Unlocks, charges and selects the avatar in a single save; the star check was already
            // made in OnBuyAvatar before the dialog opened.
            stats.AvatarAvailable[typeToBuy] = true;
            stats.CounterStars -= prices[AvatarOrder.AvatarToNumber(typeToBuy)];
            stats.Avatar = typeToBuy;
            stats.NotifySave();

            if (stats.AreAllAvatarsUnlocked())
            {
                AchievementManager.Instance.OnAchievement(AchievementType.ACHV_PROJECT_RUNWAY);
            }

            if (IsInGame == true)
            {
                // In game, the avatar in play switches to the purchase at once.
                AvatarTypeBehaviour behaviour = FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
                behaviour.Type = typeToBuy;
            }

            // Refreshes the lock icons, the star counter, the name and price display and the
            // diodes to match the purchase.
            InitButtons();
            SetStarsCounter();
            SetNumber();
            InitDiodes();
            PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "Avatar"+AvatarOrder.AvatarToNumber(typeToBuy), 1);
        }
    }
}
