/*
 * Runs a three-reel lottery that awards stars or helper items. Initialize wires the
 * "TapBackground" button and finds the three ScrollableWindow reels. Tapping starts a spin if it
 * is forced or enough stars are held, otherwise it shows a dialog. StartLottery fixes the outcome
 * up front in MakeResults and fades the background out, then Update spins the reels and stops them
 * one after another at the chosen symbols. When all reels stop, OnLotteryFinished shows the center
 * sprite; three matching symbols award the prize and show a win dialog, and any other result
 * restores the background. Input is switched off during the spin and switched back on by the later
 * callbacks.
 */
using UnityEngine;
using System;

public class LotteryMenu : FlyMeMenuEventCallback{	
	/// <summary>
	/// Values are the symbol indices 0 to 5 stored in results, so Probabilities[i] belongs to the
	/// prize whose value is i: LightPack1 0.2, Life 0.03, LightPack2 0.01, Magnes 0.07, LightPack3
	/// 0.06, Light 0.05.
	/// </summary>
	public enum Prize{
		LightPack1 = 0,
		LightPack2 = 2,
		LightPack3 = 4,
		Life = 1,
		Magnes = 3,
		Light = 5
	}
	
	/// <summary>
	/// Seconds each reel still spins before its stop target is chosen; a negative value means the
	/// target is already set.
	/// </summary>
	private float[] times;
	/// <summary>
	/// Index of the first reel still spinning; the reels before it have stopped.
	/// </summary>
	private int currentField;
	
	private LotteryListener listener;
	
	private float targetPosition;
	
	private bool lotteryStarted;

	public delegate void LotteryListener(int[] values, bool identity);
	
	private ActionDelegate waitListener;
	
	private ProcedurallyAnimatedButton tapBackground;
	private ProcedurallyAnimatedButton center;
	
	private Prize winType;
	
	/// <summary>
	/// Runs from 0 to below 9; its whole part selects the lit diode, and 8 lights none of the
	/// eight.
	/// </summary>
	private float diodePosition;
	
	/// <summary>
	/// Cumulative chances of a win on each symbol, adding up to a 0.42 chance of three matching
	/// reels.
	/// </summary>
	private float[] Probabilities = new float[] { 0.2f, 0.03f, 0.01f, 0.07f, 0.06f, 0.05f };
	private int[] results;
	
	private int fieldsCount = 3;
	 
	/// <summary>
	/// Reel position units per second; StepLottery wraps positions above 0.9 down by 1.
	/// </summary>
	private float velocity = 1.6f;

	/// <summary>
	/// Each reel spins for a random time between these bounds before its target is chosen.
	/// </summary>
	private float minTime = 0.7f; 
	private float maxTime = 1.4f;
	
	/// <summary>
	/// Five diode steps per second, so a full cycle of 9 steps takes 1.8 s.
	/// </summary>
	private float diodeSpeed = 5.0f;

    private ScrollableWindow[] windows;
	
	private ActionDelegate backgroundListener;
	private ActionDelegate centerListener;
	
	private StatisticsController stats;
	
	private string lastMenu;
	
	[HideInInspector]
	public bool fromMenu;
	
	[HideInInspector]
	public bool forced = true;

    private tk2dTextMesh tapText;
    private tk2dTextMesh tapText2;
    private tk2dTextMesh priceText;
	private tk2dSprite star;
	
	public override void Initialize(){
		tapText = this.transform.FindChild("TapText").GetComponent<tk2dTextMesh>();
        tapText2 = this.transform.FindChild("TapText2").GetComponent<tk2dTextMesh>();
        priceText = this.transform.FindChild("Price").GetComponent<tk2dTextMesh>();
		star = this.transform.FindChild("PriceStar").GetComponent<tk2dSprite>();
		
		tapBackground = Elements["TapBackground"] as ProcedurallyAnimatedButton;
		tapBackground.OnClick += OnStartLotteryClicked;
		
		center = Elements["Center"] as ProcedurallyAnimatedButton;
		
        // Reels are the elements "Field1" to "Field3".
        windows = new ScrollableWindow[fieldsCount];
		for(int i=0;i<fieldsCount;i++){
            windows[i] = Elements["Field" + Convert.ToString(i + 1)] as ScrollableWindow;
        }

		stats =(StatisticsController)GameObject.FindObjectOfType(typeof(StatisticsController));
	}

