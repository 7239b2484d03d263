/*
 * Keeps the player's persistent profile in one Unity component: options, currency and inventory,
 * tutorial bits, level progress and local leaderboards, achievement and challenge counters,
 * lifetime stats and a daily login reward. Awake publishes the component through Instance and
 * reads every value from PlayerPrefs. Start fetches KrabbyPatty price tiers from remote tuning,
 * applies the audio options and grants any due daily reward. Setters and mutating methods change
 * fields and call FlagForSave with the group they touch, OR-ing bits into a pending mask.
 * LateUpdate then runs SaveData, which writes only the flagged groups and clears the mask, so all
 * changes made in a frame reach PlayerPrefs in one pass after every Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SellariaMiniJSON;

public class PlayerProfile : MonoBehaviour
{
    /// <summary>
    /// Names the PlayerPrefs groups that SaveData writes; each of the ten bits selects one if-block
    /// there. All sets every bit of the 32-bit mask, so FlagForSave() with no argument marks every
    /// group.
    /// </summary>
    [System.Flags]
    public enum SaveFlags : uint
    {
        OptionData              = 1,
        PlayerData              = 1<<1,
        GameProgressionData     = 1<<2,
        AchievementProgressData = 1<<3,
        ChallengeStartTimes     = 1<<4,
        /// <summary>
        /// Besides selecting the challenge block in SaveData, this bit makes LateUpdate call
        /// Challenges.Instance.UpdateChallenges before the write.
        /// </summary>
        ChallengeProgessData    = 1<<5,
        TutorialProgessData     = 1<<6,
        DailyRewards            = 1<<7,
        GameStats               = 1<<8,
        PlayHaven               = 1<<9,
        
        All                     = 0xFFFFFFFF
    }

    /// <summary>
    /// Saved as its integer value, so reordering members changes what existing profiles load as.
    /// Count's value, 4, equals the number of members before it.
    /// </summary>
    public enum ScoreMarkerType
    {
        Off,
        Global,
        Friends,
        Local,
        Count

    }

    /// <summary>
    /// Together with _saveFlags this is the pending-save state: FlagForSave sets both, LateUpdate
    /// tests _doSave, and both SaveData and LoadData reset them to cleared.
    /// </summary>
    private bool _doSave = false;
    private uint _saveFlags = 0;

    /// <summary>
    /// Current login streak; CheckDailyReward raises it by one per claimed day up to
    /// MaxConsectuiveDays and sets it to 0 after a missed day.
    /// </summary>
    private int _consecutiveDays = 0;
    /// <summary>
    /// Start of the 24-hour window in which the next daily reward can be claimed, not the time of
    /// the last claim; each claim moves it forward by one day.
    /// </summary>
    private DateTime _lastDailyRewardTime;

    /// <summary>
    /// Public fields are serialized by Unity, so values set on the component replace these
    /// defaults. The reward is DailyRewardBase times the streak: with 50 and 3 the payouts run 50,
    /// 100, 150, 150 and so on.
    /// </summary>
    public int DailyRewardBase = 50;
    public int MaxConsectuiveDays = 3;

    /// <summary>
    /// Defaults used until LoadData runs; LoadData falls back to these same values when a key is
    /// missing.
    /// </summary>
    private ScoreMarkerType _scoreMarkerType = ScoreMarkerType.Local;
    private bool _isLeaderboardSubmissionAuto = true;
    private bool _isSoundOn = true;
    private bool _isMusicOn = true;
    private bool _isCalibrateAuto = true;
    private float _manualCalibration = 0;
    private float _autoCalibration = 0;

    /// <summary>
    /// AddItemToInventory merges entries by ItemName; consumables carry their count in Quantity,
    /// any other item counts as one.
    /// </summary>
    private int _virtualCurrency = 0;
    private List<Item> _inventoryItems = new List<Item>();

    /// <summary>
    /// LastCompletedLevel unlocks endless mode once it reaches this value. Left at 0, the first
    /// completed level already unlocks it.
    /// </summary>
    public int TotalStoryModeLevels = 0;

    /// <summary>
    /// Members are written as text into the theme play count string, so renaming one changes how
    /// stored counts are keyed. Undefined is the starting selection.
    /// </summary>
    public enum GameTheme
    {
        Theme1,
        Theme2,
        Theme3,
        Theme4,
        Undefined
    }

    /// <summary>
    /// Not persisted: SelectedTheme flags no save and SaveData writes no key for it.
    /// </summary>
    private GameTheme _selectedTheme = GameTheme.Undefined;
    private Bob.Costumes _selectedCostume = Bob.Costumes.Default;

    /// <summary>
    /// Static so a reset requested before any PlayerProfile exists survives until LoadData, which
    /// reads the saved tutorial bits and then calls ResetAllTutorial again to apply it.
    /// </summary>
    private static bool _resetTutorial = false;
    
    /// <summary>
    /// Bits stored in _tutorialFlags, grouped in the ranges 0–2, 8–13, 16–18 and 22–30.
    /// </summary>
    [Flags]
    public enum TutorialFlags : uint
    {
        Tutorial_FirstBoot                          = 1U,
        Tutorial_FirstDeath                         = 1 << 1,
        Tutorial_FirstPowerup                       = 1 << 2,
        Tutorial_FirstBoot_ReceiveCash              = 1 << 8,
        Tutorial_FirstPowerup_ReceiveCash           = 1 << 9,
        Tutorial_FirstDeath_ReceivePatty            = 1 << 10,
        Tutorial_ForceShop_Main                     = 1 << 11,
        Tutorial_ForceShop_ReceiveCash              = 1 << 12,
        Tutorial_ForceShop_InTutorial               = 1 << 13,
        Tutorial_FirstBoot_InLevel                  = 1 << 16,
        Tutorial_FirstBoot_Death                    = 1 << 17,
        Tutorial_FirstPowerup_ReceiveFirstPowerup   = 1 << 18,
        /// <summary>
        /// This member is 0, so GetTutorialFlag reports it as set on any mask and SetTutorialFlag
        /// never changes anything for it.
        /// </summary>
        Tutorial_GenericCutsceneNone                = 0,
        Tutorial_GenericCutscene1                   = 1 << 22,
        Tutorial_GenericCutscene2                   = 1 << 23,
        Tutorial_GenericCutscene3                   = 1 << 24,
        Tutorial_GenericCutscene4                   = 1 << 25,
        Tutorial_GenericCutscene5                   = 1 << 26,
        Tutorial_GenericCutscene6                   = 1 << 27,
        Tutorial_GenericCutscene7                   = 1 << 28,
        Tutorial_GenericCutscene8                   = 1 << 29,
        Tutorial_GenericCutscene9                   = 1 << 30,

        All                                         = 0xFFFFFFFF
    }

    /// <summary>
    /// Saved as an int with the same bit pattern, so a mask with bit 31 set, such as All, is stored
    /// as a negative number and read back unchanged.
    /// </summary>
    private uint _tutorialFlags = 0;

    #region InGameData
    /// <summary>
    /// Written with GameProgressionData; the CurrentScore setter itself flags no save.
    /// </summary>
    private float _currentScore = 0;
    /// <summary>
    /// Best score per level index for endless mode. Null until LoadData builds it in Awake, and the
    /// CurrentScore setter touches it only in endless mode.
    /// </summary>
    private Dictionary<int, float> _levelHighScore = null;

    /// <summary>
    /// Both events start with a do-nothing handler, so the class raises them without a null check
    /// even with no subscribers. OnScorePropertyChanged receives the new score and the level's high
    /// score, or -1.
    /// </summary>
    public event System.Action<int> OnVirtualCurrencyChanged = new System.Action<int>( (int _) => { } );
    public event System.Action<float, float> OnScorePropertyChanged = new System.Action<float, float>( (float _, float __) => { } );
    #endregion

    #region ProgresionData
    /// <summary>
    /// Only grows, through the LastCompletedLevel setter; _isEndlessModeUnlocked is set directly or
    /// when that level reaches TotalStoryModeLevels.
    /// </summary>
    private int _lastCompletedLevel = 0;
    private bool _isEndlessModeUnlocked = false;

    /// <summary>
    /// One board per type string, created on demand by GetLocalLeaderboard and replaced wholesale
    /// by LoadData.
    /// </summary>
    private Dictionary<string, LocalLeaderboard> _localLeaderboards = new Dictionary<string, LocalLeaderboard>();
    #endregion

    #region AchievementData
    private int _numOfPogoStickJumps = 0;
    private int _numOfBrokenPlatforms = 0;
    private int _numOfMovingPlatformsJumped = 0;
    private int _numOfEnemiesKilledByBalloons = 0;
    private int _numOfBubbleCoins = 0;
    private DateTime _lastTimePlayed;
    private int _numOfDaysPlayedGameInARow = 0;
    private int _numOfDailyChallengesDone = 0;
    private int _numOfWeeklyChallengesDone = 0;

    private int _lifetimeKrabbyPattyBought = 0;
    private int _lifetimeShieldBought = 0;
    private int _lifetimeHeadStartBought = 0;
    /// <summary>
    /// Per-theme counts as text such as "Theme1=3;Theme3=1;", written by SerializeThemePlayCount
    /// and parsed again on every read.
    /// </summary>
    private string _themePlayCount = string.Empty;
    #endregion
    
    #region ChallengeData
    /// <summary>
    /// LoadData fills both start times through setters that flag ChallengeStartTimes, so they are
    /// written back on the first LateUpdate.
    /// </summary>
    private DateTime _nextDailyChallengeStartTime;
    private DateTime _nextWeeklyChallengeStartTime;
    private string _currentDailyChallengeId = string.Empty;
    private string _currentWeeklyChallengeId = string.Empty;

    private int _numOfJellyFishKilled = 0;
    private int _numOfBubblePoppinBoysKilled = 0;
    private int _numOfGaryJetPackUsed = 0;
    private float _totalScoreWithouHarmingMonster = 0;
    private int _numOfMonstersPassedWithoutHarmingThem = 0;
    private int _numOfPowerUpUpgraded = 0;
    private int _numOfBubbleBursterUsed = 0;
    private int _numOfShotsFired = 0;
    private int _numOfCoinsWithBalloon = 0;
    private int _numOfJumpsOnPatrickInARow = 0;
    private int _numOfDailyBrokenPlatforms = 0;
    /// <summary>
    /// An int used as a bit set; this class only stores it and gives no meaning to its bits.
    /// </summary>
    private int _themesPlayedBitField = 0;

    private int _numOfJellionKilled = 0;
    private int _numOfFrogFishKilled = 0;
    private bool _didBeatHighScore = false;
    private float _totalScoreWithoutHelp = 0;
    private int _numOfWeeklyBrokenPlatforms = 0;
    private float _totalWeeklyScore = 0;
    /// <summary>
    /// Names each wrapped in colons, e.g. ":A::B:", so a lookup for ":A:" cannot match part of a
    /// longer name.
    /// </summary>
    private string _weeklyFriendsRescued = string.Empty;
    /// <summary>
    /// Keeps insertion order without duplicates and is saved as one colon-delimited string.
    /// </summary>
    private List<string> _weeklySafariIds = new List<string>();
    #endregion

    #region GameStats
    /// <summary>
    /// The score, play-time and jump fields are read-only from outside and change through
    /// SetStatLastScore, SetStatLastPlayedTime and SetStatLastGameJumps, which keep totals, maxima
    /// and averages consistent with each other.
    /// </summary>
    private int _totalGamesPlayed = 0;
    private float _highestScore = 0;
    private float _lastScore = 0;
    private float _lastEndlessScore = 0;
    private float _averageScore = 0;
    private float _lifeTimeScore = 0;
    private int _lifetimeCoins = 0;
    private int _lifetimeCoinsWhileMagnet = 0;
    private int _lifetimePlatformsJumped = 0;

    /// <summary>
    /// TimeSpans are persisted by splitting their Ticks across two int keys, since PlayerPrefs has
    /// no 64-bit type.
    /// </summary>
    private TimeSpan _totalPlayTime = TimeSpan.Zero;
    private TimeSpan _longestPlayTime = TimeSpan.Zero;
    private TimeSpan _lastPlayTime = TimeSpan.Zero;

    private int _monstersShot = 0;
    private int _monstersJumpedOn = 0;
    private int _frogfishShot = 0;
    private int _frogfishJumpedOn = 0;

    private int _totalJumps = 0;
    private int _maxJumpsInOneGame = 0;
    private int _lastGameJump = 0;
    private int _averageJumps = 0;

    private int _sandyFlights = 0;
    private int _taxiFlights = 0;
    private int _balloonFlights = 0;
    private int _missedPlatforms = 0;
    private int _jumpIntoMonster = 0;
    private int _suckedByFrogfish = 0;
    private int _whirlpool = 0;
    #endregion

    #region PlayHaven
    /// <summary>
    /// Saved under the PlayHaven bit; each of their setters flags that group.
    /// </summary>
    private int _numOfFailsInARow = 0;
    private int _endlessNumOfFailsInARow = 0;
    private int _numOfEndlessPlayed = 0;
    private bool _didBuyIAP = false;
    #endregion

    /// <summary>
    /// Set by LastCompletedLevel when level 10, 20, 30 or 40 is completed; this class never clears
    /// or saves it, so it lasts only for the session.
    /// </summary>
    public bool ShowStorySlide
    {
        get;
        set;
    }

    #region Properties
    /// <summary>
    /// Each option setter reports the new value to Analytics as device state, then flags OptionData
    /// so LateUpdate writes all options together.
    /// </summary>
    public ScoreMarkerType ScoreMarker
    {
        get { return _scoreMarkerType; }
        set
        {
            _scoreMarkerType = value;
            Analytics.Instance.UpdateDeviceState(new Dictionary<string, object>()
            {
                { "ScoreMarkerTypeChosen", _scoreMarkerType.ToString() }
            });
            FlagForSave(SaveFlags.OptionData);
        }
    }

    public bool IsLeaderboardSubmissionAuto
    {
        get { return _isLeaderboardSubmissionAuto; }
        set
        {
            _isLeaderboardSubmissionAuto = value;
            Analytics.Instance.UpdateDeviceState(new Dictionary<string, object>()
            {
                { "TurnOnLeaderboardSubmission", _isLeaderboardSubmissionAuto }
            });
            FlagForSave(SaveFlags.OptionData);
        }
    }

    /// <summary>
    /// Besides saving, the sound and music setters apply the change at once through UpdateSFX or
    /// UpdateMusic.
    /// </summary>
    public bool IsSoundOn
    {
        get { return _isSoundOn; }
        set
        {
            _isSoundOn = value;
            Analytics.Instance.UpdateDeviceState(new Dictionary<string, object>()
            {
                { "TurnOnSoundFx", _isSoundOn }
            });
            UpdateSFX();
            FlagForSave(SaveFlags.OptionData);
        }
    }

    public bool IsMusicOn
    {
        get { return _isMusicOn; }
        set
        {
            _isMusicOn = value;
            Analytics.Instance.UpdateDeviceState(new Dictionary<string, object>()
            {
                { "TurnOnMusic", _isMusicOn }
            });
            UpdateMusic();
            FlagForSave(SaveFlags.OptionData);
        }
    }

    public bool IsCalibrateAuto
    {
        get { return _isCalibrateAuto; }
        set 
        { 
            _isCalibrateAuto = value;
            Analytics.Instance.UpdateDeviceState( new Dictionary<string, object>()
            {
                { "CalibrationSetTo", _isCalibrateAuto ? "Auto" : "Manual" }
            });
            FlagForSave(SaveFlags.OptionData);
        }
    }

    /// <summary>
    /// The calibration values are saved with the options but not reported to Analytics.
    /// </summary>
    public float ManualCalibration
    {
        get { return _manualCalibration; }
        set 
        { 
            _manualCalibration = value;
            FlagForSave(SaveFlags.OptionData);
        }
    }

    public float AutoCalibration
    {
        get { return _autoCalibration; }
        set 
        { 
            _autoCalibration = value;
            FlagForSave(SaveFlags.OptionData);
        }
    }

    /// <summary>
    /// Read-only; the balance changes only through AddVirtualCurrency and UseVirtualCurrency, which
    /// raise OnVirtualCurrencyChanged.
    /// </summary>
    public int VirtualCurrency
    {
        get { return _virtualCurrency; }
    }

    /// <summary>
    /// Setting it flags no save, so the selection is lost when the game restarts.
    /// </summary>
    public GameTheme SelectedTheme
    {
        get { return _selectedTheme; }
        set { _selectedTheme = value; }
    }

    public Bob.Costumes SelectedCostume
    {
        get { return _selectedCostume; }
        set 
        { 
            _selectedCostume = value;
            FlagForSave(SaveFlags.PlayerData); 
        }
    }

    /// <summary>
    /// In endless mode the level's best is raised before the change check, so the high score sent
    /// with OnScorePropertyChanged already includes the new value. Example: level 3 best 500, score
    /// set to 650, the best becomes 650 and the event gets (650, 650).
    /// </summary>
    public float CurrentScore
    {
        get { return _currentScore; }
        set 
        {
            if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode)
            {
                int currentLevel = PlaySessionData.Instance.CurrentLevel;

                if (_levelHighScore.ContainsKey(currentLevel))
                {
                    if (value > _levelHighScore[currentLevel])
                        _levelHighScore[currentLevel] = value;
                }
                else
                    _levelHighScore.Add(currentLevel, value);
            }

            // The event fires only on an actual change, while the high-score update above runs on
            // every assignment.
            if (_currentScore != value)
            {
                // Stays -1 outside endless mode; in endless mode the block above has just made
                // sure the level has an entry.
                float currentLevelHighScore = -1;
                int currentLevel = PlaySessionData.Instance.CurrentLevel;

                if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode
                    && _levelHighScore.ContainsKey(currentLevel))
                {
                    currentLevelHighScore = _levelHighScore[currentLevel];
                }

                OnScorePropertyChanged(value, currentLevelHighScore);
            }

            // Assigned after the event, so a handler reading CurrentScore still sees the previous
            // score.
            _currentScore = value;
        }
    }

    /// <summary>
    /// Only an increase is accepted; equal or lower values are ignored without logging or saving.
    /// </summary>
    public int LastCompletedLevel
    {
        get { return _lastCompletedLevel; }
        set
        {
            if (value > _lastCompletedLevel)
            {
                _lastCompletedLevel = value;

                Analytics.Instance.LogEvent("HighestCompletedLevel", new Dictionary<string, object>()
                {
                    { "LevelNumber", _lastCompletedLevel }
                });

                // Tested on every increase, so past the threshold each further increase logs
                // EndlessUnlock again.
                if (_lastCompletedLevel >= TotalStoryModeLevels)
                {
                    Analytics.Instance.LogEvent("EndlessUnlock", new Dictionary<string, object>() { { "LevelUnlocked", "Main Endless" } });
                    _isEndlessModeUnlocked = true;
                }

                // Exact values only: raising the level from 9 straight to 11 skips the level 10
                // event and story slide.
                switch (_lastCompletedLevel)
                { 
                    // -- Bikini Bottom Endless Unlock --
                    case 10:
                        Analytics.Instance.LogEvent("EndlessUnlock", new Dictionary<string, object>() { { "LevelUnlocked", "Bikini Bottom Mini Endless" } });
                        ShowStorySlide = true;
                        break;
                    // -- Jellyfish Fields Endless Unlock --
                    case 20:
                        Analytics.Instance.LogEvent("EndlessUnlock", new Dictionary<string, object>() { { "LevelUnlocked", "Jellyfish Fields Mini Endless" } });
                        ShowStorySlide = true;
                        break;
                    // -- Rock Bottom Endless Unlock --
                    case 30:
                        Analytics.Instance.LogEvent("EndlessUnlock", new Dictionary<string, object>() { { "LevelUnlocked", "Rock Bottom Mini Endless" } });
                        ShowStorySlide = true;
                        break;
                    // -- Chum Bucket Endless Unlock --
                    case 40:
                        Analytics.Instance.LogEvent("EndlessUnlock", new Dictionary<string, object>() { { "LevelUnlocked", "Chum Bucket Mini Endless" } });
                        ShowStorySlide = true;
                        break;
                }

                // Progression data also carries _isEndlessModeUnlocked, so an unlock set above is
                // saved with it.
                FlagForSave(SaveFlags.GameProgressionData);
            }
        }
    }

    public bool IsEndlessModeUnlocked
    {
        get { return _isEndlessModeUnlocked; }
        set 
        {
            _isEndlessModeUnlocked = value;
            FlagForSave(SaveFlags.GameProgressionData);
        }
    }

    /// <summary>
    /// This and the following counters through NumOfDaysPlayedGameInARow have plain setters that
    /// flag nothing; their values are written only when another change flags
    /// AchievementProgressData.
    /// </summary>
    public int NumOfPogoStickJumps
    {
        get { return _numOfPogoStickJumps; }
        set { _numOfPogoStickJumps = value; }
    }

    public int NumOfBrokenPlatforms
    {
        get { return _numOfBrokenPlatforms; }
        set { _numOfBrokenPlatforms = value; }
    }

    public int NumOfMovingPlatformsJumped
    {
        get { return _numOfMovingPlatformsJumped; }
        set { _numOfMovingPlatformsJumped = value; }
    }

    public int NumOfEnemiesKilledByBalloons
    {
        get { return _numOfEnemiesKilledByBalloons; }
        set { _numOfEnemiesKilledByBalloons = value; }
    }

    public int NumOfBubbleCoins
    {
        get { return _numOfBubbleCoins; }
        set { _numOfBubbleCoins = value; }
    }

    /// <summary>
    /// Stored as Ticks split over two int keys; a profile without them loads DateTime.MinValue,
    /// ticks 0.
    /// </summary>
    public DateTime LastTimePlayed
    {
        get { return _lastTimePlayed; }
        set { _lastTimePlayed = value; }
    }

    public int NumOfDaysPlayedGameInARow
    {
        get { return _numOfDaysPlayedGameInARow; }
        set { _numOfDaysPlayedGameInARow = value; }
    }

    /// <summary>
    /// The challenge totals and the lifetime purchase counts flag AchievementProgressData on every
    /// set.
    /// </summary>
    public int NumOfDailyChallengesDone
    {
        get { return _numOfDailyChallengesDone; }
        set 
        { 
            _numOfDailyChallengesDone = value;
            FlagForSave(SaveFlags.AchievementProgressData);
        }
    }

    public int NumOfWeeklyChallengesDone
    {
        get { return _numOfWeeklyChallengesDone; }
        set 
        { 
            _numOfWeeklyChallengesDone = value;
            FlagForSave(SaveFlags.AchievementProgressData);
        }
    }

    public int LifetimeKrabbyPattyBought
    {
        get { return _lifetimeKrabbyPattyBought; }
        set 
        { 
            _lifetimeKrabbyPattyBought = value;
            FlagForSave(SaveFlags.AchievementProgressData);
        }
    }

    public int LifetimeShieldBought
    {
        get { return _lifetimeShieldBought; }
        set 
        { 
            _lifetimeShieldBought = value;
            FlagForSave(SaveFlags.AchievementProgressData);
        }
    }

    public int LifetimeHeadStartBought
    {
        get { return _lifetimeHeadStartBought; }
        set 
        { 
            _lifetimeHeadStartBought = value;
            FlagForSave(SaveFlags.AchievementProgressData);
        }
    }

    public DateTime NextDailyChallengeStartTime
    {
        get { return _nextDailyChallengeStartTime; }
    }

    /// <summary>
    /// Negative once the start time has passed; all challenge times here are local time from
    /// DateTime.Now.
    /// </summary>
    public TimeSpan TimeToNextDailyChallenge
    {
        get { return _nextDailyChallengeStartTime - DateTime.Now; }
    }

    public DateTime NextWeeklyChallengeStartTime
    {
        get { return _nextWeeklyChallengeStartTime; }
    }

    public TimeSpan TimeToNextWeeklyChallenge
    {
        get { return _nextWeeklyChallengeStartTime - DateTime.Now; }
    }

    public string CurrentDailyChallengeId
    {
        get { return _currentDailyChallengeId; }
        set 
        { 
            _currentDailyChallengeId = value;
            FlagForSave(SaveFlags.ChallengeProgessData);
        }
    }

    public string CurrentWeeklyChallengeId
    {
        get { return _currentWeeklyChallengeId; }
        set 
        { 
            _currentWeeklyChallengeId = value;
            FlagForSave(SaveFlags.ChallengeProgessData);
        }
    }

    /// <summary>
    /// Challenge counters with plain setters; they are written only when ChallengeProgessData is
    /// flagged, for example by CurrentDailyChallengeId, CurrentWeeklyChallengeId or
    /// IncrementThemePlayCount.
    /// </summary>
    public int NumOfJellyFishKilled
    {
        get { return _numOfJellyFishKilled; }
        set { _numOfJellyFishKilled = value; }
    }

    public int NumOfBubblePoppinBoysKilled
    {
        get { return _numOfBubblePoppinBoysKilled; }
        set { _numOfBubblePoppinBoysKilled = value; }
    }

    public int NumOfGaryJetPackUsed
    {
        get { return _numOfGaryJetPackUsed; }
        set { _numOfGaryJetPackUsed = value; }
    }

    public float TotalScoreWithouHarmingMonster
    {
        get { return _totalScoreWithouHarmingMonster; }
        set { _totalScoreWithouHarmingMonster = value; }
    }

    public int NumOfMonstersPassedWithoutHarmingThem
    {
        get { return _numOfMonstersPassedWithoutHarmingThem; }
        set { _numOfMonstersPassedWithoutHarmingThem = value; }
    }

    public int NumOfPowerUpUpgraded
    {
        get { return _numOfPowerUpUpgraded; }
        set { _numOfPowerUpUpgraded = value; }
    }

    public int NumOfBubbleBursterUsed
    {
        get { return _numOfBubbleBursterUsed; }
        set { _numOfBubbleBursterUsed = value; }
    }

    public int NumOfShotsFired
    {
        get { return _numOfShotsFired; }
        set { _numOfShotsFired = value; }
    }

    public int NumOfCoinsWithBalloon
    {
        get { return _numOfCoinsWithBalloon; }
        set { _numOfCoinsWithBalloon = value; }
    }

    public int NumOfJumpsOnPatrickInARow
    {
        get { return _numOfJumpsOnPatrickInARow; }
        set { _numOfJumpsOnPatrickInARow = value; }
    }

    public int NumOfDailyBrokenPlatforms
    {
        get { return _numOfDailyBrokenPlatforms; }
        set { _numOfDailyBrokenPlatforms = value; }
    }

    public int ThemesPlayedBitField
    {
        get { return _themesPlayedBitField; }
        set { _themesPlayedBitField = value; }
    }

    public int NumOfJellionKilled
    {
        get { return _numOfJellionKilled; }
        set { _numOfJellionKilled = value; }
    }

    public int NumOfFrogFishKilled
    {
        get { return _numOfFrogFishKilled; }
        set { _numOfFrogFishKilled = value; }
    }

    public bool DidBeatHighScore
    {
        get { return _didBeatHighScore; }
        set { _didBeatHighScore = value; }
    }

    public float TotalScoreWithoutHelp
    {
        get { return _totalScoreWithoutHelp; }
        set { _totalScoreWithoutHelp = value; }
    }

    public int NumOfWeeklyBrokenPlatforms
    {
        get { return _numOfWeeklyBrokenPlatforms; }
        set { _numOfWeeklyBrokenPlatforms = value; }
    }

    public float TotalWeeklyScore
    {
        get { return _totalWeeklyScore; }
        set { _totalWeeklyScore = value; }
    }

    /// <summary>
    /// Colon-wrapped name list kept by AddWeeklyFriendRescue; assigning it directly replaces the
    /// whole list.
    /// </summary>
    public string WeeklyFriendsRescued
    {
        get { return _weeklyFriendsRescued; }
        set { _weeklyFriendsRescued = value; }
    }

    /// <summary>
    /// Incremented only by SetStatLastScore, once per call, and zeroed by ResetStats.
    /// </summary>
    public int TotalGamesPlayed
    {
        get { return _totalGamesPlayed; }
    }

    public float HighestScore
    {
        get { return _highestScore; }
    }

    public float LastScore
    {
        get { return _lastScore; }
    }

    public float LastEndlessScore
    {
        get { return _lastEndlessScore; }
    }

    public float AverageScore
    {
        get { return _averageScore; }
    }

    public float LifeTimeScore
    {
        get { return _lifeTimeScore; }
    }

    /// <summary>
    /// AddVirtualCurrency also adds here when coins count toward lifetime totals; the value is
    /// written with GameStats, which that path does not flag.
    /// </summary>
    public int LifetimeCoins
    {
        get { return _lifetimeCoins; }
        set { _lifetimeCoins = value; }
    }

    public int LifetimeCoinsWhileMagnet
    {
        get { return _lifetimeCoinsWhileMagnet; }
        set { _lifetimeCoinsWhileMagnet = value; }
    }

    public int LifetimePlatformsJumped
    {
        get { return _lifetimePlatformsJumped; }
        set { _lifetimePlatformsJumped = value; }
    }

    public TimeSpan TotalPlayTime
    {
        get { return _totalPlayTime; }
    }

    public TimeSpan LongestPlayTime
    {
        get { return _longestPlayTime; }
    }

    public TimeSpan LastPlayTime
    {
        get { return _lastPlayTime; }
    }

    /// <summary>
    /// Assigning adds the value to the stored total instead of replacing it, so callers pass only
    /// the increment: MonstersShot = 2 on a total of 5 gives 7, while MonstersShot += 1 would pass
    /// 6 and give 11. MonstersJumpedOn, FrogfishShot, FrogfishJumpedOn and TaxiFlights through
    /// Whirlpool add the same way.
    /// </summary>
    public int MonstersShot
    {
        get { return _monstersShot; }
        set 
        { 
            _monstersShot += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int MonstersJumpedOn
    {
        get { return _monstersJumpedOn; }
        set 
        { 
            _monstersJumpedOn += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int FrogfishShot
    {
        get { return _frogfishShot; }
        set
        {
            _frogfishShot += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int FrogfishJumpedOn
    {
        get { return _frogfishJumpedOn; }
        set 
        { 
            _frogfishJumpedOn += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int TotalJumps
    {
        get { return _totalJumps; }
    }

    public int MaxJumpsinOneGame
    {
        get { return _maxJumpsInOneGame; }
    }

    public int LastGameJumps
    {
        get { return _lastGameJump; }
    }

    public int AverageJumps
    {
        get { return _averageJumps; }
    }

    /// <summary>
    /// Assignment stores the given value as the new total and flags GameStats.
    /// </summary>
    public int SandyFlights
    {
        get { return _sandyFlights; }
        set 
        { 
            _sandyFlights = value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int TaxiFlights
    {
        get { return _taxiFlights; }
        set 
        { 
            _taxiFlights += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int BalloonFlights
    {
        get { return _balloonFlights; }
        set 
        { 
            _balloonFlights += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int MissedPlatforms
    {
        get { return _missedPlatforms; }
        set 
        { 
            _missedPlatforms += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int JumpIntoMonster
    {
        get { return _jumpIntoMonster; }
        set 
        { 
            _jumpIntoMonster += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int SuckedByFrogfish
    {
        get { return _suckedByFrogfish; }
        set 
        { 
            _suckedByFrogfish += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int Whirlpool
    {
        get { return _whirlpool; }
        set 
        { 
            _whirlpool += value;
            FlagForSave(SaveFlags.GameStats);
        }
    }

    public int NumOfFailsInaRow
    {
        get { return _numOfFailsInARow; }
        set 
        { 
            _numOfFailsInARow = value;
            FlagForSave(SaveFlags.PlayHaven);
        }
    }

    public int EndlessNumOfFailInARow
    {
        get { return _endlessNumOfFailsInARow; }
        set 
        { 
            _endlessNumOfFailsInARow = value;
            FlagForSave(SaveFlags.PlayHaven);
        }
    }

    public int NumOfEndlessPlayed
    {
        get { return _numOfEndlessPlayed; }
        set 
        { 
            _numOfEndlessPlayed = value;
            FlagForSave(SaveFlags.PlayHaven);
        }
    }

    public bool DidBuyIAP
    {
        get { return _didBuyIAP; }
        set 
        { 
            _didBuyIAP = value;
            FlagForSave(SaveFlags.PlayHaven);
        }
    }
    #endregion

    /// <summary>
    /// Set in Awake, so it is null before then; a second PlayerProfile waking would replace the
    /// reference.
    /// </summary>
    private static PlayerProfile sInstance = null;
    public static PlayerProfile Instance
    { get { return sInstance; } }

    #region MonoBehaviour
    /// <summary>
    /// Registers the singleton before LoadData because LoadData may call ResetAllTutorial, which
    /// only clears the bits when Instance is set.
    /// </summary>
    private void Awake()
    {
        sInstance = this;

        LoadData();
    }

    /// <summary>
    /// Runs after LoadData, so the daily reward check and the audio options use the saved values.
    /// </summary>
    private void Start()
    {
        Analytics.Instance.RefereshTunningVariables(new Splyt.Callback((Splyt.Error error) =>
         {
            // Case for when without internet... we need some data here
            if (error == Splyt.Error.Success)
            {
                // Tier 0 is the store price and tiers 1–5 follow the key names for one to five
                // fails; the second arguments are the same numbers as the offline list below.
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_Store", 1000));
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_1Fail", 2000));
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_2Fails", 3000));
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_3Fails", 5000));
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_4Fails", 7500));
                _krabbyPattyPrices.Add(Analytics.Instance.GetTunningVariable<int>("KrabbyPatty_Price_5Fails", 10000));

                // On failure the callback does not touch the store item; only the check below can
                // apply tier 0 then, and only if the callback has already run.
                DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Consumable_KrabbyPatty).Price = _krabbyPattyPrices[0];
            }
            else
            {
                // Either branch leaves six tiers, so GetKrabbyPattyPrice clamps over the same
                // range online or offline.
                _krabbyPattyPrices.Add(1000);
                _krabbyPattyPrices.Add(2000);
                _krabbyPattyPrices.Add(3000);
                _krabbyPattyPrices.Add(5000);
                _krabbyPattyPrices.Add(7500);
                _krabbyPattyPrices.Add(10000);
            }
        } ));

        // This reads the first tier right after the refresh request; a refresh that answers later
        // has no tiers yet, and its callback sets the price.
        if (_krabbyPattyPrices.Count > 0)
        {
            DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Consumable_KrabbyPatty).Price = _krabbyPattyPrices[0];
        }

        // Pushes the loaded sound and music options to the audio system.
        UpdateAudio();
        // Called only here, so the reward is checked once per launch and not while the game stays
        // open.
        CheckDailyReward();

        GamePlatformServicesManager.Instance.OnAchievementUnlockedLocally += OnAchievementUnlocked;
    }

    /// <summary>
    /// Runs after all Update calls of the frame, so any number of changes in a frame produce at
    /// most one save.
    /// </summary>
    private void LateUpdate()
    {
        if (_doSave)
        {
            // Runs before SaveData, so anything it changes or flags in this profile during the
            // call is written in the same pass.
            if (IsSaveFlagSet(SaveFlags.ChallengeProgessData))
            {
                Challenges.Instance.UpdateChallenges(false, true);
            }

            SaveData();
        }
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Accumulates: bits from earlier calls stay set until SaveData clears them.
    /// </summary>
    public void FlagForSave(SaveFlags flags = SaveFlags.All)
    {
        _doSave = true;

        _saveFlags |= (uint)flags;
    }

    /// <summary>
    /// Zeroes the stats block, LifetimeCoins included, leaves LifetimeCoinsWhileMagnet and
    /// LifetimePlatformsJumped as they are, and flags GameStats.
    /// </summary>
    public void ResetStats()
    {
        _totalGamesPlayed = 0;
        _highestScore = 0;
        _lastScore = 0;
        _lastEndlessScore = 0;
        _averageScore = 0;
        _lifeTimeScore = 0;
        LifetimeCoins = 0;

        _totalPlayTime = TimeSpan.Zero;
        _longestPlayTime = TimeSpan.Zero;
        _lastPlayTime = TimeSpan.Zero;

        _monstersShot = 0;
        _monstersJumpedOn = 0;
        _frogfishShot = 0;
        _frogfishJumpedOn = 0;

        _totalJumps = 0;
        _maxJumpsInOneGame = 0;
        _lastGameJump = 0;
        _averageJumps = 0;

        _sandyFlights = 0;
        _taxiFlights = 0;
        _balloonFlights = 0;
        _missedPlatforms = 0;
        _jumpIntoMonster = 0;
        _suckedByFrogfish = 0;
        _whirlpool = 0;

        FlagForSave(SaveFlags.GameStats);
    }

    /// <summary>
    /// GetLocalLeaderboard recreates empty boards on the next lookup.
    /// </summary>
    public void ResetLocalLeaderboards()
    {
        _localLeaderboards.Clear();
        FlagForSave(SaveFlags.GameProgressionData);
    }

    /// <summary>
    /// Static so it can be called before the profile exists: then it only records the request, and
    /// LoadData repeats the call after reading the saved bits. With a live profile it clears the
    /// bits and flags TutorialProgessData, doing nothing when they are already 0.
    /// </summary>
    public static void ResetAllTutorial()
    {
        Debug.Log("Called ResetAllTutorial");
        if (Instance == null)
        {
            _resetTutorial = true;
            return;
        }
        else if (Instance._tutorialFlags != 0U)
        {
            // The pending request is cleared only here, when nonzero bits are actually wiped.
            _resetTutorial = false;
            Instance._tutorialFlags = 0U;
            Instance.FlagForSave(SaveFlags.TutorialProgessData);
        }
    }

    /// <summary>
    /// True only when every bit of flag is set: with 0b101 stored, FirstPowerup (0b100) is true and
    /// FirstBoot|FirstDeath (0b011) is false.
    /// </summary>
    public bool GetTutorialFlag (TutorialFlags flag)
    {
        return (((TutorialFlags)_tutorialFlags & flag) == flag) ? true : false;
    }

    /// <summary>
    /// ORs the bits in and flags a save only when at least one was missing, so repeated calls cause
    /// no extra writes.
    /// </summary>
    public void SetTutorialFlag (TutorialFlags flag)
    {
        if (!GetTutorialFlag(flag))
        {
            _tutorialFlags |= (uint)flag;
            FlagForSave(SaveFlags.TutorialProgessData);
        }
        
    }

    /// <summary>
    /// Clears only when all of flag's bits are set; for a multi-bit flag with just some of them
    /// set, nothing changes.
    /// </summary>
    public void ClearTutorialFlag (TutorialFlags flag)
    {
        if (GetTutorialFlag(flag))
        {
            _tutorialFlags &= ~((uint)flag);
            FlagForSave(SaveFlags.TutorialProgessData);
        }
    }

    /// <summary>
    /// Adds amount, which may be negative, to the balance and flags PlayerData even when amount is
    /// 0. With countInLifetimeCoins it also logs and updates the lifetime coin stats, reading
    /// GameManager.sInstance.Bob.
    /// </summary>
    public void AddVirtualCurrency(int amount, bool countInLifetimeCoins)
    {
        int newValue = _virtualCurrency + amount;
        if (newValue != _virtualCurrency)
        {
            // Raised only when the balance changes, before the field is assigned: handlers get the
            // new balance as argument while VirtualCurrency still returns the old one.
            OnVirtualCurrencyChanged(newValue);
        }

        _virtualCurrency = newValue;
        FlagForSave(SaveFlags.PlayerData);

        if (countInLifetimeCoins)
        {
            // The logged Dubloons value is the balance after the add, not the amount added.
            Analytics.Instance.LogEvent("AddLevelGrindDubbloons",new Dictionary<string, object>() { { "Dubloons", newValue } });

            // LifetimeCoins is saved under GameStats, which this method does not flag; it goes out
            // with the next GameStats save.
            Instance.LifetimeCoins += amount;

            // Coins taken while the magnet is active are also counted in a separate total.
            if (GameManager.sInstance.Bob.IsMagnetActivated())
            {
                Instance.LifetimeCoinsWhileMagnet += amount;
            }
        }
    }

    public bool HasEnoughCurrency(int amount)
    {
        return _virtualCurrency >= amount;
    }

    /// <summary>
    /// Spends amount only if the balance covers it; on false nothing changes and no save is
    /// flagged. Example: balance 120, amount 150 returns false; amount 100 leaves 20 and raises the
    /// event with 20.
    /// </summary>
    public bool UseVirtualCurrency(int amount)
    {
        if (HasEnoughCurrency(amount))
        {
            int newValue = _virtualCurrency - amount;
            if (newValue != _virtualCurrency)
            {
                OnVirtualCurrencyChanged(newValue);
            }

            _virtualCurrency = newValue;
            FlagForSave(SaveFlags.PlayerData);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Consumables report their Quantity, any other item counts as 1 and an unowned item as 0. Only
    /// the first entry with that ItemName is looked at.
    /// </summary>
    public int NumberOfOwnedItems(StoreData.StoreItemEnum itemName)
    {
        int count = 0;
        Item inventoryItem = _inventoryItems.Find((Item i) =>
            {
                return i.ItemName == itemName;
            });

        if (inventoryItem != null)
        {
            if (inventoryItem is ConsumableItem)
            {
                count = (inventoryItem as ConsumableItem).Quantity;
            }
            else
            {
                count = 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Merges by ItemName: an owned consumable gains one Quantity whatever the incoming item's own
    /// quantity, an owned non-consumable is left as is with no save, and an unowned item is stored
    /// as given.
    /// </summary>
    public void AddItemToInventory(Item item)
    {
        Item inventoryItem = _inventoryItems.Find((Item i) =>
            {
                return item.ItemName == i.ItemName;
            });

        // If we find it, we increment the quantity
        if (inventoryItem != null)
        {
            // The type test is on the incoming item, but the entry already in the list is the one
            // incremented.
            if (item is ConsumableItem)
            {
                ConsumableItem consumable = inventoryItem as ConsumableItem;
                consumable.Quantity++;
                FlagForSave(SaveFlags.PlayerData);
            }
        }
        else // if we didn't find it, we add it
        {
            _inventoryItems.Add(item);
            FlagForSave(SaveFlags.PlayerData);
        }
    }

    /// <summary>
    /// Adds the item only if none is owned, so unlocking twice does not raise the quantity.
    /// </summary>
    public void UnlockItem(StoreData.StoreItemEnum itemName)
    {
        if (NumberOfOwnedItems(itemName) <= 0)
        {
            ConsumableItem item = new ConsumableItem();
            item.ItemName = itemName;
            AddItemToInventory(item);
        }
    }

    /// <summary>
    /// Spends one unit: a consumable loses one Quantity and is removed at 0 or less, any other item
    /// is removed outright. Returns false, without logging or saving, when the item is not owned.
    /// </summary>
    public bool UseInventoryItem(StoreData.StoreItemEnum itemName)
    {
        Item inventoryItem = _inventoryItems.Find((Item i) =>
        {
            return (itemName == i.ItemName);
        });

        if (inventoryItem != null)
        {
            // Logged before the quantity changes, once per successful use.
            Analytics.Instance.LogEvent("UseConsumable", new Dictionary<string, object>() { { "ItemName", inventoryItem.ItemName.ToString() } });
            ConsumableItem consumable;

            if (inventoryItem is ConsumableItem)
            {
                // decrement the quantity
                consumable = inventoryItem as ConsumableItem;
                consumable.Quantity--;

                // if the quantity is 0, remove from the list
                if (consumable.Quantity <= 0)
                {
                    _inventoryItems.Remove(inventoryItem);
                }
            }
            else
            {
                _inventoryItems.Remove(inventoryItem);
            }

            FlagForSave(SaveFlags.PlayerData);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Never returns null: a missing type gets a new empty board stored under that key. Creating
    /// one flags no save.
    /// </summary>
    public LocalLeaderboard GetLocalLeaderboard(string type)
    {
        LocalLeaderboard leaderboard = null;

        if (!_localLeaderboards.TryGetValue(type, out leaderboard))
        {
            leaderboard = new LocalLeaderboard();
            _localLeaderboards[type] = leaderboard;
        }

        return leaderboard;
    }

    /// <summary>
    /// Flags progression data so the updated board is written with the next save.
    /// </summary>
    public void ReportScore(string leaderboardType, LocalScore score)
    {
        GetLocalLeaderboard(leaderboardType).ReportScore(score);
        FlagForSave(SaveFlags.GameProgressionData);
    }

    /// <summary>
    /// Local midnight of the day after from's date: from at 14:30 or at exactly 00:00 of some day
    /// both give 00:00 of the following day.
    /// </summary>
    public void CalculateNextDailyChallengeStartTime(DateTime from)
    {
        SetNextDailyChallengeStartTime(new DateTime(from.Year, from.Month, from.Day, 0, 0, 0, 0).AddDays(1.0f));
    }

    /// <summary>
    /// Next Monday strictly after from's date, at midnight. DayOfWeek counts Sunday as 0 and Monday
    /// as 1, so Sunday adds 1 day, Monday adds 1 - 1 + 7 = 7, Wednesday 1 - 3 + 7 = 5 and Saturday
    /// 1 - 6 + 7 = 2.
    /// </summary>
    public void CalculateNextWeeklyChallengeStartTime(DateTime from)
    {
        int daysBeforeNextMonday = 0;
        if (from.DayOfWeek == DayOfWeek.Sunday)
        {
            daysBeforeNextMonday = (int)DayOfWeek.Monday;
        }
        else
        {
            daysBeforeNextMonday = (int)DayOfWeek.Monday - (int)from.DayOfWeek + 7;
        }
        SetNextWeeklyChallengeStartTime(new DateTime(from.Year, from.Month, from.Day, 0, 0, 0, 0).AddDays(daysBeforeNextMonday));
    }

    /// <summary>
    /// Appends ":name:" once per name, growing the text as ":A::B:". The setter used here flags no
    /// save, so the list is written with the next ChallengeProgessData save.
    /// </summary>
    public void AddWeeklyFriendRescue(string friendType)
    {
        if (!IsWeeklyFriendRescued(friendType))
        {
            WeeklyFriendsRescued = WeeklyFriendsRescued + ":" + friendType + ":";
        }
    }

    /// <summary>
    /// The colons are part of the search, so checking "A" does not match a stored ":AB:".
    /// </summary>
    public bool IsWeeklyFriendRescued(string friendType)
    {
        return WeeklyFriendsRescued.Contains(":" + friendType + ":");
    }

    /// <summary>
    /// Parses the stored text, increments one theme and writes the whole string back. Example:
    /// "Theme1=3;" with Theme1 gives "Theme1=4;"; with Theme2 it gives a string holding Theme1=3
    /// and Theme2=1.
    /// </summary>
    public void IncrementThemePlayCount(GameTheme theme)
    {
        Dictionary<GameTheme, int> dictionary = DeserializeThemePlayCount();
        int count = 0;
        dictionary.TryGetValue(theme, out count);
        dictionary[theme] = count + 1;

        SerializeThemePlayCount(dictionary);

        // The counts are written with the achievement data.
        FlagForSave(SaveFlags.ChallengeProgessData | SaveFlags.AchievementProgressData);
    }

    /// <summary>
    /// Parses the whole string on each call; a theme never played returns 0.
    /// </summary>
    public int GetThemePlayCount(GameTheme theme)
    {
        Dictionary<GameTheme, int> dictionary = DeserializeThemePlayCount();
        int count = 0;
        if (dictionary.TryGetValue(theme, out count))
        {
            return count;
        }

        return 0;
    }

    /// <summary>
    /// Splits on ';' into entries and each entry on '='; entries that do not give exactly two parts
    /// are skipped. A non-numeric count makes Convert.ToInt32 throw, and a repeated theme keeps its
    /// last count.
    /// </summary>
    private Dictionary<GameTheme, int> DeserializeThemePlayCount()
    {
        Dictionary<GameTheme, int> dictionary = new Dictionary<GameTheme, int>();

        string[]entries = _themePlayCount.Split(new string[]{";"}, StringSplitOptions.RemoveEmptyEntries);
        foreach(string entry in entries)
        {
            string[] keyValue = entry.Split(new string[]{"="}, StringSplitOptions.RemoveEmptyEntries);
            if (keyValue.Length == 2)
            {
                dictionary[Extensions.ToEnum<GameTheme>(keyValue[0])] = Convert.ToInt32(keyValue[1]);
            }
        }

        return dictionary;
    }

    /// <summary>
    /// Rebuilds the text from scratch as name=count; pairs; an empty dictionary gives an empty
    /// string.
    /// </summary>
    private void SerializeThemePlayCount(Dictionary<GameTheme, int> dictionary)
    {
        _themePlayCount = string.Empty;
        foreach (KeyValuePair<GameTheme, int> pair in dictionary)
        {
            _themePlayCount += pair.Key.ToString() + "=" + pair.Value.ToString() + ";";
        }
    }

    /// <summary>
    /// Neither clearing nor adding flags a save; the ids are written only with
    /// ChallengeProgessData.
    /// </summary>
    public void ResetSafariIds()
    {
        _weeklySafariIds.Clear();
    }

    /// <summary>
    /// Ignores an id already present, so GetSafariIdCount counts distinct ids.
    /// </summary>
    public void AddSafariId(string id)
    {
        if (!_weeklySafariIds.Contains(id))
        {
            _weeklySafariIds.Add(id);
        }
    }

    /// <summary>
    /// Wraps each id in colons, e.g. ids A and B give ":A::B:"; DeserializeSafariIds splits on ':'
    /// and drops the empty pieces.
    /// </summary>
    private string SerializeSafariIds()
    {
        string result = string.Empty;
        for(int i = 0; i < _weeklySafariIds.Count; i++)
        {
            result += ":" + _weeklySafariIds[i] + ":";
        }

        return result;
    }

    /// <summary>
    /// Replaces the list. An id that itself contains ':' comes back as several ids, and an empty
    /// string yields an empty list.
    /// </summary>
    private void DeserializeSafariIds(string serializedIds)
    {
        string[] ids = serializedIds.Split(new string[]{":"}, StringSplitOptions.RemoveEmptyEntries);
        _weeklySafariIds.Clear();
        for (int i = 0; i < ids.Length; i++)
        {
            _weeklySafariIds.Add(ids[i]);
        }
    }

    public int GetSafariIdCount()
    {
        return _weeklySafariIds.Count;
    }

    /// <summary>
    /// Records one finished game: last scores, running average, lifetime total and high score, and
    /// increments TotalGamesPlayed. Must run before SetStatLastGameJumps, which divides by the new
    /// game count.
    /// </summary>
    public void SetStatLastScore(float score, bool endless)
    {
        _lastScore = score;
        if (endless)
        {
            _lastEndlessScore = score;
        }
        // The post-increment puts the old count in the product and the new one in the divisor:
        // average 100 over 2 games plus a score of 400 gives (100 * 2 + 400) / 3 = 200.
        _averageScore = (_averageScore * _totalGamesPlayed++ + _lastScore) / _totalGamesPlayed;
        _lifeTimeScore += score;
        if (score > _highestScore)
        {
            // The first positive high score does not count as beating one, since the previous best
            // was 0.
            if (_highestScore > 0)
                _didBeatHighScore = true;

            _highestScore = score;
        }

        FlagForSave(SaveFlags.GameStats);
    }

    /// <summary>
    /// ticks is a TimeSpan tick count of 100 ns units; it becomes the last play time, is added to
    /// the total and replaces the longest when larger.
    /// </summary>
    public void SetStatLastPlayedTime(long ticks)
    {
        _lastPlayTime = new TimeSpan(ticks);
        _totalPlayTime = _totalPlayTime.Add(_lastPlayTime);
        if (_lastPlayTime > _longestPlayTime)
        {
            _longestPlayTime = new TimeSpan (_lastPlayTime.Ticks);
        }

        FlagForSave(SaveFlags.GameStats);
    }

    /// <summary>
    /// Relies on _totalGamesPlayed already incremented by SetStatLastScore for this game, and uses
    /// integer arithmetic: average 10, count now 3 and 15 jumps give (10 * 2 + 15) / 3 = 35 / 3 =
    /// 11. With a count of 0 the division throws DivideByZeroException.
    /// </summary>
    public void SetStatLastGameJumps(int jumps)
    {
        _lastGameJump = jumps;
        _totalJumps += jumps;
        _averageJumps = (_averageJumps * (_totalGamesPlayed-1) + _lastGameJump) / _totalGamesPlayed;
        if (jumps > _maxJumpsInOneGame)
        {
            _maxJumpsInOneGame = jumps;
        }

        FlagForSave(SaveFlags.GameStats);
    }

    /// <summary>
    /// Filled by the tuning callback started in Start; empty until that callback runs.
    /// </summary>
    private List<int> _krabbyPattyPrices = new List<int>();

    /// <summary>
    /// Clamps index into the tiers, so fail counts past the last tier pay its price: with the
    /// offline defaults index 7 gives 10000 and -1 gives 1000. While the list is still empty any
    /// index ends out of range and the indexer throws.
    /// </summary>
    public int GetKrabbyPattyPrice(int index)
    {
        int i = Mathf.Clamp(index, 0, _krabbyPattyPrices.Count - 1);
        return _krabbyPattyPrices[i];
    }

    /// <summary>
    /// Forwards each locally unlocked achievement to Analytics with its identity, points and dates.
    /// </summary>
    private void OnAchievementUnlocked(GamePlatformAchievement ach)
    {
        Analytics.Instance.LogEvent("AchievementUnlocked", new Dictionary<string, object>()
        {
            { "Id", ach.Identifier },
            { "Title", ach.Title },
            { "PointValue", ach.PointValue },
            { "UnlockedDate", ach.UnlockedDate },
            { "LastReportedDate", ach.LastReportedDate }
        });
    }

    private void UpdateAudio()
    {
        UpdateSFX();
        UpdateMusic();
    }

    /// <summary>
    /// Sends the audio event matching the current option rather than toggling, so it can be called
    /// again at any time with the same result; UpdateMusic works the same way for music.
    /// </summary>
    private void UpdateSFX()
    {
        if (_isSoundOn)
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Option_SetSFXVolumeOn", null);
        }
        else
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Option_SetSFXVolumeOff", null);
        }
    }

    private void UpdateMusic()
    {
        if (_isMusicOn)
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Option_SetMusicVolumeOn", null);
        }
        else
        {
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Option_SetMusicVolumeOff", null);
        }
    }

    /// <summary>
    /// True when any bit of flag is pending; for a single-group flag that means that group is
    /// pending.
    /// </summary>
    private bool IsSaveFlagSet(SaveFlags flag)
    {
        return ((_saveFlags & (uint)flag) != 0);
    }

    /// <summary>
    /// Pays when now falls in the 24 hours after _lastDailyRewardTime; before that nothing changes,
    /// after it the streak resets. Example with defaults: a first launch at 10:00 leaves the window
    /// at the next midnight M; a launch next morning lies in (M, M + 1 day), so the streak becomes
    /// 1, 50 coins are paid and the window moves to M + 1 day. A launch after the window has closed
    /// sets the streak to 0 and the window to the next midnight, paying nothing that day.
    /// </summary>
    private void CheckDailyReward()
    {
        DateTime now = DateTime.Now;
        DateTime thisDay = _lastDailyRewardTime.AddDays(1.0f);
        if (now > _lastDailyRewardTime)
        {
            if (now < thisDay)
            {
                _lastDailyRewardTime = thisDay;
                // The streak stops at MaxConsectuiveDays, so the payout levels off at
                // DailyRewardBase * MaxConsectuiveDays.
                if (_consecutiveDays < MaxConsectuiveDays)
                {
                    _consecutiveDays ++;
                }

                // false keeps the reward out of the lifetime coin stats and skips the game-state
                // lookup that counting needs.
                AddVirtualCurrency(DailyRewardBase * _consecutiveDays, false);

                PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("DailyReward_PopupTitle"),
                                                string.Format(SellariaLocalization.Instance.GetValue("DailyReward_PopupBody"), DailyRewardBase * _consecutiveDays),
                                                SellariaLocalization.Instance.GetValue("Common_Ok"), null, null, null, null, null);
            }
            else
            {
                _consecutiveDays = 0;
                _lastDailyRewardTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0).AddDays(1.0f);
            }
        }

        // Flagged on every launch, whether or not anything changed.
        FlagForSave(SaveFlags.DailyRewards);
    }

    /// <summary>
    /// Both start-time setters flag the same group, which writes both times together.
    /// </summary>
    private void SetNextDailyChallengeStartTime(DateTime time)
    {
        _nextDailyChallengeStartTime = time;
        FlagForSave(SaveFlags.ChallengeStartTimes);
    }

    private void SetNextWeeklyChallengeStartTime(DateTime time)
    {
        _nextWeeklyChallengeStartTime = time;
        FlagForSave(SaveFlags.ChallengeStartTimes);
    }

    /// <summary>
    /// Reads every value back from PlayerPrefs with a default for each missing key, then makes sure
    /// the default costume is owned. It clears the pending-save state first, though the start-time
    /// setters, a tutorial reset and the costume check can flag groups again before it returns.
    /// </summary>
    private void LoadData()
    {
        _doSave = false;
        _saveFlags = 0;

        // Ticks are stored as two ints because PlayerPrefs holds only int, float and string;
        // Utilities.DoubleIntToLong rebuilds the value. Both parts 0 means never saved.
        int[] lastDailyRewardTime = new int[2]
        {
            PlayerPrefs.GetInt(kLastDailyRewardTimeKey0, 0),
            PlayerPrefs.GetInt(kLastDailyRewardTimeKey1, 0)
        };

        if ( lastDailyRewardTime[0] == 0 && lastDailyRewardTime[1] == 0)
        {
            DateTime now = DateTime.Now;
            // A fresh profile's first reward window opens at the next midnight, so the first
            // launch pays nothing.
            _lastDailyRewardTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0).AddDays(1.0f);
        }
        else
        {
            _lastDailyRewardTime = new DateTime(Utilities.DoubleIntToLong(lastDailyRewardTime[0], lastDailyRewardTime[1]));
        }
        _consecutiveDays = PlayerPrefs.GetInt(kDailyRewardsConsecutiveDays, 0);

        // Missing keys fall back to the same defaults as the field initializers.
        _scoreMarkerType = (ScoreMarkerType)PlayerPrefs.GetInt(kOptionScoreMarkersKey, (int)ScoreMarkerType.Local);
        _isLeaderboardSubmissionAuto = PlayerPrefs.GetInt(kOptionLeaderboardSubmissionKey, 1) == 1;
        _isSoundOn = PlayerPrefs.GetInt(kOptionSoundKey, 1) == 1;
        _isMusicOn = PlayerPrefs.GetInt(kOptionMusicKey, 1) == 1;
        _isCalibrateAuto = PlayerPrefs.GetInt(kOptionCalibrateKey, 1) == 1;
        _manualCalibration = PlayerPrefs.GetFloat(kOptionManualCalibrationKey);
        _autoCalibration = PlayerPrefs.GetFloat(kOptionAutoCalibrationKey);

        // The stored int is reinterpreted as the uint bit mask.
        _tutorialFlags = (uint)PlayerPrefs.GetInt(kTutorialDataTutorialKey, 0);
        // Applies a reset requested before this profile existed, after the saved bits are loaded
        // so that they are the ones cleared.
        if (_resetTutorial)
        {
            ResetAllTutorial();
        }

        _virtualCurrency = PlayerPrefs.GetInt(kPlayerDataVirtualCurrenyKey, 0);
        _selectedCostume = (Bob.Costumes)PlayerPrefs.GetInt(kPlayerDataSelectedCostumeKey, (int)Bob.Costumes.Default);
        // Inventory is a JSON array of strings, each itself the JSON object of one item.
        string itemData = PlayerPrefs.GetString(kPlayerDataItemInventoryKey, string.Empty);
        if (!string.IsNullOrEmpty(itemData))
        {
            var list = SellariaMiniJSON.Json.Deserialize(itemData) as List<object>;
            if (list != null)
            {
                // Each element is cast to string, so a non-string element throws.
                foreach (string data in list)
                {
                    Dictionary<string, System.Object> dict = SellariaMiniJSON.Json.Deserialize(data) as Dictionary<string, System.Object>;

                    // Entries without ItemType are skipped; an ItemType equal to ConsumableItem's
                    // type name builds a ConsumableItem, any other value a plain Item.
                    if (dict.ContainsKey("ItemType"))
                    {
                        Item item;
                        if ((dict["ItemType"] as string) == typeof(ConsumableItem).ToString())
                        {
                            item = new ConsumableItem();
                        }
                        else
                        {
                            item = new Item();
                        }

                        item.Deserialise(dict);
                        // Loaded entries are added directly, without the merge by name that
                        // AddItemToInventory does.
                        _inventoryItems.Add(item);
                    }
                }
            }
        }

        _currentScore = PlayerPrefs.GetFloat(kGameCurrentScoreKey, 0);
        string keys = PlayerPrefs.GetString(kGameLevelHighScoreKeyKey, string.Empty);
        string values = PlayerPrefs.GetString(kGameLevelHighScoreValueKey, string.Empty);

        // Always rebuilt, even when nothing is stored, so after LoadData _levelHighScore is never
        // null.
        _levelHighScore = new Dictionary<int, float>();
        // Keys and values are two parallel JSON arrays whose elements are JSON strings; pairs past
        // the shorter array are dropped.
        if (!string.IsNullOrEmpty(keys) && !string.IsNullOrEmpty(values))
        {
            List<object> serializedKeys = Json.Deserialize(keys) as List<object>;
            List<object> serializedValues = Json.Deserialize(values) as List<object>;

            if (serializedKeys != null && serializedValues != null)
            {
                int min = Mathf.Min(serializedKeys.Count, serializedValues.Count);
                for (int i = 0; i < min; i++)
                {
                    // MiniJSON returns integers as long and decimals as double, hence the two-step
                    // cast of the key and the conversion of the value, which may be either. A
                    // duplicate key would make Add throw.
                    int key = (int)(long)Json.Deserialize((string)serializedKeys[i]);
                    float value = Convert.ToSingle(Json.Deserialize((string)serializedValues[i]));

                    _levelHighScore.Add(key, value);
                }
            }
        }
        // The leaderboard dictionary from the field initializer is replaced by the deserialized
        // one.
        _lastCompletedLevel = PlayerPrefs.GetInt(kGameCompletedLevelKey, 0);
        _localLeaderboards = LocalLeaderboard.DeserializeDictionnary(PlayerPrefs.GetString(kGameLocalLeaderboardKey, string.Empty));
        _isEndlessModeUnlocked = PlayerPrefs.GetInt(kGameEndlessModedKey, 0) == 1;

        _numOfPogoStickJumps = PlayerPrefs.GetInt(kAchievementPogoKey, 0);
        _numOfBrokenPlatforms = PlayerPrefs.GetInt(kAchievementNumOfBrokenPlatformsKey, 0);
        _numOfMovingPlatformsJumped = PlayerPrefs.GetInt(kAchievementNumOfMovingPlatformsJumped, 0);
        _numOfEnemiesKilledByBalloons = PlayerPrefs.GetInt(kAchievementNumOfEnemiesKilledByBalloons, 0);
        _numOfBubbleCoins = PlayerPrefs.GetInt(kAchievementNumOfBubbleCoinsKey, 0);
        _lastTimePlayed = new DateTime(Utilities.DoubleIntToLong(PlayerPrefs.GetInt(kAchievementLastTimePlayed1, 0),
                                          PlayerPrefs.GetInt(kAchievementLastTimePlayed2, 0)));
        _numOfDaysPlayedGameInARow = PlayerPrefs.GetInt(kAchievementNumOfDaysPlayedGameInARow, 0);
        _numOfDailyChallengesDone = PlayerPrefs.GetInt(kAchievementNumOfDailyChallengesDone, 0);
        _numOfWeeklyChallengesDone = PlayerPrefs.GetInt(kAchievementNumOfWeeklyChallengesDone, 0);
        _lifetimeKrabbyPattyBought = PlayerPrefs.GetInt(kAchievementLifetimeKrabbyPattyBoughtKey, 0);
        _lifetimeShieldBought = PlayerPrefs.GetInt(kAchievementLifetimeShieldBoughtKey, 0);
        _lifetimeHeadStartBought = PlayerPrefs.GetInt(kAchievementLifetimeHeadStartBoughtKey, 0);
        _themePlayCount = PlayerPrefs.GetString(kAchievementThemePlayCountKey, string.Empty);

        int[] nextDailyChallengeStartTime = new int[2]
        { 
            PlayerPrefs.GetInt(kNextDailyChallengeStartTimeKey0, 0),
            PlayerPrefs.GetInt(kNextDailyChallengeStartTimeKey1, 0) 
        };

        // A missing daily time defaults to today's midnight, a time already passed; the setter
        // flags ChallengeStartTimes, so it is written on the first LateUpdate.
        if (nextDailyChallengeStartTime[0] == 0 && nextDailyChallengeStartTime[1] == 0)
        {
            DateTime now = DateTime.Now;
            SetNextDailyChallengeStartTime(new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0));
        }
        else
        {
            SetNextDailyChallengeStartTime(new DateTime(Utilities.DoubleIntToLong(nextDailyChallengeStartTime[0], nextDailyChallengeStartTime[1])));
        }

        int[] nextWeeklyChallengeStartTime = new int[2]
        {
            PlayerPrefs.GetInt(kNextWeeklyChallengeStartTimeKey0, 0),
            PlayerPrefs.GetInt(kNextWeeklyChallengeStartTimeKey1, 0)
        };
        
        // A missing weekly time defaults to midnight of the latest Sunday: on a Wednesday (3) it
        // goes back 3 days, on a Sunday it stays today.
        if (nextWeeklyChallengeStartTime[0] == 0 && nextWeeklyChallengeStartTime[1] == 0)
        {
            DateTime now = DateTime.Now;
            SetNextWeeklyChallengeStartTime(new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, 0).AddDays((int)now.DayOfWeek * (-1)));
        }
        else
        {
            SetNextWeeklyChallengeStartTime(new DateTime(Utilities.DoubleIntToLong(nextWeeklyChallengeStartTime[0], nextWeeklyChallengeStartTime[1])));
        }

        _currentDailyChallengeId = PlayerPrefs.GetString(kCurrentDailyChallengeIdKey, string.Empty);
        _currentWeeklyChallengeId = PlayerPrefs.GetString(kCurrentWeekyChallengeIdKey, string.Empty);
        _numOfJellyFishKilled = PlayerPrefs.GetInt(kChallengeJellyFishKillKey, 0);
        _numOfBubblePoppinBoysKilled = PlayerPrefs.GetInt(kChallengeBubblePoppinBoysKillKey, 0);
        _numOfGaryJetPackUsed = PlayerPrefs.GetInt(kChallengeJetPackUsedKey, 0);
        _totalScoreWithouHarmingMonster = PlayerPrefs.GetFloat(kChallengeScoreWithoutHarmingMonsterKey, 0);
        _numOfMonstersPassedWithoutHarmingThem = PlayerPrefs.GetInt(kChallengeMonsterWithoutHarmingKey, 0);
        _numOfPowerUpUpgraded = PlayerPrefs.GetInt(kChallengePowerUpUpgradeKey, 0);
        _numOfBubbleBursterUsed = PlayerPrefs.GetInt(kChallengeBubbleBursterUsedKey, 0);
        _numOfShotsFired = PlayerPrefs.GetInt(kChallengeShotsFiredKey, 0);
        _numOfCoinsWithBalloon = PlayerPrefs.GetInt(kChallengeCoinsWithBalloonKey, 0);
        _numOfJumpsOnPatrickInARow = PlayerPrefs.GetInt(kChallengeJumpedOnPatrickInARowKey, 0);
        _numOfDailyBrokenPlatforms = PlayerPrefs.GetInt(kChallengeDailyBrokenPlatformsKey, 0);
        _themesPlayedBitField = PlayerPrefs.GetInt(kChallengeThemesPlayedKey, 0);

        _numOfJellionKilled = PlayerPrefs.GetInt(kChallengeJellionKillKey, 0);
        _numOfFrogFishKilled = PlayerPrefs.GetInt(kChallengeFrogfishKillKey, 0);
        _didBeatHighScore = PlayerPrefs.GetInt(kChallengeBeatHighScoreKey, 0) == 1;
        _totalScoreWithoutHelp = PlayerPrefs.GetFloat(kChallengeScoreWithoutHelpKey, 0);
        _numOfWeeklyBrokenPlatforms = PlayerPrefs.GetInt(kChallengeWeeklyBrokenPlatformsKey, 0);
        _totalWeeklyScore = PlayerPrefs.GetFloat(kChallengeWeeklyScoreKey, 0);
        _weeklyFriendsRescued = PlayerPrefs.GetString(kChallengeWeeklyFriendsRescued, string.Empty);
        // Rebuilds the safari id list from its colon-delimited text.
        DeserializeSafariIds(PlayerPrefs.GetString(kChallengeWeeklySafariIds, string.Empty));

        _totalGamesPlayed = PlayerPrefs.GetInt(kStatsTotalGamesPlayedKey, 0);
        _highestScore = PlayerPrefs.GetFloat(kStatsHighestScoreKey, 0);
        _lastScore = PlayerPrefs.GetFloat(kStatsLastScoreKey, 0);
        _lastEndlessScore = PlayerPrefs.GetFloat(kStatsLastEndlessScoreKey, 0);
        _averageScore = PlayerPrefs.GetFloat(kStatsAverageScoreKey, 0);
        _lifeTimeScore = PlayerPrefs.GetFloat(kStatsLifetimeScoreKey, 0);
        _lifetimeCoins = PlayerPrefs.GetInt(kStatsLifetimeCoinsKey, 0);
        _lifetimeCoinsWhileMagnet = PlayerPrefs.GetInt(kStatsLifetimeCoinsWhileMagnetKey, 0);
        _lifetimePlatformsJumped = PlayerPrefs.GetInt(kStatsLifetimePlatformsJumpedKey, 0);

        _totalPlayTime = new TimeSpan(Utilities.DoubleIntToLong(PlayerPrefs.GetInt(kStatsTotalPlayTime0Key, 0),
                                          PlayerPrefs.GetInt(kStatsTotalPlayTime1Key, 0)));
        _longestPlayTime = new TimeSpan(Utilities.DoubleIntToLong(PlayerPrefs.GetInt(kStatsLongestPlayTime0Key, 0),
                                          PlayerPrefs.GetInt(kStatsLongestPlayTime1Key, 0)));
        _lastPlayTime = new TimeSpan(Utilities.DoubleIntToLong(PlayerPrefs.GetInt(kStatsLastPlayTime0Key, 0),
                                          PlayerPrefs.GetInt(kStatsLastPlayTime1Key, 0)));

        _monstersShot = PlayerPrefs.GetInt(kStatsMonstersShotKey, 0);
        _monstersJumpedOn = PlayerPrefs.GetInt(kStatsMonstersJumpedOnKey, 0);
        _frogfishShot = PlayerPrefs.GetInt(kStatsFrogfishShotKey, 0);
        _frogfishJumpedOn = PlayerPrefs.GetInt(kStatsFrogfishJumpedOnKey, 0);

        _totalJumps = PlayerPrefs.GetInt(kStatsTotalJumpsKey, 0);
        _maxJumpsInOneGame = PlayerPrefs.GetInt(kStatsMaxJumpsKey, 0);
        _lastGameJump = PlayerPrefs.GetInt(kStatsLastGameJumpsKey, 0);
        _averageJumps = PlayerPrefs.GetInt(kStatsAverageGameJumpsKey, 0);

        _sandyFlights = PlayerPrefs.GetInt(kStatsSandyFlightsKey, 0);
        _taxiFlights = PlayerPrefs.GetInt(kStatsTaxiFlightsKey, 0);
        _balloonFlights = PlayerPrefs.GetInt(kStatsBalloonFlightsKey, 0);
        _missedPlatforms = PlayerPrefs.GetInt(kStatsMissedPlatformKey, 0);
        _jumpIntoMonster = PlayerPrefs.GetInt(kStatsJumpIntoMonsterKey, 0);
        _suckedByFrogfish = PlayerPrefs.GetInt(kStatsSuckedByFrogfishKey, 0);
        _whirlpool = PlayerPrefs.GetInt(kStatsWhirlpoolKey, 0);

        _numOfFailsInARow = PlayerPrefs.GetInt(kPHNumOfFailsInARowKey, 0);
        _endlessNumOfFailsInARow = PlayerPrefs.GetInt(kPHEndlessNumOfFailsInARowKey, 0);
        _numOfEndlessPlayed = PlayerPrefs.GetInt(kPHNumOfEndlessPlayedKey, 0);
        _didBuyIAP = PlayerPrefs.GetInt(kPHDidBuyIAPKey, 0) == 1;

        // Adding the default costume flags PlayerData, so a fresh profile writes its inventory on
        // the first LateUpdate.
        if (NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_Default) == 0)
        {
            ConsumableItem item = new ConsumableItem();
            item.ItemName = StoreData.StoreItemEnum.Costume_Default;
            AddItemToInventory(item);
        }
    }

    /// <summary>
    /// Writes each pending group in a fixed order, then clears the mask. Formats mirror LoadData:
    /// Ticks split into two ints, bools as 1 or 0, enums and the uint mask cast to int, collections
    /// as strings.
    /// </summary>
    private void SaveData()
    {
        int val = 0;

        if (IsSaveFlagSet(SaveFlags.DailyRewards))
        {
            int[] lastDailyRewardTime = Utilities.LongToDoubleInt(_lastDailyRewardTime.Ticks);
            PlayerPrefs.SetInt(kLastDailyRewardTimeKey0, lastDailyRewardTime[0]);
            PlayerPrefs.SetInt(kLastDailyRewardTimeKey1, lastDailyRewardTime[1]);
            PlayerPrefs.SetInt(kDailyRewardsConsecutiveDays, _consecutiveDays);
        }

        if (IsSaveFlagSet(SaveFlags.OptionData))
        {
            PlayerPrefs.SetInt(kOptionScoreMarkersKey, (int)_scoreMarkerType);
            val = (_isLeaderboardSubmissionAuto ? 1 : 0);
            PlayerPrefs.SetInt(kOptionLeaderboardSubmissionKey, val);
            val = (_isSoundOn ? 1 : 0);
            PlayerPrefs.SetInt(kOptionSoundKey, val);
            val = (_isMusicOn ? 1 : 0);
            PlayerPrefs.SetInt(kOptionMusicKey, val);
            val = (_isCalibrateAuto ? 1 : 0);
            PlayerPrefs.SetInt(kOptionCalibrateKey, val);
            PlayerPrefs.SetFloat(kOptionManualCalibrationKey, _manualCalibration);
            PlayerPrefs.SetFloat(kOptionAutoCalibrationKey, _autoCalibration);
        }

        if (IsSaveFlagSet(SaveFlags.TutorialProgessData))
        {
            PlayerPrefs.SetInt(kTutorialDataTutorialKey, (int)_tutorialFlags);
        }

        if (IsSaveFlagSet(SaveFlags.PlayerData))
        {
            PlayerPrefs.SetInt(kPlayerDataVirtualCurrenyKey, _virtualCurrency);
            PlayerPrefs.SetInt(kPlayerDataSelectedCostumeKey, (int)_selectedCostume);
            // Builds a JSON array of each item's own serialized string, the shape LoadData
            // expects.
            int count = _inventoryItems.Count;
            string[] itemData = new string[count];
            for (int i = 0; i < count; i++)
            {
                itemData[i] = _inventoryItems[i].Serialise();
            }

            PlayerPrefs.SetString(kPlayerDataItemInventoryKey, SellariaMiniJSON.Json.Serialize(itemData));
        }

        if (IsSaveFlagSet(SaveFlags.GameProgressionData))
        {
            // The current score and per-level highs are saved with progression data, not by the
            // CurrentScore setter.
            PlayerPrefs.SetFloat(kGameCurrentScoreKey, _currentScore);
            int levelCount = _levelHighScore.Count;
            string[] serializedKeys = new string[levelCount];
            string[] serializedValues = new string[levelCount];

            // Keys and values are filled in one enumeration, which keeps the two arrays paired by
            // index.
            int i = 0;
            foreach (KeyValuePair<int, float> pair in _levelHighScore)
            {
                serializedKeys[i] = Json.Serialize(pair.Key);
                serializedValues[i] = Json.Serialize(pair.Value);

                i++;
            }

            PlayerPrefs.SetString(kGameLevelHighScoreKeyKey, Json.Serialize(serializedKeys));
            PlayerPrefs.SetString(kGameLevelHighScoreValueKey, Json.Serialize(serializedValues));
            PlayerPrefs.SetInt(kGameCompletedLevelKey, _lastCompletedLevel);
            PlayerPrefs.SetString(kGameLocalLeaderboardKey, LocalLeaderboard.SerializeDictionary(_localLeaderboards));
            val = _isEndlessModeUnlocked ? 1 : 0;
            PlayerPrefs.SetInt(kGameEndlessModedKey, val);
        }

        if (IsSaveFlagSet(SaveFlags.AchievementProgressData))
        {
            PlayerPrefs.SetInt(kAchievementPogoKey, _numOfPogoStickJumps);
            PlayerPrefs.SetInt(kAchievementNumOfBrokenPlatformsKey, _numOfBrokenPlatforms);
            PlayerPrefs.SetInt(kAchievementNumOfMovingPlatformsJumped, _numOfMovingPlatformsJumped);
            PlayerPrefs.SetInt(kAchievementNumOfEnemiesKilledByBalloons, _numOfEnemiesKilledByBalloons);
            PlayerPrefs.SetInt(kAchievementNumOfBubbleCoinsKey, _numOfBubbleCoins);
            int[] lastTimePlayed = Utilities.LongToDoubleInt(_lastTimePlayed.Ticks);
            PlayerPrefs.SetInt(kAchievementLastTimePlayed1, lastTimePlayed[0]);
            PlayerPrefs.SetInt(kAchievementLastTimePlayed2, lastTimePlayed[1]);
            PlayerPrefs.SetInt(kAchievementNumOfDaysPlayedGameInARow, _numOfDaysPlayedGameInARow);
            PlayerPrefs.SetInt(kAchievementNumOfDailyChallengesDone, _numOfDailyChallengesDone);
            PlayerPrefs.SetInt(kAchievementNumOfWeeklyChallengesDone, _numOfWeeklyChallengesDone);
            PlayerPrefs.SetInt(kAchievementLifetimeKrabbyPattyBoughtKey, _lifetimeKrabbyPattyBought);
            PlayerPrefs.SetInt(kAchievementLifetimeShieldBoughtKey, _lifetimeShieldBought);
            PlayerPrefs.SetInt(kAchievementLifetimeHeadStartBoughtKey, _lifetimeHeadStartBought);
            // Theme play counts are written here, in the achievement block.
            PlayerPrefs.SetString(kAchievementThemePlayCountKey, _themePlayCount);
        }

        if (IsSaveFlagSet(SaveFlags.ChallengeStartTimes))
        {
            int[] nextDailyChallengeStartTime = Utilities.LongToDoubleInt(_nextDailyChallengeStartTime.Ticks);
            PlayerPrefs.SetInt(kNextDailyChallengeStartTimeKey0, nextDailyChallengeStartTime[0]);
            PlayerPrefs.SetInt(kNextDailyChallengeStartTimeKey1, nextDailyChallengeStartTime[1]);
            int[] nextWeeklyChallengeStartTime = Utilities.LongToDoubleInt(_nextWeeklyChallengeStartTime.Ticks);
            PlayerPrefs.SetInt(kNextWeeklyChallengeStartTimeKey0, nextWeeklyChallengeStartTime[0]);
            PlayerPrefs.SetInt(kNextWeeklyChallengeStartTimeKey1, nextWeeklyChallengeStartTime[1]);
        }

        if (IsSaveFlagSet(SaveFlags.ChallengeProgessData))
        {
            PlayerPrefs.SetString(kCurrentDailyChallengeIdKey, _currentDailyChallengeId);
            PlayerPrefs.SetString(kCurrentWeekyChallengeIdKey, _currentWeeklyChallengeId);
            PlayerPrefs.SetInt(kChallengeJellyFishKillKey, _numOfJellyFishKilled);
            PlayerPrefs.SetInt(kChallengeBubblePoppinBoysKillKey, _numOfBubblePoppinBoysKilled);
            PlayerPrefs.SetInt(kChallengeJetPackUsedKey, _numOfGaryJetPackUsed);
            PlayerPrefs.SetFloat(kChallengeScoreWithoutHarmingMonsterKey, _totalScoreWithouHarmingMonster);
            PlayerPrefs.SetInt(kChallengeMonsterWithoutHarmingKey, _numOfMonstersPassedWithoutHarmingThem);
            PlayerPrefs.SetInt(kChallengePowerUpUpgradeKey, _numOfPowerUpUpgraded);
            PlayerPrefs.SetInt(kChallengeBubbleBursterUsedKey, _numOfBubbleBursterUsed);
            PlayerPrefs.SetInt(kChallengeShotsFiredKey, _numOfShotsFired);
            PlayerPrefs.SetInt(kChallengeCoinsWithBalloonKey, _numOfCoinsWithBalloon);
            PlayerPrefs.SetInt(kChallengeJumpedOnPatrickInARowKey, _numOfJumpsOnPatrickInARow);
            PlayerPrefs.SetInt(kChallengeDailyBrokenPlatformsKey, _numOfDailyBrokenPlatforms);
            PlayerPrefs.SetInt(kChallengeThemesPlayedKey, _themesPlayedBitField);

            PlayerPrefs.SetInt(kChallengeJellionKillKey, _numOfJellionKilled);
            PlayerPrefs.SetInt(kChallengeFrogfishKillKey, _numOfFrogFishKilled);
            val = (_didBeatHighScore ? 1 : 0);
            PlayerPrefs.SetInt(kChallengeBeatHighScoreKey, val);
            PlayerPrefs.SetFloat(kChallengeScoreWithoutHelpKey, _totalScoreWithoutHelp);
            PlayerPrefs.SetInt(kChallengeWeeklyBrokenPlatformsKey, _numOfWeeklyBrokenPlatforms);
            PlayerPrefs.SetFloat(kChallengeWeeklyScoreKey, _totalWeeklyScore);
            PlayerPrefs.SetString(kChallengeWeeklyFriendsRescued, _weeklyFriendsRescued);
            // The friends list and the safari ids are written only with challenge progress.
            PlayerPrefs.SetString(kChallengeWeeklySafariIds, SerializeSafariIds());
        }

        if (IsSaveFlagSet(SaveFlags.GameStats))
        {
            PlayerPrefs.SetInt(kStatsTotalGamesPlayedKey, _totalGamesPlayed);
            PlayerPrefs.SetFloat(kStatsHighestScoreKey, _highestScore);
            PlayerPrefs.SetFloat(kStatsLastScoreKey, _lastScore);
            PlayerPrefs.SetFloat(kStatsLastEndlessScoreKey, _lastEndlessScore);
            PlayerPrefs.SetFloat(kStatsAverageScoreKey, _averageScore);
            PlayerPrefs.SetFloat(kStatsLifetimeScoreKey, _lifeTimeScore);
            PlayerPrefs.SetInt(kStatsLifetimeCoinsKey, _lifetimeCoins);
            PlayerPrefs.SetInt(kStatsLifetimeCoinsWhileMagnetKey, _lifetimeCoinsWhileMagnet);
            PlayerPrefs.SetInt(kStatsLifetimePlatformsJumpedKey, _lifetimePlatformsJumped);

            int[] totalPlayTime = Utilities.LongToDoubleInt(_totalPlayTime.Ticks);
            PlayerPrefs.SetInt(kStatsTotalPlayTime0Key, totalPlayTime[0]);
            PlayerPrefs.SetInt(kStatsTotalPlayTime1Key, totalPlayTime[1]);
            int[] longestPlayTime = Utilities.LongToDoubleInt(_longestPlayTime.Ticks);
            PlayerPrefs.SetInt(kStatsLongestPlayTime0Key, longestPlayTime[0]);
            PlayerPrefs.SetInt(kStatsLongestPlayTime1Key, longestPlayTime[1]);
            int[] lastPlayTime = Utilities.LongToDoubleInt(_lastPlayTime.Ticks);
            PlayerPrefs.SetInt(kStatsLastPlayTime0Key, lastPlayTime[0]);
            PlayerPrefs.SetInt(kStatsLastPlayTime1Key, lastPlayTime[1]);

            PlayerPrefs.SetInt(kStatsMonstersShotKey, _monstersShot);
            PlayerPrefs.SetInt(kStatsMonstersJumpedOnKey, _monstersJumpedOn);
            PlayerPrefs.SetInt(kStatsFrogfishShotKey, _frogfishShot);
            PlayerPrefs.SetInt(kStatsFrogfishJumpedOnKey, _frogfishJumpedOn);

            PlayerPrefs.SetInt(kStatsTotalJumpsKey, _totalJumps);
            PlayerPrefs.SetInt(kStatsMaxJumpsKey, _maxJumpsInOneGame);
            PlayerPrefs.SetInt(kStatsLastGameJumpsKey, _lastGameJump);
            PlayerPrefs.SetInt(kStatsAverageGameJumpsKey, _averageJumps);

            PlayerPrefs.SetInt(kStatsSandyFlightsKey, _sandyFlights);
            PlayerPrefs.SetInt(kStatsTaxiFlightsKey, _taxiFlights);
            PlayerPrefs.SetInt(kStatsBalloonFlightsKey, _balloonFlights);
            PlayerPrefs.SetInt(kStatsMissedPlatformKey, _missedPlatforms);
            PlayerPrefs.SetInt(kStatsJumpIntoMonsterKey, _jumpIntoMonster);
            PlayerPrefs.SetInt(kStatsSuckedByFrogfishKey, _suckedByFrogfish);
            PlayerPrefs.SetInt(kStatsWhirlpoolKey, _whirlpool);
        }

        if (IsSaveFlagSet(SaveFlags.PlayHaven))
        {
            PlayerPrefs.SetInt(kPHNumOfFailsInARowKey, _numOfFailsInARow);
            PlayerPrefs.SetInt(kPHEndlessNumOfFailsInARowKey, _endlessNumOfFailsInARow);
            PlayerPrefs.SetInt(kPHNumOfEndlessPlayedKey, _numOfEndlessPlayed);
            val = (_didBuyIAP ? 1 : 0);
            PlayerPrefs.SetInt(kPHDidBuyIAPKey, val);
        }

        // Cleared after the writes, so nothing is saved again until a new FlagForSave call.
        _doSave = false;
        _saveFlags = 0;
    }
    #endregion

    #region PlayerPreferencesKeys

    
    /// <summary>
    /// PlayerPrefs key names; changing any string makes LoadData miss the value saved under the old
    /// name and fall back to its default.
    /// </summary>
    private const string kLastDailyRewardTimeKey0 = "PlayerProfile.DailyReward.LastDailyRewardTime0";
    private const string kLastDailyRewardTimeKey1 = "PlayerProfile.DailyReward.LastDailyRewardTime1";
    private const string kDailyRewardsConsecutiveDays = "PlayerProfile.DailyReward.ConsecutiveDays";

    // Options
    private const string kOptionScoreMarkersKey = "PlayerProfile.Options.ScoreMarkers";
    private const string kOptionLeaderboardSubmissionKey = "PlayerProfile.Options.LeaderboardSubmission";
    private const string kOptionSoundKey = "PlayerProfile.Options.Sound";
    private const string kOptionMusicKey = "PlayerProfile.Options.Music";
    private const string kOptionCalibrateKey =  "PlayerProfile.Options.Calibrate";
    private const string kOptionManualCalibrationKey = "PlayerProfile.Options.ManualCalibration";
    private const string kOptionAutoCalibrationKey = "PlayerProfile.Options.AutoCalibration";

    // PlayerData
    private const string kPlayerDataVirtualCurrenyKey = "PlayerProfile.PlayerData.VirtualCurrency";
    private const string kPlayerDataSelectedCostumeKey = "PlayerProfile.PlayerData.SelectedCostume";
    private const string kPlayerDataItemInventoryKey = "PlayerProfile.PlayerData.ItemInventory";

    // Tutorial
    private const string kTutorialDataTutorialKey = "PlayerProfile.TutorialData.TutorialFlags";

    // Progression
    private const string kGameCurrentScoreKey = "PlayerProfile.Game.CurrentScore";
    private const string kGameLevelHighScoreKeyKey = "PlayerProfile.Game.LevelHighScoreKey";
    private const string kGameLevelHighScoreValueKey = "PlayerProfile.Game.LevelHighScoreValue";
    private const string kGameCompletedLevelKey = "PlayerProfile.Game.Level";
    private const string kGameLocalLeaderboardKey = "PlayerProfile.Game.LocalLeaderboard";
    private const string kGameEndlessModedKey = "PlayerProfile.Game.EndlessMode";

    // Achievement
    private const string kAchievementPogoKey = "PlayerProfile.Achievement.Pogo";
    private const string kAchievementNumOfBrokenPlatformsKey = "PlayerProfile.Achievement.BrokenPlatformCount";
    private const string kAchievementNumOfMovingPlatformsJumped = "PlayerProfile.Achievement.MovingPlatformsJumped";
    private const string kAchievementNumOfEnemiesKilledByBalloons = "PlayerProfile.Achievement.EnemiesKilledByBalloons";
    private const string kAchievementNumOfBubbleCoinsKey = "PlayerProfile.Achievement.BubbleCoinsCount";
    private const string kAchievementLastTimePlayed1 = "PlayerProfile.Achievement.LastTimePlayed1";
    private const string kAchievementLastTimePlayed2 = "PlayerProfile.Achievement.LastTimePlayed2";
    private const string kAchievementNumOfDaysPlayedGameInARow = "PlayerProfile.Achievement.DaysPlayedGameInARow";
    private const string kAchievementNumOfDailyChallengesDone = "PlayerProfile.Achievement.DailyChallengesDone";
    private const string kAchievementNumOfWeeklyChallengesDone = "PlayerProfile.Achievement.WeeklyChallengesDone";
    private const string kAchievementLifetimeKrabbyPattyBoughtKey = "PlayerProfile.Achievement.LifetimeKrabbyPattyBought";
    private const string kAchievementLifetimeShieldBoughtKey = "PlayerProfile.Achievement.LifetimeShieldBought";
    private const string kAchievementLifetimeHeadStartBoughtKey = "PlayerProfile.Achievement.LifetimeHeadStartBought";
    private const string kAchievementThemePlayCountKey = "PlayerProfile.Achievement.ThemePlayCount";

    // Challenges
    private const string kNextDailyChallengeStartTimeKey0 = "PlayerProfile.Challenge.NextDailyChallengeStartTime0";
    private const string kNextDailyChallengeStartTimeKey1 = "PlayerProfile.Challenge.NextDailyChallengeStartTime1";
    private const string kNextWeeklyChallengeStartTimeKey0 = "PlayerProfile.Challenge.NextWeeklyChallengeStartTime0";
    private const string kNextWeeklyChallengeStartTimeKey1 = "PlayerProfile.Challenge.NextWeeklyChallengeStartTime1";
    private const string kCurrentDailyChallengeIdKey = "PlayerProfile.Challenge.CurrentDailyChallengeId";
    private const string kCurrentWeekyChallengeIdKey = "PlayerProfile.Challenge.CurrentWeekyChallengeId";
    private const string kChallengeJellyFishKillKey = "PlayerProfile.Challenge.JellyFishKills";
    private const string kChallengeBubblePoppinBoysKillKey = "PlayerProfile.Challenge.BubblePoppinBoysKills";
    private const string kChallengeJetPackUsedKey = "PlayerProfile.Challenge.JetPackUsed";
    private const string kChallengeScoreWithoutHarmingMonsterKey = "PlayerProfile.Challenge.ScoreWithoutHarmingMonster";
    private const string kChallengeMonsterWithoutHarmingKey = "PlayerProfile.Challenge.MonsterWithoutHarming";
    private const string kChallengePowerUpUpgradeKey = "PlayerProfile.Challenge.PowerUpUpgrade";
    private const string kChallengeBubbleBursterUsedKey = "PlayerProfile.Challenge.BubbleBursterUsed";
    private const string kChallengeShotsFiredKey = "PlayerProfile.Challenge.ShotsFired";
    private const string kChallengeCoinsWithBalloonKey = "PlayerProfile.Challenge.CoinsWithBalloon";
    private const string kChallengeJumpedOnPatrickInARowKey = "PlayerProfile.Challenge.JumpedOnPatrickInARow";
    private const string kChallengeDailyBrokenPlatformsKey = "PlayerProfile.Challenge.DailyBrokenPlatforms";
    private const string kChallengeThemesPlayedKey = "PlayerProfile.Challenge.ThemesPlayed";

    private const string kChallengeNumOfRecordsBeatKey = "PlayerProfile.Challenge.NumOfRecordsBeat";

    private const string kChallengeJellionKillKey = "PlayerProfile.Challenge.JellionKills";
    private const string kChallengeFrogfishKillKey = "PlayerProfile.Challenge.FrogfishKills";
    private const string kChallengeBeatHighScoreKey = "PlayerProfile.Challenge.BeatHighScore";
    private const string kChallengeScoreWithoutHelpKey = "PlayerProfile.Challenge.ScoreWithoutHelp";
    private const string kChallengeWeeklyBrokenPlatformsKey = "PlayerProfile.Challenge.WeeklyBrokenPlatforms";
    private const string kChallengeRescudedFriendsKey = "PlayerProfile.Challenge.RescudedFriends";
    private const string kChallengeWeeklyScoreKey = "PlayerProfile.Challenge.WeeklyScore";
    private const string kChallengeWeeklyEnemiesBeaten = "PlayerProfile.Challenge.EnemiesBeaten";
    private const string kChallengeWeeklyPlatformsJumped = "PlayerProfile.Challenge.PlatformsJumped";
    private const string kChallengeWeeklyFriendsRescued = "PlayerProfile.Challenge.FriendsRescued";
    private const string kChallengeWeeklySafariIds = "PlayerProfile.Challenge.SafariIds";

    // Stats
    private const string kStatsTotalGamesPlayedKey = "PlayerProfile.GameStats.TotalGamesPlayed";
    private const string kStatsHighestScoreKey = "PlayerProfile.GameStats.HighestScore";
    private const string kStatsLastScoreKey = "PlayerProfile.GameStats.LastScore";
    private const string kStatsLastEndlessScoreKey = "PlayerProfile.GameStats.LastEndlessScore";
    private const string kStatsAverageScoreKey = "PlayerProfile.GameStats.AverageScore";
    private const string kStatsLifetimeScoreKey = "PlayerProfile.GameStats.LifetimeScore";
    private const string kStatsLifetimeCoinsKey = "PlayerProfile.GameStats.LifetimeCoins";
    private const string kStatsLifetimeCoinsWhileMagnetKey = "PlayerProfile.GameStats.LifetimeCoinsWhileMagnet";
    private const string kStatsLifetimePlatformsJumpedKey = "PlayerProfile.GameStats.LifetimePlatformsJumped";

    private const string kStatsTotalPlayTime0Key = "PlayerProfile.GameStats.TotalPlayTime0";
    private const string kStatsTotalPlayTime1Key = "PlayerProfile.GameStats.TotalPlayTime1";
    private const string kStatsLongestPlayTime0Key = "PlayerProfile.GameStats.LongestPlayTime0";
    private const string kStatsLongestPlayTime1Key = "PlayerProfile.GameStats.LongestPlayTime1";
    private const string kStatsLastPlayTime0Key = "PlayerProfile.GameStats.LastPlayTime0";
    private const string kStatsLastPlayTime1Key = "PlayerProfile.GameStats.LastPlayTime1";

    private const string kStatsMonstersShotKey = "PlayerProfile.GameStats.MonstersShot";
    private const string kStatsMonstersJumpedOnKey = "PlayerProfile.GameStats.MonstersJumpedOn";
    private const string kStatsFrogfishShotKey = "PlayerProfile.GameStats.FrogfishShot";
    private const string kStatsFrogfishJumpedOnKey = "PlayerProfile.GameStats.FrogfishJumpedOn";

    private const string kStatsTotalJumpsKey = "PlayerProfile.GameStats.TotalJumps";
    private const string kStatsMaxJumpsKey = "PlayerProfile.GameStats.MaxJumps";
    private const string kStatsLastGameJumpsKey = "PlayerProfile.GameStats.LastGameJumps";
    private const string kStatsAverageGameJumpsKey = "PlayerProfile.GameStats.AverageGameJumps";
    private const string kStatsSandyFlightsKey = "PlayerProfile.GameStats.SandyFlights";
    private const string kStatsTaxiFlightsKey = "PlayerProfile.GameStats.TaxiFlights";
    private const string kStatsBalloonFlightsKey = "PlayerProfile.GameStats.BalloonFlights";
    private const string kStatsMissedPlatformKey = "PlayerProfile.GameStats.MissedPlatform";
    private const string kStatsJumpIntoMonsterKey = "PlayerProfile.GameStats.JumpIntoMonster";
    private const string kStatsSuckedByFrogfishKey = "PlayerProfile.GameStats.SuckedByFrogfish";
    private const string kStatsWhirlpoolKey = "PlayerProfile.GameStats.Whirlpool";

    // PlayHaven
    private const string kPHNumOfFailsInARowKey = "PlayerProfile.PlayHaven.NumOfFailsInARow";
    private const string kPHEndlessNumOfFailsInARowKey = "PlayerProfile.PlayHaven.EndlessNumOfFailsInARow";
    private const string kPHNumOfEndlessPlayedKey = "PlayerProfile.PlayHaven.NumOfEndlessPlayed";
    private const string kPHDidBuyIAPKey = "PlayerProfile.PlayHaven.DidBuyIAP";

    #endregion
}
