// Stand-in for the platform game services behind GamePlatformServicesManager (Google Play Games
// services on the Android build): sign-in, achievements and leaderboards. There is no server: one
// local player, the machine's user, signs in at once; the achievement steps and the best score on
// each leaderboard are kept in a JSON file beside the PlayerPrefs file (in memory when there is
// none) and loaded back at sign-in. It knows the achievements defined with it, as the service knows
// those entered in its console. The only player is also the only one in the friends scope. Each
// call is printed to the error stream and answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class GameServices
{
	private const string kPlayerId = "local-player";

	public class Achievement
	{
		public string Id;
		public string Title;
		public string Description;
		public int TotalSteps;
		public int Points;
		public int CurrentSteps;
		/// <summary>
		/// UTC; DateTime.MinValue while nothing was reported.
		/// </summary>
		public DateTime LastUpdated;

		public bool Unlocked
		{
			get { return CurrentSteps >= TotalSteps; }
		}

		internal Achievement Copy()
		{
			return (Achievement)MemberwiseClone();
		}
	}

	public class Score
	{
		public string PlayerId;
		public string PlayerName;
		public long Value;
		public int Rank;
		/// <summary>
		/// UTC.
		/// </summary>
		public DateTime Date;
	}

	/// <summary>
	/// What the file keeps for the local player.
	/// </summary>
	private class Saved
	{
		public Dictionary<string, int> Steps { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, DateTime> StepDates { get; set; } = new Dictionary<string, DateTime>();
		public Dictionary<string, long> Scores { get; set; } = new Dictionary<string, long>();
		public Dictionary<string, DateTime> ScoreDates { get; set; } = new Dictionary<string, DateTime>();
	}

	private static readonly List<Achievement> _defined = new List<Achievement>();
	private static Saved _saved = new Saved();
	private static bool _signedIn;

	/// <summary>
	/// Empty while signed out.
	/// </summary>
	public static string PlayerId
	{
		get { return _signedIn ? kPlayerId : string.Empty; }
	}

	/// <summary>
	/// Null while signed out.
	/// </summary>
	public static string PlayerName
	{
		get { return _signedIn ? Environment.UserName : null; }
	}

	/// <summary>
	/// Enters an achievement as the console would; defining an id again replaces it.
	/// </summary>
	public static void DefineAchievement(string id, string title, string description, int totalSteps, int points)
	{
		_defined.RemoveAll(a => a.Id == id);
		Achievement achievement = new Achievement();
		achievement.Id = id;
		achievement.Title = title;
		achievement.Description = description;
		achievement.TotalSteps = Math.Max(1, totalSteps);
		achievement.Points = points;
		_defined.Add(achievement);
	}

	/// <summary>
	/// Signs the local player in and loads what was kept for them.
	/// </summary>
	public static void Authenticate(Action<bool> done)
	{
		_signedIn = true;
		_saved = new Saved();
		string path = FilePath;
		if (path != null && File.Exists(path))
		{
			_saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(path));
		}
		Console.Error.WriteLine("[GameServices] signed in as " + PlayerName);
		if (done != null)
		{
			done(true);
		}
	}

	public static void SignOut()
	{
		_signedIn = false;
		Console.Error.WriteLine("[GameServices] signed out");
	}

	/// <summary>
	/// Every defined achievement with the player's progress.
	/// </summary>
	public static void LoadAchievements(Action<List<Achievement>> succeeded, Action<string> failed)
	{
		if (!_signedIn)
		{
			failed("not signed in");
			return;
		}
		List<Achievement> achievements = new List<Achievement>();
		foreach (Achievement defined in _defined)
		{
			Achievement achievement = defined.Copy();
			int steps;
			DateTime date;
			achievement.CurrentSteps = _saved.Steps.TryGetValue(defined.Id, out steps) ? steps : 0;
			achievement.LastUpdated = _saved.StepDates.TryGetValue(defined.Id, out date) ? date : DateTime.MinValue;
			achievements.Add(achievement);
		}
		succeeded(achievements);
	}

	/// <summary>
	/// Raises the achievement's steps to the given count (up to its total); a lower count changes
	/// nothing.
	/// </summary>
	public static void SetStepsAtLeast(string id, int steps)
	{
		Achievement defined = _defined.Find(a => a.Id == id);
		if (!_signedIn || defined == null)
		{
			Console.Error.WriteLine("[GameServices] achievement " + id + " refused: " + (_signedIn ? "unknown id" : "not signed in"));
			return;
		}
		int current;
		_saved.Steps.TryGetValue(id, out current);
		steps = Math.Min(steps, defined.TotalSteps);
		if (steps > current)
		{
			_saved.Steps[id] = steps;
			_saved.StepDates[id] = DateTime.UtcNow;
			Save();
			Console.Error.WriteLine("[GameServices] achievement " + id + " " + steps + "/" + defined.TotalSteps);
		}
	}

	/// <summary>
	/// Keeps the score if it beats the player's best on that leaderboard.
	/// </summary>
	public static void SubmitScore(string leaderboardId, long score)
	{
		if (!_signedIn || string.IsNullOrEmpty(leaderboardId))
		{
			Console.Error.WriteLine("[GameServices] score " + score + " on '" + leaderboardId + "' refused");
			return;
		}
		long best;
		if (!_saved.Scores.TryGetValue(leaderboardId, out best) || score > best)
		{
			_saved.Scores[leaderboardId] = score;
			_saved.ScoreDates[leaderboardId] = DateTime.UtcNow;
			Save();
		}
		Console.Error.WriteLine("[GameServices] score " + score + " on " + leaderboardId);
	}

	/// <summary>
	/// The leaderboard's entries, best first: the local player's best, if any.
	/// </summary>
	public static void LoadScores(string leaderboardId, bool friendsOnly, Action<List<Score>> succeeded, Action<string> failed)
	{
		if (!_signedIn)
		{
			failed("not signed in");
			return;
		}
		Console.Error.WriteLine("[GameServices] load scores " + leaderboardId + (friendsOnly ? " (friends)" : " (global)"));
		List<Score> scores = new List<Score>();
		long best;
		if (_saved.Scores.TryGetValue(leaderboardId, out best))
		{
			Score score = new Score();
			score.PlayerId = kPlayerId;
			score.PlayerName = PlayerName;
			score.Value = best;
			score.Rank = 1;
			score.Date = _saved.ScoreDates[leaderboardId];
			scores.Add(score);
		}
		succeeded(scores);
	}

	/// <summary>
	/// The service's own screens: there is none to show.
	/// </summary>
	public static void ShowAchievements()
	{
		Console.Error.WriteLine("[GameServices] show achievements");
	}

	public static void ShowLeaderboard(string leaderboardId)
	{
		Console.Error.WriteLine("[GameServices] show leaderboard " + leaderboardId);
	}

	private static string FilePath
	{
		get { return string.IsNullOrEmpty(PlayerPrefs.FilePath) ? null : Path.ChangeExtension(PlayerPrefs.FilePath, ".gameservices.json"); }
	}

	private static void Save()
	{
		string path = FilePath;
		if (path != null)
		{
			File.WriteAllText(path, JsonSerializer.Serialize(_saved));
		}
	}
}
