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
    /// Each rule weighs equally, and a rule past its condition counts as full; two rules at 5/10
    /// and 20/10 give 0.25 + 0.5 = 0.75. Empty rule list divides by zero.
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
                completion += Mathf.Clamp01(((float)rule.CurrentState) / rule.CompletionCondition) * contribution;
            }

            completion = Mathf.Clamp01(completion);
            return completion;
        }
    }
    
}
