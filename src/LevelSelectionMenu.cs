/*
 * Runs a scrolled level picker for the world held in Theme. OnLoad fills each "LevelN" button
 * under the "Ekran" window with a "world-level" label, a theme sprite, three star sprites from
 * StageMemory and a lock based on StatisticsController, then scrolls to the last played level of
 * that world. Every frame, SetLevelNumber works out which element is centred in the window,
 * enlarges that button and shrinks the previous one back. A click on an off-centre button scrolls
 * to it. A click on the centred one starts that level if it is available, otherwise it plays a
 * fail sound.
 */
using UnityEngine;
using System;

public class LevelSelectionMenu : FlyMeMenuEventCallback
{
	/// <summary>
	/// 1-based number of the button that is currently enlarged, or -1 when none is; -1 also makes
	/// the next SetLevelNumber treat any result as a change.
	/// </summary>
	private int currentLevelNumber = -1;
	private Vector3 normalSize;
	private Vector3 currentSize;
	
	/// <summary>
	/// Multiplies every component of the 120 x 120 x 1 base scale, so the default 1.6 gives the
	/// centred button a scale of 192 x 192 x 1.6.
	/// </summary>
	public float CurrentLevelButtonPercentSize = 1.6f;
	
	/// <summary>
	/// Number of consecutive LevelN children found by InitButtons; SetLevelNumber only touches
	/// buttons 1 to levelCount.
	/// </summary>
	private int levelCount;
	
	private ActionDelegate listener;
	
	private string[] backgroundTextures;
	
	private StatisticsController stats;
	private StageMemory stageMemory;

    private ScrollableWindow window;

    public WorldTheme Theme;

	[HideInInspector]
	public WorldTheme[] WorldTypes = (WorldTheme[])Enum.GetValues(typeof(WorldTheme));


	
	public void Awake () {
		base.Awake();
		enabled = true;
		
		// Both lookups must come before LoadBackgroundTextures, which sizes its array from
		// stats.ThemeCount.
		stats = (StatisticsController)GameObject.FindObjectOfType(typeof(StatisticsController));
		stageMemory  = (StageMemory)GameObject.FindObjectOfType(typeof(StageMemory));

		LoadBackgroundTextures();
    }
	
	public void Update(){
		SetLevelNumber();
	}
	
	/// <summary>
	/// InitButtons has to run before SetLevelNumber because it sets levelCount, and both sizes must
	/// be set first because SetLevelNumber applies them.
	/// </summary>
	public override void OnLoad(){
        window = Elements["Ekran"] as ScrollableWindow;

		DoStandardInit();
		InitBackground();
        InitButtons();
		
		normalSize = new Vector3(120.0f, 120.0f, 1.0f);
		currentSize = normalSize * CurrentLevelButtonPercentSize;
		
		TurnOffDiodes();
		
        // Resetting to -1 makes the SetLevelNumber call below enlarge the centred button even when
        // it is the same level as on the previous visit.
        currentLevelNumber = -1;

        Debug.Log("Ostatni level w swiecie: " + Theme + " to " + stats.LastLevel[Theme]);
        // LastLevel is 1-based and window elements are 0-based, so a last level of 3 scrolls to
        // element 2.
        window.Position = window.NumberToPosition(stats.LastLevel[Theme]-1);
        window.UpdateElementPositions();

		SetLevelNumber();

		(Elements["Diodes"] as DiodeAnimator).InitDiodes();
	}
	
	/// <summary>
	/// Keeps the listener for OnMenuChanged, then returns DoStandardTransition's result when it
	/// handles the event and true otherwise.
	/// </summary>
	public override bool OnEventEnd(MenuElement element, MenuEvent evt, ActionDelegate listener){
		this.listener = listener;

		bool value;
		if(DoStandardTransition(evt, element, listener, out value))
			return value;
		
		return true;
	}
	
