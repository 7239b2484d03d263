/*
 * Drives the game through a Play session of taps, tilts and waits, and checks daily challenges,
 * achievements, leaderboards and stats against both the screen text and the PlayerProfile and
 * Challenges singletons. Tests set profile state directly, sometimes by writing PlayerPrefs keys,
 * and then call Restart so the game loads that saved state afresh. Each session sits in a using
 * block so it is disposed when the test ends.
 */
using System;
using System.Text.RegularExpressions;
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
				// Sets up a finished daily challenge: CoralCleanUp is made current with 10 broken
				// platforms, and the data is flagged for saving. The popup below then reports it
				// done with its 250-coin reward.
				Challenges.Instance.CurrentDailyChallenge = Challenges.Instance.ListOfChallenges.Find(c => c.Id == "CoralCleanUp");
				PlayerProfile.Instance.NumOfDailyBrokenPlatforms = 10;
				PlayerProfile.Instance.FlagForSave(PlayerProfile.SaveFlags.ChallengeProgessData);

				string popup = play.Do("wait 0.1", "tap Achievements");
				Assert.Contains("Body: Coral Clean-Up done! You earn 250 coins.", popup);
				// Midnight passes while the popup is up: the done challenge pays, the new one stays.
				PlayerProfile.Instance.CalculateNextDailyChallengeStartTime(DateTime.Today.AddDays(-2));
				// After this wait a new daily challenge has been picked, but it must not count as
				// done. Paying out the old challenge through the popup must also leave this new
				// one in place, as the assertion after OK checks.
				play.Do("wait 0.1");
				Challenge next = Challenges.Instance.CurrentDailyChallenge;
				Assert.False(next.IsDone);
				// The profile starts with no coins, so 250 is exactly the challenge's reward.
				Assert.Contains("Coins: 250", play.Do("tap OK", "back"));
				Assert.Same(next, Challenges.Instance.CurrentDailyChallenge);

				string achievements = play.Do("tap Achievements", "tap AchievementsTab");
				Assert.Contains("Achievement: Daily Champion 1\n  Goal: Complete a daily challenge.\n  Progress: 100%\n  Reward: 100 coins", achievements);
				// One daily challenge done out of the 7 needed is 1/7, about 14.3%, shown as 14%.
				Assert.Contains("Achievement: Daily Champion 2\n  Goal: Complete 7 daily challenges.\n  Progress: 14%", achievements);
				play.Do("tap Claim");
				// The claim must survive a restart: the second Claim pays nothing, so coins are
				// 250 from the challenge plus 100 from the achievement, 350 in all.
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
				// A fresh profile's next daily start is tomorrow at midnight, and its next weekly
				// start falls on a Monday.
				Assert.Equal(DateTime.Today.AddDays(1), PlayerProfile.Instance.NextDailyChallengeStartTime);
				Assert.Equal(DayOfWeek.Monday, PlayerProfile.Instance.NextWeeklyChallengeStartTime.DayOfWeek);
				Assert.Contains("DailyTimeLeft: Time left: ", play.Do("tap Achievements"));

				// The saved start of the next daily challenge has passed, as after midnight.
				int[] yesterday = Utilities.LongToDoubleInt(DateTime.Today.AddDays(-1).Ticks);
				// The start time's ticks, a long, are stored as the two ints that LongToDoubleInt
				// returns, under keys ending in 0 and 1.
				PlayerPrefs.SetInt("PlayerProfile.Challenge.NextDailyChallengeStartTime0", yesterday[0]);
				PlayerPrefs.SetInt("PlayerProfile.Challenge.NextDailyChallengeStartTime1", yesterday[1]);
				// A non-zero counter, so that clearing it can be seen after the restart.
				PlayerPrefs.SetInt("PlayerProfile.Challenge.DailyBrokenPlatforms", 7);
				play.Restart();
				Assert.Equal(DateTime.Today.AddDays(1), PlayerProfile.Instance.NextDailyChallengeStartTime);
				Challenge daily = Challenges.Instance.CurrentDailyChallenge;
				Assert.Equal("Daily", daily.ChallengeFrequency);
				Assert.Equal(daily.Id, PlayerProfile.Instance.CurrentDailyChallengeId);
				// The counter belongs to CoralCleanUp, so it is expected to be cleared only when
				// that challenge is the new pick; otherwise it stays at 7.
				Assert.Equal(daily.Id == "CoralCleanUp" ? 0 : 7, PlayerProfile.Instance.NumOfDailyBrokenPlatforms);
			}
		}

		[Fact]
		public void AnEndlessRunIsOnEveryBoardInTheStatsAndAchievementsAndItsMarkerShowsNextRun()
		{
			// Seeds the saved state with tutorial flags 131073, endless mode on and 499 lifetime
			// platforms jumped.
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":131073,\"PlayerProfile.Game.EndlessMode\":1,\"PlayerProfile.GameStats.LifetimePlatformsJumped\":499},\"floats\":{},\"strings\":{}}"))
			{
				string results = play.Do("tap Story", "tap 0", "tap Play", "wait 5", "tilt 0.5", "wait 20");
				// Takes the run's final score from the results screen, so the boards can be
				// checked against it after the restart.
				string score = Regex.Match(results, @"FinalScore: (\d+)").Groups[1].Value;
				play.Do("tap Menu");
				play.Restart();

				Assert.Contains("Score: " + score, play.Do("tap Achievements"));
				// The global board lists the player under the OS user name.
				Assert.Contains("Player: " + Environment.UserName + "\n  Score: " + score, play.Do("tap Global"));
				Assert.Contains("Score: " + score, play.Do("tap Friends"));
				string stats = play.Do("tap StatsTab");
				// The stats round the score that the boards cut.
				Assert.Contains("TotalGamesPlayed: 1", stats);
				Assert.InRange(int.Parse(Regex.Match(stats, @"HighestScore: (\d+)").Groups[1].Value) - int.Parse(score), 0, 1);

				// 499 platforms jumped before this run: its jumps reach the first target.
				Assert.Contains("Achievement: Love to Jump 1\n  Goal: Jump on 500 platforms.\n  Progress: 100%", play.Do("tap AchievementsTab"));
				int coins = PlayerProfile.Instance.VirtualCurrency;
				// The two Claim taps add 100 coins in all.
				Assert.Contains("Coins: " + (coins + 100), play.Do("tap Claim", "tap Claim", "back"));

				// With friends' markers turned on in Options, the next run shows the player's own
				// best as a name(score) marker one second in.
				play.Do("tap Options", "tap MarkersFriends", "tap Back");
				Assert.Contains(Environment.UserName + "(" + score + ")", play.Do("tap Story", "tap 0", "tap Play", "wait 1"));
			}
		}
}
}
