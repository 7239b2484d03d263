/*
 * Runs one play session: Awake spawns the player object, Update watches its height each frame to
 * trigger the fall, the kill and the height-based score, and EndGame turns the finished run into
 * profile stats, leaderboard scores, event requests and achievement counters. LoadGame assigns the
 * level description and calls ResetGame, which rebuilds the score marks, resets camera, player and
 * level, and restarts the clocks and per-run counters. In infinite levels LateUpdate compares each
 * mark's height with the camera's old and new view to raise enter, move and exit events. Other
 * code feeds run counters through the setter-only Stat properties and holds back the end of the
 * game with the two Krabby screen calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently woken instance; other code reaches the session through it.
    /// </summary>
    public static GameManager sInstance;

    public GameData GameData;
    public GameObject BobPrefab;
    public Transform MainCamera;

    /// <summary>
    /// Starts with an empty handler so EndGame can invoke it without a null check; the three score
    /// mark events below are set up the same way for LateUpdate.
    /// </summary>
    public event Action OnGameEnd = () => {};


    /// <summary>
    /// Set once EndGame has done its work; it stops a second EndGame and halts Update's checks
    /// until ResetGame or ResurrectBobAndContinueGame clears it.
    /// </summary>
    private bool _isGameEnded;
    /// <summary>
    /// False while the Krabby screen is up; EndGame does nothing until it is true again, and Update
    /// keeps retrying each frame.
    /// </summary>
    private bool _krabbyScreenFinished;

    private GameObject _bobObject;
    public Bob Bob { get; private set; }

    public float Gravity = -19.200f;

    /// <summary>
    /// Tick values from DateTime.UtcNow; the played time reported at the end is now minus start
    /// minus the summed pause ticks.
    /// </summary>
    private long _gameStartTicks;
    private long _gamePauseTicks;
    private long _totalGamePauseTicks;
    private bool _isPaused;
    /// <summary>
    /// Score marks for the current run, built by ResetGame and ordered by height with the highest
    /// at rank 0.
    /// </summary>
    private List<LocalScore> _unifiedScores = new List<LocalScore>();

    /// <summary>
    /// Counters for a single run; ResetGame swaps in a fresh buffer and EndGame copies the values
    /// into the profile.
    /// </summary>
    private class LocalStatBuffer
    {
        public int MonstersShot;
        public int MonstersJumpedOn;
        public int FrogfishShot;
        public int FrogfishJumpedOn;
        public int TotalJumps;
        public int SandyFlights;
        public int TaxiFlights;
        public int BalloonFlights;

        /// <summary>
        /// Cause-of-death flags; the StatDied setters keep at most one of them true.
        /// </summary>
        public bool MissedPlatform;
        public bool JumpIntoMonster;
        public bool SuckedFrogfish;
        public bool Whirlpool;
    }

    private LocalStatBuffer _localStat = new LocalStatBuffer();

    public event Action<LocalScore> OnScoreMarkEnterScreen = (LocalScore _)=>{};

    public event Action<LocalScore> OnScoreMarkExitScreen = (LocalScore _)=>{};

    public event Action<LocalScore> OnScoreMarkMoveOnScreen = (LocalScore _)=>{};

    /// <summary>
    /// A setter-only increment: assigning adds the value, so setting StatAddMonsterShot to 1 twice
    /// leaves MonstersShot at 2. The counter setters that follow work the same way.
    /// </summary>
    public int StatAddMonsterShot
    {
        set
        {
            _localStat.MonstersShot += value;
        }
    }

    public int StatAddMonsterJumpOn
    {
        set
        {
            _localStat.MonstersJumpedOn += value;
        }
    }

    public int StatAddFrogFishShot
    {
        set
        {
            _localStat.FrogfishShot += value;
        }
    }

    public int StatAddFrogFishJumpOn
    {
        set
        {
            _localStat.FrogfishJumpedOn += value;
        }
    }

    public int StatAddJump
    {
        set
        {
            _localStat.TotalJumps += value;
        }
    }

    public int StatUseSandyFlight
    {
        set
        {
            _localStat.SandyFlights += value;
        }
    }

    public int StatUseTaxiFlight
    {
        set
        {
            _localStat.TaxiFlights += value;
        }
    }

    public int StatUseBalloonFlight
    {
        set
        {
            _localStat.BalloonFlights += value;
        }
    }
    
    /// <summary>
    /// Setting a cause clears the other three, so the last cause written wins; assigning false
    /// leaves all four false.
    /// </summary>
    public bool StatDiedMissedPlatform
    {
        set
        {
            _localStat.MissedPlatform = value;
            _localStat.SuckedFrogfish = _localStat.JumpIntoMonster = _localStat.Whirlpool = false;
        }
    }

    public bool StatDiedJumpMonster
    {
        set
        {
            _localStat.JumpIntoMonster = value;
            _localStat.SuckedFrogfish = _localStat.MissedPlatform = _localStat.Whirlpool = false;
        }
    }

    public bool StatDiedWhirlPool
    {
        set
        {
            _localStat.Whirlpool = value;
            _localStat.SuckedFrogfish = _localStat.JumpIntoMonster = _localStat.MissedPlatform = false;
        }
    }

    public bool StatDiedFrogFish
    {
        set
        {
            _localStat.SuckedFrogfish = value;
            _localStat.MissedPlatform = _localStat.JumpIntoMonster = _localStat.Whirlpool = false;
        }
    }

    /// <summary>
    /// The player object is created once per manager here and destroyed with it in OnDestroy.
    /// </summary>
    private void Awake()
    {
        sInstance = this;

        _bobObject = (GameObject)Instantiate(BobPrefab);
        this.Bob = _bobObject.GetComponent<Bob>();
    }

    private void OnDestroy()
    {
        Destroy(_bobObject);
    }

    private void Update()
    {
        if (!_isGameEnded)
        {
            // A player already falling skips this check, so Fall and the missed-platform cause are
            // recorded once per fall.
            if (!this.Bob.Falling)
            {
                // Being carried, in a bubble or mid-resurrection exempts the player even when
                // below FallFloor.
                if (this.Bob.CachedTransform.position.y < Level.sInstance.FallFloor && !this.Bob.IsTransported() && !this.Bob.IsInBubble() && !this.Bob.Resurrecting)
                {
                    this.Bob.Fall();
                    StatDiedMissedPlatform = true;
                }
            }

            // The death floor is checked only after a fall has started and before any kill; the
            // fail voice line plays only if Kill reports success.
            if (!this.Bob.Killed && this.Bob.Falling)
            {
                if (this.Bob.CachedTransform.position.y < Level.sInstance.DeathFloor && !this.Bob.IsTransported() && ! this.Bob.IsInBubble() && !this.Bob.Resurrecting)
                {
                    if (this.Bob.Kill())
                    {
                        SellariaAudioManager.PlayEvent("AudioObjectEvent_VO_Spongebob_Fail");
                    }
                }
            }

            // Score grows only with new height: the rise above the highest point so far times
            // ScorePerUnit. With Apogee 10, y 10.5 and ScorePerUnit 100, 50 points are added and
            // Apogee becomes 10.5; dropping back below it adds nothing.
            if (this.Bob.Apogee < this.Bob.CachedTransform.position.y)
            {
                float per_frame_score = (this.Bob.CachedTransform.position.y - this.Bob.Apogee) *
                                        this.Bob.ScorePerUnit;

                this.Bob.Score += per_frame_score;
                this.Bob.Apogee = this.Bob.CachedTransform.position.y;

                // The same per-frame gain goes into the three profile running totals.
                PlayerProfile.Instance.TotalScoreWithouHarmingMonster += per_frame_score;
                PlayerProfile.Instance.TotalScoreWithoutHelp += per_frame_score;
                PlayerProfile.Instance.TotalWeeklyScore += per_frame_score;
            }

            // The run ends only once the player is killed and no Krabby screen is pending.
            if (this.Bob.Killed && _krabbyScreenFinished)
            {
                GameCamera.sInstance.ResetDeathCamera();
                EndGame();
            }
        }
    }

    private void LateUpdate()
    {
        // Score marks are only tracked in infinite levels.
        if (Level.sInstance.LevelDescription.InfiniteMode)
        {
            foreach (LocalScore score in _unifiedScores )
            {
                // A mark's height is its score turned back into world units; the bounds are the
                // camera view's top and bottom edges, widened by 2 units, at the last and current
                // camera positions.
                float scoreHeight = (score.Score / Bob.ScorePerUnit);
                float preDistance = 2.0f;
                float halfHeight = GameCamera.sInstance.GetCameraHeight() / 2;
                float lastUpperBound = GameCamera.sInstance.LastPosition.y + halfHeight + preDistance;
                float upperBound = GameCamera.sInstance.Position.y + halfHeight + preDistance;
                float lastLowerBound = GameCamera.sInstance.LastPosition.y - halfHeight - preDistance;
                float lowerBound = GameCamera.sInstance.Position.y - halfHeight - preDistance;

                // Enter fires when the mark was at or above the last top edge and is now inside
                // the view, meaning the view has moved up past it. With last camera y 20, now 21
                // and half height 5, the top edges are 27 and 28 and the bottom edges 13 and 14,
                // so a mark at 27.5 enters.
                if (scoreHeight >= lastUpperBound && scoreHeight <= upperBound && scoreHeight >= lowerBound)
                {
                    OnScoreMarkEnterScreen(score);
                }

                // Every mark inside the current view gets a move event each frame, including one
                // that just entered; a mark between the last and current bottom edges, 13.5 in
                // that example, gets an exit instead.
                if (scoreHeight <= upperBound && scoreHeight >= lowerBound)
                {
                    OnScoreMarkMoveOnScreen(score);
                }
                else if (scoreHeight <= lowerBound && scoreHeight >= lastLowerBound)
                {
                    OnScoreMarkExitScreen(score);
                }
            }
        }
    }

    /// <summary>
    /// Each tier is reported only once progress reaches that tier's part, and the part itself is
    /// sent rather than the progress: with part 50, progress 73 reports 50 and progress 30 reports
    /// nothing.
    /// </summary>
    private void ReportAchievement(string[] achievementTypes, int progress)
    {
        foreach (string achievementType in achievementTypes)
        {
            String title;
            int part;
            GamePlatformServicesManager.Instance.GetAchievementInfoFromType(achievementType, out title, out part);

            if (progress >= part)
            {
                GamePlatformServicesManager.Instance.ReportAchievementCounter(achievementType, part);
            }
        }
    }
    

    /// <summary>
    /// Update calls this after a kill and other code may call it too; the two guards make it run at
    /// most once per run, and a call while the Krabby screen is up is dropped, not queued.
    /// </summary>
    public void EndGame()
    {
        if (!_isGameEnded)
        {
            if (_krabbyScreenFinished)
            {
                _isGameEnded = true;

                SellariaAudioManager.PlayEvent("AudioObjectEvent_GameEnd");
                
                if (Level.sInstance.LevelDescription.InfiniteMode)
                {
                    // Every run goes on the "High Score" board; a run without a continue also goes
                    // on a separate board.
                    string scoreName = PlaySessionData.Instance.UsedResurrect ? "High Score" : "High Score without Continues";
                    
                    // Infinite level scores always go to the local profile boards and reach the
                    // platform boards only when automatic submission is on.
                    PlayerProfile.Instance.ReportScore(scoreName, new LocalScore(GamePlatformServicesManager.Instance.PlayerName, (long)this.Bob.Score ,this.Bob.Apogee, DateTime.UtcNow));
                    if (!PlaySessionData.Instance.UsedResurrect)
                    {
                        PlayerProfile.Instance.ReportScore("High Score", new LocalScore(GamePlatformServicesManager.Instance.PlayerName, (long)this.Bob.Score ,this.Bob.Apogee, DateTime.UtcNow));
                    }
                    if (PlayerProfile.Instance.IsLeaderboardSubmissionAuto)
                    {
                        GamePlatformServicesManager.Instance.ReportScore(scoreName, (long)this.Bob.Score);
                        if (!PlaySessionData.Instance.UsedResurrect)
                        {
                            GamePlatformServicesManager.Instance.ReportScore("High Score", (long)this.Bob.Score);
                        }
                        GamePlatformServicesManager.Instance.SendScores();
                    }
                }

                PlayerProfile.Instance.FlagForSave(PlayerProfile.SaveFlags.GameProgressionData | PlayerProfile.SaveFlags.AchievementProgressData | PlayerProfile.SaveFlags.ChallengeProgessData | PlayerProfile.SaveFlags.GameStats);
                PlayerProfile.Instance.SetStatLastScore(this.Bob.Score, PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode);
                // Played time leaves out the pause intervals already added up by PauseGame.
                PlayerProfile.Instance.SetStatLastPlayedTime(DateTime.UtcNow.Ticks - _gameStartTicks - _totalGamePauseTicks);
                PlayerProfile.Instance.SetStatLastGameJumps(_localStat.TotalJumps);
                // The run counters are handed to the profile, and each death cause becomes 1 or 0.
                PlayerProfile.Instance.MonstersShot = _localStat.MonstersShot;
                PlayerProfile.Instance.MonstersJumpedOn = _localStat.MonstersJumpedOn;
                PlayerProfile.Instance.FrogfishShot = _localStat.FrogfishShot;
                PlayerProfile.Instance.FrogfishJumpedOn = _localStat.FrogfishJumpedOn;
                PlayerProfile.Instance.SandyFlights = _localStat.SandyFlights;
                PlayerProfile.Instance.TaxiFlights = _localStat.TaxiFlights;
                PlayerProfile.Instance.BalloonFlights = _localStat.BalloonFlights;
                PlayerProfile.Instance.MissedPlatforms = _localStat.MissedPlatform ? 1 : 0;
                PlayerProfile.Instance.JumpIntoMonster = _localStat.JumpIntoMonster ? 1 : 0;
                PlayerProfile.Instance.SuckedByFrogfish = _localStat.SuckedFrogfish ? 1 : 0;
                PlayerProfile.Instance.Whirlpool = _localStat.Whirlpool ? 1 : 0;

                // Story mode sends a request for each level result; the fail streak triggers extra
                // requests at exactly 5 and 10 fails, and a success resets it to 0.
                if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.StoryMode)
                {
                    string playHavenRequestName;
                    if (PlaySessionData.Instance.WasLevelSuccessful)
                    {
                        playHavenRequestName = "level_end_success_lvl_" + PlaySessionData.Instance.CurrentLevel;
                        PlayerProfile.Instance.LastCompletedLevel = PlaySessionData.Instance.CurrentLevel;
                        PlayerProfile.Instance.NumOfFailsInaRow = 0;
                    }
                    else
                    {
                        playHavenRequestName = "level_end_fail_lvl_" + PlaySessionData.Instance.CurrentLevel;
                        PlayerProfile.Instance.NumOfFailsInaRow ++;
                        if (PlayerProfile.Instance.NumOfFailsInaRow == 10)
                        {
                            PlayHavenEvents.Instance.DoRequest("level_fail_repeatedly_10");
                        }
                        else if (PlayerProfile.Instance.NumOfFailsInaRow == 5)
                        {
                            PlayHavenEvents.Instance.DoRequest("level_fail_repeatedly_5");
                        }
                    }
                    PlayHavenEvents.Instance.DoRequest(playHavenRequestName);
                }
                else if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode &&
                         PlaySessionData.Instance.CurrentLevel == 0)
                {
                    // Only endless runs at level 0 count here; the 50th such run sends one
                    // request.
                    PlayerProfile.Instance.NumOfEndlessPlayed ++;
                    if (PlayerProfile.Instance.NumOfEndlessPlayed == 50)
                    {
                        PlayHavenEvents.Instance.DoRequest("endless_veteran");
                    }
                    
                    TimeSpan oneHalfMin = new TimeSpan(0, 0, 30);
                    // A run whose LastPlayTime is under 30 seconds extends the quick-fail streak,
                    // with requests at exactly 5, 7 and 10; a longer run resets the streak.
                    if (PlayerProfile.Instance.LastPlayTime < oneHalfMin)
                    {
                        PlayerProfile.Instance.EndlessNumOfFailInARow ++;
                        if (PlayerProfile.Instance.EndlessNumOfFailInARow == 10)
                        {
                            PlayHavenEvents.Instance.DoRequest("endless_fail_repeatedly_10");
                        }
                        else if (PlayerProfile.Instance.EndlessNumOfFailInARow == 7)
                        {
                            PlayHavenEvents.Instance.DoRequest("endless_fail_repeatedly_7");
                        }
                        else if (PlayerProfile.Instance.EndlessNumOfFailInARow == 5)
                        {
                            PlayHavenEvents.Instance.DoRequest("endless_fail_repeatedly_5");
                        }
                    }
                    else
                    {
                        PlayerProfile.Instance.EndlessNumOfFailInARow = 0;
                    }
                }

                // A death is counted only if some cause flag was set during this run.
                if (_localStat.MissedPlatform || _localStat.JumpIntoMonster || _localStat.SuckedFrogfish ||
                    _localStat.Whirlpool)
                {
                    PlaySessionData.Instance.NumberOfDeaths ++;
                }
                // Shot and jumped-on kills of both enemy kinds are summed into the session total.
                PlaySessionData.Instance.NumberOfMonstersKilled += (_localStat.MonstersShot + _localStat.MonstersJumpedOn + _localStat.FrogfishShot + _localStat.FrogfishJumpedOn);

                // These tiers go through ReportAchievement and report only reached tiers; the
                // direct counter calls below send the raw value to all three tiers.
                ReportAchievement(new string[]{"Monster Mash 1", "Monster Mash 2", "Monster Mash 3"},
                    PlaySessionData.Instance.EnemiesJumped);

                ReportAchievement(new string[]{"Don’t Hurt Me! 1", "Don’t Hurt Me! 2", "Don’t Hurt Me! 3"},
                    PlaySessionData.Instance.EnemiesPassed);

                ReportAchievement(new string[]{"Gone Jelly Fishing! 1", "Gone Jelly Fishing! 2", "Gone Jelly Fishing! 3"},
                    PlaySessionData.Instance.EnemiesHitByProjectileInARowMax);

                ReportAchievement(new string[]{"Balloon Bundle 1", "Balloon Bundle 2", "Balloon Bundle 3"},
                    PlaySessionData.Instance.BalloonBundles);

                ReportAchievement(new string[]{"Sandy’s Rocket 1", "Sandy’s Rocket 2", "Sandy’s Rocket 3"},
                    PlaySessionData.Instance.RocketsUsed);

                ReportAchievement(new string[]{"Old-Fashioned Jumper 1", "Old-Fashioned Jumper 2", "Old-Fashioned Jumper 3"},
                    PlaySessionData.Instance.RocketsPassed);

                ReportAchievement(new string[]{"Coral Cracker 1", "Coral Cracker 2", "Coral Cracker 3"},
                    PlaySessionData.Instance.PlatformBroken);
                
               GamePlatformServicesManager.Instance.ReportAchievementCounter("Focused Endurance Jumper 1",
                    PlayerProfile.Instance.NumOfMovingPlatformsJumped); 
               GamePlatformServicesManager.Instance.ReportAchievementCounter("Focused Endurance Jumper 2",
                    PlayerProfile.Instance.NumOfMovingPlatformsJumped); 
               GamePlatformServicesManager.Instance.ReportAchievementCounter("Focused Endurance Jumper 3",
                    PlayerProfile.Instance.NumOfMovingPlatformsJumped); 
               
               GamePlatformServicesManager.Instance.ReportAchievementCounter("Coral Cracker Craze 1",
                   PlayerProfile.Instance.NumOfBrokenPlatforms);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Coral Cracker Craze 2",
                    PlayerProfile.Instance.NumOfBrokenPlatforms);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Coral Cracker Craze 3",
                    PlayerProfile.Instance.NumOfBrokenPlatforms);

                // Explorer progress is the smallest play count over themes 0 to 3, so every theme
                // must be played: counts 3, 7, 0 and 2 give 0.
                int leastPlayedZone = int.MaxValue;
                for (int i = 0; i < 4; ++ i)
                {
                    leastPlayedZone = Mathf.Min(PlayerProfile.Instance.GetThemePlayCount((PlayerProfile.GameTheme)i), leastPlayedZone);
                }
                
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Doodle Jump Explorer 1",
                    leastPlayedZone);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Doodle Jump Explorer 2",
                    leastPlayedZone);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Doodle Jump Explorer 3",
                    leastPlayedZone);
                
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Monster Chopper 1",
                    PlayerProfile.Instance.NumOfEnemiesKilledByBalloons);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Monster Chopper 2",
                    PlayerProfile.Instance.NumOfEnemiesKilledByBalloons);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Monster Chopper 3",
                    PlayerProfile.Instance.NumOfEnemiesKilledByBalloons);

                // Big Score tiers are reported only past their thresholds, each with the whole
                // score cast to int.
                if (this.Bob.Score >= 50000)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Score! 1",
                        (int)this.Bob.Score);
                }
                if (this.Bob.Score >= 100000)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Score! 2",
                        (int)this.Bob.Score);
                }
                if (this.Bob.Score >= 500000)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Score! 3",
                        (int)this.Bob.Score);
                }
                
                // Story tiers send 1 once the last completed level reaches 10, 20 or 40.
                if (PlayerProfile.Instance.LastCompletedLevel >= 10)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Story Mode 1", 1);
                }
                if (PlayerProfile.Instance.LastCompletedLevel >= 20)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Story Mode 2", 1);
                }
                if (PlayerProfile.Instance.LastCompletedLevel >= 40)
                {
                    GamePlatformServicesManager.Instance.ReportAchievementCounter("Story Mode 3", 1);
                }
                
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Bubble Burster 1",
                    PlayerProfile.Instance.NumOfBubbleCoins);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Bubble Burster 2",
                    PlayerProfile.Instance.NumOfBubbleCoins);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Bubble Burster 3",
                    PlayerProfile.Instance.NumOfBubbleCoins);
                
                ReportAchievement(new string[]{"Dedicated Doodler! 1", "Dedicated Doodler! 2", "Dedicated Doodler! 3"},
                    PlayerProfile.Instance.NumOfDaysPlayedGameInARow);
                
                // The cast applies to LifeTimeScore before the division, so a lifetime score of
                // 123456 reports 12.
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Kahuna 1",
                    (int)PlayerProfile.Instance.LifeTimeScore / 10000);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Kahuna 2",
                    (int)PlayerProfile.Instance.LifeTimeScore / 10000);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Kahuna 3",
                    (int)PlayerProfile.Instance.LifeTimeScore / 10000);
                
                // Lifetime coins are reported in thousands.
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Money 1",
                    PlayerProfile.Instance.LifetimeCoins / 1000);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Money 2",
                    PlayerProfile.Instance.LifetimeCoins / 1000);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Big Money 3",
                    PlayerProfile.Instance.LifetimeCoins / 1000);
                
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Easy Money 1",
                    PlayerProfile.Instance.LifetimeCoinsWhileMagnet);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Easy Money 2",
                    PlayerProfile.Instance.LifetimeCoinsWhileMagnet);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Easy Money 3",
                    PlayerProfile.Instance.LifetimeCoinsWhileMagnet);
                
                
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Love to Jump 1",
                    PlayerProfile.Instance.LifetimePlatformsJumped);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Love to Jump 2",
                    PlayerProfile.Instance.LifetimePlatformsJumped);
                GamePlatformServicesManager.Instance.ReportAchievementCounter("Love to Jump 3",
                    PlayerProfile.Instance.LifetimePlatformsJumped);

                // Achievements are sent after every counter is queued, and OnGameEnd fires last,
                // after all stats are written.
                GamePlatformServicesManager.Instance.SendAchievements();

                OnGameEnd();
            }
        }
    }

    /// <summary>
    /// Lets a killed run go on: clearing the game-ended flag makes Update resume its checks, while
    /// this method leaves the run counters and score marks as they are.
    /// </summary>
    public void ResurrectBobAndContinueGame()
    {
        // Clearing the "totalScoreWithoutHelp" score
        PlayerProfile.Instance.TotalScoreWithoutHelp = 0;
        _isGameEnded = false;
        GameCamera.sInstance.ResetDeathCamera();
        this.Bob.Resurrect();
    }

    /// <summary>
    /// Collects every CollisionBoxBehaviour under obj, inactive ones included, tags each box with a
    /// ColliderTag for levelObject or null when none is given, and points it at the shared
    /// CollisionManager.
    /// </summary>
    public List<CollisionBoxBehaviour> RegisterColliders(GameObject obj, VisualLevelObject levelObject = null)
    {
        List<CollisionBoxBehaviour> colliders = new List<CollisionBoxBehaviour>();

        foreach (CollisionBoxBehaviour collider in obj.GetComponentsInChildren<CollisionBoxBehaviour>(true))
        {
            colliders.Add(collider);
            collider.Box.Tag = levelObject != null ? new ColliderTag(collider.Box, levelObject) : null;
            collider.Box.CollisionManager = CollisionManager.Instance;
        }

        return colliders;
    }

    public void LoadGame()
    {
        // The session's current level names a resource whose LevelDescription is assigned to the
        // level before ResetGame runs; the tutorial step comes last.
        GameData.LevelData levelData = GameData.GetLevelData(PlaySessionData.Instance.CurrentLevel);
        GameObject obj = Resources.Load<GameObject>(levelData.GetResourcePath());
        LevelDescription levelDescription = obj.GetComponent<LevelDescription>();

        Level.sInstance.LevelDescription = levelDescription;
        ResetGame();

        TutorialFirstLevel.TutorialNextStep();
    }

    public void ResetGame()
    {
        _unifiedScores.Clear();
        _localStat = new LocalStatBuffer();
        // Marks come from one source chosen in the profile: the global or friends scores of the
        // platform High Score board, or the local High Score board; Off leaves the list empty.
        switch (PlayerProfile.Instance.ScoreMarker)
        {
            case PlayerProfile.ScoreMarkerType.Off:
                break;
            case PlayerProfile.ScoreMarkerType.Global:
            {
                GamePlatformLeaderboard leaderboard = GamePlatformServicesManager.Instance.GetLeaderboard("High Score");
                foreach (GamePlatformScore score in leaderboard.Scores)
                {
                    // Platform scores carry no height, so it is derived as the value divided by
                    // ScorePerUnit.
                    _unifiedScores.Add(new LocalScore(score.Alias, score.Value, score.Value / (Bob.ScorePerUnit), score.Date));
                }

                break;
            }
            case PlayerProfile.ScoreMarkerType.Friends:
            {
                GamePlatformLeaderboard leaderboard = GamePlatformServicesManager.Instance.GetLeaderboard("High Score");
                foreach (GamePlatformScore score in leaderboard.FriendsScore)
                {
                    _unifiedScores.Add(new LocalScore(score.Alias, score.Value, score.Value / (Bob.ScorePerUnit), score.Date));
                }
                break;
            }
            case PlayerProfile.ScoreMarkerType.Local:
            {
                LocalLeaderboard leaderboard = PlayerProfile.Instance.GetLocalLeaderboard("High Score");
                foreach (LocalScore score in leaderboard.Scores)
                {
                    _unifiedScores.Add(new LocalScore(score.PlayerName, score.Score, score.Height, score.Time));
                }

                break;
            }
        }
        // Sorted by height, highest first, then ranked from 0: heights 30, 50 and 10 get ranks 1,
        // 0 and 2.
        _unifiedScores.Sort((LocalScore s1, LocalScore s2) =>
        {
            return s2.Height.CompareTo(s1.Height);
        });
        int rank = 0;
        _unifiedScores.ForEach((LocalScore s) =>
        {
            s.Rank = rank++;
        });
        
        
        PlayerProfile.Instance.AutoCalibration = 0.0f;

        GameTime.TimeRatio = 1.0f;

        GameCamera.sInstance.Reset();

        // The player reset comes before the level reset and the start items after it; the null
        // checks cover a prefab without a Bob component.
        if (this.Bob != null)
        {
            this.Bob.Reset();
        }

        Level.sInstance.Reset();

        if (this.Bob != null)
        {
            this.Bob.ActivateStartItems();
        }

        _isGameEnded = false;
        // Set true so a Krabby screen left from the previous run cannot hold back the next end.
        _krabbyScreenFinished = true;

        _gameStartTicks = DateTime.UtcNow.Ticks;

        _totalGamePauseTicks = 0;
        // A reset while paused counts that pause from the reset on.
        _gamePauseTicks = _gameStartTicks;

        // Marks the selected theme in a bit field; the mask keeps the shift within 0 to 31.
        PlayerProfile.Instance.ThemesPlayedBitField |= 1 << ((int) PlayerProfile.Instance.SelectedTheme & 31);
        PlayerProfile.Instance.TotalScoreWithoutHelp = 0;

        // Moving platform progress counts per run, so both the count and the list of previous
        // platforms are cleared.
        PlayerProfile.Instance.NumOfMovingPlatformsJumped = 0;
        PlatformBehaviourMoving.sPreviousPlatforms.Clear();
        PlayerProfile.Instance.FlagForSave(PlayerProfile.SaveFlags.AchievementProgressData);

        // Theme play counts, which feed the Explorer achievement, grow only in endless runs at a
        // level other than 0.
        if (PlaySessionData.Instance.CurrentGameMode == PlaySessionData.GameModes.EndlessMode && PlaySessionData.Instance.CurrentLevel != 0)
        {
            PlayerProfile.Instance.IncrementThemePlayCount(PlayerProfile.Instance.SelectedTheme);
        }

        // Daily streak by UTC date: last played yesterday adds one, any earlier day restarts it at
        // 1, and another run the same day leaves it unchanged.
        if (PlayerProfile.Instance.LastTimePlayed.Date.AddDays(1.0) == DateTime.UtcNow.Date)
        {
            PlayerProfile.Instance.NumOfDaysPlayedGameInARow ++;
        }
        else if (PlayerProfile.Instance.LastTimePlayed.Date != DateTime.UtcNow.Date)
        {
            PlayerProfile.Instance.NumOfDaysPlayedGameInARow = 1;
        }

        PlayerProfile.Instance.LastTimePlayed = DateTime.UtcNow;

        // Session death and kill totals restart with each run and are added to in EndGame.
        PlaySessionData.Instance.NumberOfDeaths = 0;
        PlaySessionData.Instance.NumberOfMonstersKilled = 0;
    }

    /// <summary>
    /// Calls with the current state are ignored, so each pause interval is added once: pausing at
    /// tick T and resuming 5 seconds later adds 5 seconds of ticks to the total.
    /// </summary>
    public void PauseGame(bool pause)
    {
        if (_isPaused != pause)
        {
            _isPaused = pause;
            if (_isPaused)
            {
                _gamePauseTicks = DateTime.UtcNow.Ticks;
            }
            else
            {
                _totalGamePauseTicks += DateTime.UtcNow.Ticks - _gamePauseTicks;
            }
        }
    }

    /// <summary>
    /// While the screen is up EndGame is held off; OnKrabbyScreenFinished releases it.
    /// </summary>
    public void OnKrabbyScreenAppear()
    {
        _krabbyScreenFinished = false;
    }

    public void OnKrabbyScreenFinished()
    {
        _krabbyScreenFinished = true;
    }
}
