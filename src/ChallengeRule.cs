/*
 * One counted goal: a challenge type name, current progress and target count.
 */
using System;
using UnityEngine;

[Serializable]
public class ChallengeRule 
{
    [StringEnum(typeof(Challenges.ChallengeTypes))]
    public string ChallengeType;
    public int CurrentState = 0;
    public int CompletionCondition = 10;
}