	private void InitButtons(){
		levelCount = 0;
		
		// Counting stops at the first missing "Ekran/LevelN" child, so levels must be numbered
		// without gaps, and each level found needs a matching "ButtonN" element.
		while(true){
			Transform t = this.transform.FindChild("Ekran/Level" + Convert.ToString(levelCount+1));
			if(t == null)
				return;
			
			ProcedurallyAnimatedButton button = Elements["Button" + Convert.ToString(levelCount+1)] as ProcedurallyAnimatedButton;
			button.OnClick += OnButtonClicked;
			
			// The label is the 1-based world number followed by the level: theme number 1 and the
			// third button give "2-3".
			string text = Convert.ToString(1+LevelOrder.ThemeToNumber(Theme))+"-"+Convert.ToString(levelCount+1);
			tk2dTextMesh textMesh = button.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
			
			textMesh.text = text;
			textMesh.Commit();
			
            tk2dSprite sprite = button.GetComponent<tk2dSprite>();
            sprite.spriteId = sprite.GetSpriteIdByName("levelbox_" + (int)Theme);
            
            // Star indices 0 to 2 are cast to StageState.StarType by IsStarEnabled.
            SetStar(button.transform.FindChild("Star1").gameObject, IsStarEnabled(Theme, levelCount + 1, 0));
            SetStar(button.transform.FindChild("Star2").gameObject, IsStarEnabled(Theme, levelCount + 1, 1));
            SetStar(button.transform.FindChild("Star3").gameObject, IsStarEnabled(Theme, levelCount + 1, 2));
            
            if (IsLevelUnblocked((int)Theme, levelCount + 1))
            {
				button.transform.FindChild("Lock").renderer.enabled = false;
			}
			else
			{
				button.transform.FindChild("Lock").renderer.enabled = true;
			}
			
			++levelCount;
		}
	}
	
	private void InitBackground(){
        tk2dSprite sprite = this.transform.FindChild("Background").GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(backgroundTextures[(int)Theme]);
	}
	
	//levels are numbered from 1, every animations are numbered from zero
	private void OnButtonClicked(ProcedurallyAnimatedButton button, ProcedurallyAnimatedButton.EventType t){
        int world = 0;
        // The level number is the last character of the button name read as a digit: "Button4"
        // gives '4' - '0' = 4.
        int level = Convert.ToInt32(button.name[button.name.Length - 1] - '0');
		
		ScrollableWindow window = Elements["Ekran"] as ScrollableWindow;
		
		// The first click on a button only centres it; loading needs a click on the button that is
		// already centred.
		if (level-1 == window.ActiveElementNumber)
		{
			if(IsLevelUnblocked(world, level))
            {
                LoadLevel(Theme, level);
                // Theme number 1 and level 3 log the page "/Game/World2/Level3".
                PluginFactory.GetAnalytics().trackPageView("/Game/World" + (LevelOrder.ThemeToNumber(Theme) + 1) + "/Level" + level);
            }else{
				SoundManager.Instance.PlaySound("Fail");
			}
		}else{
			window.MoveToNumber(level-1);
		}
	}
	
	/// <summary>
	/// The static LevelStarter fields keep their values across the scene load and tell the game
	/// scene which world and level to start.
	/// </summary>
	private void LoadLevel(WorldTheme world, int level){
		LevelStarter.ThemeToLoad = world;
        LevelStarter.LevelNumberToLoad = level;
		LevelStarter.LevelLoadFromMenu = true;
		LevelStarter.WasRateShowUntilLastMenu = false;
		
		SoundManager.Instance.PlaySound("Press");
		// Switches to the Loading menu before the game scene load begins.
		TransitionManager.ChangeMenu("Loading", null);
		Application.LoadLevel("scn_game");
	}
	
