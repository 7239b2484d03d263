/*
 * Wires the scores and achievements menu. Tab and challenge buttons send to
 * ScoresAchievementsMenu. Two scroll lists show rows cloned from prefabs that are built here and
 * registered under UI/ paths. A stats panel is given blank wiring and hidden, and the platform
 * achievements are then defined from the loaded services data. Each field is assigned before
 * Fill(menu) runs, so Fill only creates blanks for what is still empty.
 */
using UnityEngine;

namespace Host
{
	public static partial class Scene
	{
		/// <summary>
		/// Scores, achievements and stats tabs with the daily and weekly challenges.
		/// </summary>
		static void BuildScores(GameObject go)
		{
			ScoresAchievementsMenu menu = MenuOf<ScoresAchievementsMenu>(go, "ScoresAchivements");
			Button(go, "ScoresTab", menu, "OnScoresTab");
			Button(go, "AchievementsTab", menu, "OnAchievmentsTab");
			Button(go, "StatsTab", menu, "OnStatsTab");

			GameObject daily = Button(go, "DailyChallenge", menu, "OnDailyChallengeClicked");
			// The challenge labels are children of their buttons, so they sit inside what the
			// player taps.
			menu.DailyChallengeDescriptionLbl = Label(daily, "Daily", string.Empty);
			menu.DailyChallengeTimeLbl = Label(daily, "DailyTimeLeft", string.Empty);
			GameObject weekly = Button(go, "WeeklyChallenge", menu, "OnWeeklyChallengeClicked");
			menu.WeeklyChallengeDescriptionLbl = Label(weekly, "Weekly", string.Empty);
			menu.WeeklyChallengeTimeLbl = Label(weekly, "WeeklyTimeLeft", string.Empty);

			menu.Scores = Child(go, "Scores");
			Button(menu.Scores, "Local", menu, "OnLocalBtn");
			Button(menu.Scores, "Friends", menu, "OnFriendsBtn");
			Button(menu.Scores, "Global", menu, "OnGlobalBtn");
			// The grid sits on a child of the draggable panel, and each row prefab carries
			// UIDragPanelContents, so dragging a row scrolls its list.
			menu.ScoresScrollView = Add<UIDraggablePanel>(Child(menu.Scores, "ScoreList"));
			menu.ScoresGrid = Add<UIGrid>(Child(menu.ScoresScrollView.gameObject, "Rows"));
			menu.ScoreLinePrefab = BuildScoreLinePrefab();

			menu.Achievements = Child(go, "Achievements");
			Button(menu.Achievements, "Claim", menu, "OnAchievementsClaim");
			menu.AchievementsScrollView = Add<UIDraggablePanel>(Child(menu.Achievements, "AchievementList"));
			menu.AchievementsGrid = Add<UIGrid>(Child(menu.AchievementsScrollView.gameObject, "Rows"));
			menu.AchievementLinePrefab = BuildAchievementLinePrefab();

			// The stats are read when their tab is shown.
			menu.Stats = Child(go, "Stats");
			// Inactive before Fill, so the GameStats component and its blank children do not wake
			// when the scene root is activated.
			menu.Stats.SetActive(false);
			Fill(Add<GameStats>(menu.Stats));

			Button(go, "Back", menu, "OnBack");
			// Runs last so the explicitly set fields above are not seen as empty.
			Fill(menu);
			DefineGameServices();
		}

		/// <summary>
		/// The game services know the game's achievements as they were entered in their console:
		/// those of the game's data, under their ids.
		/// </summary>
		static void DefineGameServices()
		{
			GamePlatformServicesData data = Resources.Load<GamePlatformServicesData>("GamePlatformServicesData");
			foreach (GamePlatformServicesData.Achievement achievement in data.Achievements)
			{
				// Makes one DefineAchievement call per entry of the loaded data, in list order.
				GameServices.DefineAchievement(achievement.GetId(true), achievement.Type, achievement.Description, achievement.ProgressCounters, achievement.Points);
			}
		}

		static GameObject BuildAchievementLinePrefab()
		{
			// Built inactive and outside the scene root, so the template itself never wakes.
			GameObject row = NewPrefab("AchievementLine");
			Add<UIDragPanelContents>(row);
			AchievementLine line = Add<AchievementLine>(row);
			line.BackSprite = Add<UISprite>(Child(row, "Background"));
			line.Icon = Add<UISprite>(Child(row, "Icon"));
			line.Title = Label(row, "Achievement", string.Empty);
			line.Description = Label(row, "Goal", string.Empty);
			line.Progress = Add<UISlider>(Child(row, "Progress"));
			line.Reward = Label(row, "Reward", string.Empty);
			// The grid rows are taken from this registered path.
			Resources.Register("UI/AchievementLine", row);
			return row;
		}

		static GameObject BuildScoreLinePrefab()
		{
			GameObject row = NewPrefab("ScoreLine");
			Add<UIDragPanelContents>(row);
			ScoreLine line = Add<ScoreLine>(row);
			line.BackSprite = Add<UISprite>(Child(row, "Background"));
			line.Rank = Label(row, "Rank", string.Empty);
			line.Name = Label(row, "Player", string.Empty);
			line.Score = Label(row, "Score", string.Empty);
			line.Date = Label(row, "Date", string.Empty);
			Resources.Register("UI/ScoreLine", row);
			return row;
		}
	}
}
