/*
 * Shared base for menu screens and the in-game overlay menu. DoStandardTransition routes Release
 * events by element name, either to menu changes through TransitionManager or to sound, language,
 * shop and plugin actions. Back leads to OnBack. Three dialog windows share one callback slot.
 * Each window's button goes through OnDialogButtonPressed, which hides whichever window is open
 * and then forwards the answer. Input blocking and the DarkPlane overlay are undone in
 * OnApplicationPause. Whether the object is in the menus or in the game is decided once in Awake.
 */
using System;
using UnityEngine;
using System.Collections;
public class FlyMeMenuEventCallback : MenuEventCallback
{ 	
	/// <summary>
	/// Set on every DoStandardTransition call and invoked by OnMenuChanged, which is passed to
	/// ChangeMenu as the completion callback.
	/// </summary>
	private ActionDelegate listener = null;
	/// <summary>
	/// Shared by the plain, SMS and Tapjoy dialogs; showing any dialog replaces the previous
	/// callback.
	/// </summary>
	private DialogWindowManager.DialogDelegate dialogListener =  null;
	/// <summary>
	/// Created lazily on the first Wait call and keyed by the transform id that TransformManager
	/// returns.
	/// </summary>
	private System.Collections.Generic.Dictionary<int,ActionDelegate> waitListeners = null;
	private bool inMenu = false;
	public bool IsInMenu {
		get {
			return inMenu;
		}
	}
	public bool IsInGame {
		get {
			return !inMenu;
		}
	}
	/// <summary>
	/// These flags tell HideAllDialogs which window to close; it checks SMS before Tapjoy and falls
	/// back to the plain dialog when neither is set.
	/// </summary>
	private bool isSmsDialog = false;
	private bool isTapjoyDialog = false;
	/// <summary>
	/// Kept so that SetCameraSizeInGame can restore the size that was set before any widening.
	/// </summary>
	private float initCameraSize;
	

	/// <summary>
	/// Null or empty means none; otherwise it must name a ButtonBehavior in Elements.
	/// </summary>
	public string DisabledButtonName = string.Empty;

	private WrapperPlugin wrapperPlugin = null;
	private TapjoyController tapJoyPlugin = null;
	
	
	public void Awake ()
	{
		// The mode is decided by the presence of a Credits object when this object wakes.
		inMenu = GameObject.Find ("Credits") != null;
		initCameraSize = MenuCamera.orthographicSize;
	}
	
	public override bool OnUncaughtEvent (MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back) 
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Requires the ButtonSound and Diodes elements and a StarsCounter/Text child; ButtonLanguage
	/// is optional.
	/// </summary>
	public void DoStandardInit()
	{
		SetLanguageIcon ();
		SetSoundIcon ();
		SetStarsCounter ();
		InitDiodes ();
	}
	
	protected void SetLanguageIcon ()
	{
		if (!Elements.ContainsKey ("ButtonLanguage"))
						return;
		tk2dSprite button = Elements ["ButtonLanguage"].GetComponent<tk2dSprite> ();
		string frame = string.Empty;
		switch (LanguageManager.Instance.CurrentLanguage) {
		case Language.English:
			{
				frame = "iconeng";
				break;
			}
		case Language.Polish:
			{
				frame = "iconpl";
				break;
			}
		case Language.Francis:
			{
				frame = "iconfr";
				break;
			}
		case Language.Spanish:
			{
				frame = "iconesp";
				break;
			}
		case Language.German:
			{
				frame = "iconger";
				break;
			}
		case Language.Italian:
			{
				frame = "iconita";
				break;
			}
		case Language.Portuguese:
			{
				frame = "inonport";
				break;
			}
		case Language.Russian:
			{
				frame = "iconrus";
				break;
			}
		}

		button.spriteId = button.GetSpriteIdByName (frame);
	}
	
