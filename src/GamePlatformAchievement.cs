/*
 * Holds one achievement's description and progress as loaded from the platform service. It also
 * records two flags per achievement, unlocked and claimed, in PlayerPrefs so they outlast the
 * session. The flags are keyed by Identifier, so two achievements sharing an identifier share
 * their flags.
 */
using UnityEngine;
using System;

#region class GamePlatformAchievement

public class GamePlatformAchievement
{
	public string Identifier;
	public string Title;
	public string UnachievedDescription;
	public string AchievedDescription;

	public double CompletionRatio;
	public int CompletionSteps;
	public int CompletionStepsTotal;

	public bool IsUnlocked;
	public bool IsHidden;

	public DateTime LastReportedDate;
	public DateTime UnlockedDate;

	public int PointValue;

	public GamePlatformAchievement() {}

	public override string ToString()
	{
		return string.Format("<Achievement> identifier: {0}, percentComplete: {1}, hidden: {2}, lastReported: {3}",
			Identifier,
			CompletionRatio,
			IsHidden,
			LastReportedDate);
	}

    public bool IsUnlockedLocally()
    {
        // A missing key reads as 0, so an achievement never stored reads as not unlocked; any
        // non-zero value counts as set.
        return !(PlayerPrefs.GetInt(GetPlayerPrefsKey() + ".unlocked", 0) == 0);
    }

    public void UnlockLocally()
    {
        PlayerPrefs.SetInt(GetPlayerPrefsKey() + ".unlocked", 1);
    }

    public bool IsClaimedLocally()
    {
        return !(PlayerPrefs.GetInt(GetPlayerPrefsKey() + ".claimed", 0) == 0);
    }

    public void ClaimLocally()
    {
        PlayerPrefs.SetInt(GetPlayerPrefsKey() + ".claimed", 1);
    }

    private string GetPlayerPrefsKey()
    {
        return "GamePlatformAchievement." + Identifier;
    }
}

#endregion
