/*
 * Asset holding per-transport data indexed by transport type and a list of levels looked up by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData : ScriptableObject 
{
    [EnumerateArray(typeof(Transport.TransportType))]
    public List<Transport> TransportData = new List<Transport>();

    // Levels .. 
    public List<LevelData> Levels = new List<LevelData>(); 

    [System.Serializable]
    public class LevelData 
    {
        public string LevelName;
        public int Id;

        public string GetResourcePath()
        {
            return "Levels/" + LevelName;
        }
    }

    public Transport GetTransport(Transport.TransportType type) 
    {
        // Returns null when the cast enum value falls outside the checked range instead of
        // indexing the list.
        if ((int)type >= 0 && (int)type < System.Enum.GetValues(typeof(Transport.TransportType)).Length - 1) {
            return TransportData[(int)type];
        }
        else return null;
    }

    public LevelData GetLevelData(int levelId)
    {
        // Linear search; the first level with a matching Id wins, and null means none matched.
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].Id == levelId)
                return Levels[i];
        }
        return null;
    }
}