	/// <summary>
	/// Acts only when the centred number changes; -1 and numbers outside 1 to levelCount are
	/// skipped for both the old and the new button.
	/// </summary>
	private void SetLevelNumber(){
        int number = CalculateCurrentLevelNumber();
		if (number != currentLevelNumber){
			if (currentLevelNumber > 0 && currentLevelNumber <= levelCount){
				ProcedurallyAnimatedButton oldButton = Elements["Button" + Convert.ToString(currentLevelNumber)] as ProcedurallyAnimatedButton;
				oldButton.CancelTransform();
				oldButton.transform.localScale = normalSize;
			}
			
			currentLevelNumber = number;
			
			if (currentLevelNumber > 0 && currentLevelNumber <= levelCount){
				ProcedurallyAnimatedButton button = Elements["Button" + Convert.ToString(currentLevelNumber)] as ProcedurallyAnimatedButton;
				button.CancelTransform();
				button.transform.localScale = currentSize;
			}
		}
	}
	
	/// <summary>
	/// Maps the window Position onto element indices by multiplying it by the element count minus
	/// one, and counts a level as centred only within 0.35 of a whole index. With 8 elements,
	/// Position 0.3 gives 2.1, which rounds to 2 and is off by 0.1, so level 3; Position 0.2 gives
	/// 1.4, off by 0.4, so -1.
	/// </summary>
	private int CalculateCurrentLevelNumber(){
		ScrollableWindow window = Elements["Ekran"] as ScrollableWindow;
		
		float pos = window.Position*(window.Elements.Length-1);
		float modPos = Mathf.Round(pos);
		
		if(Mathf.Abs(pos-modPos) < 0.35f){
			return 1+(int)modPos;
		}else{
			return -1;
		}
	}
	
	private void OnMenuChanged(string source, string destination){
		if (listener != null)
			listener();
	}
	
    /// <summary>
    /// The stage is looked up by theme index and 1-based level, and the star number 0 to 2 selects
    /// the StarType checked.
    /// </summary>
    private bool IsStarEnabled(WorldTheme theme, int level, int starNumber)
    {
        StageState stage = stageMemory.GetStage((int)theme, level);
        
        return stage.IsUnlocked((StageState.StarType)starNumber);
    }

    /// <summary>
    /// Reads availability from the menu's Theme, indexed by the 1-based level number.
    /// </summary>
    private bool IsLevelUnblocked(int world, int level)
    {
        return stats.LevelAvailable[Theme][level];
    }
	
	private void SetStar(GameObject obj, bool enabled){
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		if(enabled){
			sprite.spriteId = sprite.GetSpriteIdByName("levelstar_full");
		}else{
			sprite.spriteId = sprite.GetSpriteIdByName("levelstar_empty");
		}
	}
	
	/// <summary>
	/// Deactivates Diode1 to Diode8 under "Diodes" before OnLoad calls DiodeAnimator.InitDiodes.
	/// </summary>
	private void TurnOffDiodes(){
		for(int i=1;i<=8;i++){
			transform.Find("Diodes/Diode"+i).gameObject.active = false;			
		}
	}
	
	private void LoadBackgroundTextures(){
		// One slot per theme plus one, indexed by the enum's integer value; InitBackground picks
		// the entry for Theme.
		backgroundTextures = new string[stats.ThemeCount+1];
        backgroundTextures[(int)WorldTheme.Theme1] = "Theme1_illu1";
        backgroundTextures[(int)WorldTheme.Theme2] = "Theme2_illu";
        backgroundTextures[(int)WorldTheme.Theme3] = "Theme3_illu1";
        backgroundTextures[(int)WorldTheme.Theme4] = "Theme4_illu1";
        backgroundTextures[(int)WorldTheme.Theme5] = "Theme5_illu1";
        backgroundTextures[(int)WorldTheme.Theme6] = "Theme6_illu1";
    }
		
	private int GetInitElementNumber(){
		
		for(int level = 7;level>=0; level--){
			if (IsLevelUnblocked(0, level)){
				return level-1;
			}
		}
		
		return 8;
	}
}
