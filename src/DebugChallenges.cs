using UnityEngine;

public class DebugChallenges : MonoBehaviour
{
    // ASSIGN THESE IN THE INSPECTOR - refer to the ChallengesManifest for the indexes of the challenges
    [DebugIntAttribute(1, 12)]
    public     int      DailyChallengeIndex         = 1 ;
    [DebugIntAttribute(13, 20)]
    public     int      WeeklyChallengeIndex        = 13 ;

    /// <summary>
    /// -1 lies outside both ranges, so it never equals a real index.
    /// </summary>
    private int _prevDailyIndex = -1;
    private int _prevWeeklyIndex = -1;
}
