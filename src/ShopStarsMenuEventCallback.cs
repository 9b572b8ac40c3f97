/*
 * Runs the star shop screen: a scrollable window whose element 0 leads to Tapjoy and whose
 * following elements are up to four star packs. Pack counts and prices default to fixed values and
 * are replaced by the purchase wrapper's items wherever those are valid. OnLoad builds the pack
 * list, labels and diodes, and Update keeps the name and price labels and the previous/next arrows
 * in step with the scroll position every frame. Tapping the centred pack opens a confirmation
 * dialog, and accepting it asks the wrapper to buy the item. OnSmsArrived then credits the
 * remembered star count and refreshes the screen, and the static forced flag only changes which
 * analytics pages are tracked.
 */
using System;
using UnityEngine;

public class ShopStarsMenuEventCallback : FlyMeMenuEventCallback
{
    /// <summary>
    /// Window element number plus one of the centred element as last seen by SetNumber, or -1
    /// between elements; setting it to -1 makes the next SetNumber that finds a settled element
    /// rewrite the labels.
    /// </summary>
    private int currentNumber = -1;
    /// <summary>
    /// Scale factor from normalSize to currentSize for the highlighted button; at 1 both sizes are
    /// equal.
    /// </summary>
    public const float CurrentElementButtonPercentSize = 1f;
	
    private Vector3 normalSize;
    private Vector3 currentSize;
    /// <summary>
    /// Number of shown star packs. Initialize first sets it to the window's element count minus the
    /// Tapjoy element, then RetrieveCountAndPrices replaces it with the number of valid wrapper
    /// items.
    /// </summary>
    private int elementsCount;
	
    /// <summary>
    /// Transition callback from the last OnEventEnd, called by OnMenuChanged.
    /// </summary>
    private ActionDelegate listener;
	
	/// <summary>
	/// Parallel arrays indexed by pack slot 0 to 3: star amount, displayed price string and text
	/// id.
	/// </summary>
	private int[] counts;
	private string[] prices;
	private int[] namesId;
	
	private StatisticsController stats;
	/// <summary>
	/// Star amount of the pack chosen in OnBuyStars, added to the counter when OnSmsArrived reports
	/// success.
	/// </summary>
	private int starsToBuy;
	
	/// <summary>
	/// Set in Initialize and used by RetrieveCountAndPrices and OnLoad, so Initialize must run
	/// before OnLoad.
	/// </summary>
	private ScrollableWindow window;
	
	private bool wasPricesLoaded;

    private WrapperPurchaseControllerBehaviour wrapperPurchase;    

    /// <summary>
    /// Shared by all instances; when set, OnLoad skips the shop page view and purchase results are
    /// tracked under the Forced paths. OnUnload clears it.
    /// </summary>
    public static bool forced = false;
	
    public ShopStarsMenuEventCallback()
    {
    }

    public void Awake()
    {
        base.Awake();
        // OnEventEnd re-enables this button and resets it to frame 0 when the back button is
        // released.
        DisabledButtonName = "StarsButton";
        base.enabled = true;
        stats = (StatisticsController)FindObjectOfType(typeof(StatisticsController));
    }

    public void Update()
    {
        SetNumber();
        // The arrows hide at the ends: previous at element 0 (Tapjoy), next at element
        // elementsCount (the last pack).
        int activeNumber = ((ScrollableWindow)Elements["Ekran"]).ActiveElementNumber;
        Elements["PreviousElementButton"].gameObject.active = (activeNumber > 0);
        Elements["NextElementButton"].gameObject.active = (activeNumber < elementsCount);
    }

    public override void Initialize()
    {
        window = ((ScrollableWindow)Elements["Ekran"]);
        // Element 0 is the Tapjoy panel, so the pack count is one less than the window's elements;
        // RetrieveCountAndPrices later rebuilds the window and resets this.
        elementsCount = window.Elements.Length - 1;
        InitButtons();
	}

