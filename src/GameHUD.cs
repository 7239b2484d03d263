/*
 * Runs the in-game HUD for one play session. OpenRoutine clones the game engine, subscribes to
 * profile and GameManager events and tints the top bar, and Close undoes each of those steps.
 * During play the HUD shows score and coins and keeps leaderboard score marks level with their
 * world heights. On death a timed revive popup lets the player spend an owned item or coins, or
 * else plays out a bubble countdown. On game end an optional shell mini-game runs before the tally
 * screen, which shows unlocks and challenge progress. The flags _canPause and _isPaused decide
 * whether pausing is allowed in each phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHUD : Menu
{
    /// <summary>
    /// Half-size of the square that countdown bubbles are scattered in: ResetKrabbyPattyAnimation
    /// draws each local x and y from -400 to 400.
    /// </summary>
    const float _MAX_RADIUS = 400;
    /// <summary>
    /// Number of countdown bubbles cloned in Init; it also splits KrabbyPattyTime into equal steps,
    /// so the default 5 seconds gives one bubble every 0.625 seconds.
    /// </summary>
    const int _MAX_BUBBLE = 8;

    /// <summary>
    /// Seconds the revive popup counts down before UpdateKrabbyPopup treats it as timed out and
    /// resumes play without a revive.
    /// </summary>
    public float KrabbyPattyTime = 5;
	
    /// <summary>
    /// UI camera that turns screen points back into HUD space; UpdateScoreMarks pairs it with the
    /// gameplay camera.
    /// </summary>
    public Camera UnityCamera = null;

    public UILabel ScoreLabel = null;
    public UIButton PauseBtn = null;
    public GameObject PauseSubMenu = null;
    public GameObject TallySubMenu = null;

    public GameObject Win = null;
    public GameObject Fail = null;
    public UILabel FinalScoreLabel = null;
    public GameObject FinalHighScore = null;
    public UILabel FinalHighScoreLabel = null;

    public Transform ScoreMarkParent = null;
    public GameObject ScoreMarkPrefab = null;

    public UISprite TopBarSprite = null;

    public UISlider DailyChallengeProgressBar = null;
    public UILabel DailyChallengeDescrition = null;
    public UILabel DailyChallengeProgress = null;

    public UISlider WeeklyChallengeProgressBar = null;
    public UILabel WeeklyChallengeDescrition = null;
    public UILabel WeeklyChallengeProgress = null;

    public ShellGame ShellGame = null;
    public GameObject KrabbyPatty = null;
    public UILabel KrabbyPattyLabel = null;
    public SellariaUISpriteAnimationCustom KrabbyPattyBubbleAnimation = null;
    public UISprite KrabbyPattySprite = null;

    public GameObject BubbleGroup = null;
    public SellariaUISpriteAnimationCustom BubbleTemplate = null;

    public UILabel CoinLabel = null;
   
    /// <summary>
    /// Engine clone made in OpenRoutine, kept so Close can destroy it; null until the first Open.
    /// </summary>
    Object _gameEngine = null;

    /// <summary>
    /// Highest score last passed to UpdateScore; the tally shows it only when it is not negative.
    /// </summary>
    float _lastHighScore = 0;

    /// <summary>
    /// Every ScoreMark ever created; GetOrCreateScoreMark reuses an inactive one before it
    /// instantiates another.
    /// </summary>
    List<ScoreMark> _scoreMarks = new List<ScoreMark>(5);
    /// <summary>
    /// Indexed by LocalScore.Rank, and a null slot means no mark for that rank. EnableScore grows
    /// it, and slots are nulled rather than removed, so its length never shrinks.
    /// </summary>
    List<ScoreMark> _marksByRank = new List<ScoreMark>(20);

    /// <summary>
    /// Cleared on death, game end and tally, and set again on retry or a paid revive; PauseGame
    /// ignores calls while it is false.
    /// </summary>
    bool _canPause = true;

    /// <summary>
    /// Deaths this session with no revive item owned, passed to GetKrabbyPattyPrice; reset on open
    /// and on retry.
    /// </summary>
    int _numOfFails = 0;

    public GameObject GameEngine = null;

    /// <summary>
    /// Top bar tints: slot 0 when CurrentLevel is 0, otherwise slot LevelTheme + 1, so a theme
    /// value of 2 uses slot 3.
    /// </summary>
    Color[] _topScoreColour = new Color[]
    {
        new Color(250.0f / 255.0f, 243.0f / 255.0f, 110.0f / 255.0f),
        new Color(82.0f / 255.0f, 185.0f / 255.0f, 194.0f / 255.0f),
        new Color(98.0f / 255.0f, 177.0f / 255.0f, 141.0f / 255.0f),
        new Color(31.0f / 255.0f, 73.0f / 255.0f, 108.0f / 255.0f),
        new Color(227.0f / 255.0f, 95.0f / 255.0f, 99.0f / 255.0f)
    };

    int _currentReviveCost = 0;

    /// <summary>
    /// True while the revive popup is shown; UpdateKrabbyPopup counts down only while it is set.
    /// </summary>
    bool _krabbyPattyPopup = false;
    /// <summary>
    /// Seconds the revive popup has been counting. A free spawn sets it to -10000, which keeps the
    /// bubble branch (it needs 0 or more) idle and puts timeout about 10005 seconds away at the
    /// default limit.
    /// </summary>
    float _krabbyPattyTimer = 0;

    /// <summary>
    /// Set by PauseGame and cleared by UnpauseGame, so repeated pause or resume requests do
    /// nothing.
    /// </summary>
    bool _isPaused = false;
    /// <summary>
    /// True while the confirm popup from ClickOnKrabbyPatty is open; it freezes the countdown.
    /// </summary>
    bool _pauseKrabbyPatty = false;

    /// <summary>
    /// The bubble clones made in Init, one per _MAX_BUBBLE; stays null when BubbleGroup or
    /// BubbleTemplate is unassigned.
    /// </summary>
    SellariaUISpriteAnimationCustom[] _bubbleAnimations = null;

    public GameObject MenuBackground = null;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened HUD.
    /// </summary>
    public static GameHUD Instance = null;

    //initialization
    public override void Init(MenuManager menuManager)
    {
        base.Init(menuManager);

        // The bubble pool is built only when both the group and the template are assigned.
        if (BubbleGroup != null && BubbleTemplate != null)
        {
            Transform groupTransform = BubbleGroup.transform;
            _bubbleAnimations = new SellariaUISpriteAnimationCustom[_MAX_BUBBLE];

            for (int i = 0; i < _MAX_BUBBLE; ++i)
            {
                // Each clone sits under the group with an identity local transform;
                // ResetKrabbyPattyAnimation later gives it a random position and scale.
                GameObject newBubble = Instantiate(BubbleTemplate.gameObject) as GameObject;

                Transform newTransform = newBubble.transform;

                newTransform.parent = groupTransform;
                newTransform.localRotation = Quaternion.identity;
                newTransform.localScale = Vector3.one;
                newTransform.localPosition = Vector3.zero;

                _bubbleAnimations[i] = newBubble.GetComponent<SellariaUISpriteAnimationCustom>();

                // Reset and then disabled, so a bubble stays idle until the countdown enables it.
                _bubbleAnimations[i].Reset();

                _bubbleAnimations[i].enabled = false;
            }

            BubbleTemplate.gameObject.SetActive(false);
        }

        // Hides the template even when BubbleGroup is missing and no clones were made.
        if (BubbleTemplate != null)
            BubbleTemplate.gameObject.SetActive(false);

        // A low-battery warning goes through the same path as returning to the foreground, so it
        // can bring up the pause menu.
        LowBatteryHandler.Instance.OnLowBattery += OnLowBattery;
    }

    //monobehaviour function
    void Awake()
    {
        Instance = this;
    }

    //open, close, back
    public override void Open(string subMenuName)
    {
        // The object must be active before StartCoroutine, because Unity cannot run coroutines on
        // an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(OpenRoutine());
    }

    IEnumerator OpenRoutine()
    {
        // The loading overlay covers the whole setup and is hidden at the end of this routine.
        LoadingManager.Instance.Visible = true;

        // Two end-of-frame waits let the overlay draw before the heavy setup starts.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        MenuBackground.SetActive(false);

        // Level number 9999 pauses music and plays the intro movie; IntroMovieFinished resumes the
        // music afterwards.
        if (PlaySessionData.Instance.CurrentLevel == 9999)
        {
            MusicManager.PauseMusic();

            _menuManager.PlayMovie("DJSB_Intro.mp4", IntroMovieFinished);
        }

        //wait for movie to finish
        while (MenuManager.Instance.IsMoviePlaying)
        {
            // Polls once per frame so the engine is not created while a movie plays; with no movie
            // the loop exits at once.
            yield return null;
        }

        // Per-session flags are reset before the engine exists, so a reopened HUD starts unpaused
        // and with no fail count.
        _isPaused = false;
        _canPause = true;
        _numOfFails = 0;

        // Keeps the screen awake during play; Close restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _gameEngine = Instantiate(GameEngine);
        GameManager.sInstance.LoadGame();

        //reset PlaySessionData as we create the GameEngine.
        PlaySessionData.Instance.NumberOfResurectsUsed = 0;
        PlaySessionData.Instance.NumberOfPowerUpsCollected = 0;

        // Hides every sub-panel so a reopened HUD starts with none of them showing.
        PauseSubMenu.SetActive(false);
        TallySubMenu.SetActive(false);
        KrabbyPatty.SetActive(false);
        ShellGame.gameObject.SetActive(false);

        // Also reactivates ScoreMarkParent, which ShowShellGame hides.
        ResetMarks();

        // Each subscription here is removed in Close. Each Open must be followed by Close before
        // the next Open, or every handler would be added twice.
        PlayerProfile.Instance.OnScorePropertyChanged += UpdateScore;
        PlayerProfile.Instance.OnVirtualCurrencyChanged += VirtualCurrencyUpdate;

        GameManager.sInstance.Bob.OnDeath += OnDeath;
        GameManager.sInstance.OnGameEnd += OnGameEnd;
        GameManager.sInstance.OnScoreMarkEnterScreen += EnableScore;
		GameManager.sInstance.OnScoreMarkExitScreen += DisableScore;
		GameManager.sInstance.OnScoreMarkMoveOnScreen += UpdateScoreMarks;

        //init coin amount
        VirtualCurrencyUpdate(PlayerProfile.Instance.VirtualCurrency);

        // Picks the top bar tint from _topScoreColour, as described on that field.
        if (PlaySessionData.Instance.CurrentLevel != 0)
        {
            TopBarSprite.color = _topScoreColour[((int)PlaySessionData.Instance.LevelTheme) + 1];
        }
        else
        {
            TopBarSprite.color = _topScoreColour[0];
        }

		// Starts the timed "Level" analytics event that ShowTallyScreen ends; a retry starts a new
		// one.
		Analytics.Instance.LogTimedEventStart(
			"Level",
			new Dictionary<string, object>()
			{
				{ "CurrentLevel", PlaySessionData.Instance.CurrentLevel },
				{ "GameMode", PlaySessionData.Instance.CurrentGameMode.ToString() },
				{ "LevelTheme", PlaySessionData.Instance.LevelTheme.ToString() },
				{ "SelectedCostume", PlayerProfile.Instance.SelectedCostume.ToString() }
			}
		);
        // Two more frames pass before the overlay is removed, so the first HUD frame is drawn
        // underneath it.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        LoadingManager.Instance.Visible = false;
    }

    public override void Close()
    {
        // Leaving while paused (from the pause menu, or from results shown under it) restarts game
        // time, or the next run would start frozen.
        UnpauseGame();

        // Destroys the engine clone; it stays null-checked because Close can run before
        // OpenRoutine has created it.
        if (_gameEngine != null)
        {
            Destroy(_gameEngine);
        }

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // Mirrors the subscriptions made in OpenRoutine.
        PlayerProfile.Instance.OnScorePropertyChanged -= UpdateScore;
        PlayerProfile.Instance.OnVirtualCurrencyChanged -= VirtualCurrencyUpdate;

        GameManager.sInstance.Bob.OnDeath -= OnDeath;
        GameManager.sInstance.OnGameEnd -= OnGameEnd;
        GameManager.sInstance.OnScoreMarkEnterScreen -= EnableScore;
		GameManager.sInstance.OnScoreMarkExitScreen -= DisableScore;
		GameManager.sInstance.OnScoreMarkMoveOnScreen -= UpdateScoreMarks;
		
		MenuBackground.SetActive(true);
    }

	protected override void OnBack()
	{
        // Back on the tally goes to the main menu with history cleared, back on the pause menu
        // resumes, and back otherwise asks to pause. During the revive popup that last request
        // does nothing, because _canPause is false then.
        if(TallySubMenu.activeInHierarchy)
        {
            _menuManager.ClearHistory();
            _menuManager.ChangeMenu("MainMenu", null, false, true);
        }
        else if(PauseSubMenu.activeInHierarchy)
        {
            OnResumeBtnClicked();
        }
        else
        {
            OnPauseBtnClicked();
        }
	}

    //show/hide, pause
    void Update()
    {
        // Drives the revive countdown every frame.
        UpdateKrabbyPopup();
    }

    void OnLowBattery()
    {
        // Passes false so the resume branch of OnApplicationPause runs and the pause menu can
        // appear.
        OnApplicationPause(false);
    }

    void OnApplicationPause(bool pause)
    {
        // Unity passes false when the app returns to the foreground. The game is paused then
        // unless the tally or revive popup is showing, and PauseGame still applies its own guards.
        if (!pause && TallySubMenu.activeInHierarchy == false && KrabbyPatty.activeInHierarchy == false)
        {
            PauseGame();
        }
    }

    void OnPauseBtnClicked()
    {
        PauseGame();
    }

    void OnResumeBtnClicked()
    {
        UnpauseGame();
    }
    void OnMenuBtnClicked()
    {
        // Clears menu history before switching to MainMenu, as the tally's back button also does.
        _menuManager.ClearHistory();
        _menuManager.ChangeMenu("MainMenu", null, true, true);
    }
    void OnTryAgainBtnClicked()
    {
        // Retry resets in place without Close and Open, so the engine clone and every event
        // subscription stay as they are.
        _numOfFails = 0;

        TallySubMenu.SetActive(false);
        _canPause = true;

        ThemeManager.Instance.InitThemeLimit();
        ResetMarks();
        
        GameManager.sInstance.ResetGame();

        //reset playsession
        PlaySessionData.Instance.ResetStats();
        
        // Starts a fresh timed "Level" event marked as a retry, to be ended by the next
        // ShowTallyScreen.
        Analytics.Instance.LogTimedEventStart(
			"Level",
			new Dictionary<string, object>()
			{
				{ "Retry", true },
				{ "CurrentLevel", PlaySessionData.Instance.CurrentLevel },
				{ "GameMode", PlaySessionData.Instance.CurrentGameMode.ToString() },
				{ "LevelTheme", PlaySessionData.Instance.LevelTheme.ToString() },
				{ "SelectedCostume", PlayerProfile.Instance.SelectedCostume.ToString() }
			}
		);
    }

    void OnContinueClicked()
    {
        // History is set to just MainMenu, so backing out of LevelSelect leads there.
        _menuManager.SetHistory(new string[] { "MainMenu" });
        _menuManager.ChangeMenu("LevelSelect", null, false, true);

        // Story slides play only when ShowStorySlide is set and the last completed level is 10,
        // 20, 30 or 40; any other value shows nothing. In each call the first delegate clears the
        // flag and the second shows a popup.
        if (PlayerProfile.Instance.ShowStorySlide == true)
        {
            switch (PlayerProfile.Instance.LastCompletedLevel)
            {
                case 10:
                    string slideName = "storySlide_1";
                    // The "_SD" suffix selects the lower-quality image when the device is not in
                    // HD mode.
                    if (!QualityManager.Instance.IsHD)
                    {
                        slideName += "_SD";
                    }
                    
                    StaticImageMenu.ShowImage(slideName, 0f, true,
                        delegate()
                        {
                            PlayerProfile.Instance.ShowStorySlide = false;
                        },
                        delegate()
                        {
                            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_Endless_Title"),
                                SellariaLocalization.Instance.GetValue("Popup_Endless_BikiniBottom"),
                                SellariaLocalization.Instance.GetValue("Common_Ok"));
                        });
                    break;
                case 20:
                    slideName = "storySlide_2";
                    if (!QualityManager.Instance.IsHD)
                    {
                        slideName += "_SD";
                    }

                    StaticImageMenu.ShowImage(slideName, 0f, true,
                        delegate()
                        {
                            PlayerProfile.Instance.ShowStorySlide = false;
                        },
                        delegate()
                        {
                            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_Endless_Title"),
                                SellariaLocalization.Instance.GetValue("Popup_Endless_JellyfishField"),
                                SellariaLocalization.Instance.GetValue("Common_Ok"));
                        });
                    break;
                case 30:
                    slideName = "storySlide_3";
                    if (!QualityManager.Instance.IsHD)
                    {
                        slideName += "_SD";
                    }

                    StaticImageMenu.ShowImage(slideName, 0f, true,
                        delegate()
                        {
                            PlayerProfile.Instance.ShowStorySlide = false;
                        },
                        delegate()
                        {
                            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_Endless_Title"),
                                SellariaLocalization.Instance.GetValue("Popup_Endless_RockBottom"),
                                SellariaLocalization.Instance.GetValue("Common_Ok"));
                        });
                    break;
                case 40:
                    //Intro
                    slideName = "storySlide_4";
                    if (!QualityManager.Instance.IsHD)
                    {
                        slideName += "_SD";
                    }

                    // Level 40 queues two slides. This first one only clears the flag, and the
                    // second one carries the popups.
                    StaticImageMenu.ShowImage(slideName, 0f, true,
                        delegate()
                        {
                            PlayerProfile.Instance.ShowStorySlide = false;
                        },
                        null);

                    slideName = "storySlide_5";
                    //Bottom
                    if (!QualityManager.Instance.IsHD)
                    {
                        slideName += "_SD";
                    }

                    StaticImageMenu.ShowImage(slideName, 0f, true, null,
                        delegate()
                        {
                            // When endless mode is unlocked, two popups are requested one after
                            // the other; otherwise only the second one is.
                            if (PlayerProfile.Instance.IsEndlessModeUnlocked)
                            {
                                PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_Endless_Title"),
                                    SellariaLocalization.Instance.GetValue("Popup_Endless_Main"),
                                    SellariaLocalization.Instance.GetValue("Common_Ok"));
                            }

                            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_Endless_Title"),
                                SellariaLocalization.Instance.GetValue("Popup_Endless_ChumBucket"),
                                SellariaLocalization.Instance.GetValue("Common_Ok"));
                        });
                    break;
            }
        }
    }

    void IntroMovieFinished()
    {
        // Resumes the music that OpenRoutine paused before the intro movie.
        MusicManager.UnpauseMusic();
    }

    #region Pause

    void PauseGame()
    {
        // Pausing needs both _canPause and not already paused, so death, game end and the tally
        // block it.
        if(_canPause == true && _isPaused == false)
        {
            _isPaused = true;
            PauseSubMenu.SetActive(true);
            PauseBtn.isEnabled = false;

            // Pauses GameManager and then GameTime; UnpauseGame undoes them in reverse order.
            GameManager.sInstance.PauseGame(true);
            GameTime.Pause();
        }
    }

    void UnpauseGame()
    {
        // Does nothing when the game is not paused, which lets Close call it unconditionally.
        if (_isPaused == true)
        {
            _isPaused = false;
            GameTime.UnPause();
            GameManager.sInstance.PauseGame(false);
            PauseSubMenu.SetActive(false);
            PauseBtn.isEnabled = true;
        }
    }

    #endregion

    void ResetMarks()
    {
        // Releases every ranked mark by hiding it and nulling its slot; the list keeps its length,
        // and hidden marks go back into the pool.
        ScoreMarkParent.gameObject.SetActive(true);

        //disable markers
        for (int i = 0; i < _marksByRank.Count; ++i)
        {
            if (_marksByRank[i] != null)
            {
                _marksByRank[i].CachedGameObject.SetActive(false);
                _marksByRank[i] = null;
            }
        }
    }

    void UpdateScore(float currentScore, float highestScore)
    {
        // Truncates the float score, so 123.9 displays as "123"; the tally later copies this text.
        ScoreLabel.text = ((int)currentScore).ToString();
        _lastHighScore = highestScore;
    }

    void UpdateScoreMarks(LocalScore score)
    {
        // Creates the mark on demand when a move event arrives for a rank with no mark, or one
        // past the end of the list.
        if (_marksByRank.Count <= score.Rank || _marksByRank[score.Rank] == null)
        {
            EnableScore(score);
        }

        ScoreMark scoreMark = _marksByRank[score.Rank];
        // The score height becomes the world point (0, height, 0), is projected to the screen by
        // the gameplay camera and back by the UI camera, and only the resulting y is applied, so
        // the mark keeps its own x and z.
        Vector3 worldHeight = new Vector3(0, score.Height, 0);
        Vector3 scPos = GameCamera.sInstance.UnityCamera.WorldToScreenPoint(worldHeight);
        Vector3 result = UnityCamera.ScreenToWorldPoint(scPos);

        scoreMark.CachedTransform.position = new Vector3(scoreMark.CachedTransform.position.x, result.y, scoreMark.CachedTransform.position.z);
    }

    void EnableScore(LocalScore score)
    {
        // Pads the list with nulls up to the rank: with Count 2 and Rank 4, slots 2, 3 and 4 are
        // added.
        for (int i = _marksByRank.Count; i < score.Rank + 1; ++i)
        {
            _marksByRank.Add(null);
        }

        // A rank that already has a mark is left alone, so repeated enter events do not stack
        // marks.
        if (_marksByRank[score.Rank] == null)
        {
            ScoreMark scoreMark = GetOrCreateScoreMark();

            // The label reads as the player name followed by the score in parentheses.
            scoreMark.ScoreLabel.text = score.PlayerName + "(" + score.Score + ")";

            _marksByRank[score.Rank] = scoreMark;
        }
    }

    void DisableScore(LocalScore score)
    {
        // Hiding the mark is what returns it to the pool, because GetOrCreateScoreMark reuses
        // inactive marks.
        if (_marksByRank[score.Rank] != null)
        {
            _marksByRank[score.Rank].CachedGameObject.SetActive(false);
            _marksByRank[score.Rank] = null;
        }
    }

    ScoreMark GetOrCreateScoreMark()
    {
        //look for existing one first.
        foreach (ScoreMark scoreMark in _scoreMarks)
        {
            // The first inactive mark found is reactivated and reused.
            if (scoreMark.gameObject.activeInHierarchy == false)
            {
                scoreMark.gameObject.SetActive(true);
                return scoreMark;
            }
        }

        //otherwise create new one
        GameObject scoreMarkObj = Instantiate(ScoreMarkPrefab) as GameObject;

        scoreMarkObj.transform.parent = ScoreMarkParent;
        scoreMarkObj.transform.localPosition = Vector3.zero;
        scoreMarkObj.transform.localScale = Vector3.one;

        ScoreMark returnMark = scoreMarkObj.GetComponent<ScoreMark>();

        // Only a clone that carries a ScoreMark is pooled; otherwise null is returned.
        if (returnMark != null)
        {
            _scoreMarks.Add(returnMark);
        }

        return returnMark;
    }

    void VirtualCurrencyUpdate(int newAmount)
    {
        CoinLabel.text = newAmount.ToString();
    }

    void OnGameEnd()
    {
        // Blocks pausing for the rest of the run, then shows the shell game or the tally.
        _canPause = false;

        ShowShellGame();
    }

    void OnDeath()
    {
        _canPause = false;

        // In tutorial mode the tutorial advances first, and then the revive popup appears as
        // usual.
        if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.Tutorial)
        {
            TutorialImmortal.TutorialNextStep();
        }
        ShowKrabbyScreen();
    }

    void ShowKrabbyScreen()
    {
        // Game time is paused and GameManager told before the popup shows, so play is frozen
        // during the countdown.
        _canPause = false;
        SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatty_Timer", null);
        GameTime.Pause();
        GameManager.sInstance.OnKrabbyScreenAppear();

        _krabbyPattyPopup = true;
        KrabbyPatty.SetActive(true);

        // A true result is a free spawn. It adds 3 to the count shown on the label only; the click
        // handler reads the real inventory.
        bool freeSpawn = TutorialFail.TutorialNextStep();

        // Must run before the free-spawn branch, because it sets the timer to 0 and that branch
        // then overwrites it with -10000.
        ResetKrabbyPattyAnimation();

        int currentCoins = PlayerProfile.Instance.VirtualCurrency;
        int numberOfKrabbyPatty = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_KrabbyPatty);

        // The fail count rises only when no revive item is owned, so two such deaths price the
        // next coin revive at count 2.
        if (numberOfKrabbyPatty <= 0)
        {
            _numOfFails++;
        }
        // The price is read after the increment, so it already counts this death.
        int currentPrice = PlayerProfile.Instance.GetKrabbyPattyPrice(_numOfFails);
        
        if (freeSpawn)
        {
            numberOfKrabbyPatty += 3;
            _krabbyPattyTimer = -10000f;
        }

        // The label offers an owned item first, then coins if the player can afford the price, and
        // otherwise a real-money purchase.
        if (numberOfKrabbyPatty > 0)
        {
            KrabbyPattyLabel.text = string.Format(SellariaLocalization.Instance.GetValue("KrabbyPatty_Remain"), numberOfKrabbyPatty);
        }
        else if (currentCoins >= currentPrice)
        {
            KrabbyPattyLabel.text = string.Format(SellariaLocalization.Instance.GetValue("KrabbyPatty_BuyForCoin"), currentPrice);
        }
        else
        {
            KrabbyPattyLabel.text = string.Format(SellariaLocalization.Instance.GetValue("KrabbyPatty_BuyForRealMoney"));
        }
    }

    public void ClickOnKrabbyPatty()
    {
        // Freezes the countdown while the confirm popup is open.
        _pauseKrabbyPatty = true;
        SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatty_Timer_Pause", null);

        PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_KrabbyPatty_Title"),
            SellariaLocalization.Instance.GetValue("Popup_KrabbyPatty_Body"), SellariaLocalization.Instance.GetValue("Common_Yes"),
            delegate()
            {
                // On yes, inventory, coins and price are read again. An owned item is used first,
                // then coins. Either one revives Bob, allows pausing again and counts a resurrect.
                _pauseKrabbyPatty = false;
                int currentCoins = PlayerProfile.Instance.VirtualCurrency;
                int numberOfKrabbyPatty = PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_KrabbyPatty);
                int currentPrice = PlayerProfile.Instance.GetKrabbyPattyPrice(_numOfFails);

                if (numberOfKrabbyPatty > 0)
                {
                    PlayerProfile.Instance.UseInventoryItem(StoreData.StoreItemEnum.Consumable_KrabbyPatty);
                    _canPause = true;
                    GameManager.sInstance.ResurrectBobAndContinueGame();
                    PlaySessionData.Instance.NumberOfResurectsUsed += 1;
                }
                else if (currentCoins >= currentPrice)
                {
                    Analytics.Instance.LogVirtualPurchase("InGameKrabbyPattyPurchase",
                            StoreData.StoreItemEnum.Consumable_KrabbyPatty.ToString(),
                            currentPrice,
                            "InGame");

                    PlayerProfile.Instance.UseVirtualCurrency(currentPrice);
                    _canPause = true;
                    GameManager.sInstance.ResurrectBobAndContinueGame();
                    PlaySessionData.Instance.NumberOfResurectsUsed += 1;
                }
                else
                {
                    // With too few coins the coin shop opens and the countdown restarts from zero.
                    // The popup stays up and game time stays paused.
                    StoreManager.Instance.OpenCoinPacks();
                    ResetKrabbyPattyAnimation();
                    return;
                }

                // After a revive, game time resumes, GameManager is told, and the popup closes.
                GameTime.UnPause();
                GameManager.sInstance.OnKrabbyScreenFinished();
                KrabbyPatty.SetActive(false);
                _krabbyPattyPopup = false;
            },
            SellariaLocalization.Instance.GetValue("Common_No"),
            delegate()
            {
                // On no, the countdown sound and timer resume.
                SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatty_Timer_Resume", null);
                _pauseKrabbyPatty = false;
            }
        );
    }

    void UpdateKrabbyPopup()
    {
        // The countdown advances only while the popup is up, the confirm popup is not, and the
        // store is not visible.
        if (!_pauseKrabbyPatty && _krabbyPattyPopup && !StoreManager.Instance.Visible)
        {
            _krabbyPattyTimer += Time.deltaTime;
            
            if (_krabbyPattyTimer >= KrabbyPattyTime)
            {
                // Timeout works in two passes. The first frame past the limit sounds the end, starts
                // the big bubble animation and hides the sprite. Later frames wait until that
                // animation stops, and only then resume play without a revive.
                if (KrabbyPattyBubbleAnimation.enabled == false)
                {
                    SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatty_Timer_End", null);
                    KrabbyPattyBubbleAnimation.enabled = true;
                    KrabbyPattySprite.enabled = false;
                }
                else if (KrabbyPattyBubbleAnimation.isPlaying == false)
                {
                    GameTime.UnPause();
                    GameManager.sInstance.OnKrabbyScreenFinished();
                    KrabbyPatty.SetActive(false);
                    _krabbyPattyPopup = false;
                }
            }
            else if (_krabbyPattyTimer >= 0 && BubbleGroup != null && BubbleTemplate != null)
            {
                // With the default 5 seconds the step is 0.625. Bubble 0 starts at 4.375 seconds
                // and bubble 7 at 0, so higher indices start first and each bubble hides once its
                // animation finishes.
                float step = KrabbyPattyTime / _MAX_BUBBLE;
                float checkTime = KrabbyPattyTime - step;

                for (int i = 0; i < _MAX_BUBBLE; ++i)
                {
                    if (_krabbyPattyTimer >= checkTime)
                    {
                        _bubbleAnimations[i].enabled = true;

                        if (_bubbleAnimations[i].isPlaying == false)
                        {
                            _bubbleAnimations[i].gameObject.SetActive(false);
                        }
                    }
                    checkTime -= step;
                }
            }
        }
    }

    void ResetKrabbyPattyAnimation()
    {
        // Restarts the countdown from zero. Each bubble is reactivated, placed at random within
        // _MAX_RADIUS, given a random scale from 2 to 4 and left disabled.
        _krabbyPattyTimer = 0.0f;
        SellariaAudioManager.PlayEvent("AudioObjectEvent_KrabbyPatty_Timer_Resume", null);

        for (int i = 0; i < _MAX_BUBBLE; ++i)
        {
            _bubbleAnimations[i].gameObject.SetActive(true);
            _bubbleAnimations[i].transform.localPosition = new Vector3(UnityEngine.Random.Range(-_MAX_RADIUS, _MAX_RADIUS), UnityEngine.Random.Range(-_MAX_RADIUS, _MAX_RADIUS), 0);
            _bubbleAnimations[i].Reset();
            _bubbleAnimations[i].enabled = false;
            float ran = UnityEngine.Random.Range(2.0f, 4.0f);
            _bubbleAnimations[i].transform.localScale = new Vector3(ran, ran, 1);
        }

        // Resetting the big animation and showing the sprite again lets the timeout's first pass
        // run again on the next expiry.
        KrabbyPattyBubbleAnimation.Reset();
        KrabbyPattyBubbleAnimation.enabled = false;
        KrabbyPattySprite.enabled = true;
    }

    void ShowShellGame()
    {
        // A golden clam runs the shell game and clears the flag so it is not replayed, with score
        // marks hidden behind it. Without the clam the tally shows directly.
        if (GameManager.sInstance.Bob.PickedUpGoldenClam)
        {
            ScoreMarkParent.gameObject.SetActive(false);
            GameManager.sInstance.Bob.PickedUpGoldenClam = false;

            ShellGame.gameObject.SetActive(true);
            ShellGame.PlayGame(this);
        }
        else
        {
            ShowTallyScreen();
        }
	}

    public void GoToCoinShop()
    {
        StoreManager.Instance.OpenCoinPacks();
    }

    public void ShowTallyScreen()
    {
		// Ends the timed "Level" event with this session's stats.
		Analytics.Instance.LogTimedEventEnd(
			"Level",
			new Dictionary<string, object>()
			{
				{ "DidWin", PlaySessionData.Instance.WasLevelSuccessful },
				{ "MonstersKilled", PlaySessionData.Instance.NumberOfMonstersKilled },
				{ "TotalDeaths", PlaySessionData.Instance.NumberOfDeaths },
				{ "ResurectUsed", PlaySessionData.Instance.NumberOfResurectsUsed },
				{ "PowerUpsCollects", PlaySessionData.Instance.NumberOfPowerUpsCollected }
			}
		);
        _canPause = false;

        // Advances the tutorial step tied to reaching the tally.
        TutorialFirstLevel.TutorialNextStep();

        //Unlock Hat
        StoreData.StoreItemData hat = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Costume_GloveWorldHat);

        // A costume unlocks when it is not owned and CurrentScore is strictly above its
        // UnlockScore. Analytics logs the unlock at once, but UnlockItem runs only in the popup
        // callback. The three costumes are checked separately, so up to three popups can appear.
        if (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_GloveWorldHat) < 1 && PlayerProfile.Instance.CurrentScore > hat.UnlockScore)
        {
            Analytics.Instance.LogVirtualPurchase(
                    "StorePurchase",
                    StoreData.StoreItemEnum.Costume_GloveWorldHat.ToString(),
                    0,
                    "ScoreUnlock"
            );

            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Title"),
                string.Format(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Desc"),
                SellariaLocalization.Instance.GetValue("Item_Costume_Title_GloveWorldHat")),
                SellariaLocalization.Instance.GetValue("Common_Ok"),
                delegate()
                    {
                        PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_GloveWorldHat);
                    }
            );
        }

        //Unlock Tuxedo
        StoreData.StoreItemData Tuxedo = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Costume_Tuxedo);

        if (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_Tuxedo) < 1 && PlayerProfile.Instance.CurrentScore > Tuxedo.UnlockScore)
        {
            Analytics.Instance.LogVirtualPurchase(
                    "StorePurchase",
                    StoreData.StoreItemEnum.Costume_Tuxedo.ToString(),
                    0,
                    "ScoreUnlock"
            );

            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Title"),
                string.Format(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Desc"),
                SellariaLocalization.Instance.GetValue("Item_Costume_Title_Tuxedo")),
                SellariaLocalization.Instance.GetValue("Common_Ok"),
                delegate()
                    {
                        PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Tuxedo);
                    }
            );
        }

        //Unlock Sailor
        StoreData.StoreItemData Sailor = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Costume_Sailor);

        if (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_Sailor) < 1 && PlayerProfile.Instance.CurrentScore > Sailor.UnlockScore)
        {
            Analytics.Instance.LogVirtualPurchase(
                    "StorePurchase",
                    StoreData.StoreItemEnum.Costume_Sailor.ToString(),
                    0,
                    "ScoreUnlock"
            );

            PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Title"),
                string.Format(SellariaLocalization.Instance.GetValue("Item_Coustume_Unlock_Desc"),
                SellariaLocalization.Instance.GetValue("Item_Costume_Title_Sailor")),
                SellariaLocalization.Instance.GetValue("Common_Ok"),
                delegate()
                    {
                        PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Sailor);
                    }
            );
        }

        TallySubMenu.SetActive(true);

        // Copies the HUD text, so the final score is the truncated integer shown during play.
        FinalScoreLabel.text = ScoreLabel.text;
        // A negative stored high score hides the high-score row.
        if (_lastHighScore >= 0)
        {
            FinalHighScore.SetActive(true);
            FinalHighScoreLabel.text = ((int)_lastHighScore).ToString();
        }
        else
        {
            FinalHighScore.SetActive(false);
        }

        // Win is hidden in endless mode even on success, and Fail shows whenever the level was
        // unsuccessful; an endless success therefore shows neither.
        Win.SetActive(PlaySessionData.Instance.CurrentGameMode != PlaySessionData.GameModes.EndlessMode && PlaySessionData.Instance.WasLevelSuccessful);
        Fail.SetActive(!PlaySessionData.Instance.WasLevelSuccessful);
        
        // Challenges are updated before their progress is read below.
        Challenges.Instance.UpdateChallenges(false, true);

        float dailyChallengeProgress = 0;
        float weeklyChallengeProgress = 0;

        DailyChallengeDescrition.text = string.Empty;
        WeeklyChallengeDescrition.text = string.Empty;

        Challenge dailyChallenge = Challenges.Instance.CurrentDailyChallenge;

        if (dailyChallenge != null)
        {
            // CompletionPercentage is shown multiplied by 100 with "F0", so 0.456 displays as
            // "46%". A null challenge shows the completed text and 0%.
            dailyChallengeProgress = dailyChallenge.CompletionPercentage;
            DailyChallengeDescrition.text = SellariaLocalization.Instance.GetValue(dailyChallenge.DescriptionLocTag);
        }
        else
        {
            DailyChallengeDescrition.text = SellariaLocalization.Instance.GetValue("Challenge_Completed");
        }

        DailyChallengeProgressBar.value = dailyChallengeProgress;
        DailyChallengeProgress.text = string.Format("{0:F0}%", dailyChallengeProgress * 100);

        Challenge weeklyChallenge = Challenges.Instance.CurrentWeeklyChallenge;

        if (weeklyChallenge != null)
        {
            weeklyChallengeProgress = weeklyChallenge.CompletionPercentage;
            WeeklyChallengeDescrition.text = SellariaLocalization.Instance.GetValue(weeklyChallenge.DescriptionLocTag);
        }
        else
        {
            WeeklyChallengeDescrition.text = SellariaLocalization.Instance.GetValue("Challenge_Completed");
        }

        WeeklyChallengeProgressBar.value = weeklyChallengeProgress;
        WeeklyChallengeProgress.text = string.Format("{0:F0}%", weeklyChallengeProgress * 100);

        // Rewards are granted after the progress has been displayed.
        Challenges.Instance.GiveRewards();
    }
}