	/// <summary>
	/// Returns whether the event was handled; results carries the handler's own return value. It
	/// stays true for Back and for unhandled events.
	/// </summary>
	protected bool DoStandardTransition (MenuEvent evt, MenuElement element,ActionDelegate listener,out bool results)
	{
		if (element is ButtonBehavior && evt.Type == MenuEventType.Release) {
			SoundManager.Instance.ForcePlaySound ("Press", 0.7f);
		}
		this.listener = listener;
		results = true;
		if (evt.Type == MenuEventType.Release) 
		{
			if (element is ButtonBehavior) {
				// Resets every other button's frame before the action, so only the pressed one
				// looks pressed.
				UnclickEveryElse(element.name);
			}
			
			// These four open external overlays rather than change menus. The disabled button's
			// frame is put back because UnclickEveryElse just reset it to normal.
			if (element.name == "AchievementButton" ||
				    element.name == "HighscoresButton" ||
				    element.name == "TapJoy" ||
				    element.name == "TQPButton")
			{
				if (DisabledButtonName != null && DisabledButtonName != string.Empty)
					(Elements[DisabledButtonName] as ButtonBehavior).setFrame(BUTTON_FRAME.FRAME_DISABLED);
			}
				
			if (element.name == "BackButton") {
				results = OnBack ();
				return true;
			} else if (element.name == "InstructionButton") {
				results = OnInstruction ();
				return true;
			} else if (element.name == "AuthorsButton") {
				results = OnAuthors ();
				return true;
			} else if (element.name == "TQPButton") {
				results = OnTQP ();
				return true;
			} else if (element.name == "PlayHeavenButton") {
				results = OnPlayHeaven ();
				return true;
			} else if (element.name == "ShopButton") {
				results = OnShop ();
				return true;
			} else if (element.name == "HighscoresButton") {
				results = OnHighscores ();
				return true;
			} else if (element.name == "AchievementButton") {
				results = OnAchievements ();
				return true;
			} else if (element.name == "ButtonSound") {
				results = OnSoundSwitch ();
				return true;
			} else if (element.name == "ButtonLanguage") {
				results = OnLanguageChange ();
				return true;
			} else if (element.name == "HelpersButton") {
				results = OnGoToHelpers ();
				return true;
			} else if (element.name == "LotteryButton") {
				results = OnGoToLottery ();
				return true;
			} else if (element.name == "LevelsButton") {
				results = OnGoToLevels ();
				return true;
			} else if (element.name == "StarsButton") {
				results = OnGoToStars ();
				return true;
			} else if (element.name == "TapJoy") {
				results = OnGoToTapjoy ();
				return true;
			} else if (element.name == "AvatarsButton") {
				results = OnGoToAvatars ();
				return true;
			}
		}
					
		// Back goes to OnBack whatever the element is, and its result becomes the return value.
		if (evt.Type == MenuEventType.Back) {
			return OnBack ();
		}
		return false;
	}
	
	protected void InitDiodes ()
	{
		DiodeAnimator diodes = Elements ["Diodes"] as DiodeAnimator;
		diodes.InitDiodes ();
	}
	
	protected void SetSoundIcon ()
	{
		tk2dSprite button = Elements ["ButtonSound"].GetComponent<tk2dSprite> ();
		button.spriteId = button.GetSpriteIdByName (SoundManager.Instance.Enabled?"soundicon_1":"soundicon_2");
	}
	
	public void SetStarsCounter ()
	{
		StatisticsController stats = FindObjectOfType (typeof(StatisticsController)) as StatisticsController;
		tk2dTextMesh txtMesh = transform.FindChild ("StarsCounter/Text").GetComponent<tk2dTextMesh> ();
		txtMesh.text = Convert.ToString (stats.CounterStars);
		txtMesh.Commit ();
	}
	