	public override void OnLoad()
    {
        // In game the shop shows only while open, as the helpers shop does.
        if (IsInGame)
            gameObject.SetActiveRecursively(true);
        DoStandardInit();
		
		// Must run before SetNumber and SetTexts, which read counts and prices and depend on the
		// rebuilt window.
		RetrieveCountAndPrices();
		// Button scales are fixed here rather than read from the scene, so SetNumber and
		// SetButtonsSize return buttons to 120 by 120.
		normalSize = new Vector3(120, 120, 1);
        currentSize = CurrentElementButtonPercentSize * normalSize;
		TurnOffDiodes();
        // Resetting to -1 makes SetNumber treat the current position as new and rewrite both
        // labels.
        currentNumber = -1;
		SetNumber();
		SetTexts();
        SetButtonsSize();
		((DiodeAnimator)Elements["Diodes"]).InitDiodes();
		
		// The first visit shows text 192 once and saves the cleared flag; isFirstTime also holds
		// back the Tapjoy offer on that visit.
		bool isFirstTime = stats.FirstVisitShopStars;
		if (isFirstTime)
		{
			ShowDialog(192, 1, null);
			stats.FirstVisitShopStars = false;
			stats.NotifySave();
		}
        
        // The Tapjoy offer appears only when the controller is ready, the FirstTapjoyTransaction
        // flag is false, more than one world is unlocked, this is not the first visit and the game
        // scene is not loaded. Clearing ReadyToShowDialog stops it from repeating.
        if (IsShowingTapjoyWindow() && !isFirstTime && !Application.loadedLevelName.Equals("scn_game"))
        {
            string fullMsg = LanguageManager.Instance.Text[294];
            // Splits text 294 just after the word "TapJoy" (6 characters) and puts blank lines
            // between the halves; the second Substring stops one character before the end of the
            // text.
            int index = fullMsg.IndexOf("TapJoy") + 6;
            Debug.Log("index="+index);
            string firstLine = fullMsg.Substring(0, index);
            string rest = fullMsg.Substring(index, fullMsg.Length-index-1);
            
            ShowTapjoyDialog(firstLine + "\n\n\n\n" + rest, 3, OnTapjoyDialogClicked);
            
            TapjoyController.ReadyToShowDialog = false;
        }
        
        if (!forced)
        {
            PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Stars");
        }

        // Jumps the window to the Tapjoy element without animating, so every opening starts on
        // element 0 whatever position the last visit left.
        window.Position = window.NumberToPosition(0);
        window.UpdateElementPositions();
        // Paired with SetCameraSizeInGame(false) in OnUnload.
        SetCameraSizeInGame(true);
    }

    private bool IsShowingTapjoyWindow()
    {
        bool isFirstTapjoyTransaction = stats.FirstTapjoyTransaction;
        int unlockedWorlds = stats.GetWorldsUnlocked();
        return TapjoyController.ReadyToShowDialog && !isFirstTapjoyTransaction && unlockedWorlds > 1;
    }

    public override void OnUnload()
    {
        SetCameraSizeInGame(false);
        // Clears the flag so the next opening counts as unforced unless it is set again.
        forced = false;
        if (IsInGame)
            gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Records the listener for OnMenuChanged, restores the shop button on back release, then lets
    /// DoStandardTransition handle the event; anything it does not take returns true.
    /// </summary>
    public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener)
    {
        this.listener = listener;

        if ((evt.Type == MenuEventType.Release) && (element.name == "BackButton"))
        {
            ((ButtonBehavior)Elements[DisabledButtonName]).buttonActive = true;
            ((ButtonBehavior)Elements[DisabledButtonName]).setFrame(0);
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
		// Removing before adding keeps each handler subscribed once, because InitButtons runs from
		// Initialize and again after every successful purchase.
		for (int i = 1; i <= elementsCount; i++)
		{
			((ProcedurallyAnimatedButton)Elements["Button" + Convert.ToString(i)]).OnClick -= OnButtonClicked;
			((ProcedurallyAnimatedButton)Elements["Button" + Convert.ToString(i)]).OnClick += OnButtonClicked;
		}
			
		((ProcedurallyAnimatedButton)Elements["ButtonTap"]).OnClick -= OnTapJoyClick;
		((ProcedurallyAnimatedButton)Elements["ButtonTap"]).OnClick += OnTapJoyClick;
		
        ((ProcedurallyAnimatedButton)Elements["PreviousElementButton"]).OnClick -= OnButtonClicked;
        ((ProcedurallyAnimatedButton)Elements["PreviousElementButton"]).OnClick += OnButtonClicked;
        ((ProcedurallyAnimatedButton)Elements["NextElementButton"]).OnClick -= OnButtonClicked;
        ((ProcedurallyAnimatedButton)Elements["NextElementButton"]).OnClick += OnButtonClicked;
    }

    private void OnTapJoyClick(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t)
    {
        ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
        // Acts only when element 0 is active and the window has settled to within 0.25 divided by
        // the element count (0.05 with 5 elements); otherwise the tap just scrolls to element 0.
        if (window.ActiveElementNumber == 0 && 
            Mathf.Abs(window.SignedPositionDistanceToWindow) < 0.25f/window.Elements.Length)
            {
                OnGoToTapjoy();
            }
        else
        {
            window.MoveToNumber(0);
        }
    }

	private void OnButtonClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t)
    {
        ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];

