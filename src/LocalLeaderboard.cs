/*
 * Keeps a local board of at most 20 scores, highest first, and converts boards to and from JSON
 * text. A map of boards is stored with each board as its own JSON string inside an outer object,
 * and loading undoes both layers.
 */
using System;
using System.Collections.Generic;

public class LocalLeaderboard
{
	private const int kMaxScoreCount = 20;

	public List<LocalScore> Scores = new List<LocalScore>();

	/// <summary>
	/// Adds, re-sorts by score descending, drops the lowest past 20 and renumbers ranks from 0; a
	/// 21st score lower than all others is added and then removed.
	/// </summary>
	public void ReportScore(LocalScore score)
	{
		Scores.Add(score);

		Scores.Sort((LocalScore i1, LocalScore i2) =>
		{
			return -i1.Score.CompareTo(i2.Score);
		});

		while (Scores.Count > kMaxScoreCount)
		{
			Scores.RemoveAt(Scores.Count - 1);
		}

		for (int i = 0; i < Scores.Count; ++i)
		{
			Scores[i].Rank = i;
		}
	}

	public string Serialize()
	{
		Dictionary<string, object> dataStructure = new Dictionary<string, object>();

		List<object> scores = new List<object>();
		foreach (LocalScore localScore in Scores)
		{
			scores.Add(localScore.Serialize());
		}

		dataStructure["Scores"] = scores;

		return SellariaMiniJSON.Json.Serialize(dataStructure);
	}
	
	
	public static string SerializeDictionary(Dictionary<string, LocalLeaderboard> dictionary)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		foreach (KeyValuePair<string,LocalLeaderboard> leaderboard in dictionary)
		{
			dic[leaderboard.Key] = leaderboard.Value.Serialize();
		}
		
		return SellariaMiniJSON.Json.Serialize(dic);
	}
	
	/// <summary>
	/// Null, empty or non-object text and a missing Scores entry all give an empty board; loaded
	/// scores are not sorted or trimmed here.
	/// </summary>
	public static LocalLeaderboard Deserialize(string json)
	{
		LocalLeaderboard leaderboard = new LocalLeaderboard();

		if (!String.IsNullOrEmpty(json))
		{
			Dictionary<string, object> dataStructure = SellariaMiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (dataStructure != null)
			{
				object scores;

				if (dataStructure.TryGetValue("Scores", out scores) && scores != null)
				{
					List<object> listScores = (List<object>)scores;

					foreach (string score in listScores)
					{
						leaderboard.Scores.Add(LocalScore.Deserialize(score));
					}
				}
			}
		}

		return leaderboard;
	}

	public static Dictionary<string, LocalLeaderboard> DeserializeDictionnary(string json)
	{
		Dictionary<string, LocalLeaderboard> dic = new Dictionary<String, LocalLeaderboard>();
		if (!String.IsNullOrEmpty(json))
		{
			Dictionary<string, object> dataStructure = SellariaMiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (dataStructure != null)
			{
				foreach (KeyValuePair<string, object> leaderboard in dataStructure)
				{
					dic[leaderboard.Key] = LocalLeaderboard.Deserialize((string)leaderboard.Value);
				}
			}
		}

		return dic;
	}
}