	/// <summary>
	/// Centers the window on the camera's x and y while keeping the dialog's original z. Its
	/// buttons go through OnDialogButtonPressed, so the window is always hidden before the caller's
	/// callback runs.
	/// </summary>
	public void ShowDialog (string text, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		dialogListener = listener;
		DialogWindowManager dialog = MainManager.Menus ["DialogQuestionWindow"].EventCallback as DialogWindowManager;
		dialog.gameObject.SetActiveRecursively (true);
		dialog.gameObject.SetRendererEnabledRecursively (true);
		dialog.transform.position = new Vector3 (MenuCamera.transform.position.x, 
												MenuCamera.transform.position.y,
												dialog.InitialPosition.z);
		dialog.Set (text, buttons, OnDialogButtonPressed);
		MainManager.AddActiveMenu (dialog.name);
	}
	
	/// <summary>
	/// textId indexes the text table of the current language.
	/// </summary>
	public void ShowDialog (int textId, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		ShowDialog (LanguageManager.Instance.Text[textId], buttons, listener);
	}
	
	protected void HideDialog ()
	{
		DialogWindowManager dialog = MainManager.Menus ["DialogQuestionWindow"].EventCallback as DialogWindowManager;
		MainManager.CloseMenu (dialog.name);
		dialog.gameObject.SetActiveRecursively (false);
		dialog.gameObject.SetRendererEnabledRecursively (false);
	}	
	
	protected void HideAllDialogs ()
	{	
		if (isSmsDialog) {
			HideSmsDialog ();
			isSmsDialog = false;
		} else if (isTapjoyDialog) {
			HideTapjoyDialog ();
			isTapjoyDialog = false;
		} else {
			HideDialog ();
		}
	}
	
	protected void ShowSmsDialog (string text, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		isSmsDialog = true;
		dialogListener = listener;
		DialogWindowManager dialog = MainManager.Menus ["DialogWindowSms"].EventCallback as DialogWindowManager;
		dialog.gameObject.SetActiveRecursively (true);
		dialog.gameObject.SetRendererEnabledRecursively (true);
		// Unlike ShowDialog, the SMS and Tapjoy dialogs keep their current z rather than
		// InitialPosition.z.
		dialog.transform.position = new Vector3 (MenuCamera.transform.position.x, 
												MenuCamera.transform.position.y,
												dialog.transform.position.z);
		dialog.Set (text, buttons, OnDialogButtonPressed);
		MainManager.AddActiveMenu (dialog.name);
	}
	
	protected void ShowSmsDialog (int textId, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		ShowSmsDialog (LanguageManager.Instance.Text[textId], buttons, listener);
	}
	
	protected void HideSmsDialog ()
	{
		DialogWindowManager dialog = MainManager.Menus ["DialogWindowSms"].EventCallback as DialogWindowManager;
		MainManager.CloseMenu (dialog.name);
		dialog.gameObject.SetActiveRecursively (false);
		dialog.gameObject.SetRendererEnabledRecursively (false);
	}
	
	protected void ShowTapjoyDialog (string text, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		isTapjoyDialog = true;
		dialogListener = listener;
		DialogWindowManager dialog = MainManager.Menus ["DialogTapjoyWindow"].EventCallback as DialogWindowManager;
		dialog.gameObject.SetActiveRecursively (true);
		dialog.gameObject.SetRendererEnabledRecursively (true);
		dialog.transform.position = new Vector3 (MenuCamera.transform.position.x, 
												MenuCamera.transform.position.y,
												dialog.transform.position.z);
		dialog.Set (text, buttons, OnDialogButtonPressed);
		MainManager.AddActiveMenu (dialog.name);
	}
	
	protected void ShowTapjoyDialog (int textId, int buttons, DialogWindowManager.DialogDelegate listener)
	{
		ShowTapjoyDialog (LanguageManager.Instance.Text[textId], buttons, listener);
	}
	
	protected void HideTapjoyDialog ()
	{
		DialogWindowManager dialog = MainManager.Menus ["DialogTapjoyWindow"].EventCallback as DialogWindowManager;
		MainManager.CloseMenu (dialog.name);
		dialog.gameObject.SetActiveRecursively (false);
		dialog.gameObject.SetRendererEnabledRecursively (false);
	}
	