        if (button.name == "PreviousElementButton")
        {
            int activeNumber = window.ActiveElementNumber;
            if (activeNumber > 0)
            {
                window.MoveToNumber(activeNumber - 1);
            }
            return;
        }
        if (button.name == "NextElementButton")
        {
            int activeNumber = window.ActiveElementNumber;
            if (activeNumber < elementsCount)
            {
                window.MoveToNumber(activeNumber + 1);
            }
            return;
        }

        // Pack buttons are named Button1 upward, so the last character minus 48 ('0') gives the
        // window element number. For example, "Button3" gives 51 - 48 = 3, and buying uses pack
        // slot 3 - 1 = 2 because element 0 is Tapjoy.
        int num = Convert.ToInt32(button.name[button.name.Length-1]-48);
        // Same settle rule as OnTapJoyClick: a tap on an off-centre pack scrolls to it, and a tap
        // on the settled pack buys it.
        if(num == window.ActiveElementNumber &&
            Mathf.Abs(window.SignedPositionDistanceToWindow) < 0.25f/window.Elements.Length)
        {
            OnBuyStars(num-1);
        }
        else
        {
            window.MoveToNumber(num);
        }
    }
	
	private void SetNumber()
	{
		// Labels are rewritten only when the number changes; between elements it is -1, so neither
		// branch below matches and the labels keep their last text.
		int newCurrentNumber = CalculateCurrentNumber();
		if (newCurrentNumber != currentNumber)
		{
            tk2dTextMesh name = transform.FindChild("HelperName").GetComponent<tk2dTextMesh>();
            tk2dTextMesh price = transform.FindChild("Price").GetComponent<tk2dTextMesh>();
            // Returns the previously highlighted button to normal scale before the number changes.
            if (currentNumber > 0 && currentNumber <= elementsCount)
            {
                ProcedurallyAnimatedButton button = (ProcedurallyAnimatedButton)Elements["Button" + Convert.ToString(currentNumber)];

                button.CancelTransform();
                button.transform.localScale = normalSize;
            }

            currentNumber = newCurrentNumber;

            // Number 1 is the Tapjoy element: its name uses text 138 with "?" as the count, and
            // its price uses text 295.
            if(currentNumber == 1)
            {
                ProcedurallyAnimatedButton button = (ProcedurallyAnimatedButton)Elements["Button" + Convert.ToString(currentNumber)];

                button.CancelTransform();
                button.transform.localScale = currentSize;
                name.text = LanguageManager.Instance.Text[138].Replace("[COUNT]", "?");
                price.text = LanguageManager.Instance.Text[295];
            }
            else if(currentNumber > 0 && currentNumber <= elementsCount+1 && counts != null)
            {
                string nameTxt = LanguageManager.Instance.Text[currentNumber == 2 ? 138 : 137];
                nameTxt = nameTxt.Replace("[COUNT]", ""+counts[currentNumber-2]);
                
                float p1 = ParsePrice(prices[0]);
                float count1 = counts[0];
                float p2 = ParsePrice(prices[currentNumber-2]);
                float count2 = counts[currentNumber-2];

                // Percent saved against buying the first pack repeatedly. With prices "0.99$" and
                // "2.99$" and counts 10 and 40, 2.99/0.99*10 is about 30.2 stars for the money;
                // (40 - 30.2)/40*100 is about 24.5, and the cast truncates it to 24. For the first
                // pack itself the result is 0.
                int superProfit = (int) (100 * (count2-p2/p1*count1)/count2);

                nameTxt = nameTxt.Replace("[X]", Convert.ToString(superProfit));

                name.text = nameTxt;
                price.text = prices[currentNumber - 2];
            }
			name.Commit();
            price.Commit();
		}
	}
    private int CalculateCurrentNumber()
    {
        ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
        // Scales the position by the gap count and accepts it only within 0.35 of a whole element.
        // With 5 elements, Position 0.55 gives 2.2, which rounds to 2 and returns 3; Position 0.6
        // gives 2.4, which is 0.4 off and returns -1.
        float position = window.Position * (window.Elements.Length - 1);
        float rounded = Mathf.Round(position);

        if (Mathf.Abs(position - rounded) < 0.35f)
            return 1 + (int)rounded;

        return -1;
    }

	private void OnMenuChanged(string source, string destination)
    {
        if (listener != null)
        {
            listener();
        }
    }
	
	private void TurnOffDiodes()
	{
		// Always hides eight diode objects by path, whatever the pack count; OnLoad calls
		// InitDiodes after this.
		for (int i = 1; i <= 8; i++)
			transform.Find("Diodes/Diode" + i).gameObject.active = false;
	}
	
	public void RetrieveCountAndPrices()
	{
        // Fills four pack slots with the Prices counts and fixed dollar strings, then overwrites
        // each slot whose wrapper item is valid and counts those slots. The shown Star panels are
        // always the first N for that count, whichever slots were valid.
        wrapperPurchase = (WrapperPurchaseControllerBehaviour)FindObjectOfType(typeof(WrapperPurchaseControllerBehaviour));
		counts = new int[4];
        prices = new string[4];
        namesId = new int[4];
		
		
        counts[0] = Prices.StarPack1Count;
        counts[1] = Prices.StarPack2Count;
        counts[2] = Prices.StarPack3Count;
        counts[3] = Prices.StarPack4Count;

        prices[0] = "0.99$";
        prices[1] = "2.99$";
        prices[2] = "9.99$";
        prices[3] = "19.99$";

        
        namesId[0] = 138;
        namesId[1] = 137;
        namesId[2] = 137;
        namesId[3] = 137;
		// Reset so the loop below counts only valid wrapper items.
		elementsCount = 0; 
		
        // Every Star is switched on and made responsive first, so panels hidden by an earlier call
        // come back before the valid count is known.
        for(int i=0; i<4; ++i)
        {
            GameObject star = window.transform.FindChild("Star" + Convert.ToString(1+i)).gameObject;
            star.GetComponent<MenuElement>().ResponseForEvents = true;
            star.SetActiveRecursively(true);
        }

        for(int i = 0; i<4; ++i)
        {
            if(wrapperPurchase.getPurchasableItemsStruct()[i].isValid)
            {
                counts[i] = wrapperPurchase.getPurchasableItemsStruct()[i].quanitity;
                prices[i] = wrapperPurchase.getPurchasableItemsStruct()[i].price;

                namesId[i] = 137;

                elementsCount++;
            }
        }

        for(int i = elementsCount; i<4; ++i)
        {
            GameObject star = window.transform.FindChild("Star"+Convert.ToString(1+i)).gameObject;
            star.GetComponent<MenuElement>().ResponseForEvents = false;
            star.SetActiveRecursively(false);
        }

        // Slot 0 keeps the window's existing first element, the Tapjoy panel, so the array holds
        // the valid count plus one.
        ScrollableWindowElement[] elements = new ScrollableWindowElement[elementsCount+1];
        elements[0] = window.Elements[0];
        
        for(int i = 1; i<=elementsCount; ++i)
        {
            Debug.Log("Element "+i);
            elements[i] = window.transform.FindChild("Star"+Convert.ToString(i)).GetComponent<ScrollableWindowElement>();
        }

        // The trimmed array ends the scroll range at the last valid pack, and Update's next arrow
        // uses the same elementsCount.
        window.Elements = elements;
        window.EmplaceElements();

        wasPricesLoaded = true;
	}

    public void SetStorePrices()
    {
    }

    private void SetTexts()
    {
        // Writes "+N" onto each shown pack button through the Ekran/StarN/ButtonN/Count path,
        // which must match the scene hierarchy.
        for(int i=0; i<elementsCount; ++i)
        {
            string iStr = Convert.ToString(i+1);
            tk2dTextMesh text = transform.FindChild("Ekran/Star"+iStr+"/Button"+iStr+"/Count").GetComponent<tk2dTextMesh>();
            text.text = "+"+counts[i];
            text.Commit();
        }
    }
    
    private void SetButtonsSize()
    {
        for (int i = 1; i <= elementsCount; i++)
        {
            string iStr = Convert.ToString(i);
            string buttonName = "Button" + iStr;
            // Only the button whose number equals currentNumber gets currentSize; when
            // currentNumber is -1, none does.
            Elements[buttonName].transform.localScale = (i == currentNumber) ? currentSize : normalSize;
        }
    }
    
    private float ParsePrice(string price)
    {
        int position;
        // Skips a currency sign before the digits, then reads the run of digits, dots and commas,
        // so "2.99$" and "$2.99" give 2.99. A string without digits gives 0.
        int start = 0;
        while(start<price.Length && !Char.IsDigit(price[start]))
        {
            ++start;
        }
        for(position = start; position<price.Length; ++position)
        {
            if(!Char.IsDigit(price[position]) && price[position] != '.' && price[position] != ',')
            {
                break;
            }
        }
        if(position == start)
        {
            return 0.0f;
        }
        return (float)Convert.ToDouble(price.Substring(start, position - start));
    }
    
    private void OnBuyStars(int index)
    {
        SoundManager.Instance.PlaySound("Sms");
        
        // Kept in fields because OnSmsArrived needs them later; itemIndex is static and so shared
        // by all instances.
        starsToBuy = counts[index];
        
        // Text 212 is filled with the price string and star count, and its currency placeholder is
        // removed.
        string msg = LanguageManager.Instance.Text[212];
        msg = msg.Replace("[currency]", String.Empty);
        msg = msg.Replace("[money_price]", Convert.ToString(prices[index]));
        msg = msg.Replace("[merch_number]", Convert.ToString(counts[index]));
        
        itemIndex = index;
		ShowSmsDialog(msg, 3, OnBuyAccept);
		PluginFactory.GetAnalytics().trackPageView("/SMS/VG/Confirm");
    }



    private static int itemIndex;
    
    private void OnBuyAccept(DialogWindowManager dialog, int button)
    {
        // Button 1 accepts: a waiting dialog with text 210 is shown and the wrapper is asked to
        // buy the item at itemIndex; nothing is credited here.
        if (button == 1)
        {
            ShowSmsDialog(210, 0, null);
            
            wrapperPurchase.buyItem(itemIndex);
        }
    }
    
    /// <summary>
    /// Static, and finds the TapjoyController when run, so it holds no reference to a shop
    /// instance.
    /// </summary>
    private static ActionDelegate startTapjoy = delegate
    {
        TapjoyController t = (TapjoyController)FindObjectOfType(typeof(TapjoyController));
        t.startTapjoy();
    };
    
    private void OnTapjoyDialogClicked(DialogWindowManager dialog, int button)
    {
        if (button == 1)
        {
            // The start is scheduled 0.1 seconds later through Scheduler rather than run inside
            // the dialog callback.
            Scheduler.Instance.AddTask(0.1f,startTapjoy);
        }
    }

    public void OnInAppPurchaseCompleted()
    {
    }
    
    public void OnSmsArrived(bool accepted)
    {
        Debug.Log("OnSmsArrived "+accepted);
        // Hides every dialog, including the waiting one from OnBuyAccept, before showing the
        // result.
        HideAllDialogs();
        if (accepted)
        {
            // On success, the star count stored by OnBuyStars is added and saved, then the
            // buttons, counter and labels are refreshed. The analytics label uses itemIndex + 1,
            // so slot 2 is reported as Stars_3, under Shop in the menu scene and Game elsewhere.
            stats.CounterStars += starsToBuy;
            stats.NotifySave();
            InitButtons();
            SetStarsCounter();
            SetNumber();
            ShowSmsDialog(211, 1, null);
            if (forced)
            {
                PluginFactory.GetAnalytics().trackPageView("/SMS/VG/Success/Forced");
            }
            else
            {
                PluginFactory.GetAnalytics().trackPageView("/SMS/VG/Success/Unforced");
            }
            if (Application.loadedLevelName.Equals("scn_menu"))
            {
                PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "Stars_" + (itemIndex + 1), 1);
            }
            else
            {
                PluginFactory.GetAnalytics().trackEvent("Game", "Buy", "Stars_" + (itemIndex + 1), 1);
            }
        }
        else
        {
            // On failure, text 202 and the fail sound are used and nothing is credited.
            ShowSmsDialog(202, 1, null);
            SoundManager.Instance.PlaySound("Fail");
            if (forced)
            {
                PluginFactory.GetAnalytics().trackPageView("/SMS/VG/Fail/Forced");
            }
            else
            {
                PluginFactory.GetAnalytics().trackPageView("/SMS/VG/Fail/Unforced");
            }
        }
    }
    
	/// <summary>
	/// Reports a successful purchase straight to OnSmsArrived without the wrapper.
	/// </summary>
	private void SmsStub(){
		OnSmsArrived(true);
	}
}