    public override void OnLoad()
    {
		DoStandardInit();
		
		lotteryStarted = false;
		
		center.ResponseForEvents = false;
		center.renderer.enabled = false;
		
        foreach (ScrollableWindow window in windows)
        {
			// NumberToPosition(1) is -0.28, the resting position shown before a spin.
			window.Position = NumberToPosition(1);
			window.UpdateElementPositions();
		}

		// Recording the lottery time and saving happen on every load, before any spin.
		stats.LastLotteryTime = DateTime.Now;
		stats.NotifySave();

		
		SetTextAndStar();

		PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Lottery");

		transform.FindChild("Sign").renderer.enabled = !forced;
    }
	
	public override void AfterTransition(bool isDestination){
		if(isDestination){
			tapBackground.ResponseForEvents = true;
			tapBackground.renderer.enabled = true;

			// On the first ever visit, input is blocked and an intro dialog follows after 0.4 s
			// through OnBeginWaitFinish.
			if(stats.FirstLottery){
				stats.FirstLottery = false;
				stats.NotifySave();
				
				Wait(0.4f, OnBeginWaitFinish);
				MainManager.EnableInput = false;
			}

			// Every element that is a ButtonBehavior, other than the one named BackButton, stops
			// responding.
			foreach(MenuElement element in Elements.Values){
				ButtonBehavior b = element as ButtonBehavior;
				if(b != null && b.name != "BackButton")
					b.ResponseForEvents = false;
			}
		}
	}
	
	public override void BeforeTransition(bool isDestination){
		// Remembers the menu being left, so that back returns to it.
		lastMenu = MainManager.ActiveMainMenu;
	}
	
