/*
 * A tabbed menu that shows achievements, leaderboard scores and stats, along with daily and weekly
 * challenge labels. Open subscribes to the platform-service events, then requests achievement
 * progress and the global and friends leaderboards; Close removes those subscriptions. The
 * callbacks mostly set flags, and Update rebuilds a list on a later frame, only while its tab is
 * showing. Local scores are the exception and are built at once from the player profile. Each
 * rebuild destroys the old rows, creates new rows from a prefab under the grid, and asks the grid
 * to reposition them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoresAchievementsMenu : Menu
{
	[SerializeField] public GameObject Achievements;
	[SerializeField] public GameObject Scores;
	[SerializeField] public GameObject Stats;

	[SerializeField] public UILabel DailyChallengeDescriptionLbl;
	[SerializeField] public UILabel WeeklyChallengeDescriptionLbl;
	[SerializeField] public UILabel DailyChallengeTimeLbl;
	[SerializeField] public UILabel WeeklyChallengeTimeLbl;

	public UIDraggablePanel AchievementsScrollView;
	public UIGrid AchievementsGrid;
	public GameObject AchievementLinePrefab;

	public UIDraggablePanel ScoresScrollView;
	public UIGrid ScoresGrid;
	public GameObject ScoreLinePrefab;

	public UIDraggablePanel StatsScrollView;
	public UIGrid StatsGrid;

	private Tabs _currentTab;
	/// <summary>
	/// Two row background colours; each row picks index 0 or 1 by parity, so neighbouring rows
	/// alternate.
	/// </summary>
	private Color[] _lineColour = {
		new Color(0.82f, 0.82f, 0.92f, 1f),
		new Color(0.76f, 0.75f, 0.93f, 1f)
	};
	
	
	private Transform _achievementGridTransform;
	private List<GameObject> _gridAchievements = new List<GameObject>();
	/// <summary>
	/// Set by the achievement callback or by switching to the achievements tab. Update clears it
	/// and rebuilds the list only while that tab is shown.
	/// </summary>
	private bool _populateAchievementList;

	private Transform _scoreGridTransform;
	private List<GameObject> _gridScores = new List<GameObject>();
	/// <summary>
	/// Starts as Local, the first enum member, and keeps its value across opens. Reopening the menu
	/// shows whichever level was last chosen.
	/// </summary>
	private ScoreLevel _scoreLevel;
	/// <summary>
	/// Raised by PopulateScoreList for the Friends and Global levels. Update clears it and rebuilds
	/// the online list once the scores tab is current.
	/// </summary>
	private bool _populateOnlineList;


	/// <summary>
	/// Caches the grid transforms that new rows are parented to. Achievement descriptions are
	/// requested once here, not on every Open.
	/// </summary>
	public override void Init(MenuManager menuManager)
    {
		base.Init(menuManager);
		GamePlatformServicesManager.Instance.RetrieveAchievementDescriptions();
		_achievementGridTransform = AchievementsGrid.gameObject.transform;
		_scoreGridTransform = ScoresGrid.gameObject.transform;
	}

	/// <summary>
	/// Handlers are attached before the retrieve calls. A result that arrives during a request
	/// therefore still reaches them.
	/// </summary>
	public override void Open(string subMenuName)
	{
		Challenges.Instance.GiveRewards();
		GamePlatformServicesManager.Instance.OnAchievementProgressLoaded += OnAchievmentProgressReceived;
		GamePlatformServicesManager.Instance.OnScoresLoaded += OnLeaderboardScoresReceieved;
		
		GamePlatformServicesManager.Instance.RetrieveAchievementProgression();
		GamePlatformServicesManager.Instance.RetrieveLeaderboardScores("High Score", GamePlatformServicesManager.LeaderboardScopes.Global);
		GamePlatformServicesManager.Instance.RetrieveLeaderboardScores("High Score", GamePlatformServicesManager.LeaderboardScopes.Friends);
		// With no current challenge the label shows the "next challenge" text; otherwise it shows
		// the "complete challenge" text. The weekly label follows the same rule.
		DailyChallengeDescriptionLbl.text = (Challenges.Instance.CurrentDailyChallenge == null)? SellariaLocalization.Instance.GetValue("Challenge_Next_Challenge"):SellariaLocalization.Instance.GetValue("Challenge_Complete_Challenge");
		WeeklyChallengeDescriptionLbl.text = (Challenges.Instance.CurrentWeeklyChallenge == null)? SellariaLocalization.Instance.GetValue("Challenge_Next_Challenge"):SellariaLocalization.Instance.GetValue("Challenge_Complete_Challenge");
		// Resetting to None lets the guard in ShowScores pass. The scores tab is then rebuilt on
		// every open, even if it was the last tab shown.
		_currentTab = Tabs.None;
		ShowScores();
	}

	/// <summary>
	/// Undoes the subscriptions made in Open. Each Open adds one subscription per event, so Open
	/// and Close must stay paired.
	/// </summary>
	public override void Close()
	{
		GamePlatformServicesManager.Instance.OnAchievementProgressLoaded -= OnAchievmentProgressReceived;
		GamePlatformServicesManager.Instance.OnScoresLoaded -= OnLeaderboardScoresReceieved;
	}

	/// <summary>
	/// Each flag is cleared before its list is populated. The local score level is excluded here
	/// because that list is built immediately.
	/// </summary>
	void Update()
	{
		if (_currentTab == Tabs.Achievments && _populateAchievementList)
		{
			_populateAchievementList = false;
			PopulateAchievementList();
		}
		if (_currentTab == Tabs.Scores && _scoreLevel != ScoreLevel.Local && _populateOnlineList)
		{
			_populateOnlineList = false;
			PopulateOnlineScoreList();
		}
		// The challenge time labels refresh every frame, whatever tab is shown.
		UpdateChallenge();
	}

	#region BUTTON CALLBACKS
	private void OnAchievmentsTab()
	{
		ShowAchievements();
	}

	/// <summary>
	/// Calls Claim on every achievement row currently in the grid. The effect of each call is
	/// decided by AchievementLine.
	/// </summary>
	private void OnAchievementsClaim()
	{
		for (int i = 0; i < _gridAchievements.Count; i++)
		{
			_gridAchievements[i].GetComponent<AchievementLine>().Claim();
		}
	}

	private void OnScoresTab()
	{
		ShowScores();
	}

	private void OnStatsTab()
	{
		ShowStats();
	}

	/// <summary>
	/// Pressing the level that is already selected does nothing. The other level buttons use the
	/// same guard.
	/// </summary>
	private void OnLocalBtn()
	{
		if(_scoreLevel != ScoreLevel.Local)
		{
			_scoreLevel = ScoreLevel.Local;
			PopulateScoreList();
		}
	}

	private void OnFriendsBtn()
	{
		if (_scoreLevel != ScoreLevel.Friends)
		{
			_scoreLevel = ScoreLevel.Friends;
			PopulateScoreList();
		}
	}

	private void OnGlobalBtn()
	{
		if (_scoreLevel != ScoreLevel.Global)
		{
			_scoreLevel = ScoreLevel.Global;
			PopulateScoreList();
		}
	}
	#endregion

	#region ACHIEVEMENT CALLBACKS
	/// <summary>
	/// The list argument is not read; the rows come from the manager's Achievements list. Off the
	/// achievements tab this does nothing, because ShowAchievements raises the flag itself on a tab
	/// switch.
	/// </summary>
	private void OnAchievmentProgressReceived(List<GamePlatformAchievement> achievements)
	{
		if (_currentTab == Tabs.Achievments)
		{
			_populateAchievementList = true;
		}
	}
	#endregion

	#region LEADERBOARD CALLBACKS
	/// <summary>
	/// Runs for both leaderboard requests. At the Local level it rebuilds the local list; otherwise
	/// it raises the online flag.
	/// </summary>
	private void OnLeaderboardScoresReceieved()
	{
		if (_currentTab == Tabs.Scores)
		{
			PopulateScoreList();
		}
	}
	#endregion

	/// <summary>
	/// Shows the current challenge's title and description. With no current challenge, it shows the
	/// last completed challenge's title with a "completed" message. With neither, no popup appears.
	/// </summary>
	private void OnDailyChallengeClicked(GameObject btn)
	{
		Challenge todayChallenge = Challenges.Instance.CurrentDailyChallenge;
		Challenge lastChallenge = Challenges.Instance.LastCompletedDailyChallenge;
		if (todayChallenge != null)
		{
			PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue(todayChallenge.TitleLocTag), SellariaLocalization.Instance.GetValue(todayChallenge.DescriptionLocTag), SellariaLocalization.Instance.GetValue("Common_Ok"));
		}
		else
		{
			if (lastChallenge != null)
			{
				PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue(lastChallenge.TitleLocTag), SellariaLocalization.Instance.GetValue("Challenge_Completed"), SellariaLocalization.Instance.GetValue("Common_Ok"));
			}
		}
	}

	private void OnWeeklyChallengeClicked(GameObject btn)
	{
		Challenge weekChallenge = Challenges.Instance.CurrentWeeklyChallenge;
		Challenge lastWeeklyChallenge = Challenges.Instance.LastCompletedWeeklyChallenge;
		if (weekChallenge != null)
		{
			PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue(weekChallenge.TitleLocTag), SellariaLocalization.Instance.GetValue(weekChallenge.DescriptionLocTag), SellariaLocalization.Instance.GetValue("Common_Ok"));
		}
		else
		{
			if (lastWeeklyChallenge != null)
			{
				PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue(lastWeeklyChallenge.TitleLocTag), SellariaLocalization.Instance.GetValue("Challenge_Completed"), SellariaLocalization.Instance.GetValue("Common_Ok"));
			}
		}
	}
	#region TAB CONTROLLERS
	private void UpdateChallenge()
	{
		DailyChallengeTimeLbl.text = Challenges.Instance.UpdateDailyChallengeInfoString();
		WeeklyChallengeTimeLbl.text = Challenges.Instance.UpdateWeeklyChallengeInfoString();
	}

	/// <summary>
	/// Acts only when the tab changes. The list itself is built by Update on a following frame.
	/// </summary>
	private void ShowAchievements()
	{
		if(_currentTab != Tabs.Achievments)
		{
			Achievements.SetActive(true);
			Scores.SetActive(false);
			Stats.SetActive(false);
			_populateAchievementList = true;
			_currentTab = Tabs.Achievments;
			AchievementsScrollView.ResetPosition();
		}
	}
	
	/// <summary>
	/// PopulateScoreList runs before _currentTab is set. Local scores are built here; for online
	/// levels only the flag is raised, and Update acts on it once the tab is Scores.
	/// </summary>
	private void ShowScores()
	{
		if (_currentTab != Tabs.Scores)
		{
			Achievements.SetActive(false);
			Scores.SetActive(true);
			Stats.SetActive(false);
			PopulateScoreList();
			_currentTab = Tabs.Scores;
			ScoresScrollView.ResetPosition();
		}
	}
	private void ShowStats()
	{
		if (_currentTab != Tabs.Stats)
		{
			Achievements.SetActive(false);
			Scores.SetActive(false);
			Stats.SetActive(true);
			_currentTab = Tabs.Stats;
			StatsScrollView.ResetPosition();
		}
	}
	#endregion

	#region ACHIEVEMENTS
	/// <summary>
	/// DestroyImmediate removes the old rows right away, before the new rows are added under the
	/// same grid.
	/// </summary>
	private void ClearAchievementGrid()
	{
		foreach (GameObject achievementLine in _gridAchievements)
		{
			DestroyImmediate(achievementLine);
		}
		_gridAchievements.Clear();
	}

	/// <summary>
	/// A row is created only for achievements that GetAchievementDataById knows; the others are
	/// skipped. The row name is the source index padded to two digits, for example 3 becomes "03".
	/// </summary>
	private void PopulateAchievementList()
	{
		ClearAchievementGrid();
		List<GamePlatformAchievement> achievements = GamePlatformServicesManager.Instance.Achievements;
		for (int i = 0; i < achievements.Count; i++)
		{
			GamePlatformServicesData.Achievement achievementData
				= GamePlatformServicesManager.Instance.GetAchievementDataById(achievements[i].Identifier);
			if (achievementData != null)
			{
				GameObject tileClone = Instantiate(AchievementLinePrefab) as GameObject;
				tileClone.name = string.Format("{0:D2}", i);
				Transform tileCloneTransform = tileClone.transform;
				tileCloneTransform.parent = _achievementGridTransform;
				tileCloneTransform.localPosition = Vector3.zero;
				tileCloneTransform.localScale = Vector3.one;
				UIDragPanelContents dragPanelContents = tileClone.GetComponent<UIDragPanelContents>();
				dragPanelContents.draggablePanel = AchievementsScrollView;
				AchievementLine achievementLine = tileClone.GetComponent<AchievementLine>();
				// An unlocked icon uses the achievement Type with its spaces removed, so "Long
				// Run" becomes "LongRun". Locked achievements use one fixed sprite.
				achievementLine.Icon.spriteName = achievements[i].IsUnlocked ? achievementData.Type.Replace(" ", string.Empty) : "AchievemtentLocked";
				achievementLine.Title.text = achievements[i].Title;
				achievementLine.Description.text = achievements[i].IsUnlocked ? achievements[i].AchievedDescription : achievements[i].UnachievedDescription;
				achievementLine.Progress.value = (float)achievements[i].CompletionRatio;
				achievementLine.Achievement = achievements[i];
				// The hard-currency reward is substituted into the localized reward format string.
				achievementLine.Reward.text = string.Format(SellariaLocalization.Instance.GetValue("Achievement_Reward"), achievementData.HardCurrencyReward);
				// Colours alternate over the rows shown, not over the source list.
				int index = (_gridAchievements.Count % 2 == 0) ? 0 : 1;
				achievementLine.BackSprite.color = _lineColour[index];
				_gridAchievements.Add(tileClone);
			}
		}
		// The grid lays out its rows when it next processes repositionNow.
		AchievementsGrid.repositionNow = true;
	}
	#endregion

	#region SCORES
	private void ClearScoreGrid()
	{
		foreach (GameObject scoreLine in _gridScores)
		{
			DestroyImmediate(scoreLine);
		}
		_gridScores.Clear();
	}
	
	/// <summary>
	/// Local scores are built now; online scores are deferred to Update.
	/// </summary>
	private void PopulateScoreList()
	{
		if (_scoreLevel == ScoreLevel.Local)
		{
			PopulateLocalScoreList();
		}
		else
		{
			_populateOnlineList = true;
		}

	}

	private void PopulateLocalScoreList()
	{
		ClearScoreGrid();
		// Rank is the list position plus one: the first entry gets the name "01" and the label
		// "1.".
		List<LocalScore> scores = PlayerProfile.Instance.GetLocalLeaderboard("High Score").Scores;
		for (int i = 0; i < scores.Count; i++)
		{
			GameObject tileClone = Instantiate(ScoreLinePrefab) as GameObject;
			tileClone.name = string.Format("{0:D2}", i + 1);
			Transform tileCloneTransform = tileClone.transform;
			tileCloneTransform.parent = _scoreGridTransform;
			tileCloneTransform.localPosition = Vector3.zero;
			tileCloneTransform.localScale = Vector3.one;
			UIDragPanelContents dragPanelContents = tileClone.GetComponent<UIDragPanelContents>();
			dragPanelContents.draggablePanel = ScoresScrollView;
			ScoreLine scoreLine = tileClone.GetComponent<ScoreLine>();
			scoreLine.Rank.text = (i + 1).ToString() + ".";
			scoreLine.Name.text = scores[i].PlayerName;
			scoreLine.Score.text = scores[i].Score.ToString();
			// The stored time is converted to local time before it is formatted as a long date.
			scoreLine.Date.text = scores[i].Time.ToLocalTime().ToLongDateString();
			int index = (i % 2 == 0) ? 0 : 1;
			scoreLine.BackSprite.color = _lineColour[index];
			_gridScores.Add(tileClone);
		}
		ScoresGrid.repositionNow = true;
	}

	/// <summary>
	/// The leaderboard is looked up before the grid is cleared. If it is null, the grid is left
	/// empty. Friends reads FriendsScore; any other online level reads Scores.
	/// </summary>
	private void PopulateOnlineScoreList()
	{

		GamePlatformLeaderboard leaderboard = GamePlatformServicesManager.Instance.GetLeaderboard("High Score");
		ClearScoreGrid();
		if (leaderboard != null)
		{
			List<GamePlatformScore> scores = null;
			if (_scoreLevel == ScoreLevel.Friends)
			{
				scores = leaderboard.FriendsScore;
			}
			else
			{
				scores = leaderboard.Scores;
			}
			for (int i = 0; i < scores.Count; i++)
			{
				GameObject tileClone = Instantiate(ScoreLinePrefab) as GameObject;
				// The name is the platform rank padded to ten digits, so rank 42 becomes
				// "0000000042".
				tileClone.name = string.Format("{0:D10}", scores[i].Rank);
				Transform tileCloneTransform = tileClone.transform;
				tileCloneTransform.parent = _scoreGridTransform;
				tileCloneTransform.localPosition = Vector3.zero;
				tileCloneTransform.localScale = Vector3.one;
				UIDragPanelContents dragPanelContents = tileClone.GetComponent<UIDragPanelContents>();
				dragPanelContents.draggablePanel = ScoresScrollView;
				ScoreLine scoreLine = tileClone.GetComponent<ScoreLine>();
				scoreLine.Rank.text = scores[i].Rank.ToString() + ".";
				scoreLine.Name.text = scores[i].Alias;
				scoreLine.Score.text = scores[i].FormattedValue;
				scoreLine.Date.text = scores[i].Date.ToLocalTime().ToLongDateString();
				// Colour parity follows the position in the list, not the rank.
				int index = (i % 2 == 0) ? 0 : 1;
				scoreLine.BackSprite.color = _lineColour[index];
				_gridScores.Add(tileClone);
			}
			ScoresGrid.repositionNow = true;
		}
	}
	#endregion
	#region INTERNAL CLASSES
	/// <summary>
	/// None is only assigned in Open, to force the next Show call through its guard.
	/// </summary>
	enum Tabs
	{
		None,
		Scores,
		Stats,
		Achievments
	}

	enum ScoreLevel
	{
		Local,
		Friends,
		Global
	}
	#endregion
}