	/// <summary>
	/// Runs an ST.Wait transform on this object; when its list finishes, OnTransformWait calls the
	/// listener. Dictionary.Add throws if the id is already present.
	/// </summary>
	protected void Wait (float time,ActionDelegate listener)
	{
		ITransform wait = new ST.Wait (time);
		int id = TransformManager.Instance.AddTransform (gameObject, OnTransformWait, new ITransform[] { wait });
		if (waitListeners == null) {
			waitListeners = new System.Collections.Generic.Dictionary<int, ActionDelegate> ();
		}
		waitListeners.Add (id, listener);
	}
	
	/// <summary>
	/// Only YES opens the star shop; the forced flag is set right after ChangeMenu is called.
	/// </summary>
	protected void OnBuyStarAccept (DialogWindowManager dialog, int button)
	{
		if (button == DialogWindowManager.YES) {
			this.TransitionManager.ChangeMenu ("ShopStarsMenu", OnMenuChanged);
			ShopStarsMenuEventCallback.forced = true;
		}
	}
	
	/// <summary>
	/// On resume this undoes BlockInput, which runs before the PlayHaven and achievement overlays.
	/// </summary>
	public void OnApplicationPause (bool pause)
	{
		if (!pause && this.MainManager != null)
		{
			MainManager.EnableInput = true;
			Brighten();
		}
	}

	/// <summary>
	/// Only affects the game. Any aspect ratio narrower than about 1.51 is widened to keep the
	/// width a 1.5 screen would show. Example: 4:3 (1.333) with size 5 gives 5 * 1.5 / 1.333 =
	/// 5.625. When goToMenu is false, the size captured in Awake is restored. Wider screens are
	/// left unchanged.
	/// </summary>
	protected void SetCameraSizeInGame (bool goToMenu)
	{
		if (IsInGame == false)
			return;
				
		float fExpectedRatio = 1.5f;
		float fCurrentRatio = (float) Screen.width / (float) Screen.height;
		if (fCurrentRatio - fExpectedRatio < 0.01f) {
			if (goToMenu) {
				float extendedeOrtho = MenuCamera.orthographicSize * fExpectedRatio;
				float newOrtho = extendedeOrtho / fCurrentRatio;
				MenuCamera.orthographicSize = newOrtho;
			} else {
				MenuCamera.orthographicSize = initCameraSize;
			}
		}
	}
	
	protected void OnMenuChanged (string source,string destination)
	{
		if (listener != null) {
			listener ();
		}
	}
	
	private bool OnComingSoon ()
	{
		Debug.Log ("GO TO COMMING SOON");
		return true;
	}
	
	private bool OnInstruction ()
	{
		return TransitionManager.ChangeMenu ("InstructionsMenu", OnMenuChanged);
	}
	
	private bool OnAuthors ()
	{
		return TransitionManager.ChangeMenu ("Credits", OnMenuChanged);
	}
	
	/// <summary>
	/// Input is turned off at once; after 0.3 s BlockInput is cleared and the wrapper starts. The
	/// plugin is found on first use and cached.
	/// </summary>
	private bool OnTQP() {
		MainManager.EnableInput = false;
		Scheduler.Instance.AddTask(0.3f, () => 
		{
			MainManager.BlockInput = false;
			if (wrapperPlugin == null) {
				wrapperPlugin = (WrapperPlugin)FindObjectOfType(typeof(WrapperPlugin));
			}
			wrapperPlugin.startWrapper();
		});
		return true;
	}
	
	private bool OnPlayHeaven() {
		Debug.Log("GO TO PLAYHEAVEN");
		PlayHavenManager.instance.ShowCrossPromotionWidget();
		BlockInput();
		return true;
	}

	private bool OnShop ()
	{
		return TransitionManager.ChangeMenu ("ShopStarsMenu", OnMenuChanged);
	}
	
