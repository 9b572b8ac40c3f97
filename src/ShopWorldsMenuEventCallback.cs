/*
 * Runs the world shop: a scrollable window whose first four elements are worlds in LevelOrder
 * order. Each owned world shows its light with the lock hidden, and each locked world shows a lock
 * and a star price. Update keeps the name and price labels and the arrows in step with the scroll
 * position. Clicking the window on a world opens LevelSelectionMenu for an owned world or starts a
 * purchase paid in collected stars. A confirmed purchase unlocks the world and its level entry 1,
 * deducts the stars and saves through StatisticsController.
 */
using System;
using UnityEngine;

public class ShopWorldsMenuEventCallback : FlyMeMenuEventCallback
{
    /// <summary>
    /// Window element number plus one, last computed by SetNumber.
    /// </summary>
    private int currentNumber = -1;
    /// <summary>
    /// Fixed at 4 by InitButtons; RetrievePrices and RetrieveNames size their arrays from it, so
    /// InitButtons must run first.
    /// </summary>
    private int elementsCount;
	
    private ActionDelegate listener;
	
	private int[] prices;
	private int[] namesId;
	
	private StatisticsController stats;
	/// <summary>
	/// Theme chosen in OnBuyWorld, read when the confirmation dialog is accepted.
	/// </summary>
	private WorldTheme toBuy;
    
    public ShopWorldsMenuEventCallback()
    {
    }

    public void Awake()
    {
        base.Awake();
        base.enabled = true;
		
		DisabledButtonName = "LevelsButton";
		
        stats = (StatisticsController)FindObjectOfType(typeof(StatisticsController));
    }
    
	/// <summary>
	/// The arrow handlers are added once here rather than on every OnLoad, so reopening the shop
	/// does not subscribe them twice.
	/// </summary>
	public void Start()
	{
		((ProcedurallyAnimatedButton)Elements["PreviousElementButton"]).OnClick += OnButtonClicked;
        ((ProcedurallyAnimatedButton)Elements["NextElementButton"]).OnClick += OnButtonClicked;
	}
	
	/// <summary>
	/// Each time the menu scene starts, the shop opens on the world last played (after a world's
	/// last level, the next one).
	/// </summary>
	public override void Initialize()
	{
		SetActiveTheme(stats.LastWorld);
	}
	
	public void SetActiveTheme(WorldTheme theme)
	{
		ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
        int number = LevelOrder.ThemeToNumber(theme);
		// Position is set directly and the elements re-placed, so the window jumps to the theme
		// without scrolling.
		float newPos = window.NumberToPosition(number);
		window.Position = newPos;
		window.UpdateElementPositions();
	}

    public void Update()
    {
        SetNumber();
        int activeNumber = ((ScrollableWindow)Elements["Ekran"]).ActiveElementNumber;
        Elements["PreviousElementButton"].gameObject.active = (activeNumber > 0);
        // Next stays shown up to element 3, so element elementsCount, one past the last world, can
        // be reached.
        Elements["NextElementButton"].gameObject.active = (activeNumber < elementsCount);
    }

    public override void OnLoad()
    {
        DoStandardInit();		
        // Sets elementsCount before the price and name arrays are allocated from it.
        InitButtons();
        currentNumber = -1;
		
		RetrievePrices();
		RetrieveNames();
		
        SetNumber();
		
		((DiodeAnimator)Elements["Diodes"]).InitDiodes();
		
		// The first visit shows text 191 once and saves the cleared flag.
		if (stats.FirstVisitShopWorlds)
		{
			ShowDialog(191, 1, null);
			stats.FirstVisitShopWorlds = false;
			stats.NotifySave();
		}
		
		PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Worlds");
    }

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
		
		// Only clicks on the window itself buy or enter a world, and only when
		// DoStandardTransition has not taken the event.
		if (evt.Type == MenuEventType.Click && element.name == "Ekran")
		{
			ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
			//If active element is real world
			if (window.ActiveElementNumber < elementsCount)
			{
				//If world is not available, try to buy it.
				//Else move to level selection
				if (!IsWorldAvailable(LevelOrder.NumberToTheme(window.ActiveElementNumber)))
				{
					OnBuyWorld(LevelOrder.NumberToTheme(window.ActiveElementNumber));
				}
				else
				{
					// The theme is handed to LevelSelectionMenu before the transition, so that
					// menu opens on this world.
					LevelSelectionMenu levelSelection = (LevelSelectionMenu)Menus["LevelSelectionMenu"].EventCallback;
					levelSelection.Theme = LevelOrder.NumberToTheme(window.ActiveElementNumber);
					SoundManager.Instance.PlaySound("Press");
					return TransitionManager.ChangeMenu("LevelSelectionMenu", OnMenuChanged);
				}
			}
		}

