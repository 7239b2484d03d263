using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Challenge 
{
    public enum ChallengeFrequencyType
    {
        Daily,
        Weekly,
    }

    public string Id = string.Empty;
    public string TitleLocTag = string.Empty;
    public string DescriptionLocTag = string.Empty;
    [StringEnum(typeof(ChallengeFrequencyType))]
    public string ChallengeFrequency = ChallengeFrequencyType.Daily.ToString();
    public List<ChallengeRule> ChallengeRules = new List<ChallengeRule>();
    public int CoinReward = 0;

    public bool IsDone = false;

    /// <summary>
    /// Each rule weighs equally; two rules at 5/10 and 10/10 give 0.25 + 0.5 = 0.75. Empty rule
    /// list divides by zero.
    /// </summary>
    public float CompletionPercentage
    {
        get
        {
            int numOfRules = ChallengeRules.Count;
            float contribution = 1f / numOfRules;
            float completion = 0;

            foreach (var rule in ChallengeRules)
            {
                completion += (((float)rule.CurrentState) / rule.CompletionCondition) * contribution;
            }

            // Rules past their condition could push the sum above 1, so it is clamped.
            completion = Mathf.Clamp01(completion);
            return completion;
        }
    }
    
}