	private void BlockInput () {
		MainManager.EnableInput = false;
		Darken();
	}
	
	private void UnblockInput() {
		MainManager.EnableInput = true;
		Brighten();
	}
	
	private bool OnHighscores ()
	{
		Debug.Log ("GO TO HIGHSCORES");
		MainManager.EnableInput = false;
		Scheduler.Instance.AddTask(0.3f, () => {
			MainManager.BlockInput = false;
			if (wrapperPlugin == null) {
				wrapperPlugin = (WrapperPlugin)FindObjectOfType(typeof(WrapperPlugin));
			}
			wrapperPlugin.showLeaderboards();
		});
		return true;
	}
	
	private bool OnAchievements ()
	{
		Debug.Log ("GO TO ACHIEVEMENTS");
		AchievementManager.Instance.PostNotAddedAchivments ();
		// Input is blocked only when the achievements view reports that it could open.
		var canToggle = SocialManager.Instance.ShowAchievements();
		if (canToggle) {
			BlockInput();
		}
		return true;
	}
	
	private bool OnSoundSwitch ()
	{
		// Sound and language switches do nothing in LotteryMenu.
		if (name == "LotteryMenu") {
			return true;
		}
		
		SoundManager.Instance.Enabled = !SoundManager.Instance.Enabled;
		SoundManager.Instance.ForcePlaySound ("Press", 0.7f);
		
		// The new setting is saved through StatisticsController, which must exist in the scene.
		StatisticsController controller = FindObjectOfType (typeof(StatisticsController)) as StatisticsController;
		controller.SoundEnabled = SoundManager.Instance.Enabled;
		controller.NotifySave ();
		SetSoundIcon ();
		return true;
	}
	
	private bool OnLanguageChange ()
	{
		if (name == "LotteryMenu") {
			return true;
		}
		
		SoundManager.Instance.ForcePlaySound ("Press", 0.7f);
		// Reloads the current menu by changing to its own name; the language itself switches 0.3 s
		// later in DoDelay.
		this.TransitionManager.ChangeMenu (name, OnMenuChanged);
		StartCoroutine (DoDelay (0.3f));
		return true;
	}
	
	private bool OnGoToLottery ()
	{
		(Menus["LotteryMenu"].EventCallback as LotteryMenu).forced = false;
		(Menus ["LotteryMenu"].EventCallback as LotteryMenu).fromMenu = true;
		return TransitionManager.ChangeMenu ("LotteryMenu", OnMenuChanged);
	}
	
	private bool OnGoToLevels ()
	{
		return TransitionManager.ChangeMenu ("ShopWorldsMenu", OnMenuChanged);
	}
	
	private bool OnGoToStars ()
	{
		return TransitionManager.ChangeMenu ("ShopStarsMenu", OnMenuChanged);
	}
	
	private bool OnGoToHelpers ()
	{
		return TransitionManager.ChangeMenu ("ShopHelpersMenu", OnMenuChanged);
	}

	private bool OnGoToAvatars ()
	{
		return TransitionManager.ChangeMenu ("ShopAvatarsMenu", OnMenuChanged);
	}
	
	protected bool OnGoToTapjoy()
	{
		Debug.Log ("TAPJOY");
		
					
		if (tapJoyPlugin == null) {
			tapJoyPlugin = (TapjoyController) FindObjectOfType (typeof(TapjoyController));
		}
		PluginFactory.GetAnalytics().trackPageView("/Menu/Shop/Tapjoy");
		tapJoyPlugin.startTapjoy();
		return true;
	}
	
