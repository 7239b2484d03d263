/*
 * Stores one locally kept score and converts it to and from a JSON object through MiniJSON, with
 * the timestamp split into two integer fields. For null or empty text, or a parse result that
 * isn't a dictionary, Deserialize returns default fields. Each missing or null key falls back
 * through the typed getters to zero or an empty string.
 */
using System;
using System.Collections.Generic;
using SellariaMiniJSON;

#region class LocalScore

public class LocalScore
{
	public string PlayerName;
	public long Score;
	public float Height;
	public DateTime Time;
	public int Rank;

	#region methods of interest

	public LocalScore() {}

	public LocalScore(string playerName, long score, float height, DateTime time)
	{
		PlayerName = playerName;
		Score = score;
		Height = height;
		Time = time;
		// Rank is set to -1 here, whereas the parameterless constructor and a deserialized score
		// without a Rank key leave it at 0.
		Rank = -1;
	}

	public LocalScore(string playerName, long score, float height, DateTime time, int rank)
	{
		PlayerName = playerName;
		Score = score;
		Height = height;
		Time = time;
		Rank = rank;
	}

	public string Serialize()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["PlayerName"] = PlayerName;
		dictionary["Score"] = Score;
		dictionary["Height"] = Height;

		// DateTime.Ticks is a long, so it is stored as two ints and rejoined by
		// Utilities.DoubleIntToLong in GetDateTime; both sides must use the same split.
		int[] dateTimeInts = Utilities.LongToDoubleInt(Time.Ticks);
        dictionary["DateTimePart1"] = dateTimeInts[0];
        dictionary["DateTimePart2"] = dateTimeInts[1];

		dictionary["Rank"] = Rank;

		return Json.Serialize(dictionary);
	}

	public static LocalScore Deserialize(string json)
	{
		// Built first so that input which isn't a JSON object still yields a score; PlayerName
		// then stays null and Time stays the default DateTime.
		LocalScore localScore = new LocalScore();

		if (!string.IsNullOrEmpty(json))
		{
			Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
			if (dictionary != null)
			{
				localScore.PlayerName = GetString(dictionary, "PlayerName");
				localScore.Score = GetLong(dictionary, "Score");
				localScore.Height = GetFloat(dictionary, "Height");
                localScore.Time = GetDateTime(dictionary, "DateTimePart1", "DateTimePart2");
				localScore.Rank = GetInt(dictionary, "Rank");
			}
		}

		return localScore;
	}

	#endregion

	#region helper functions

	static float GetFloat(Dictionary<string, object> dictionary, string key)
	{
		object outObj;
		// The JSON reader gives floating numbers as double and whole numbers as long, so the value
		// is converted rather than unboxed.
		return dictionary.TryGetValue(key, out outObj) && outObj != null ? Convert.ToSingle(outObj) : 0f;
	}

	static int GetInt(Dictionary<string, object> dictionary, string key)
	{
		object outObj;
		// Unboxed as long first because a boxed long can't be unboxed straight to int; a value
		// beyond int range is truncated by the cast.
		return dictionary.TryGetValue(key, out outObj) && outObj != null ? (int)(long)outObj : 0;
	}

	static bool GetBool(Dictionary<string, object> dictionary, string key)
	{
		object outObj;
		return dictionary.TryGetValue(key, out outObj) && outObj != null ? ((string)outObj == "true" ? true : false) : false;
	}

	static long GetLong(Dictionary<string, object> dictionary, string key)
	{
		object outObj;
		return dictionary.TryGetValue(key, out outObj) && outObj != null ? (long)outObj : 0;
	}

	static string GetString(Dictionary<string, object> dictionary, string key)
	{
		object outObj;
		return dictionary.TryGetValue(key, out outObj) && outObj != null ? (string)outObj : string.Empty;
	}

	static DateTime GetDateTime(Dictionary<string, object> dictionary, string keyInt1, string keyInt2)
	{
        return new DateTime(Utilities.DoubleIntToLong(GetInt(dictionary, keyInt1), GetInt(dictionary, keyInt2)));
	}

	#endregion
}

#endregion
