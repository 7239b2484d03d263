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
			Button(go, "Back", menu, "OnBack");
			Fill(menu);
		}
	}
}
