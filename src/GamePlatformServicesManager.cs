/*
 * Runs as a single persistent object that connects the game to the platform game service: it
 * tracks the signed-in player, loads achievement descriptions, progress and leaderboard scores,
 * and queues scores and achievement progress for posting. Most public methods only schedule work
 * by setting a time field to 0; Update polls the player id and, once IsLogged holds, starts each
 * load that is due, setting its time to float.MaxValue while the request is outstanding. Success
 * callbacks copy results into _achievements or _leaderboards and raise the public events, and
 * failure callbacks reschedule after a fixed delay. Achievement progress loads only after
 * descriptions have arrived, and scores are fetched one board and scope at a time from a request
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region class GamePlatformServicesManager
public class GamePlatformServicesManager : MonoBehaviour
{
	private static GamePlatformServicesManager _sInstance = null;
	
	public bool IsLogged
	{
		get
		{
			// IsPlayerAuthenticated always returns true, so this depends only on a non-empty
			// player id, which Update refreshes from GameServices.
			return !string.IsNullOrEmpty(_playerID) && IsPlayerAuthenticated;
		}
	}

	public List<GamePlatformAchievement> Achievements
	{
		get
		{
			// The live list is returned, not a copy, and it is cleared and refilled each time
			// descriptions load.
			return _achievements;
		}

	}

	public List<GamePlatformLeaderboard> Leaderboards
	{
		get
		{
			return _leaderboards;
		}
	}
	
	public static GamePlatformServicesManager Instance
	{
		get
		{
			// Is there an existing Singleton instance?
			if (_sInstance == null)
			{
				// Create a new game object
				GameObject go = new GameObject(typeof(GamePlatformServicesManager).Name);
				
				// Add this script to the game object
				_sInstance = go.AddComponent<GamePlatformServicesManager>();
			}
			
			return _sInstance;
		}
	}

	public string PlayerName
	{
		get
		{
			string playerName = IsLogged ? GameServices.PlayerName : null;
			
	        if (playerName == null)
	        {
				// Signed out, the localized name.
				playerName = SellariaLocalization.Instance.GetValue("PLAYER_NAME");
			}

			return playerName;
		}
	}

	public bool IsPlayerAuthenticated
	{
		get
		{
			return true;
		}
	}
	
	void Awake()
	{
		// A later instance does not replace the first; it is removed, so only the first is kept
		// across scene loads.
		if (_sInstance == null)
		{
			_sInstance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		// If the asset is missing this is null, and each Get...Info method then returns false with
		// empty outputs.
		_gamePlatformServicesData = Resources.Load("GamePlatformServicesData") as GamePlatformServicesData;
		
		// Makes GetId return the release ids of the data asset's entries rather than the test ids.
		_useReleaseIDs = true;
	}
	
	/// <summary>
	/// Only schedules the description load; it runs from Update once IsLogged holds.
	/// </summary>
	public void Start()
	{
		// Authenticate player
		AuthenticatePlayer();

		// Retrieve all achievement data
		RetrieveAchievementDescriptions();
	}
	
	public void AuthenticatePlayer()
	{
		// Once signed in, the boards the in-run score markers read are loaded.
		GameServices.Authenticate((signedIn) =>
		{
			if (signedIn)
			{
				RetrieveAllLeaderboardScores();
			}
		});
	}
	
	public void SignOut()
	{
		GameServices.SignOut();
	}
	
	#region Update
	
	const float _kAchievementsRetryTime = 10f;
	const float _kLeaderboardsRetryTime = 10f;

	const float _kScoresRetryTime = 5f;
	
	// Callbacks
	public System.Action<string, string> OnPlayerChanged;
	
	/// <summary>
	/// Raised with the live _achievements list after each description load and after each progress
	/// load respectively.
	/// </summary>
	public System.Action<List<GamePlatformAchievement>> OnAchievementDescriptionsLoaded;
	public System.Action<List<GamePlatformAchievement>> OnAchievementProgressLoaded;
	/// <summary>
	/// Raised once per achievement, the first time SendAchievements sees it unlocked while no
	/// PlayerPrefs unlock flag is set.
	/// </summary>
	public System.Action<GamePlatformAchievement> OnAchievementUnlockedLocally;

	/// <summary>
	/// Raised after each single board and scope load, not once for the whole request list.
	/// </summary>
	public System.Action OnScoresLoaded;
	
	// Var
	bool _useReleaseIDs;
	
	// inner scheduling
	float _nextPlayerChangedCheck;
	
	/// <summary>
	/// Compared against GameServices.PlayerId in Update; it starts empty, so the first non-empty id
	/// raises OnPlayerChanged with an empty old id.
	/// </summary>
	string _playerID = string.Empty;
	
	float _askPlayerProfileTime;
	
	GamePlatformServicesData _gamePlatformServicesData;
	
	float _askAchievementsDescriptionTime; // in seconds
	bool _receivedAchievementsDescription; // progress can't be retrieve before descriptions
	float _askAchievementsProgressTime; // in seconds
	/// <summary>
	/// Set when SendAchievements is called while not logged; Update sends and clears it on the
	/// first logged frame.
	/// </summary>
	bool _sendAchievementsOnNextLogin;

	List<GamePlatformAchievement> _achievements = new List<GamePlatformAchievement>();
	
	List<GamePlatformLeaderboard> _leaderboards = new List<GamePlatformLeaderboard>();
	/// <summary>
	/// float.MaxValue means no score load is due; 0 makes the next logged Update start one.
	/// </summary>
	float _askScoresTime = float.MaxValue;
	
	bool _sendScoresOnNextLogin;
	
	// Data
	
	List<ScoreRequest> _wantedLeaderboardScores = new List<ScoreRequest>();
	/// <summary>
	/// Pending scores keyed by platform leaderboard id, one value per board: the highest reported
	/// since the last send.
	/// </summary>
	Dictionary<string, long> _scoresToPost = new Dictionary<string, long>();

	/// <summary>
	/// Friends is passed to LoadScores as true and fills FriendsScore; Global fills Scores.
	/// </summary>
	public enum LeaderboardScopes
	{
		Global = 0,
		Friends = 1,
	}

	/// <summary>
	/// One pending load in _wantedLeaderboardScores; requests are taken from the end of that list.
	/// </summary>
	private class ScoreRequest
	{
		public string LeaderboardType;
		public LeaderboardScopes Scope;

		public ScoreRequest(string leaderboardType, LeaderboardScopes scope)
		{
			LeaderboardType = leaderboardType;
			Scope = scope;
		}
	}

	public void Update()
	{
		// Player name
		if (Time.time > _nextPlayerChangedCheck)
		{
			string newPlayerID = GameServices.PlayerId;

			if (newPlayerID != _playerID)
			{
				string oldPlayerID = _playerID;
				_playerID = newPlayerID;

				if (OnPlayerChanged != null)
				{
					OnPlayerChanged(oldPlayerID, _playerID);
				}
			}


			// When user hasn't been assigned, retry soon to get the value
			if (string.IsNullOrEmpty(_playerID))
			{
				_nextPlayerChangedCheck = Time.time + 0.5f;
			}
			else
			{
				_nextPlayerChangedCheck = Time.time + 5.0f;
			}
		}
		
		// Update when logged
		if (IsLogged)
		{
			// These start only loads whose scheduled time has passed; the deferred sends below run
			// on the first logged frame after they were requested.
			UpdateAchievements();
			UpdateScores();
			
			// send following calls if resquested when we weren't logged
			if (_sendAchievementsOnNextLogin)
			{
				SendAchievements();
				_sendAchievementsOnNextLogin = false;
			}

			if (_sendScoresOnNextLogin)
			{
				SendScores();
				_sendScoresOnNextLogin = false;
			}
		}
		else // Update when logging in
		{
			UpdatePlayer();
		}
	}
	
	public void UpdatePlayer()
	{
		// if it's time to retry
		if (Time.time > _askPlayerProfileTime)
		{
			// Wait for the answer before trying again
			_askPlayerProfileTime = float.MaxValue;
			
			DoRetrievePlayerProfile();
		}
	}
	
	void DoRetrievePlayerProfile()
	{
		// The service has no player until one signs in: it is asked again after a while.
		if (string.IsNullOrEmpty(GameServices.PlayerId))
		{
			// Uses the scores retry delay of 5 seconds. Once a player id exists, the time stays at
			// float.MaxValue, so no further profile checks happen here.
			_askPlayerProfileTime = Time.time + _kScoresRetryTime;
		}
	}

	#endregion
	
	#region Leaderboards
	
	public void RetrieveAllLeaderboardScores()
	{
		// Only an idle queue restarts the timer; if loads are already chained, the refilled list
		// is picked up by the running chain.
		if (_wantedLeaderboardScores.Count == 0)
		{
			_askScoresTime = 0;
		}
		
		_wantedLeaderboardScores.Clear();
		
		// Add all leaderboards
		foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
		{
			// Global is added after Friends, and requests are taken from the end, so each board's
			// global scores load first. Example: boards A and B give [A-Friends, A-Global,
			// B-Friends, B-Global], loaded from B-Global backwards.
			_wantedLeaderboardScores.Add(new ScoreRequest(leaderboard.Type, LeaderboardScopes.Friends));
			_wantedLeaderboardScores.Add(new ScoreRequest(leaderboard.Type, LeaderboardScopes.Global));
		}
	}
	
	public void RetrieveLeaderboardScores(string type, LeaderboardScopes scope)
	{
		if (_wantedLeaderboardScores.Count == 0)
		{
			_askScoresTime = 0;
		}
		
		// A board and scope already queued is not added twice.
		if (_wantedLeaderboardScores.Find((l) => l.LeaderboardType == type && l.Scope == scope) == null)
		{
			_wantedLeaderboardScores.Add(new ScoreRequest(type, scope));
		}
	}
	
	void DoRetrieveLeaderboardScores(string type, LeaderboardScopes scope)
	{
		string id;
		GetLeaderboardInfoFromType(type, out id);
		GameServices.LoadScores(id, scope == LeaderboardScopes.Friends, (loadedScores) =>
		{
			// The board is looked up, or created, by id when the result arrives, so it exists
			// after its first load even if GetLeaderboard was never called.
			GamePlatformLeaderboard leaderboard = GetLeaderboardById(id);
			List<GamePlatformScore> scores = (scope == LeaderboardScopes.Friends) ? leaderboard.FriendsScore : leaderboard.Scores;
			// Each load replaces that scope's list rather than merging into it.
			scores.Clear();
			foreach (GameServices.Score loaded in loadedScores)
			{
				GamePlatformScore score = new GamePlatformScore();
				score.Value = loaded.Value;
				score.FormattedValue = loaded.Value.ToString();
				score.PlayerId = loaded.PlayerId;
				score.Alias = loaded.PlayerName;
				score.Rank = loaded.Rank;
				score.Date = loaded.Date;
				score.IsFriend = (scope == LeaderboardScopes.Friends);
				scores.Add(score);
			}
			OnRetrieveScoresSuccessCallback();
		}, OnRetrieveScoresFailedCallback);
	}
	
	// Get from what services we know
	public bool GetLeaderboardInfoFromId(string id, out string type)
	{
		if (_gamePlatformServicesData != null)
		{
			foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
			{
				// The first match wins; ids are compared under the current test or release
				// setting.
				if (id == leaderboard.GetId(_useReleaseIDs))
				{
					type = leaderboard.Type;
					return true;
				}
			}
		}
		
		type = string.Empty;
		return false;
	}
	
	public bool GetLeaderboardInfoFromType(string type, out string id)
	{
		if (_gamePlatformServicesData != null)
		{
			foreach (GamePlatformServicesData.Leaderboard leaderboard in _gamePlatformServicesData.Leaderboards)
			{
				if (leaderboard.Type == type)
				{
					id = leaderboard.GetId(_useReleaseIDs);
					return true;
				}
			}
		}

		id = string.Empty;
		return false;
	}
	
	// We only get info this way
	public GamePlatformLeaderboard GetLeaderboard(string type)
	{
		string id;
		// Returns null only when the type isn't in the data asset; a known type always yields a
		// board, created empty if no scores have loaded.
		if (GetLeaderboardInfoFromType(type, out id))
		{
			return GetLeaderboardById(id);
		}
		
		return null;
	}
	
	GamePlatformLeaderboard GetLeaderboardById(string id)
	{
		// Find returns the first board with this id; a missing one is created and added, so
		// callers never get null.
		GamePlatformLeaderboard leaderboard = _leaderboards.Find((l)=> l.LeaderboardId == id);

		if (leaderboard == null)
		{
			leaderboard = new GamePlatformLeaderboard();
			leaderboard.LeaderboardId = id;
			
			_leaderboards.Add(leaderboard);
		}

		return leaderboard;
	}
	
	void OnRetrieveLeaderboardsSuccessCallback()
	{
	}
	
	void OnRetrieveLeaderboardsFailedCallback(string message)
	{
		Debug.Log("GamePlatformServicesManager - OnLeaderboardsFailedCallback:" + message);
	}
	
	void UpdateScores()
	{
		if (Time.time > _askScoresTime)
		{
			// Blocks further starts until a callback acts: success chains the next request
			// directly, and failure sets a retry time.
			_askScoresTime = float.MaxValue;
			
			if (_wantedLeaderboardScores.Count > 0)
			{
				RetrieveNextLeaderboardScores();
			}
		}
	}
	
	bool RetrieveNextLeaderboardScores()
	{
		if (_wantedLeaderboardScores.Count > 0)
		{
			// Takes the last request but leaves it in the list; the success callback removes it,
			// so a failed request stays in place to be retried.
			DoRetrieveLeaderboardScores(_wantedLeaderboardScores[_wantedLeaderboardScores.Count -1].LeaderboardType, _wantedLeaderboardScores[_wantedLeaderboardScores.Count -1].Scope);
			return true;
		}
		
		return false;
	}

	public void SendScores()
	{
		if (IsLogged)
		{
			// Pending scores are posted once signed in.
			foreach (KeyValuePair<string, long> score in _scoresToPost)
			{
				GameServices.SubmitScore(score.Key, score.Value);
			}
			// Cleared after submitting, so each pending score is submitted once; no submit result
			// is checked here.
			_scoresToPost.Clear();
		}
		else
		{
			// we're not logged, no score posted yet
			_sendScoresOnNextLogin = true;
			
		}
	}

	public void ShowLeaderboardScreen(string type)
	{
		string id;
		GetLeaderboardInfoFromType(type, out id);
		GameServices.ShowLeaderboard(id);
	}
	
	// Report means that the current value will only be replaced if the new one is higher.
	// This could be via multiple sessions (separate call to ReportScore) or via multiple elements for a score (e.g. number of lines in combo)
	public void ReportScore(string type, long score)
	{
		string id;
		GetLeaderboardInfoFromType(type, out id);

		// Unknown types give an empty id and are ignored.
		if (!string.IsNullOrEmpty(id))
		{
			// "highest" score
			if (!_scoresToPost.ContainsKey(id) || score > _scoresToPost[id])
			{
				// Example: reporting 120 and then 90 for one board leaves 120 pending; reporting
				// 150 next replaces it.
				_scoresToPost[id] = score;
			}
		}
	}
	
	void OnRetrieveScoresSuccessCallback()
	{
		if (_wantedLeaderboardScores.Count > 0)
		{
			// Removes the request just loaded, which RetrieveNextLeaderboardScores took from the
			// end.
			_wantedLeaderboardScores.RemoveAt(_wantedLeaderboardScores.Count -1);
		}
		
		// Starts the next request at once; with the list empty it does nothing, and _askScoresTime
		// stays float.MaxValue until a new request arrives.
		RetrieveNextLeaderboardScores();
		
		if (OnScoresLoaded != null)
		{
			OnScoresLoaded();
		}
	}
	
	/// <summary>
	/// The failed request remains last in the list, so the retry from UpdateScores loads the same
	/// board and scope again.
	/// </summary>
	void OnRetrieveScoresFailedCallback(string message)
	{
		Debug.Log("GamePlatformServicesManager - OnRetrieveScoresFailedCallback:" + message);

		// retry after a while
		_askScoresTime = Time.time + _kScoresRetryTime;
	}
	
	#endregion
	
	#region Achievements
	
	void UpdateAchievements()
	{
		if (Time.time > _askAchievementsDescriptionTime)
		{
			DoRetrieveAchievementDescriptions();
			
			// Wait for the answer before trying again
			_askAchievementsDescriptionTime = float.MaxValue;
		}
		
		// Progression can't be loaded if descriptions haven't been retrieved yet
		if (Time.time > _askAchievementsProgressTime && _receivedAchievementsDescription)
		{
			DoRetrieveAchievementProgression();
			
			// Wait for the answer before trying again
			_askAchievementsProgressTime = float.MaxValue;
		}
	}
	
	public void RetrieveAchievementDescriptions()
	{
		// Only schedules; the load starts from Update while logged.
		_askAchievementsDescriptionTime = 0;
	}
	
	void DoRetrieveAchievementDescriptions()
	{
		GameServices.LoadAchievements((loadedAchievements) =>
		{
			// New objects start with CompletionSteps 0 and not unlocked; both description fields
			// get the same service text.
			_achievements.Clear();
			foreach (GameServices.Achievement loaded in loadedAchievements)
			{
				GamePlatformAchievement achievement = new GamePlatformAchievement();
				achievement.Identifier = loaded.Id;
				achievement.Title = loaded.Title;
				achievement.UnachievedDescription = loaded.Description;
				achievement.AchievedDescription = loaded.Description;
				achievement.CompletionStepsTotal = loaded.TotalSteps;
				achievement.PointValue = loaded.Points;
				_achievements.Add(achievement);
			}
			OnRetrieveAchievementDescriptionsSuccessCallback();
		}, OnRetrieveAchievementDescriptionsFailedCallback);
	}
	
	public void RetrieveAchievementProgression()
	{
		// ensure descriptions are retrieved before progression
		if (!_receivedAchievementsDescription)
		{
			RetrieveAchievementDescriptions();
		}
		
		_askAchievementsProgressTime = 0;
	}
	
	void DoRetrieveAchievementProgression()
	{
		GameServices.LoadAchievements((loadedAchievements) =>
		{
			foreach (GameServices.Achievement loaded in loadedAchievements)
			{
				// Matched by service id against the loaded descriptions; achievements not in that
				// list are skipped.
				GamePlatformAchievement achievement = GetAchievement(loaded.Id);
				// Progress reported here and not yet sent is kept.
				if (achievement != null && loaded.CurrentSteps >= achievement.CompletionSteps)
				{
					// Example: local steps 4 and service steps 3 keep 4, while service steps 5
					// replace them.
					SetProgress(achievement, loaded.CurrentSteps, loaded.LastUpdated);
				}
			}
			OnRetrieveAchievementProgressSuccessCallback();
		}, OnRetrieveAchievementProgressFailedCallback);
	}

	void SetProgress(GamePlatformAchievement achievement, int steps, DateTime date)
	{
		achievement.CompletionSteps = steps;
		// Example: 3 of 10 steps gives a ratio of 0.3 and stays locked; 10 or more gives a ratio
		// of 1 or above and unlocks, with UnlockedDate set to date.
		achievement.CompletionRatio = (double)steps / achievement.CompletionStepsTotal;
		achievement.IsUnlocked = steps >= achievement.CompletionStepsTotal;
		achievement.LastReportedDate = date;
		achievement.UnlockedDate = achievement.IsUnlocked ? date : DateTime.MinValue;
	}
	
	public void SendAchievements()
	{
		if (IsLogged)
		{
			foreach (GamePlatformAchievement item in _achievements)
			{
				if (item.CompletionSteps > 0)
				{
					GameServices.SetStepsAtLeast(item.Identifier, item.CompletionSteps);
				}
			}
		}
		else// we're not logged, no achievement posted yet
		{
			_sendAchievementsOnNextLogin = true;
		}

		// Runs whether or not logged, so the local unlock flag and event fire even before progress
		// is posted; the PlayerPrefs flag makes each unlock report once across sessions.
		foreach (GamePlatformAchievement item in _achievements)
		{
			// Unlocked
			if (item != null && item.IsUnlocked && !item.IsUnlockedLocally())
			{
				item.UnlockLocally();

				if (OnAchievementUnlockedLocally != null)
				{
					OnAchievementUnlockedLocally(item);
				}
			}
		}
	}
	
	public void ShowAchievementsScreen()
	{
		GameServices.ShowAchievements();
	}
	
	public void ReportAchievementCounter(string type, int progressCounter)
	{
		string id;
		int progressCounters;
		// id is the platform id from the data asset and progressCounters its step cap; an unknown
		// type gives an empty id and 0.
		GetAchievementInfoFromType(type, out id, out progressCounters);

		// Kept on the achievement until SendAchievements posts it; a lower count changes nothing.
		GamePlatformAchievement achievement = GetAchievement(id);
		if (!string.IsNullOrEmpty(id) && achievement != null && progressCounter > achievement.CompletionSteps)
		{
			// Capped at the asset's ProgressCounters: with a cap of 10, a report of 15 stores 10,
			// and the ratio still uses the service's CompletionStepsTotal.
			SetProgress(achievement, Mathf.Min(progressCounter, progressCounters), DateTime.UtcNow);
		}
	}
	
	public GamePlatformServicesData.Achievement GetAchievementDataById(string id)
	{
		if (_gamePlatformServicesData != null)
		{
			foreach (GamePlatformServicesData.Achievement achievement in _gamePlatformServicesData.Achievements)
			{
				if (id == achievement.GetId(_useReleaseIDs))
				{
					return achievement;
				}
			}
		}
		
		return null;
	}

	// Get from what services we know
	public bool GetAchievementInfoFromId(string id, out string type, out int progressCounters)// what we stored on the client side for a short ID
	{
		if (_gamePlatformServicesData != null)
		{
			foreach (GamePlatformServicesData.Achievement achievement in _gamePlatformServicesData.Achievements)
			{
				if (id == achievement.GetId(_useReleaseIDs))
				{
					type = achievement.Type;
					progressCounters = achievement.ProgressCounters;
					return true;
				}
			}
		}
		
		type = string.Empty;
		progressCounters = 0;
		return false;
	}
	
	public bool GetAchievementInfoFromType(string type, out string id, out int progressCounters)
	{
		if (_gamePlatformServicesData != null)
		{
			foreach (GamePlatformServicesData.Achievement achievement in _gamePlatformServicesData.Achievements)
			{
				if (achievement.Type == type)
				{
					id = achievement.GetId(_useReleaseIDs);
					progressCounters = achievement.ProgressCounters;
					
					return true;
				}
			}
		}
		
		id = string.Empty;
		progressCounters = 0;
		return false;
	}
	
	void OnRetrieveAchievementDescriptionsSuccessCallback()
	{
		Debug.Log("GamePlatformServicesManager - OnRetrieveAchievementDescriptionsSuccessCallback");
		
		// Lets UpdateAchievements start the progress load; the flag is never reset, so later
		// description reloads don't hold progress back.
		_receivedAchievementsDescription = true;
		
		if (OnAchievementDescriptionsLoaded != null)
		{
			OnAchievementDescriptionsLoaded(_achievements);
		}
	}
	
	void OnRetrieveAchievementDescriptionsFailedCallback(string message)
	{
		// retry after a while
		_askAchievementsDescriptionTime = Time.time + _kAchievementsRetryTime;
		
		Debug.Log("GamePlatformServicesManager - OnRetrieveAchievementDescriptionsFailedCallback:" + message);
	}

	void OnRetrieveAchievementProgressSuccessCallback()
	{
		Debug.Log("GamePlatformServicesManager - OnRetrieveAchievementProgressSuccessCallback");
		
		if (OnAchievementProgressLoaded != null)
		{
			OnAchievementProgressLoaded(_achievements);
		}
	}
	
	void OnRetrieveAchievementProgressFailedCallback(string message)
	{
		// retry after a while
		_askAchievementsProgressTime = Time.time + _kAchievementsRetryTime;
		
		Debug.Log("GamePlatformServicesManager - OnRetrieveAchievementProgressFailedCallback:" + message);
	}
	#endregion
	
	/// <summary>
	/// Searches the loaded list by service identifier, not by the data asset's type; the first
	/// match wins, and the result is null if none matches or before descriptions load.
	/// </summary>
	public GamePlatformAchievement GetAchievement(string id)
	{
		foreach (GamePlatformAchievement achievement in _achievements)
		{
			if (achievement.Identifier == id)
			{
				return achievement;
			}
		}
		
		return null;
	}
}
#endregion
