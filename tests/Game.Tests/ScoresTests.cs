using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ScoresTests
	{
		[Fact]
		public void ADoneChallengePaysThroughItsPopupAndItsAchievementIsClaimedOnce()
		{
			using (Play play = new Play())
			{
				Challenges.Instance.CurrentDailyChallenge = Challenges.Instance.ListOfChallenges.Find(c => c.Id == "CoralCleanUp");
				PlayerProfile.Instance.NumOfDailyBrokenPlatforms = 10;
				PlayerProfile.Instance.FlagForSave(PlayerProfile.SaveFlags.ChallengeProgessData);

				string popup = play.Do("wait 0.1", "tap Achievements");
				Assert.Contains("Body: Coral Clean-Up done! You earn 250 coins.", popup);
				Assert.Contains("Coins: 250", play.Do("tap OK", "back"));

				string achievements = play.Do("tap Achievements", "tap AchievementsTab");
				Assert.Contains("Achievement: Daily Champion 1\n  Goal: Complete a daily challenge.\n  Progress: 100%\n  Reward: 100 coins", achievements);
				Assert.Contains("Achievement: Daily Champion 2\n  Goal: Complete 7 daily challenges.\n  Progress: 14%", achievements);
				play.Do("tap Claim");
				play.Restart();
				play.Do("tap Achievements", "tap AchievementsTab", "tap Claim");
				Assert.Contains("Coins: 350", play.Do("back"));
			}
		}

		[Fact]
		public void AfterMidnightANewDailyChallengeIsPickedWithItsCounterCleared()
		{
			using (Play play = new Play())
			{
				Assert.Equal(DateTime.Today.AddDays(1), PlayerProfile.Instance.NextDailyChallengeStartTime);
				Assert.Equal(DayOfWeek.Monday, PlayerProfile.Instance.NextWeeklyChallengeStartTime.DayOfWeek);
				Assert.Contains("DailyTimeLeft: Time left: ", play.Do("tap Achievements"));

				// The saved start of the next daily challenge has passed, as after midnight.
				int[] yesterday = Utilities.LongToDoubleInt(DateTime.Today.AddDays(-1).Ticks);
				PlayerPrefs.SetInt("PlayerProfile.Challenge.NextDailyChallengeStartTime0", yesterday[0]);
				PlayerPrefs.SetInt("PlayerProfile.Challenge.NextDailyChallengeStartTime1", yesterday[1]);
				PlayerPrefs.SetInt("PlayerProfile.Challenge.DailyBrokenPlatforms", 7);
				play.Restart();
				Assert.Equal(DateTime.Today.AddDays(1), PlayerProfile.Instance.NextDailyChallengeStartTime);
				Challenge daily = Challenges.Instance.CurrentDailyChallenge;
				Assert.Equal("Daily", daily.ChallengeFrequency);
				Assert.Equal(daily.Id, PlayerProfile.Instance.CurrentDailyChallengeId);
				Assert.Equal(daily.Id == "CoralCleanUp" ? 0 : 7, PlayerProfile.Instance.NumOfDailyBrokenPlatforms);
			}
		}

		[Fact]
		public void PostedScoresAreLoadedBackOnTheGlobalAndFriendsBoards()
		{
			using (Play play = new Play())
			{
				GamePlatformServicesManager.Instance.ReportScore("High Score", 1200);
				GamePlatformServicesManager.Instance.ReportScore("High Score", 3400);
				GamePlatformServicesManager.Instance.SendScores();
				play.Restart();

				string board = play.Do("tap Achievements", "tap Global");
				Assert.Contains("Rank: 1.\n  Player: " + Environment.UserName + "\n  Score: 3400", board);
				Assert.DoesNotContain("Score: 1200", board);
				Assert.Contains("Score: 3400", play.Do("tap Friends"));
				Assert.DoesNotContain("Score: 3400", play.Do("tap Local"));
			}
		}
	}
}