	/// <summary>
	/// While the wrapper overlay is up, Back is swallowed. In the menus, Back goes to
	/// WorldSelectionMenu, and from there it asks whether to quit using text 35. In game, it
	/// closes this menu and gives the game back its HUD, its menus and the input.
	/// </summary>
	private bool OnBack ()
	{ 
		if (WrapperPlugin.wrapperShown) {
			return true;
		}
		
		SoundManager.Instance.ForcePlaySound ("Press", 0.7f);
		if (IsInMenu) {
			if (name == "WorldSelectionMenu") {
				ShowDialog (35, DialogWindowManager.YES | DialogWindowManager.NO, OnExitAcceptance);
				return true;
			}
			return this.TransitionManager.ChangeMenu ("WorldSelectionMenu", OnMenuChanged);
		} else {
			// The in-game path requires a GameplayManager and a HelpGameplayMenu in the scene.
			GameplayManager manager = FindObjectOfType (typeof(GameplayManager)) as GameplayManager;
			manager.EnableGUI ();
			manager.EnableMenu ();
			this.MainManager.CloseMenu (name);
			HelpGameplayMenu menu = FindObjectOfType (typeof(HelpGameplayMenu)) as HelpGameplayMenu;
			menu.SetHelpersCountText ();
			SoundManager.Instance.PlayMusic ("BackgroundMusic");
			return true;
		}
	}
	
	private IEnumerator DoDelay (float time)
	{
		yield return new WaitForSeconds (time);
		int lang = (int)LanguageManager.Instance.CurrentLanguage;
		// Steps to the next language and wraps after the last one. With eight values, 7 becomes 0.
		// This relies on Language values running from 0 to count - 1.
		lang = (lang + 1) % Enum.GetValues (typeof(Language)).Length;
		LanguageManager.Instance.CurrentLanguage = (Language)lang;
		StatisticsController stats = FindObjectOfType (typeof(StatisticsController)) as StatisticsController;
		stats.Language = LanguageManager.Instance.CurrentLanguage;
		stats.NotifySave ();
		SetLanguageIcon ();
	}
	
	private void OnDialogButtonPressed (DialogWindowManager dialog, int button)
	{
		// Hiding first means a callback that opens another dialog is not closed by this call.
		HideAllDialogs ();
		if (dialogListener != null) {
			dialogListener (dialog, button);
		}
	}
	
	private void OnTransformWait (int id, GameObject obj, ITransform transform, TransformEventType t)
	{
		// Other transform events are ignored; the id must be in waitListeners, or the indexer
		// throws.
		if (t == TransformEventType.OnListFinished) {
			if (waitListeners [id] != null) {
				waitListeners [id] ();
			}
		}
	}

	private void UnclickEveryElse(string buttonName) {
		foreach (var element in Elements.Values) {
			var button = element as ButtonBehavior;
			if (button != null && button.name != buttonName)
				button.setFrame(BUTTON_FRAME.FRAME_NORMAL);
		}
	}
	
	/// <summary>
	/// On YES, input is disabled and the app quits after 0.2 s; NO does nothing more because the
	/// dialog is already hidden.
	/// </summary>
	private void OnExitAcceptance (DialogWindowManager dialog, int button)
	{

		if (button == DialogWindowManager.YES) {
			ActionDelegate listener = () => {			
				Debug.Log ("QUIT");
				Application.Quit ();
			};
			
			this.MainManager.EnableInput = false;
			Scheduler.Instance.AddTask (0.2f, listener);
		} 

	}
	
	/// <summary>
	/// In the menus only, DarkPlane is moved onto the camera's x and y, twice the near distance
	/// from the camera's z, and shown; in game nothing happens.
	/// </summary>
	private void Darken() {
		if (inMenu) {
			GameObject darkPlane = GameObject.Find("DarkPlane");
			darkPlane.transform.position = new Vector3(MenuCamera.transform.position.x, 
				MenuCamera.transform.position.y, MenuCamera.transform.position.z + 2 * MenuCamera.near);
			darkPlane.renderer.enabled = true;
		}
	}
	
	private void Brighten() {
		if (inMenu) {
			GameObject darkPlane = GameObject.Find("DarkPlane");
			darkPlane.renderer.enabled = false;
		}
	}
}