        return true;
    }
    
    private void InitButtons()
    {
		// Light and lock follow WorldAvailable for world elements 0 to 3; this runs again after a
		// purchase to show the new unlock.
		elementsCount = 4;
		ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
		for (int i = 0; i < elementsCount; i++)
		{
			if (IsWorldAvailable(LevelOrder.NumberToTheme(i)))
			{
				window.Elements[i].transform.FindChild("Light").gameObject.SetActiveRecursively(true);
                window.Elements[i].transform.FindChild("Lock").renderer.enabled = false;
            }
			else
			{
                window.Elements[i].transform.FindChild("Light").gameObject.SetActiveRecursively(false);
                window.Elements[i].transform.FindChild("Lock").renderer.enabled = true;
            }
		}
    }

	private void OnButtonClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t)
    {
        if (button.name == "PreviousElementButton")
        {
			ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
            int activeNumber = window.ActiveElementNumber;
            if (activeNumber > 0)
            {
                window.MoveToNumber(activeNumber - 1);
            }
            return;
        }
        if (button.name == "NextElementButton")
        {
            ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
            int activeNumber = window.ActiveElementNumber;
            if (activeNumber < elementsCount)
            {
                window.MoveToNumber(activeNumber + 1);
            }
            return;
        }
    }
    
	private void SetNumber()
	{
		int newCurrentNumber = CalculateCurrentNumber();
		// Outside 1 to elementsCount (between elements or past the last world), both labels are
		// emptied and the price star and Unlocked sprites are hidden; currentNumber keeps its old
		// value.
		if (newCurrentNumber <= 0 || newCurrentNumber > elementsCount)
		{
            tk2dTextMesh nameMesh = transform.FindChild("WorldName").GetComponent<tk2dTextMesh>();
            tk2dTextMesh priceMesh = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();
            priceMesh.text = String.Empty;
            priceMesh.Commit();
			
            nameMesh.text = String.Empty;
            nameMesh.Commit();
            
            transform.FindChild("PriceStar").renderer.enabled = false;
            transform.FindChild("Unlocked").renderer.enabled = false;
            
            return;
        }
		
        LanguageItem name = transform.FindChild("WorldName").GetComponent<LanguageItem>();
        tk2dTextMesh price = transform.FindChild("PriceStar/Price").GetComponent<tk2dTextMesh>();
        {
            // Unlike the star shop, this runs on every frame while a world is centred, so a new
            // purchase shows without forcing a refresh.
            currentNumber = newCurrentNumber;
            if (currentNumber > 0 && currentNumber <= elementsCount)
            {
                if(namesId!=null) name.id = namesId[currentNumber - 1];
                // A locked world shows its star price once prices are loaded; otherwise the
                // Unlocked sprite replaces the price.
                if (!IsWorldAvailable(LevelOrder.NumberToTheme(currentNumber-1)) && prices != null)
                {
                    price.text = Convert.ToString(prices[currentNumber - 1]);
                    transform.FindChild("PriceStar").renderer.enabled = true;
                    transform.FindChild("Unlocked").renderer.enabled = false;
                }
                else
                {
                    transform.FindChild("PriceStar").renderer.enabled = false;
                    transform.FindChild("Unlocked").renderer.enabled = true;
                    price.text = String.Empty;
                }
			}
            name.Translate();
			price.Commit();
		}
	}
    private int CalculateCurrentNumber()
    {
        ScrollableWindow window = (ScrollableWindow)Elements["Ekran"];
        // Same mapping as the star shop: with 5 elements, Position 0.25 gives 1.0 and returns 2,
        // the second world.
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
	
	private void RetrievePrices()
	{
		// Indexed by LevelOrder's number for each theme, so slots follow window order; the four
		// themes used must map to 0 to 3.
		prices = new int[elementsCount];
		
		prices[LevelOrder.ThemeToNumber(WorldTheme.Theme1)] = Prices.WorldJungle;
		prices[LevelOrder.ThemeToNumber(WorldTheme.Theme2)] = Prices.WorldDesert;
        prices[LevelOrder.ThemeToNumber(WorldTheme.Theme6)] = Prices.WorldCoockievers;
		prices[LevelOrder.ThemeToNumber(WorldTheme.Theme4)] = Prices.WorldIce;
	}
	
	private void RetrieveNames()
	{
		// Indexed directly by window position, so these ids must follow the same order as
		// LevelOrder.
		namesId = new int[elementsCount];
		namesId[0] = 128;
		namesId[1] = 129;
		namesId[2] = 132;
		namesId[3] = 130;
	}
	
	private bool IsWorldAvailable(WorldTheme theme)
	{
		return stats.WorldAvailable[theme];
	}
	
	private void OnBuyWorld(WorldTheme theme)
	{
		// The price is read by the theme's window number; with 50 stars and a price of 60, the
		// else branch shows text 153 with OnBuyStarAccept as its handler.
		int price = prices[LevelOrder.ThemeToNumber(theme)];
		
		if (stats.CounterStars >= price)
		{
			SoundManager.Instance.PlaySound("Press", 0.7f);
			toBuy = theme;
			string dialogString = LanguageManager.Instance.Text[235];
			dialogString = dialogString.Replace("[merch_name]", LanguageManager.Instance.Text[namesId[LevelOrder.ThemeToNumber(theme)]]);
			dialogString = dialogString.Replace("[merch_price]", Convert.ToString(prices[LevelOrder.ThemeToNumber(theme)]));
			ShowDialog(dialogString, 3, OnBuyAccept);
		}
		else
		{
			ShowDialog(153, 3, OnBuyStarAccept);
			PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Worlds/NotEnoughStars");
            SoundManager.Instance.PlaySound("Fail");
		}
	}
	
	private void OnBuyAccept(DialogWindowManager dialog, int button)
	{
		if (button == 1)
		{
			// Unlocks the world and its level entry 1, deducts the price, saves, then refreshes
			// the locks, the counter and the labels.
			stats.WorldAvailable[toBuy] = true;
			stats.LevelAvailable[toBuy][1] = true;
			stats.CounterStars -= prices[LevelOrder.ThemeToNumber(toBuy)];
			stats.NotifySave();
			InitButtons();
			SetStarsCounter();
			SetNumber();
			// The world number sent to analytics is LevelOrder's number plus one, so window world
			// 0 is reported as World1.
			PluginFactory.GetAnalytics().trackEvent("Shop", "Buy", "World" + (LevelOrder.ThemeToNumber(toBuy)+1), 1);
		}
	}
}
