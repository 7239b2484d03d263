/*
 * Lazily created singleton holding the current play session: mode, level, outcome and per-run
 * counters. Each in-a-row counter has a setter that also raises its matching maximum, and two of
 * them copy that maximum into PlayerProfile. Reset clears mode and level and then the stats, while
 * ResetStats alone keeps mode, level and theme.
 */
using System.Linq;
using UnityEngine;

public class PlaySessionData
{
    private static PlaySessionData sInstance;

    private int _enemiesHitByProjectileInARowCurrent;
    private int _patrickJumpedInARowCurrent;
    private int _enemyPassedInARowCurrent;

    public static PlaySessionData Instance
    {
        get
        {
            // Created on first access; nothing else assigns sInstance.
            if (sInstance == null)
            {
                sInstance = new PlaySessionData();
            }
            return sInstance;
        }
    }

    public bool WasLevelSuccessful { get; set; }
    public bool UsedResurrect { get; set; }
    public GameModes CurrentGameMode { get; set; }
    public int CurrentLevel { get; set; }
    public PlayerProfile.GameTheme LevelTheme { get; set; }

    #region stats
    public int EnemiesJumped { get; set; }
    public int EnemiesPassed { get; set; }

    public int EnemiesHitByProjectileInARowCurrent
    {
        get { return _enemiesHitByProjectileInARowCurrent; }
        set { _enemiesHitByProjectileInARowCurrent = value;
        // The max only grows: setting 3, then 0, then 2 leaves it at 3.
        EnemiesHitByProjectileInARowMax = Mathf.Max(EnemiesHitByProjectileInARowMax, _enemiesHitByProjectileInARowCurrent);
        }
    }

    public int EnemiesHitByProjectileInARowMax { get; private set; }

    public int PatrickJumpedInARowCurrent
    {
        get { return _patrickJumpedInARowCurrent; }
        set {
        _patrickJumpedInARowCurrent = value;
        PatrickJumpedInARowMax = Mathf.Max(PatrickJumpedInARowMax, _patrickJumpedInARowCurrent);
            // Writes the session max, not the current streak, to the profile on every change.
            PlayerProfile.Instance.NumOfJumpsOnPatrickInARow = PatrickJumpedInARowMax;
        }
    }

    public int PatrickJumpedInARowMax { get; private set; }

    public int EnemyPassedInARowCurrent
    {
        get { return _enemyPassedInARowCurrent; }
        set { _enemyPassedInARowCurrent = value;
        EnemyPassedInARowMax = Mathf.Max(EnemyPassedInARowMax, _enemyPassedInARowCurrent);
            PlayerProfile.Instance.NumOfMonstersPassedWithoutHarmingThem = EnemyPassedInARowMax;
        }
    }

    public int EnemyPassedInARowMax { get; private set; }
    public int BalloonBundles { get; set; }
    public int RocketsUsed { get; set; }
    public int RocketsPassed { get; set; }
    public int PlatformBroken { get; set; }
    public int NumberOfDeaths { get; set; }
    public int NumberOfResurectsUsed { get; set; }
    public int NumberOfMonstersKilled { get; set; }
    public int NumberOfPowerUpsCollected { get; set; }
    #endregion

    public enum GameModes
    {
        None,
        StoryMode,
        EndlessMode,
        Tutorial
    }

    public void Reset()
    {
        CurrentLevel = 0;
        CurrentGameMode = GameModes.None;
        ResetStats();
    }

    public void ResetStats()
    {
        // A retried run starts neither won nor continued.
        WasLevelSuccessful = false;
        UsedResurrect = false;
        EnemiesJumped = 0;
        EnemiesPassed = 0;
        EnemiesHitByProjectileInARowMax = 0;
        EnemiesHitByProjectileInARowCurrent = 0;
        // Max is zeroed before Current, so the Current setter computes a max of 0 and pushes 0 to
        // PlayerProfile; the reverse order would push the previous max instead.
        PatrickJumpedInARowMax = 0;
        PatrickJumpedInARowCurrent = 0;
        EnemyPassedInARowMax = 0;
        EnemyPassedInARowCurrent = 0;
        BalloonBundles = 0;
        RocketsUsed = 0;
        RocketsPassed = 0;
        PlatformBroken = 0;
        NumberOfDeaths = 0;
        NumberOfResurectsUsed = 0;
        NumberOfMonstersKilled = 0;
        NumberOfPowerUpsCollected = 0;
    }
}
