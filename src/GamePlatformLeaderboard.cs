/*
 * Holds one leaderboard's identity and two score lists, which the services manager clears and
 * refills on each load for the matching scope: friends-only loads go to FriendsScore and global
 * loads to Scores.
 */
using UnityEngine;
using System.Collections.Generic;

#region class GamePlatformLeaderboard

public class GamePlatformLeaderboard
{
	public string LeaderboardId;
	public string Title;
	public string Text;
	
	// Scores: include you and friends
	public List<GamePlatformScore> Scores = new List<GamePlatformScore>();
	
	// FriendsScore: include only friends
	public List<GamePlatformScore> FriendsScore = new List<GamePlatformScore>();

	/// <summary>
	/// The parameterless form leaves both identity fields empty; the services manager then sets
	/// LeaderboardId itself.
	/// </summary>
	public GamePlatformLeaderboard()
	{
		Init(string.Empty, string.Empty);
	}

	public GamePlatformLeaderboard(string leaderboardId, string title)
	{
		Init(leaderboardId, title);
	}

	void Init(string leaderboardId, string title)
	{
		LeaderboardId = leaderboardId;
		Title = title;
	}
	
	public override string ToString()
	{
		return string.Format("<Leaderboard> LeaderboardId: {0}, Title: {1}",
			LeaderboardId,
			Title);
	}
}

#endregion
