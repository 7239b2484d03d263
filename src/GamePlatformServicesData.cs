using UnityEngine;
using System;

#region GamePlatformServicesData

public class GamePlatformServicesData : ScriptableObject
{
	#region Nested classes

	[Serializable]
	public class Achievement
	{
		public string Type = string.Empty;
		public string GCTestID = string.Empty;
		public string GCReleaseID = string.Empty;
		public string GPGSTestID = string.Empty;
		public string GPGSReleaseID = string.Empty;
		public string AGCTestID = string.Empty;
		public string AGCReleaseID = string.Empty;
		public string Description = string.Empty;
		public int Points = 0;
		public int ProgressCounters = 0;
		public int HardCurrencyReward = 0;

		public string GetId(bool releaseId)
		{
			#if UNITY_IPHONE && !UNITY_EDITOR
			return releaseId ? GCReleaseID: GCTestID;
			#elif UNITY_ANDROID && !UNITY_EDITOR
			return releaseId ? GPGSReleaseID: GPGSTestID;
			#elif (UNITY_EDITOR || UNITY_STANDALONE_WIN) && PLATFORM_AMAZON_GC 
			return releaseId ? AGCReleaseID: AGCTestID;
			#else
			return string.Empty;
			#endif
		}
	}
	
	[Serializable]
	public class Leaderboard
	{
		public string Type = string.Empty;
		public string GCTestID = string.Empty;
		public string GCReleaseID = string.Empty;
		public string GPGSTestID = string.Empty;
		public string GPGSReleaseID = string.Empty;
		public string AGCTestID = string.Empty;
		public string AGCReleaseID = string.Empty;

		public string GetId(bool releaseId)
		{
			#if UNITY_IPHONE && !UNITY_EDITOR
			return releaseId ? GCReleaseID: GCTestID;
			#elif UNITY_ANDROID && !UNITY_EDITOR
			return releaseId ? GPGSReleaseID: GPGSTestID;
			#elif (UNITY_EDITOR || UNITY_STANDALONE_WIN) && PLATFORM_AMAZON_GC 
			return releaseId ? AGCReleaseID: AGCTestID;
			#else
			return string.Empty;
			#endif
		}
	}

	#endregion

	#region Public data

	public Achievement[] Achievements = new Achievement[]{};
	public Leaderboard[] Leaderboards = new Leaderboard[]{};

	#endregion

	#region General methods

	public GamePlatformServicesData.Achievement GetAchievement(string type)
	{
		foreach (GamePlatformServicesData.Achievement item in Achievements)
		{
			if (item.Type == type)
			{
				return item;	
			}
		}

		return null;
	}

	public GamePlatformServicesData.Achievement GetAchievementById(string key, bool releaseId)
	{
		foreach (GamePlatformServicesData.Achievement item in Achievements)
		{
			if (item.GetId(releaseId) == key)
			{
				return item;	
			}
		}

		return null;
	}

	#endregion
}

#endregion
