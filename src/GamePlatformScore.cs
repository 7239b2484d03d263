/*
 * Carries one loaded leaderboard entry. The services manager fills Value, FormattedValue (as
 * Value's plain decimal text), PlayerId, Alias, Rank, Date and IsFriend, while Category, Context
 * and MaxRange are not set by it.
 */
using System;
using UnityEngine;

#region class GamePlatformScore

public class GamePlatformScore
{
	public long Value;
	public long Context;
	public string PlayerId;
	public string Category = string.Empty;
	public string FormattedValue = string.Empty;
	public DateTime Date = new DateTime();
	public int Rank;
	public string Alias = string.Empty;
	public bool IsFriend;
	public int MaxRange;

	public GamePlatformScore() {}

	public override string ToString()
	{
		return string.Format("<Score> category: {0}, formattedValue: {1}, date: {2}, rank: {3}, alias: {4}, maxRange: {5}, value: {6}, context: {7}",
			Category,
			FormattedValue,
			Date,
			Rank,
			Alias,
			MaxRange,
			Value,
			Context);
	}
}

#endregion
