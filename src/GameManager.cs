/*
 * Runs one level session. Start caches scene components, and StartGame loads a stage, or resets it
 * on a user restart, then picks the opening state. ChangeState shows or hides the arrows, the map
 * scrolling and the light input for each state. RestartGame and DoRestartGame handle lost lives,
 * the skip-level offer and game over; FinishGame records stars, score and achievements;
 * RunNextLevel hands off to the next scene through LevelStarter. Dialog and fade callbacks
 * continue these flows later, so fields such as fullReset, tutorialNumber and loseLifeCounter
 * carry state between a call and its callback.
 */
using UnityEngine;
using System;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Joined by GetStageFileName into a resource path of the form catalog/set + theme/stage.
    /// </summary>
    private const string STAGE_CATALOG = "Levels";
    private const string SET_CATALOG = "set";

    private GameplayManager gameplayManager = null;
    private StageManager stageManager = null;
    private StatisticsController stats = null;
    private MapScrollBehaviour mapScroll = null;
    private DirectionBehaviour arrowAvatar = null;
    private DirectionBehaviour arrowLady = null;
    private LightManager lightManager = null;
    private GUIBehaviour guiBehaviour = null;
    private FrameManagerBehaviour frameManager = null;
    private StageMemory stageMemory = null;
    private bool isDark = false;
    private AvatarCameraBehaviour cameraBehaviour = null;
    private HandsBehaviour hands = null;
    private PauseGameplayMenu pauseMenu = null;
    private HelpGameplayMenu helpMenu = null;
    /// <summary>
    /// Counts restarts not forced by the user since the last fresh stage load; it drives the
    /// skip-level offer and is reset when that offer is shown.
    /// </summary>
    private int loseLifeCounter = 0;
    private AvatarGameplayBehaviour avatar = null;
    private ObjectManager objectManager = null;
	
	LifeBehaviour lifeBehaviour = null;

    #region Game states    
    public enum GameState {
        STATE_INIT,
        STATE_PLAY,
        STATE_PAUSE,
        STATE_TUTORIAL,
        STATE_GAME_OVER,
        Menu
    }
    private GameState currState = GameState.STATE_INIT;
    #endregion

    /// <summary>
    /// Theme and stage currently loaded, exposed as CurrTheme and CurrStage and set by
    /// StartGame(int, int).
    /// </summary>
    private int currSet = 1;
    private int currNumber = 1;
    private int tutorialNumber = 0;
    /// <summary>
    /// Stored by RestartGame so DoRestartGame can read it later, including when it runs from the
    /// skip dialog callback.
    /// </summary>
    private bool fullReset = false;

	/// <summary>
	/// Set only by StartGame(int, int). Next-level lookup, the rate prompt and the skip offer read
	/// it.
	/// </summary>
	public int CurrentLevelNumber {
		get;
		private set;
	}
    
    // Use this for initialization
    void Start () {
        // Every other method uses these references, so Start must have run before any game API
        // call.
        gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
        stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
        stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
        mapScroll = FindObjectOfType(typeof(MapScrollBehaviour)) as MapScrollBehaviour;
        arrowAvatar = GameObject.Find("ArrowAvatar").GetComponent<DirectionBehaviour>();
        arrowLady = GameObject.Find("ArrowLady").GetComponent<DirectionBehaviour>();
        lightManager = GameObject.Find("LightManager").GetComponent<LightManager>();
        guiBehaviour = GameObject.Find("GameUI").GetComponent<GUIBehaviour>();
        frameManager = GameObject.Find("FrameManager").GetComponent<FrameManagerBehaviour>();
        stageMemory = GameObject.Find("StageMemory").GetComponent<StageMemory>();
        cameraBehaviour = FindObjectOfType(typeof(AvatarCameraBehaviour)) as AvatarCameraBehaviour;
        hands = FindObjectOfType(typeof(HandsBehaviour)) as HandsBehaviour;
        pauseMenu = FindObjectOfType(typeof(PauseGameplayMenu)) as PauseGameplayMenu;
        helpMenu = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;
        avatar = FindObjectOfType(typeof(AvatarGameplayBehaviour)) as AvatarGameplayBehaviour;
        objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
		lifeBehaviour = FindObjectOfType(typeof(LifeBehaviour)) as LifeBehaviour;
    }
	
	// Update is called once per frame
	void Update () {
	}

    #region Internal state properties
    public GameState CurrState {
        get { return currState; }
    }

    public int CurrTheme {
        get { return currSet; }
        set { currSet = value; }
    }

    public int CurrStage {
        get { return currNumber; }
        set { currNumber = value; }
    }
    #endregion   

    #region Game state API
    /// <summary>
    /// The new state is recorded first. STATE_PAUSE, STATE_GAME_OVER and Menu only record it, with
    /// no preparation.
    /// </summary>
    public void ChangeState(GameState state) {
        currState = state;
        switch (state) {
            case GameState.STATE_INIT:
                PrepareInitState();
                break;
            case GameState.STATE_PLAY:
                PreparePlayState();
                break;
            case GameState.STATE_TUTORIAL:
                PrepareTutorialState();
                break;
        }
    }
    #endregion
    
    #region Internal state preparing
    /// <summary>
    /// Shows instruction tutorialNumber over a darkened screen; a press hides it and calls
    /// OnTutorialHidden. Menus and light input stay blocked until then.
    /// </summary>
    void PrepareTutorialState() {
        hands.ShowTapHand();
        gameplayManager.ShowInstruction(tutorialNumber, OnTutorialHidden, GameplayManager.InstructionHideAction.PRESS);
        gameplayManager.Darken(null);
        cameraBehaviour.enabled = true;
        guiBehaviour.Refresh();
        lightManager.unregisterInput();
        pauseMenu.Blocked = true;
        helpMenu.Blocked = true;
        arrowAvatar.HideArrow();
        arrowAvatar.gameObject.active = false;
        arrowLady.HideArrow();
        arrowLady.gameObject.active = false;
    }

    /// <summary>
    /// Enters play first, then brightens; the menus are unblocked only after brightening ends.
    /// </summary>
    void OnTutorialHidden() {
        hands.Hide();
        ChangeState(GameState.STATE_PLAY);
        gameplayManager.Brighten(OnBrightenAfterTutorial);
    }

    void OnBrightenAfterTutorial() {
        // The menus unlock 0.1 s after brightening completes.
        Scheduler.Instance.AddTask(0.1f, () =>
            {
                pauseMenu.Blocked = false;
                helpMenu.Blocked = false;
            });
    }
    
    /// <summary>
    /// Map overview mode, used for large stages. The arrows are anchored at both avatars'
    /// positions, swipe scrolling starts centred on the avatar, and light input is switched off.
    /// </summary>
    void PrepareInitState() {
        Debug.Log("PrepareInitState");
        GameObject avatar = GameObject.Find("Avatar");
        GameObject avatarLady = GameObject.Find("AvatarLady");

        arrowAvatar.SetReferencePoint(avatar.transform.position);
        arrowAvatar.gameObject.active = true;
        arrowLady.SetReferencePoint(avatarLady.transform.position);
        arrowLady.gameObject.active = true;

        mapScroll.gameObject.active = true;
        mapScroll.StartSwipe();
        mapScroll.CenterOnAvatar();
        guiBehaviour.Refresh();
        lightManager.unregisterInput();
    }
    
    /// <summary>
    /// Unpauses gameplay, hides the arrows and map scrolling, and hands input to the light manager.
    /// </summary>
    void PreparePlayState() {
        Debug.Log("PreparePlayState");
        gameplayManager.UnpauseGame();
        
        arrowAvatar.HideArrow();
        arrowAvatar.gameObject.active = false;
        arrowLady.HideArrow();
        arrowLady.gameObject.active = false;

        mapScroll.gameObject.active = false;
        mapScroll.StopSwipe();
        lightManager.registerInput();
        guiBehaviour.Refresh();
    }
    #endregion

    #region Game API
    /// <summary>
    /// Saves this theme and stage as the last played. For example, theme 2 and stage 5 load
    /// "Levels/set2/5".
    /// </summary>
    public void StartGame(int theme, int stage) {
        CurrTheme = theme;
        CurrStage = stage;
		CurrentLevelNumber = stage;

		stats.LastWorld = (WorldTheme)theme;
		stats.LastLevel[(WorldTheme)theme] = stage;
		stats.NotifySave();

        string fileName = GetStageFileName(theme, stage);
        Debug.Log("Wczytuje z pliku " + fileName);
        StartGame(fileName, false);
    }

    #region Loading next level
    /// <summary>
    /// When LevelOrder reports a next level, the game scene reloads with it if it is in the current
    /// theme or its world is available. Otherwise the menu scene opens on that theme, and that
    /// theme's last level is set to 1. With no next level, the menu opens with the coming-soon flag
    /// set.
    /// </summary>
    public void RunNextLevel() {
        Debug.Log("URUCHAMIAM NAST LEVEL");
        LevelStarter.LevelLoadFromMenu = false;

        WorldTheme themeToLoad;
        int levelNumberToLoad;
        if (LevelOrder.GetNextLevel(WorldManager.Instance.CurrTheme, CurrentLevelNumber, out themeToLoad, out levelNumberToLoad))
        {
            LevelStarter.ThemeToLoad = themeToLoad;
            LevelStarter.LevelNumberToLoad = levelNumberToLoad;
            if (themeToLoad == WorldManager.Instance.CurrTheme || stats.WorldAvailable[themeToLoad])
            {

                MainMenuManager.Instance.TransitionManager.ChangeMenu("Loading", null);

                // The world number is ThemeToNumber + 1, so theme number 0, level 3 gives
                // "/Game/World1/Level3".
                PluginFactory.GetAnalytics().trackPageView("/Game/World" + (LevelOrder.ThemeToNumber(themeToLoad) + 1) + "/Level" + levelNumberToLoad);
                Application.LoadLevel("scn_game");
            }
            else
            {
                MainMenuManager.Instance.TransitionManager.ChangeMenu("Loading", null);
                Debug.Log("RESTARTUJE SCENE");
                LevelStarter.GoToCommingSoonInMenu = false;
                LevelStarter.ThemeToSetInMenu = themeToLoad;
                stats.LastWorld = themeToLoad;
                stats.LastLevel[themeToLoad] = 1;
                Application.LoadLevel("scn_menu");
            }
        }
        else
        {
            LevelStarter.GoToCommingSoonInMenu = true;
            Application.LoadLevel("scn_menu");
        }
    }
    #endregion

    /// <summary>
    /// With userRestart set, the current stage is reset in place and loseLifeCounter is kept;
    /// otherwise the stage is loaded from data and the counter restarts at 0.
    /// </summary>
    private void StartGame(string data, bool content, bool userRestart) {
        (FindObjectOfType(typeof(MagnesBehaviour)) as MagnesBehaviour).StopPullIn();
		
        if (!userRestart)
        {
            loseLifeCounter = 0;
            stageManager.LoadStage(data, content);
        }
        else
        {
            stageManager.ResetStage(true);
        }
        helpMenu.OnLevelStart();
        isDark = false;
        gameplayManager.ResetValues();
        // Gameplay stays paused until a state is chosen below; PreparePlayState or the dialog and
        // fade flows unpause it.
        gameplayManager.PauseGame();
        guiBehaviour.Refresh();

        hands.HideImmediately();

        SummaryBehaviour summary = FindObjectOfType(typeof(SummaryBehaviour)) as SummaryBehaviour;
        summary.SetGraphic(WorldManager.Instance.CurrTheme);

        if (!LevelStarter.LevelLoadFromMenu
            && CurrentLevelNumber == 5
            && stats.ShouldShowRate
            && !LevelStarter.WasRateShowUntilLastMenu
            && CurrTheme != 1 
            && !userRestart)
        {
            // The rate prompt appears at most once between menu visits: only on level 5 reached
            // from a previous level, outside theme 1, and not on a restart. The state choice is
            // deferred to OnRateDialogClicked.
            LevelStarter.WasRateShowUntilLastMenu = true;
            string rateText = LanguageManager.Instance.Text[241];
            cameraBehaviour.enabled = true;
            gameplayManager.ShowDialog(rateText, 3, OnRateDialogClicked);
        }
        else if (stageManager.WidthInTiles > 30 || stageManager.HeightInTiles > 20)
        {
            // Stages wider than 30 tiles or taller than 20 start in the darkened map overview with
            // the move hand shown. OnRateDialogClicked and OnGameOverFinish apply the same test.
            hands.HideImmediately();
            hands.ShowMoveHandImmediately();
            pauseMenu.Blocked = true;
            helpMenu.Blocked = true;
            gameplayManager.Darken(OnBeginDarkenFinished);
            ChangeState(GameState.STATE_INIT);
        }
        else
        {
            // GetTutorialNumber returns -1 when the level has no tutorial, and then play starts
            // directly.
            tutorialNumber = GetTutorialNumber((WorldTheme)CurrTheme, CurrStage);
            if (tutorialNumber == -1)
            {
                ChangeState(GameState.STATE_PLAY);
            }
            else
            {
                ChangeState(GameState.STATE_TUTORIAL);
            }
        }

        avatar.ForceXDirection(AvatarGameplayBehaviour.XDirection.Right);

        foreach (GateBehaviour gate in objectManager.Gates)
        {
            gate.Restart();
        }

        AvatarTypeBehaviour avatarType = FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
            avatarType.ResetVisiblility();

        frameManager.MakeFrame();
        frameManager.SetGraphics();

		// Forces a full collection after loading the stage, then syncs the life display.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		
		lifeBehaviour.SynchronizeLifes();
    }

    public void StartGame(string data, bool content) {
        StartGame(data, content, false);
    }
    
    void OnBeginDarkenFinished() {
        isDark = true;
    }

    /// <summary>
    /// Each loss not forced by the user adds to loseLifeCounter. Skipping is offered when a locked
    /// next level exists, the counter exactly equals SkipLevelLifes, enough stars are owned and
    /// this is not level 8. For example, with SkipLevelLifes 3 the offer comes on the third loss,
    /// and the counter reset means three more losses before the next one.
    /// </summary>
    public void RestartGame(bool fullReset, bool forceByUser) {
        avatar.ForceXDirection(AvatarGameplayBehaviour.XDirection.Right);
        this.fullReset = fullReset;
		if (!forceByUser)
			loseLifeCounter++;
		
		WorldTheme theme;
		int level;
        if (LevelOrder.GetNextLevel(WorldManager.Instance.CurrTheme, CurrentLevelNumber, out theme, out level)
            && stats.LevelAvailable[theme][level] == false
            && loseLifeCounter == Prices.SkipLevelLifes
            && stats.CounterStars >= Prices.SkipLevelPrice
            && CurrentLevelNumber != 8)
        {
            string infoText = LanguageManager.Instance.Text[205];
            // Fills the price and owned-star placeholders in the localized text.
            infoText = infoText.Replace("[merch_price]", Convert.ToString(Prices.SkipLevelPrice));
            infoText = infoText.Replace("[stars_owned]", Convert.ToString(stats.CounterStars));
            
            loseLifeCounter = 0;
            gameplayManager.ShowDialog(infoText, 3, OnSkipDialogClicked);
        }
        else
        {
            DoRestartGame();
            // A user restart also clears added lights and resets the stage through StartGame,
            // keeping the loss counter.
            if (forceByUser)
            {
                stageManager.ClearAdditionalLights();
                StartGame(string.Empty, true, true);
            }
        }
    }

    void OnSkipDialogClicked(DialogWindowManager manager, int button)
    {
        // Button 2 restarts the level. Any other button unlocks the next level, deducts the price
        // from the stars, saves and loads it; the star balance is not rechecked here.
        if (button == 2)
        {
            DoRestartGame();
        }
        else
        {
            WorldTheme nextTheme;
            int nextNumber;
            LevelOrder.GetNextLevel(WorldManager.Instance.CurrTheme, CurrentLevelNumber, out nextTheme, out nextNumber);
            stats.LevelAvailable[nextTheme][nextNumber] = true;

            stats.CounterStars -= Prices.SkipLevelPrice;
            stats.NotifySave();
            RunNextLevel();
        }
    }

    void DoRestartGame()
    {
        // Returns gameplay to normal after a loss: dialog position, pause, brightness, the lady's
        // state and avatar visibility. The stage reset is told whether lives have dropped below
        // zero.
        GameObject.Find("Summary/DialogWindow").transform.localPosition = Vector3.zero;
        gameplayManager.UnpauseGame();
        gameplayManager.BrightenImmediately();
        AvatarLadyBehaviour avatarLady = FindObjectOfType(typeof(AvatarLadyBehaviour)) as AvatarLadyBehaviour;
        avatarLady.State = AvatarLadyBehaviour.AvatarLadyState.Normal;

        AvatarTypeBehaviour avatarType = FindObjectOfType(typeof(AvatarTypeBehaviour)) as AvatarTypeBehaviour;
        avatarType.ResetVisiblility();

        if (fullReset)
        {
            gameplayManager.ResetValues();
        }
        stageManager.ResetStage(gameplayManager.CurrLifes < 0);
		
		// Below zero lives, time measuring stops. Without fullReset, the game-over sequence runs
		// and OnGameOverFinish continues later; with it, values reset and the map overview starts.
		if (gameplayManager.CurrLifes < 0) {
            lightManager.disableTimeMeasure();
            if (!fullReset)
            {
                SoundManager.Instance.PlaySound("RestartOutOfLife", 0.6f);
                gameplayManager.PauseGame();
                gameplayManager.Darken(null);

                currState = GameState.STATE_GAME_OVER;
                gameplayManager.ShowGameOver(OnGameOverFinish);

                foreach (GateBehaviour gate in objectManager.Gates)
                {
                    gate.Restart();
                }
            }
            else
            {
                gameplayManager.ResetValues();
                ChangeState(GameState.STATE_INIT);
            }
		}

        // The first lost life in a save is given back once, through the help menu, and the saved
        // flag stops it repeating.
        if (!stats.WasFirstLifeLost && gameplayManager.CurrLifes < gameplayManager.TotalLifes)
        {
            HelpGameplayMenu helpGameplay = FindObjectOfType(typeof(HelpGameplayMenu)) as HelpGameplayMenu;
            helpGameplay.ForceAddLife();
            stats.WasFirstLifeLost = true;
            stats.NotifySave();
        }
    }

    void OnGameOverFinish()
    {
        // Unblocks the menus, resets values and reopens the stage in overview or play, using the
        // same large-stage test as StartGame.
        helpMenu.Blocked = false;
        pauseMenu.Blocked = false;
        gameplayManager.ResetValues();
        if (stageManager.WidthInTiles > 30 || stageManager.HeightInTiles > 20)
        {
            ChangeState(GameState.STATE_INIT);
        }
        else
        {
            gameplayManager.Brighten(null);
            gameplayManager.UnpauseGame();
            ChangeState(GameState.STATE_PLAY);
        }
        foreach (GateBehaviour gate in objectManager.Gates)
        {
            gate.Restart();
        }
    }

    public void FinishGame() {
        Debug.Log("Finish Game: theme=" + CurrTheme + ", stage=" + CurrStage);
        FinishGame(CurrTheme, CurrStage);
    }

    /// <summary>
    /// The star counter changes by the difference in stars before and after unlocking. For example,
    /// 1 star before and 3 after adds 2 to CounterStars.
    /// </summary>
    public void FinishGame(int themeNum, int stageNum) {
        StageState stage = stageMemory.GetStage(themeNum, stageNum);
        stage.Finish();

        int prevStars = stage.GetStarsNum();
        stage.UnlockStar(StageState.StarType.STAR_DIAMOND, (gameplayManager.CurrDiamonds == gameplayManager.TotalDiamonds));
        // The time star needs TotalTime to exceed FullTime.
        stage.UnlockStar(StageState.StarType.STAR_TIME, (gameplayManager.TotalTime - gameplayManager.FullTime > 0));
        stage.UnlockStar(StageState.StarType.STAR_LIFE, (gameplayManager.CurrLifes == gameplayManager.TotalLifes));
        int currStars = stage.GetStarsNum();
        
        stats.CounterStars += currStars - prevStars;

        int score = gameplayManager.Score;
        // Only a higher score replaces the stored one.
        if (score > stage.GetScore()) {
            stage.SetScore(score);
        }

        if (stage.GetStarsNum() == StageState.NUM_STARS)
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_TWINKLE);
        }
        
        if (stageMemory.IsThemeFinished(themeNum))
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_FLIGHT_CONTROL);
        }

        if (stageMemory.IsThemeAwarded(themeNum))
        {
            AchievementManager.Instance.OnAchievement(AchievementType.ACHV_STAR_CROSSED);
        }

        stageMemory.Save();
        stats.NotifySave();
    }

    /// <summary>
    /// Fetches the player's leaderboard entry for the current theme; OnScoresLoaded reports the
    /// theme's point total from stageMemory if it beats that entry, treating a null entry as 0.
    /// </summary>
    private void UpdateLeaderboard() {
        SocialManager.Instance.LoadScoresForUser(CurrTheme, SocialManager.Instance.User, OnScoresLoaded);
    }

    private void OnScoresLoaded(UnityEngine.SocialPlatforms.IScore score) {
        Debug.Log("OnScoresLoaded: compare scores");
        long prevScore = 0;
        if (score == null)
        {
            Debug.Log("Score is null");
        }
        else {
            prevScore = score.value;
        }

        int currScore = stageMemory.GetPoints(CurrTheme);
        if (currScore > prevScore) {
            Debug.Log("OnScoresLoaded: update score");
            SocialManager.Instance.ReportScore(CurrTheme, currScore);
        }
    }

    private string GetStageFileName(int setNum, int stageNum) {
        string number = stageNum.ToString();
        string subDir = SET_CATALOG + setNum;
        return STAGE_CATALOG + "/" + subDir + "/" + number;
    }

    /// <summary>
    /// Maps theme number 0 levels 1, 4 and 7 to tutorials 1, 3 and 2, and theme number 1 levels 1
    /// and 6 to tutorials 4 and 5; every other level gives -1.
    /// </summary>
    private int GetTutorialNumber(WorldTheme theme, int level)
    {
        if (LevelOrder.ThemeToNumber(theme) == 0 && level == 1)
        {
            return 1;
        }
        else if (LevelOrder.ThemeToNumber(theme) == 0 && level == 4)
        {
            return 3;
        }
        else if (LevelOrder.ThemeToNumber(theme) == 0 && level == 7)
        {
            return 2;
        }
        else if (LevelOrder.ThemeToNumber(theme) == 1 && level == 6)
        {
            return 5;
        }
        else if (LevelOrder.ThemeToNumber(theme) == 1 && level == 1)
        {
            return 4;
        }
        return -1;
    }
    
    /// <summary>
    /// Builds four wall planes around the level bounds from cameraBehaviour's min and max
    /// coordinates. Each wall extends 30 units outward and is shifted by half a tile. All four
    /// share one PixelPerfect material carrying the theme's pattern texture.
    /// </summary>
    private void MakeWall()
    {
        TileManager tileManager = FindObjectOfType(typeof(TileManager)) as TileManager;
        float tileWidth = tileManager.GetTileWidth();
        float tileHeight = tileManager.GetTileHeight();

        float offset = 30f;
        WorldTheme theme = WorldManager.Instance.CurrTheme;
        
        Texture2D texture = Resources.Load("Textures/Background/pattern" + Convert.ToString((int)theme) + "a_256x256") as Texture2D;
        Material mat = new Material(Shader.Find("PixelPerfect"));

        GameObject wallLeft = GameObject.Find("Wall/LeftWall");
        GameObject wallRight = GameObject.Find("Wall/RightWall");
        GameObject wallUp = GameObject.Find("Wall/UpWall");
        GameObject wallDown = GameObject.Find("Wall/DownWall");

        CreateMesh(wallLeft, new Vector3(cameraBehaviour.MinLevelX - offset - 0.5f * tileWidth, cameraBehaviour.MinLevelY - offset - 0.5f * tileHeight, 0),
                             new Vector3(cameraBehaviour.MinLevelX - 0.5f * tileWidth, cameraBehaviour.MaxLevelY + offset - 0.5f * tileHeight, 0),
                             tileManager);
        CreateMesh(wallRight, new Vector3(cameraBehaviour.MaxLevelX - 0.5f * tileWidth, cameraBehaviour.MinLevelY - offset - 0.5f * tileHeight, 0),
                             new Vector3(cameraBehaviour.MaxLevelX + offset - 0.5f * tileWidth, cameraBehaviour.MaxLevelY + offset - 0.5f * tileHeight, 0),
                              tileManager);
        CreateMesh(wallUp, new Vector3(cameraBehaviour.MinLevelX - 0.5f * tileWidth, cameraBehaviour.MaxLevelY - 0.5f * tileHeight, 0),
                             new Vector3(cameraBehaviour.MaxLevelX - 0.5f * tileWidth, cameraBehaviour.MaxLevelY + offset - 0.5f * tileHeight, 0),
                             tileManager);
        CreateMesh(wallDown, new Vector3(cameraBehaviour.MinLevelX - 0.5f * tileWidth, cameraBehaviour.MinLevelY - offset - 0.5f * tileHeight, 0),
                             new Vector3(cameraBehaviour.MaxLevelX - 0.5f * tileWidth, cameraBehaviour.MinLevelY + 0.5f * tileHeight, 0),
                             tileManager);
        
        wallLeft.renderer.sharedMaterial = mat;
        wallRight.renderer.sharedMaterial = mat;
        wallUp.renderer.sharedMaterial = mat;
        wallDown.renderer.sharedMaterial = mat;

        wallLeft.renderer.sharedMaterial.mainTexture = texture;
        wallRight.renderer.sharedMaterial.mainTexture = texture;
        wallUp.renderer.sharedMaterial.mainTexture = texture;
        wallDown.renderer.sharedMaterial.mainTexture = texture;
    }

    /// <summary>
    /// Positions and scales obj to span min..max, and derives its UV corners from world position
    /// times 0.25, shifted half a tile. For example, min.x 0, max.x 8 and tileWidth 2 give center
    /// 4, scale 8, xmin 0.25 and xmax 2.25.
    /// </summary>
    private void CreateMesh(GameObject obj, Vector3 min, Vector3 max, TileManager tileManager) {
        Vector3 center = 0.5f * (max + min);
        Vector3 scale = max - min;

        float xInTileSpace = 0.25f;
        float yInTileSpace = 0.25f;

        float tileWidth = tileManager.GetTileWidth();
        float tileHeight = tileManager.GetTileHeight();

        float xmin = xInTileSpace * (center.x - 0.5f * scale.x + 0.5f * tileWidth);
        float xmax = xInTileSpace * (center.x + 0.5f * scale.x + 0.5f * tileWidth);
        float ymin = yInTileSpace * (center.y - 0.5f * scale.y - 0.5f * tileHeight);
        float ymax = yInTileSpace * (center.y + 0.5f * scale.y - 0.5f * tileHeight);

        Vector2 corn1 = new Vector2(xmin, ymin);
        Vector2 corn2 = new Vector2(xmax, ymax);
        
        PrimitiveHelper.CreatePlaneXY(obj, PrimitiveHelper.Direction.Negative, corn1, corn2);

        obj.transform.position = center;
        obj.transform.localScale = scale;
    }
    #endregion

	void OnRateDialogClicked(DialogWindowManager dialog, int button)
    {
		// Button 1 opens the store page and stops future rate prompts; the state is then chosen as
		// in StartGame.
		if(button == 1) {
			string url = string.Empty;
			url = "market://details?id=com.example.puzzlegame";
			Application.OpenURL(url);
		
			stats.ShouldShowRate = false;
        	stats.NotifySave();
		}

        if (stageManager.WidthInTiles > 30 || stageManager.HeightInTiles > 20)
        {
            hands.HideImmediately();
            hands.ShowMoveHandImmediately();
            pauseMenu.Blocked = true;
            helpMenu.Blocked = true;
            gameplayManager.Darken(OnBeginDarkenFinished);
            ChangeState(GameState.STATE_INIT);
        }
        else
        {
            tutorialNumber = GetTutorialNumber((WorldTheme)CurrTheme, CurrStage);
            if (tutorialNumber == -1)
            {
                ChangeState(GameState.STATE_PLAY);
            }
            else
            {
                ChangeState(GameState.STATE_TUTORIAL);
            }
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Backgrounding the app during active play opens the pause menu immediately; in other
        // states, or when already paused, nothing happens.
        if (CurrState != GameState.STATE_PLAY || gameplayManager.IsPaused)
            return;

        if (pause && !gameplayManager.IsPaused)
        {
            PauseGameplayMenu pause_menu = FindObjectOfType(typeof(PauseGameplayMenu)) as PauseGameplayMenu;
            pause_menu.OpenMenuImmediately();
        }
    }
}
