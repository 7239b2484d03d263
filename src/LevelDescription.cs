/*
 * Holds per-level generation settings edited in the inspector. Flag lists indexed by enum value
 * say which transports, platform types and misc objects may appear. It also holds platform odds
 * and fixed or ranged obstacle placements. OnValidate pads the flag lists with true and seeds
 * default odds, and the Is...Allowed queries read the flags with a bounds check. A context menu
 * sorts both obstacle lists by height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelDescription : MonoBehaviour
{
    public enum MiscObjectTypes
    {
        PogoStick,
        Patrick,
        Magnet,
        Spring,
        BubbleBurster,
        Undefined
    }

    public float LevelHeight = 50f;

    public bool InfiniteMode;

    /// <summary>
    /// The three flag lists are indexed by their enum's int value, and OnValidate pads them so new
    /// entries default to allowed.
    /// </summary>
    [EnumerateArray(typeof(Transport.TransportType))]
    public List<bool> AllowedTransports = new List<bool>();

    [EnumerateArray(typeof(Level.StandardPlatformTypes))]
    public List<bool> AllowedPlatforms = new List<bool>();

    [EnumerateArray(typeof(MiscObjectTypes))]
    public List<bool> AllowedMiscObjects = new List<bool>();

    public List<PlatformOdd> PlatformOdds = new List<PlatformOdd>();

    public float PlatformGenerationSpreadBaseScoreEquivalent;

    public List<LevelObstacle> Obstacles = new List<LevelObstacle>();

    public List<LevelObstacleRange> ObstacleRanges = new List<LevelObstacleRange>();

    [Serializable]
    public class PlatformOdd
    {
        [StringEnum(typeof(Level.StandardPlatformTypes))]
        public string PlatformType = "Undefined";

        public float MaxRatio;

        public float StartScore;

        public float TopRatioScore;

        private Level.StandardPlatformTypes _cachedType;

        private bool _hasCachedType;

        /// <summary>
        /// Parses PlatformType once and caches it, so later edits to the string are not seen by
        /// this instance.
        /// </summary>
        public Level.StandardPlatformTypes GetPlatformType()
        {
            if (!_hasCachedType)
            {
                _cachedType = PlatformType.ToEnum<Level.StandardPlatformTypes>();
                _hasCachedType = true;
            }
            return this._cachedType;
        }
    }

    [Serializable]
    public class LevelObstacle
    {
        public float Height;

        public string LevelObjectType = "Undefined";
    }

    [Serializable]
    public class LevelObstacleRange : ISellariaClonable
    {
        public float MinHeight;

        public float MaxHeight;

        /// <summary>
        /// Range only limits the inspector slider; code can still assign values outside 0 to 100.
        /// </summary>
        [Range(0f, 100f)]
        public float PercentChance;

        public List<string> LevelObjectType = new List<string>();

        /// <summary>
        /// Copies the bounds and the chance, and the copy's type list is whatever the list's own
        /// Clone call returns.
        /// </summary>
        public object Clone()
        {
            LevelObstacleRange range = new LevelObstacleRange();
            range.MinHeight = MinHeight;
            range.MaxHeight = MaxHeight;
            range.PercentChance = PercentChance;
            range.LevelObjectType = LevelObjectType.Clone();
            return range;
        }
    }

    /// <summary>
    /// Unity calls this when inspector values change or the object loads. It only adds entries and
    /// never removes them. It fills the odds only when that list is empty, so cleared odds come
    /// back as the five Normal defaults.
    /// </summary>
    private void OnValidate()
    {
        while (AllowedTransports.Count < 3)
        {
            AllowedTransports.Add(true);
        }
        while (AllowedPlatforms.Count < 8)
        {
            AllowedPlatforms.Add(true);
        }
        while (AllowedMiscObjects.Count < 5)
        {
            AllowedMiscObjects.Add(true);
        }
        if (PlatformOdds.Count == 0)
        {
            PlatformOdd platformOdd = null;
            platformOdd = new PlatformOdd();
            platformOdd.PlatformType = Level.StandardPlatformTypes.NormalTiny.ToString();
            platformOdd.MaxRatio = 0.1f;
            platformOdd.StartScore = 50000f;
            platformOdd.TopRatioScore = 100000f;
            PlatformOdds.Add(platformOdd);
            platformOdd = new PlatformOdd();
            platformOdd.PlatformType = Level.StandardPlatformTypes.NormalSmall.ToString();
            platformOdd.MaxRatio = 0.15f;
            platformOdd.StartScore = 15000f;
            platformOdd.TopRatioScore = 65000f;
            PlatformOdds.Add(platformOdd);
            platformOdd = new PlatformOdd();
            platformOdd.PlatformType = Level.StandardPlatformTypes.NormalBig.ToString();
            platformOdd.MaxRatio = 0.15f;
            platformOdd.StartScore = 15000f;
            platformOdd.TopRatioScore = 65000f;
            PlatformOdds.Add(platformOdd);
            platformOdd = new PlatformOdd();
            platformOdd.PlatformType = Level.StandardPlatformTypes.NormalLarge.ToString();
            platformOdd.MaxRatio = 0.1f;
            platformOdd.StartScore = 30000f;
            platformOdd.TopRatioScore = 80000f;
            PlatformOdds.Add(platformOdd);
            platformOdd = new PlatformOdd();
            platformOdd.PlatformType = Level.StandardPlatformTypes.NormalHuge.ToString();
            platformOdd.MaxRatio = 0.05f;
            platformOdd.StartScore = 30000f;
            platformOdd.TopRatioScore = 80000f;
            PlatformOdds.Add(platformOdd);
        }
    }

    public bool IsTransportAllowed(Transport.TransportType transport)
    {
        if ((int)transport >= AllowedTransports.Count)
        {
            return false;
        }
        return AllowedTransports[(int)transport];
    }

    public bool IsPlatformAllowed(Level.StandardPlatformTypes platform)
    {
        if ((int)platform >= AllowedPlatforms.Count)
        {
            return false;
        }
        return AllowedPlatforms[(int)platform];
    }

    /// <summary>
    /// Values past the list count are treated as not allowed: after padding to five, Undefined
    /// (index 5) returns false, while PogoStick through BubbleBurster read their flags.
    /// </summary>
    public bool IsMiscObjectAllowed(MiscObjectTypes obj)
    {
        if ((int)obj >= AllowedMiscObjects.Count)
        {
            return false;
        }
        return AllowedMiscObjects[(int)obj];
    }

    [ContextMenu("Sort obstacles")]
    private void Sort()
    {
        Obstacles.Sort(delegate(LevelObstacle p1, LevelObstacle p2)
        {
            return p1.Height.CompareTo(p2.Height);
        });
        ObstacleRanges.Sort(delegate(LevelObstacleRange p1, LevelObstacleRange p2)
        {
            return ((p1.MinHeight + p1.MaxHeight) / 2f).CompareTo((p2.MinHeight + p2.MaxHeight) / 2f);
        });
    }
}