	public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener){
		if(evt.Type == MenuEventType.Back || (element.name == "BackButton" && evt.Type == MenuEventType.Release && fromMenu)){
			SoundManager.Instance.ForcePlaySound("Press", 0.7f);
			return TransitionManager.ChangeMenu(lastMenu, OnMenuChanged);
		}
		
		bool value;
		if(DoStandardTransition(evt, element, listener, out value))
			return value;
		
		return true;
	}

    public void Update(){
        if (lotteryStarted)
        {
            StepLottery();
			AnimateDiodes();
        }else{
			TurnOffDiodes();
		}
    }

    /// <summary>
    /// The outcome is decided before any animation starts. Stars are charged only for unforced
    /// spins, and forced is cleared afterwards.
    /// </summary>
    public void StartLottery(LotteryListener listener)
    {
		this.listener = listener;
		
		MainManager.EnableInput = false;
		
		MakeResults();
		
		// The argument is an ActionDelegate, so the parameterless OnBackgroundHidden overload is
		// passed here; it starts the spin once the fade ends.
		HideBackground(OnBackgroundHidden);
        (Elements["BackButton"] as ButtonBehavior).playTransitionAnimation(null);
		if(!forced){
			stats.CounterStars -= Prices.LotteryTicket;
		}
        stats.NotifySave();
		forced = false;
		
		SetStarsCounter();
    }
	
	/// <summary>
	/// Fades tapBackground out over 0.4 s and hides the texts, price and star at once; the
	/// GameObject overload of OnBackgroundHidden then calls the stored listener.
	/// </summary>
	private void HideBackground(ActionDelegate listener){
		tapBackground.ResponseForEvents = false;
		backgroundListener = listener;
		
		ITransform visiblityTransform = 
				new ST.VisiblityTransform(
					0.4f, 
					false
				);
		
		TransformManager.Instance.AddTransform(
			tapBackground.gameObject,
			OnBackgroundHidden,
			visiblityTransform
		);
		
		tapText.renderer.enabled = false;
        tapText2.renderer.enabled = false;
        priceText.renderer.enabled = false;
		star.renderer.enabled = false;
	}
	
	/// <summary>
	/// Refreshes the texts, then fades tapBackground in over 0.4 s; it responds to taps again only
	/// in OnBackgroundShown.
	/// </summary>
	private void ShowBackground(ActionDelegate listener){
		SetTextAndStar();
		
		tapBackground.ResponseForEvents = false;
		backgroundListener = listener;
		
		ITransform visiblityTransform = 
				new ST.VisiblityTransform(
					0.4f, 
					true
				);
		
		TransformManager.Instance.AddTransform(
			tapBackground.gameObject,
			OnBackgroundShown,
			visiblityTransform
		);
	}
	
	/// <summary>
	/// Fades the center sprite in over 0.4 s; it becomes clickable and the listener runs in
	/// OnCenterShown.
	/// </summary>
	private void ShowCenter(ActionDelegate listener){
		
		centerListener = listener;
		
		ITransform visiblityTransform = 
				new ST.VisiblityTransform(
					0.4f, 
					true
				);
		
		TransformManager.Instance.AddTransform(
			center.gameObject,
			OnCenterShown,
			visiblityTransform
		);
	}
	
	/// <summary>
	/// Stops the center responding at once, then fades it out over 0.4 s and calls the listener
	/// when the fade is done.
	/// </summary>
	private void HideCenter(ActionDelegate listener){
		center.ResponseForEvents = false;
		centerListener = listener;
		
		ITransform visiblityTransform = 
				new ST.VisiblityTransform(
					0.4f, 
					false
				);
		
		TransformManager.Instance.AddTransform(
			center.gameObject,
			OnCenterHidden,
			visiblityTransform
		);
	}
	
	private void OnCenterShown(GameObject obj){
		center.ResponseForEvents = true;
		if(centerListener != null)
			centerListener();
	}
	
	private void OnCenterHidden(GameObject obj){
		if(centerListener != null)
			centerListener();
	}
	
	private void OnBackgroundHidden(GameObject obj){
		if(backgroundListener != null)
			backgroundListener();
	}
	
	private void OnBackgroundShown(GameObject obj){
		tapBackground.ResponseForEvents = true;
		if(backgroundListener != null)
			backgroundListener();
	}

    /// <summary>
    /// Positions are evenly spaced 0.165 apart, starting at -0.445 for 0, so number 3 gives -0.445
    /// + 3 * 0.165 = 0.05. Numbers outside 0 to 11 give 0.
    /// </summary>
    public float NumberToPosition(int number)
    {
        switch (number)
        {
            case 0:
                return 0.0f - 0.445f;
            case 1:
                return 0.135f - 0.415f;
            case 2:
                return -0.115f;
            case 3:
                return 0.05f;
            case 4:
                return 0.215f;
            case 5:
                return 0.38f;
            case 6:
                return 0.545f;
            case 7:
                return 0.71f;
            case 8:
                return 0.875f;
            case 9:
                return 1.04f;
            case 10:
                return 1.205f;
            case 11:
                return 1.37f;
            default:
                return 0.0f;
        }
    }

	
	/// <summary>
	/// A forced spin uses a different text entry and hides the price and star; a paid spin shows
	/// both. "[x]" is replaced by the ticket price.
	/// </summary>
	private void SetTextAndStar(){
		
		Debug.Log("forces = " + forced);
		
		tapText.text = LanguageManager.Instance.Text[207].Replace("[x]", Convert.ToString(Prices.LotteryTicket));
		tapText.Commit();
        tapText2.text = LanguageManager.Instance.Text[forced?295:208].Replace("[x]", Convert.ToString(Prices.LotteryTicket));
        tapText2.Commit();
        tapText2.renderer.enabled = true;
        priceText.text = Convert.ToString(Prices.LotteryTicket);
        priceText.Commit();

		if(forced){
			tapText2.renderer.enabled = true;
			star.renderer.enabled = false;
			priceText.renderer.enabled = false;
		}else{
			tapText2.renderer.enabled = true;
			star.renderer.enabled = true;
			priceText.renderer.enabled = true;
		}

	}

    /// <summary>
    /// Starts the spin: looping sound, first reel, and the diodes from their first step.
    /// </summary>
    private void OnBackgroundHidden(){
		SoundManager.Instance.PlaySound("Lottery", true);
		lotteryStarted = true;
		currentField = 0;
		diodePosition = 0.0f;
	}
	
	private void OnCenterShownAfterWin(){
		Wait(0.7f, OnWin);
	}
	
	private void OnCenterShownAfterFail(){
		Wait(1.5f, OnWaitAfterCenterShownAfterFail);
	}
	
	private void OnWaitAfterCenterShownAfterFail(){
		HideCenter(null);
		ShowBackground(EnableInput);
	}
    
    private void ShowBackButton()
    {
        (Elements["BackButton"] as ButtonBehavior).playTransitionAnimationBack(OnButtonShown);
    }
	
    /// <summary>
    /// On a match, the prize is the first reel's symbol, for example 3 gives Magnes. On a miss, the
    /// back button returns after 1.8 s, and 1.5 s after the center appears it is hidden and the
    /// background shown again, with input re-enabled.
    /// </summary>
    private void OnLotteryFinished(int[] values, bool identity){
		SoundManager.Instance.StopSound("Lottery");
		
		if(identity){
			winType = (Prize)values[0];
			ShowCenter(OnCenterShownAfterWin);
		}else{
			SoundManager.Instance.ForcePlaySound("LotteryFail");
            Wait(1.8f, ShowBackButton);
			ShowCenter(OnCenterShownAfterFail);
		}
	}
	
	private void EnableInput(){
		MainManager.EnableInput = true;
	}
	
	private void OnStartDialogFinished(DialogWindowManager dialog, int button){
		
	}
	
	private void OnFinishTextFinished(DialogWindowManager dialog, int button){
		
	}
	
	private void OnCenterClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t){
		center.ResponseForEvents = false;
		center.renderer.enabled = false;
		
		tapBackground.ResponseForEvents = true;
		tapBackground.renderer.enabled = true;
	}
	
	private void OnStartLotteryClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t){
        // A forced spin costs no stars (StartLottery), so it needs none.
        if (forced || stats.CounterStars >= Prices.LotteryTicket)
        {
            StartLottery(OnLotteryFinished);
        }
        else
        {
            ShowDialog(153, 3, OnBuyStarAccept);
            SoundManager.Instance.PlaySound("Fail");
			PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Lottery/NotEnoughStars");
        }
	}
	
	/// <summary>
	/// Each frame advances every reel from currentField onward. For the current reel, it first
	/// counts down its time and then picks a target. Afterwards it snaps the reel to that target on
	/// the first frame the reel is above it but not above 0.7, and moves on to the next reel.
	/// </summary>
	private void StepLottery(){
		float deltaTime = Time.deltaTime;
        
        for (int i = currentField; i < fieldsCount; i++)
        {
			windows[i].Position += velocity*deltaTime;
            if (windows[i].Position > 0.9f)
            {
                // Wrapping keeps positions at or below 0.9: 0.95 becomes -0.05.
                windows[i].Position--;
            }
			windows[i].UpdateElementPositions();
        }
		
		if (currentField < fieldsCount){
			if(times[currentField] >= 0.0f){
				times[currentField] -= deltaTime;
					
				if(times[currentField] < 0.0f){
					int target = results[currentField];
					// Symbols 1 to 5 keep their number and symbol 0 uses position 6, so every
					// target lies between -0.28 and 0.38.
					if(target >= 7)target-=6;
					if(target==0)target+=6;
						
					targetPosition = NumberToPosition(target);
				}

			}else if(windows[currentField].Position > targetPosition && windows[currentField].Position <= 0.7f){
				windows[currentField].Position = targetPosition;
				windows[currentField].UpdateElementPositions();
				
				++currentField;
				// Stopping before playing restarts the stop sound for each reel.
				SoundManager.Instance.StopSound("LotteryFinish");
				SoundManager.Instance.PlaySound("LotteryFinish");
			}
		}

        if (currentField >= fieldsCount)
        {
            lotteryStarted = false;

            if (listener != null)
            {
				int[] result = new int[fieldsCount];
				bool identity = true;
				
				for(int i=0;i<fieldsCount;i++){
					// Symbols are already 0 to 5, so % 6 leaves them unchanged; identity stays
					// true only if all three equal the first.
					result[i] = results[i]%6;
					
					if(result[i] != result[0])
						identity = false;
				}
				
				listener(result, identity);
            }
        }

	}

	private void OnBeginWaitFinish(){
		MainManager.EnableInput = true;
		
        ShowDialog(193, 1, OnStartDialogFinished);
	}
	
	/// <summary>
	/// The prize is added before MakeWinText runs, so the owned count in the dialog already
	/// includes it.
	/// </summary>
	private void OnWin(){
        SoundManager.Instance.PlaySound("LotteryWin");
		MainManager.EnableInput = true;
		HideCenter(null);
		ShowBackground(null);
		AddPrize(winType);
		string text = MakeWinText(winType);
		
        ShowDialog(text, 1, OnFinishTextFinished);
		ShowBackButton();
	}
	
	private void OnButtonShown(){
		MainManager.EnableInput = true;
	}
	
	/// <summary>
	/// One uniform draw is compared with the running sum of Probabilities. A draw of 0.25 passes
	/// 0.2, 0.23 and 0.24 and stops at 0.31, giving symbol 3 on all reels. Draws above 0.42 give
	/// random symbols, and if the first two match, the first moves on by one modulo 6 so three
	/// never match: 5,5,2 becomes 0,5,2.
	/// </summary>
	private void MakeResults(){
		times = new float[fieldsCount];
		
		for(int i=0;i<fieldsCount;i++){
			times[i] = minTime+UnityEngine.Random.value*(maxTime-minTime);
		}
		
		results = new int[fieldsCount];
		
		float testValue = UnityEngine.Random.value;
		
		float addedUpToNow = 0.0f;
		for(int i=0;i<6;i++){
			addedUpToNow += Probabilities[i];
			if(addedUpToNow >= testValue){
				for(int j=0;j<results.Length;j++)
					results[j] = i;
				return;
			}
		}
		
		for(int i=0;i<results.Length;i++)
			results[i] = (int)(UnityEngine.Random.value*6);
		if(results[0] == results[1]){
			results[0]++;
			results[0] %= 6;
		}
	}
	
	/// <summary>
	/// Maps each prize to its text entry; any other value gives 0.
	/// </summary>
	private int GetTextId(Prize prize){
		switch(prize){
			case Prize.LightPack1: return 194;
			case Prize.LightPack2: return 195;
			case Prize.LightPack3: return 196;
				
			case Prize.Life: return 197;
			case Prize.Magnes: return 198;
			case Prize.Light: return 199;
			
			default: return 0;
		}
	}
	
	/// <summary>
	/// Fills the placeholder with the current count of what was won; every star pack shows the star
	/// total.
	/// </summary>
	private string MakeWinText(Prize prize){
		string text = LanguageManager.Instance.Text[GetTextId(prize)];
		switch(prize){
			case Prize.LightPack1: 
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterStars));
			break;
			
			case Prize.LightPack2: 
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterStars));
			break;
			
			case Prize.LightPack3 :
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterStars));
			break;
			
			case Prize.Life: 
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterLifeHelper));
			break;
			
			case Prize.Magnes: 
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterMagnesHelper));
			break;
			
			case Prize.Light: 
				text = text.Replace("[merch_owned_number]", Convert.ToString(stats.CounterLightHelper));
			break;
		}
		
		return text;
	}
	
	/// <summary>
	/// Star packs add their Prices counts, and the largest pack also triggers an achievement; each
	/// prize is saved and the star counter refreshed.
	/// </summary>
	private void AddPrize(Prize prize){
		switch(prize){
			case Prize.LightPack1: 
				stats.CounterStars += Prices.LotteryStarPack1Count;
			break;
			
			case Prize.LightPack2: 
				stats.CounterStars += Prices.LotteryStarPack2Count;
			break;
			
			case Prize.LightPack3: 
				stats.CounterStars += Prices.LotteryStarPack3Count;

                AchievementManager.Instance.OnAchievement(AchievementType.ACHV_THE_COOLER);
			break;
			
			case Prize.Life:
				stats.CounterLifeHelper ++;
			break;
			
			case Prize.Magnes: 
				stats.CounterMagnesHelper ++;
			break;

			case Prize.Light: 
				stats.CounterLightHelper ++;
			break;
		}
		
		stats.NotifySave();
		SetStarsCounter();
	}
	
	/// <summary>
	/// A diodePosition of 3.6 lights only Diode4; the step at 8 leaves all eight dark.
	/// </summary>
	private void AnimateDiodes(){
		float time = Time.deltaTime;
		
		diodePosition += diodeSpeed*time;
		
		if(diodePosition >= 9.0f)
			diodePosition -= 9.0f;
			
		int position = (int)diodePosition;
		
		for(int i=0;i<8;i++)
		{
			GameObject diode = transform.FindChild("Diodes/Diode"+Convert.ToString(i+1)).gameObject;
			if(i == position)
			{
				diode.active = true;
			}else
			{
				diode.active = false;
			}
		}
	}
	
	/// <summary>
	/// Skipped when the menu has no "Diodes" element.
	/// </summary>
	private void TurnOffDiodes(){
		if(Elements.ContainsKey("Diodes")){
			for(int i=0;i<8;i++){
				transform.FindChild("Diodes/Diode"+Convert.ToString(i+1)).gameObject.active = false;			
			}
		}
	}
}
