/*
 * Runs the end-of-level summary screen. storeValues must run first: it snapshots the gameplay
 * numbers, loads the stage's star state, hides the in-game UI and disables the buttons.
 * startAnimation then opens the next level and starts a three-second count-up driven by Update. In
 * that count-up, lives, time and crystals each count up during their own second, while the score
 * counts up across all three seconds. A star pops once when its goal is met, and any press skips
 * straight to the end. When the animation ends, statistics are saved, the game is finished and the
 * buttons are released. The static buttonsActive flag guards every button. Handlers clear it, and
 * dialog callbacks set it again after a short scheduled delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummaryBehaviour : FlyMeMenuEventCallback
{
    private const int animatedNumEnd = 150;

    private int achivedScore;
    private int heartsPickedUp;
    private int heartsOnLevel;
    private int timePlaySeconds;
    private int timeChallengeSeconds;
    private int crystalsPickedUp;
    private int crystalsOnLevel;
    private int animatedNum;
    private bool animate;

    private ClickItemBehaviour restartButtonClick;
    private ClickItemBehaviour facebookButtonClick;
    private ClickItemBehaviour twitterButtonClick;
    private ClickItemBehaviour nextButtonClick;
    private ClickItemBehaviour sendScoreButtonClick;
    private GameObject gameUI;
    private GameObject pauseMenu;
    private GameObject helpMenu;

    private StatisticsController stats;
    private StageMemory stageMemory;

    private bool shouldAnimate;

    /// <summary>
    /// Total length of the count-up in seconds; DoAnimate gives each of the three counters one
    /// second of it.
    /// </summary>
    private static float AnimatingTime = 3.0f;

    /// <summary>
    /// Set from the gameplay snapshot, then overwritten every frame by SetScore, so it holds the
    /// displayed score, which is the full score once the count ends and is the value sent with a
    /// score.
    /// </summary>
    int score;
    float playTime;
    float restTime;
    float challengeTime;
    int gainCrystals;
    int allCrystals;
    int restLifes;
    int totalLifes;
    float progress;

    tk2dTextMesh restLifeTextMesh;
    tk2dTextMesh totalLifeTextMesh;
    tk2dTextMesh restTimeTextMesh;
    tk2dTextMesh totalTimeTextMesh;
    tk2dTextMesh gainCrystalsTextMesh;
    tk2dTextMesh totalCrystalsTextMesh;
    tk2dTextMesh levelNumberTextMesh;
    tk2dTextMesh scoreTextMesh;

    tk2dSprite[] stars;
    bool[] wasStarUnlocked;
    // Whether each star has popped in this summary, so its sprite and sound come once.
    bool[] initStars = new bool[3];
    InputManager input;
    StageState stage;
    ObjectManager objectManager;

    private GameplayManager gameplayManager;
    private GameManager gameManager;
    private StageManager stageManager;
    private RemoteGUI remoteGUI;
    private SocialControllerBehaviour socialController;
    private WrapperPurchaseControllerBehaviour wrapperPurchase;

    /// <summary>
    /// Static, so it is shared by every summary instance and keeps its value across level loads;
    /// false from storeValues until the count-up ends.
    /// </summary>
    static bool buttonsActive = true;
    static int buttonsActiveCountdown;

    public void Awake()
    {
        stats = FindObjectOfType(typeof(StatisticsController)) as StatisticsController;
        stageMemory = FindObjectOfType(typeof(StageMemory)) as StageMemory;
        gameplayManager = FindObjectOfType(typeof(GameplayManager)) as GameplayManager;
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;

        restLifeTextMesh = transform.FindChild("DialogWindow/heartsText1").GetComponent<tk2dTextMesh>();
        totalLifeTextMesh = transform.FindChild("DialogWindow/heartsText2").GetComponent<tk2dTextMesh>();
        restTimeTextMesh = transform.FindChild("DialogWindow/timeText1").GetComponent<tk2dTextMesh>();
        totalTimeTextMesh = transform.FindChild("DialogWindow/timeText2").GetComponent<tk2dTextMesh>();
        gainCrystalsTextMesh = transform.FindChild("DialogWindow/crystalsText1").GetComponent<tk2dTextMesh>();
        totalCrystalsTextMesh = transform.FindChild("DialogWindow/crystalsText2").GetComponent<tk2dTextMesh>();
        levelNumberTextMesh = transform.FindChild("DialogWindow/level").GetComponent<tk2dTextMesh>();
        scoreTextMesh = transform.FindChild("DialogWindow/scoreValue").GetComponent<tk2dTextMesh>();

        stars = new tk2dSprite[3];
        stars[0] = transform.FindChild("DialogWindow/star1").GetComponent<tk2dSprite>();
        stars[1] = transform.FindChild("DialogWindow/star2").GetComponent<tk2dSprite>();
        stars[2] = transform.FindChild("DialogWindow/star3").GetComponent<tk2dSprite>();

        input = FindObjectOfType(typeof(InputManager)) as InputManager;
        objectManager = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
    }

    /// <summary>
    /// The next level is marked available and saved before the count starts, so the unlock holds
    /// even if the player leaves early.
    /// </summary>
    public void startAnimation(bool pauseGame)
    {
        if (pauseGame)
        {
            gameplayManager.PauseGame();
            gameplayManager.SetCurrTime(timePlaySeconds);
        }

        progress = 0f;
        shouldAnimate = true;

        WorldTheme nextTheme;
        int nextLevel;
        if (LevelOrder.GetNextLevel(WorldManager.Instance.CurrTheme, gameManager.CurrentLevelNumber, out nextTheme, out nextLevel)) 
        {
            stats.LevelAvailable[nextTheme][nextLevel] = true;
            stats.NotifySave();
        }
        // Hooks OnRelease so any press skips to the end; Update removes the hook when the count
        // finishes.
        input.delegateOnPressEnded += OnRelease;
    }

    public void storeValues()
    {
        if (gameUI == null)
        {
            // The three UI roots are looked up once and cached; EnableGUI relies on the same cache
            // to show them again.
            gameUI = GameObject.Find("GameUI").gameObject;
            pauseMenu = GameObject.Find("PauseMenu").gameObject;
            helpMenu = GameObject.Find("HelpMenu").gameObject;
        }

        StageMemory stageMemory = FindObjectOfType(typeof(StageMemory)) as StageMemory;
        stage = stageMemory.GetStage((int)WorldManager.Instance.CurrTheme, gameManager.CurrentLevelNumber);

        score = gameplayManager.Score;
        restTime = gameplayManager.CurrTime;
        challengeTime = gameplayManager.TotalTime;
        playTime = gameplayManager.FullTime;
        gainCrystals = gameplayManager.CurrDiamonds;
        allCrystals = gameplayManager.TotalDiamonds;
        restLifes = gameplayManager.CurrLifes;
        totalLifes = gameplayManager.TotalLifes;
        
        // Needs the stage fetched above, because the previously earned stars decide each star's
        // starting sprite.
        InitStars();

        progress = 0f;

        // Display starting numbers.
        DoAnimate(false);

        gameUI.SetActiveRecursively(false);
        pauseMenu.SetActiveRecursively(false);
        helpMenu.SetActiveRecursively(false);

        if(wrapperPurchase == null)
        {
            wrapperPurchase = FindObjectOfType(typeof(WrapperPurchaseControllerBehaviour)) as WrapperPurchaseControllerBehaviour;
        }

		PluginFactory.GetAnalytics().trackPageView ("/Game/Summary");

        // A positive game-over count is reported once for the level about to load and then reset,
        // so the next summary reports only new game overs.
        if(GameplayManager.getGameOverShows() > 0)
        {
			PluginFactory.GetAnalytics().trackEvent("Game",
				"GameOver",
				"World" + (LevelOrder.ThemeToNumber(LevelStarter.ThemeToLoad) + 1) + "_Level" + LevelStarter.LevelNumberToLoad,
				GameplayManager.getGameOverShows());
			
			GameplayManager.resetGameOverShows();
		}

        buttonsActive = false;

        ResetTexts();
    }

    private void ResetTexts()
    {
        restLifeTextMesh.text = "0";
        restLifeTextMesh.Commit();

        levelNumberTextMesh.text = (1 + LevelOrder.ThemeToNumber(WorldManager.Instance.CurrTheme)) + "-" + gameManager.CurrentLevelNumber;
        levelNumberTextMesh.Commit();

        gainCrystalsTextMesh.text = "0";
        gainCrystalsTextMesh.Commit();

        restTimeTextMesh.text = "0";
        restTimeTextMesh.Commit();

        scoreTextMesh.text = "0";
        scoreTextMesh.Commit();
    }

    private void InitStars()
    {
        // Cleared here so each star can pop again in this summary, even if it was earned on an
        // earlier run.
        initStars = new bool[3];
        wasStarUnlocked = new bool[3];
        wasStarUnlocked[0] = this.stage.IsUnlocked(StageState.StarType.STAR_LIFE);
        wasStarUnlocked[1] = this.stage.IsUnlocked(StageState.StarType.STAR_TIME);
        wasStarUnlocked[2] = this.stage.IsUnlocked(StageState.StarType.STAR_DIAMOND);

        for (int i = 0; i < wasStarUnlocked.Length; i++)
        {
            // Stars earned before show one sprite and the others show a second; SetLifes, SetTime
            // and SetCrystal later switch a star to a third sprite when it is earned now.
            stars[i].SwitchCollectionAndSprite(stars[i].collection, stars[i].GetSpriteIdByName(wasStarUnlocked[i] ? "SUM_star3" : "SUM_star2"));
        }
    }

    private int frameDelay = -1;

    public void Update()
    {
        if (shouldAnimate)
        {
            DoAnimate(false);

            progress += Time.deltaTime;
            // The clamp makes progress exactly AnimatingTime at the end, so the equality test
            // below is reliable for float values.
            progress = Mathf.Min(AnimatingTime, progress);
            if (progress == AnimatingTime)
            {
                input.delegateOnPressEnded -= OnRelease;
                // A final pass with last set to true applies the red colouring for counts that
                // fell short of their totals.
                DoAnimate(true);
                shouldAnimate = false;
                buttonsActive = true;

                stats.NotifySave();
                // Saving and finishing happen only on this natural end; StopAnimation skips both.
                gameManager.FinishGame();
            }
        }
    }

    private void DoAnimate(bool last)
    {
        // The phases are staggered by subtracting whole seconds. For example, at progress 1.5
        // lives are at fraction 1, time at 0.5, crystals at 0, and the score at 0.5, because it
        // spans all 3 seconds.
        SetLifes(Mathf.Max(0f, Mathf.Min(1f, progress)), last);
        SetTime(Mathf.Max(0f, Mathf.Min(1f, progress - 1f)), last);
        SetCrystal(Mathf.Max(0f, Mathf.Min(1f, progress - 2f)), last);
		SetScore(Mathf.Max(0f, Mathf.Min(1f, progress / AnimatingTime)), last);
    }

	private void SetScore(float progress, bool last) 
	{
		score = (int)(gameplayManager.Score * progress);
		scoreTextMesh.text = Convert.ToString(score);
		scoreTextMesh.Commit();
	}

    private void SetLifes(float progress, bool last)
    {
        // The cast truncates. With 3 remaining lives at fraction 0.5, the display shows 1, and it
        // reaches 3 only at full progress.
        int currentLifes = (int)(restLifes * progress);
        restLifeTextMesh.text = Convert.ToString(currentLifes);
        restLifeTextMesh.Commit();

        totalLifeTextMesh.text = "/" + Convert.ToString(totalLifes);
        totalLifeTextMesh.Commit();

        // The star pops as soon as the counted lives equal the total, so a level where all lives
        // remain earns it at the end of the first second.
        if (currentLifes == totalLifes && !initStars[0])
        {
            initStars[0] = true;
            stars[0].SwitchCollectionAndSprite(stars[0].collection, stars[0].GetSpriteIdByName("SUM_star1"));
            SoundManager.Instance.ForcePlaySound("BottlePop", 0.6f);
			wasStarUnlocked[0] = true;
        }

        restLifeTextMesh.color = last && currentLifes < totalLifes ? Color.red : Color.white;
    }

    private void SetTime(float progress, bool last)
    {
        // Ceil rounds any fraction up. A play time of 95.2 s at full progress gives 96, shown as
        // "1:36".
        int currentTime = (int)Mathf.Ceil(playTime * progress);
        int totalTime = (int)challengeTime;
        restTimeTextMesh.text = MakeTimeString(currentTime);
        restTimeTextMesh.Commit();

        totalTimeTextMesh.text = "/" + MakeTimeString(totalTime);
        totalTimeTextMesh.Commit();

        // Unlike lives, the time star needs full progress, so a partly counted time can never earn
        // it early.
        if (progress == 1.0f && currentTime <= totalTime && !initStars[1])
        {
            initStars[1] = true;
            stars[1].SwitchCollectionAndSprite(stars[1].collection, stars[1].GetSpriteIdByName("SUM_star1"));
            SoundManager.Instance.ForcePlaySound("BottlePop", 0.6f);
			wasStarUnlocked[1] = true;
        }

        // Unlike the other counters, time turns red as soon as it passes the limit, not only on
        // the final pass.
        restTimeTextMesh.color = currentTime > totalTime ? Color.red : Color.white;
    }

    private void SetCrystal(float progress, bool last)
    {
        // The crystal count is read live from gameplay each frame instead of the value stored by
        // storeValues.
        gainCrystals = gameplayManager.CurrDiamonds;
        int currentCrystals = (int)(gainCrystals * progress);
        gainCrystalsTextMesh.text = Convert.ToString(currentCrystals);
        gainCrystalsTextMesh.Commit();

        totalCrystalsTextMesh.text = "/" + Convert.ToString(allCrystals);
        totalCrystalsTextMesh.Commit();

        // At the end of its count, also on a level without crystals (0 of 0).
        if (progress == 1.0f && currentCrystals == allCrystals && !initStars[2])
        {
            initStars[2] = true;
            stars[2].SwitchCollectionAndSprite(stars[2].collection, stars[2].GetSpriteIdByName("SUM_star1"));
            SoundManager.Instance.ForcePlaySound("BottlePop", 0.6f);
			wasStarUnlocked[2] = true;
        }

        gainCrystalsTextMesh.color = last && currentCrystals < allCrystals ? Color.red : Color.white;
    }

    private void OnRestartClicked(ClickItemBehaviour obj)
    {
        if (!buttonsActive)
        {
            return;
        }

		// The action runs after the button animation; the buttons stay enabled here, and the
		// summary counting is stopped before the level restarts.
		ActionDelegate action = delegate {
			StopAnimation();
			EnableGUI();

			Debug.Log("OnRestartClicked");
			PluginFactory.GetAnalytics().trackPageView("/Game/Summary/Restart/World" + (LevelOrder.ThemeToNumber(LevelStarter.ThemeToLoad) + 1) + "/Level" + LevelStarter.LevelNumberToLoad);
            
            // (Re)start level :
			string lastPath = remoteGUI.GetLastPath();
            // With no remote file path, the level is reset in place (lights, gates, hearts, then
            // RestartGame); otherwise the last remote file is loaded again through RemoteGUI.
            if (lastPath == null)
			{
	            LightManager lightManager = FindObjectOfType(typeof(LightManager)) as LightManager;
	            lightManager.StartManager();
	            lightManager.Unblock();

	            foreach (GateBehaviour gate in objectManager.Gates)
	                gate.Restart();
	
	            stageManager.RenewHearts();

	            this.gameManager.RestartGame(true, true);
			}
			else
			{
				remoteGUI.OnFileSelected(lastPath);
			}
		};

		gameplayManager.AnimateButtonClick(this.transform.FindChild("DialogWindow/retry").gameObject, action);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
    }

    private void EnableGUI()
    {
        if (gameUI == null)
        {
            gameUI = GameObject.Find("GameUI").gameObject;
            pauseMenu = GameObject.Find("PauseMenu").gameObject;
            helpMenu = GameObject.Find("HelpMenu").gameObject;
        }

        gameUI.SetActiveRecursively(true);
        pauseMenu.SetActiveRecursively(true);
        helpMenu.SetActiveRecursively(true);
    }

    private void OnFacebookClicked(ClickItemBehaviour obj)
    {
        if (!buttonsActive)
        {
            return;
        }

        // The post goes out at once with no confirmation dialog, so the buttons are not disabled
        // for it.
        ActionDelegate action = delegate
        {
            Debug.Log("OnFacebookClicked");
            if (socialController != null)
            {
                string message = socialController.ComposeSocialMessage(LanguageManager.Instance.Text[155]);
                IMySocialPlatform platform = socialController.GetPlatform(SocialControllerBehaviour.SocialPlatform.FACEBOOK);
                platform.Post(message);
				PluginFactory.GetAnalytics().trackPageView ("/Game/Summary/Facebook");
            }
            else
            {
                Debug.Log("socialController not initialized");
            }
        };

        this.gameplayManager.AnimateButtonClick(
            this.transform.FindChild("DialogWindow/facebook").gameObject,
            action);

        SoundManager.Instance.ForcePlaySound("Press", 0.7f);
    }

    private void OnTwitterDialogFinished(DialogWindowManager dialog, int button)
    {
        // The buttons come back 0.3 s after the dialog closes, whichever button was chosen; only
        // button 1 posts.
        Scheduler.Instance.AddTask(0.3f, delegate
        {
            buttonsActive = true;
        });

        if (button == 1)
        {
            if (socialController != null)
            {
                string message = socialController.ComposeSocialMessage(LanguageManager.Instance.Text[156]);
                IMySocialPlatform platform = socialController.GetPlatform(SocialControllerBehaviour.SocialPlatform.TWITTER);
                platform.Post(message);
            }
            else
            {
                Debug.Log("socialController not initialized");
            }
        }
    }

    private void OnNextLevelClicked(ClickItemBehaviour obj)
    {
        Debug.Log("buttonsActive=" + buttonsActive);

        if (!buttonsActive)
        {
            return;
        }

        ActionDelegate action = delegate
        {
            // The final level of the last theme leads back to the menu scene after 0.1 s and may
            // play the outro movie first; every other level goes straight to the next one.
            if (gameManager.CurrentLevelNumber == 8 && LevelOrder.ThemeToNumber(WorldManager.Instance.CurrTheme) == LevelOrder.ThemeCount - 1)
            {
					Scheduler.Instance.AddTask(0.1f, delegate 
					{
                    MainMenuManager.Instance.TransitionManager.ChangeMenu("Loading", null);
                    Application.LoadLevel("scn_menu");
				});

                if (videoPlayback == null)
                {
                    videoPlayback = new AndroidJavaObject("com.ralvavex.tapdelight.VideoPlay");
                }
                string phoneManufacturer = videoPlayback.Call<string>("getPhoneManufacturer");
                string phoneModel = videoPlayback.Call<string>("getPhoneModel");
                // The movie is skipped only when both the manufacturer and the model match the
                // checked pair.
                if (!phoneManufacturer.Equals("motorola") || !phoneModel.Equals("MB525"))
                {
                    iPhoneUtils.PlayMovie("Outro_final.mp4",
                        Color.black, iPhoneMovieControlMode.CancelOnTouch, iPhoneMovieScalingMode.AspectFit);
                }
            }
            else
            {
                gameManager.RunNextLevel();
            }
            
            StopAnimation();
        };

        gameplayManager.AnimateButtonClick(this.transform.FindChild("DialogWindow/nextLevel").gameObject, action);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);

        // Cleared without a callback to restore it, so the buttons stay disabled until a later
        // summary finishes its count.
        buttonsActive = false;
    }

    private void OnRateDialogClicked(DialogWindowManager dialog, int button)
    {
        if (button == 1)
        {
            String url = "market://details?id=com.ralvavex.tapdelight";

            // Only an accepted prompt stops future rating prompts; either choice then runs the
            // next level.
            Application.OpenURL(url);

            stats.ShouldShowRate = false;
            stats.NotifySave();
        }

        // Start next level :
        gameManager.RunNextLevel();
    }

    private void OnTwitterClicked(ClickItemBehaviour obj)
    {
        if (!buttonsActive)
        {
            return;
        }

        ActionDelegate action = delegate
        {
            Debug.Log("OnTwitterClicked");

            string message = LanguageManager.Instance.Text[209] + "\n" + socialController.ComposeSocialMessage(LanguageManager.Instance.Text[156]);
            // Buttons stay disabled until OnTwitterDialogFinished schedules them back on.
            ShowDialog(message, 3, OnTwitterDialogFinished);
			PluginFactory.GetAnalytics().trackPageView ("/Game/Summary/Twitter");
        };

        this.gameplayManager.AnimateButtonClick(this.transform.FindChild("DialogWindow/twitter").gameObject, action);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);

        buttonsActive = false;
    }

    private void OnSendScoreClicked(ClickItemBehaviour obj)
    {
        if (!buttonsActive)
        {
            return;
        }

        ActionDelegate action = delegate
        {
			PluginFactory.GetAnalytics().trackPageView("/Game/Summary/SendScore");
            // A null or empty nickname sends the player to the nickname prompt first; otherwise
            // the SMS confirmation text gets the price and the displayed score filled in.
            if(WrapperPlugin.getWrapperNickname() != null && WrapperPlugin.getWrapperNickname() != string.Empty)
            {
                Debug.Log("OnSendScoreClicked");

                string message = LanguageManager.Instance.Text[216].Replace("[COST]",wrapperPurchase.GetHighscorePrice());
                ShowSmsDialog(message.Replace("[SCORE]",score.ToString()), 3, OnSendScoreAccept);
				PluginFactory.GetAnalytics().trackPageView ("/SMS/Score/Confirm");
            } else
            {
                // The prompt text is padded with blank lines, and the nickname input is shown
                // together with the dialog.
                ShowDialog(LanguageManager.Instance.Text[217] + "\n\n\n",3, OnEnterNick);
                GameObject window = GameObject.Find("DialogQuestionWindow/Window").gameObject;
                wrapperPurchase.showNickInput();
            }
        };

        this.gameplayManager.AnimateButtonClick(this.transform.FindChild("DialogWindow/sendScore").gameObject, action);
        SoundManager.Instance.ForcePlaySound("Press", 0.7f);

        buttonsActive = false;
    }

    IEnumerator CheckNick() {
        // The nickname is checked again only after a 0.5 s wait, so the save triggered by
        // OnEnterNick comes first.
        yield return new WaitForSeconds(0.5f);
        if(!WrapperPlugin.getWrapperNickname().Equals(string.Empty)) {
            string message = LanguageManager.Instance.Text[216].Replace("[COST]",wrapperPurchase.GetHighscorePrice());
            ShowSmsDialog(message.Replace("[SCORE]",score.ToString()), 3, OnSendScoreAccept);
			PluginFactory.GetAnalytics().trackPageView ("/SMS/Score/Confirm");
        } else {
            ShowDialog(LanguageManager.Instance.Text[217] + "\n\n\n\n\n",3, OnEnterNick);
            wrapperPurchase.showNickInput();
        }
    }

    private void OnEnterNick(DialogWindowManager dialog, int button)
    {
        if (button == 1)
        {
            // Button 1 saves the entered nickname and runs the check again through CheckNick;
            // button 2 closes the input and re-enables the buttons after 0.2 s.
            wrapperPurchase.hideNickInputSaveNick();
            StartCoroutine(CheckNick());
        }
        if (button == 2)
        {
            wrapperPurchase.hideNickInput();
            Scheduler.Instance.AddTask(0.2f, delegate
                                       {
                buttonsActive = true;
            });
        }
    }

    private void OnSendScoreAccept(DialogWindowManager dialog, int button)
    {
        if (button == 1)
        {
            // The waiting dialog stays up while the score is sent; OnSmsArrived later hides every
            // dialog and shows the result.
            ShowSmsDialog(210, 0, null);
            wrapperPurchase.sendScore();
        }
        if (button == 2)
        {
            Scheduler.Instance.AddTask(0.3f, delegate
            {
                buttonsActive = true;
            });
        }
    }

    private void activateKeys(DialogWindowManager dialog, int button)
    {
        // Only button 1 schedules the buttons back on, 0.3 s later.
        if (button == 1)
        {
            Scheduler.Instance.AddTask(0.3f, delegate
            {
                buttonsActive = true;
            });
        }
    }


    public void OnSmsArrived(bool accepted)
    {
        Debug.Log("OnSmsArrived " + accepted);
        HideAllDialogs();
        if (accepted) {
            // Both result dialogs use activateKeys as their callback, so confirming either one
            // releases the summary buttons.
            ShowSmsDialog(211, 1, activateKeys);
			PluginFactory.GetAnalytics().trackPageView ("/SMS/Score/Success");
        }
        else {
            ShowSmsDialog(202, 1, activateKeys);
            SoundManager.Instance.PlaySound("Fail");
			PluginFactory.GetAnalytics().trackPageView ("/SMS/Score/Fail");
        }
    }

	AndroidJavaObject videoPlayback;

    void Start()
    {
        remoteGUI = GameObject.Find("RemoteGUI").GetComponent<RemoteGUI>();

        socialController = (SocialControllerBehaviour)FindObjectOfType(typeof(SocialControllerBehaviour));

        restartButtonClick = this.transform.FindChild("DialogWindow/retry").gameObject.GetComponent<ClickItemBehaviour>();
        restartButtonClick.OnClicked += this.OnRestartClicked;

        facebookButtonClick = this.transform.FindChild("DialogWindow/facebook").gameObject.GetComponent<ClickItemBehaviour>();
        facebookButtonClick.OnClicked += this.OnFacebookClicked;

        twitterButtonClick = this.transform.FindChild("DialogWindow/twitter").gameObject.GetComponent<ClickItemBehaviour>();
        twitterButtonClick.OnClicked += this.OnTwitterClicked;

        nextButtonClick = this.transform.FindChild("DialogWindow/nextLevel").gameObject.GetComponent<ClickItemBehaviour>();
        nextButtonClick.OnClicked += this.OnNextLevelClicked;

        Transform sendScoreTransform = this.transform.FindChild("DialogWindow/sendScore");
        // The send-score button is optional; when it is absent from the dialog, no handler is
        // attached.
        if (sendScoreTransform != null)
        {
            sendScoreButtonClick = sendScoreTransform.gameObject.GetComponent<ClickItemBehaviour>();
            sendScoreButtonClick.OnClicked += this.OnSendScoreClicked;
        }
        stageManager = FindObjectOfType(typeof(StageManager)) as StageManager;
    }

    public void SetGraphic(WorldTheme theme)
    {
        // Textures are chosen by the theme's integer value; setting sharedMaterial changes every
        // object that uses the same material.
        Texture2D summaryTex = Resources.Load("Textures/summary/DecorationTheme" + Convert.ToString((int)theme)) as Texture2D;
        Texture2D backgroundTex = Resources.Load("Textures/Background/pattern" + Convert.ToString((int)theme) + "b_256x256") as Texture2D;
        GameObject.Find("Summary/decoration1").renderer.sharedMaterial.mainTexture = summaryTex;
        GameObject.Find("Summary/background").renderer.sharedMaterial.mainTexture = backgroundTex;
    }

    void StopAnimation()
    {
        // Only the count stops; the end-of-animation save, FinishGame and the removal of the press
        // hook do not run.
        shouldAnimate = false;
    }

    void GoToMenu(int frameDelay)
    {
        this.frameDelay = frameDelay;
    }

    private string MakeTimeString(int seconds)
    {
        string str = String.Empty;
        // Minutes are not padded and seconds always take two digits, so 125 gives "2:05" and 600
        // gives "10:00".
        int minutes = seconds / 60;
        int seconds_num = seconds % 60;

        str += Convert.ToString(minutes);
        str += ":";
        str += (seconds_num < 10 ? "0" : String.Empty) + Convert.ToString(seconds_num);

        return str;
    }

    private void OnRelease(Press[] p)
    {
        // Jumping to the end lets the next Update draw the final values and run the finishing
        // steps once.
        progress = AnimatingTime;
    }
}
