/*
 * Tests the rewards outside plain coin pickups. A high score unlocks a costume when its popup is
 * closed. A run with the golden clam ends in a shell game whose prizes are paid and whose retry
 * costs coins. Winning level 10 shows a story slide and then the new-world popup. A daily reward
 * whose window starts today pays once, and one a day late pays nothing and resets the streak.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RewardTests
	{
		/// <summary>
		/// A player past the first-boot, first-death and force-shop tutorials, with these PlayerPrefs ints.
		/// </summary>
		static Play Player(string ints = "")
		{
			// The extra ints are appended inside the ints object, so they must start with a comma,
			// as NextReward's text does.
			return new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":133121" + ints + "},\"floats\":{},\"strings\":{}}");
		}

		/// <summary>
		/// Nudges the hero off his platforms until he dies, then lets the revive screen run out.
		/// </summary>
		static string Die(Play play)
		{
			string screen = play.Do("wait 3");
			// The KrabbyPatty button shows when the hero is dead; there are at most 10 nudges of 3
			// seconds each.
			for (int i = 0; i < 10 && !screen.Contains("[KrabbyPatty]"); ++i)
			{
				screen = play.Do("tilt 0.3", "tilt 0", "wait 3");
			}
			// Unlike EndlessTests.Die, there is no check for death; the 6-second wait lets the
			// revive screen run out.
			return play.Do("wait 6");
		}

		[Fact]
		public void AScorePastACostumesUnlockScoreUnlocksItOnTheResults()
		{
			using (Play play = Player())
			{
				play.Do("tap Story", "tap 1", "tap Play");
				// The glove hat unlocks above 3000, the tuxedo above 6000.
				GameManager.sInstance.Bob.Score = 3001;
				string screen = Die(play);
				Assert.Contains("FailText", screen);
				Assert.Contains("Body: You unlocked Glove World Hat.", screen);
				// The costume is not owned yet while its popup shows.
				Assert.Equal(0, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_GloveWorldHat));

				// OK grants it, and a frame runs so that the grant is saved before the restart.
				play.Do("tap OK", "wait 0.1");
				play.Restart();
				Assert.Equal(1, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_GloveWorldHat));
				Assert.Equal(0, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_Tuxedo));
			}
		}

		[Fact]
		public void ARunWithTheGoldenClamPlaysTheShellGameWhoseShellPaysAndWhoseRetryCosts()
		{
			using (Play play = Player(",\"PlayerProfile.PlayerData.VirtualCurrency\":1000"))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				// What picking up the clam token sets.
				GameManager.sInstance.Bob.PickedUpGoldenClam = true;
				string screen = Die(play);
				// With the clam, the death leads to the shell game instead of the fail results.
				Assert.DoesNotContain("FailText", screen);
				Assert.Contains("[Shell1]", screen);

				// Running totals of expected coins and items, compared after each pick.
				int coins = 1000, items = 0;
				for (int round = 0; round < 2; ++round)
				{
					Assert.Contains("PickOne: Pick a shell!", play.Do("wait 8"));
					screen = play.Do("tap Shell" + (round + 1), "wait 3");
					Match won = Regex.Match(screen, @"YouWin: ([^\r\n]+)");
					Assert.True(won.Success, screen);
					// A prize reads either as coins or as an item. For example, "250 coins" raises
					// the total from 1000 to 1250; anything else counts one more item across the
					// three consumables.
					Match paid = Regex.Match(won.Groups[1].Value, @"^(\d+) coins$");
					coins += paid.Success ? int.Parse(paid.Groups[1].Value) : 0;
					items += paid.Success ? 0 : 1;
					// Carriage returns are removed so that the "\n" in the expected text matches.
					Assert.Contains("  Coins: " + coins + "\n", screen.Replace("\r", string.Empty));
					Assert.Equal(items, Owned(StoreData.StoreItemEnum.Consumable_KrabbyPatty) + Owned(StoreData.StoreItemEnum.Consumable_Shield) + Owned(StoreData.StoreItemEnum.Consumable_HeadStart));
					Assert.Contains("TryAgainPrice: 500", screen);
					// Only the first round pays 500 to try again; after the second round, Continue
					// leads on to the fail results.
					if (round == 0)
					{
						coins -= 500;
						Assert.Contains("  Coins: " + coins + "\n", play.Do("tap TryAgain").Replace("\r", string.Empty));
					}
				}
				Assert.Contains("FailText", play.Do("tap Continue"));
			}
		}

		static int Owned(StoreData.StoreItemEnum item)
		{
			return PlayerProfile.Instance.NumberOfOwnedItems(item);
		}

		[Fact]
		public void FinishingLevelTenShowsTheFirstStorySlideThenTheNewWorldPopup()
		{
			using (Play play = Player(",\"PlayerProfile.Game.Level\":9"))
			{
				// Level 9 done opens level 10; the short wait lets the run begin before the boss
				// is placed.
				play.Do("tap Story", "tap 10", "tap Play", "wait 0.6");
				// Level 10 ends at its boss: met by a shielded hero, he is destroyed.
				Bob hero = GameManager.sInstance.Bob;
				hero.SetShieldTime(float.PositiveInfinity);
				// The boss is taken from the level's pool and put 1 unit above the shielded hero.
				Level.sInstance.GetOrCreateLevelObject(LevelObject.ObjectType.EnemyPlankton).Position = hero.CachedTransform.position + new Vector3(0f, 1f, 0f);
				Assert.Contains("WinText", play.Do("wait 1"));

				string screen = play.Do("tap Continue");
				Assert.StartsWith("== LevelSelect ==", screen);
				Assert.Contains("Image: storySlide_1", screen);
				// The slide stays until tapped.
				screen = play.Do("wait 5", "tap Skip");
				Assert.DoesNotContain("Image:", screen);
				Assert.Contains("Body: Endless Bikini Bottom is open!", screen);
				Assert.Contains("Open: World 2", screen);
			}
		}

		/// <summary>
		/// The PlayerPrefs ints of a daily reward whose next window starts at that time.
		/// </summary>
		static string NextReward(DateTime start, int days)
		{
			// The 64-bit ticks are stored as two ints, the parts that LongToDoubleInt gives.
			int[] ticks = Utilities.LongToDoubleInt(start.Ticks);
			return ",\"PlayerProfile.DailyReward.LastDailyRewardTime0\":" + ticks[0] + ",\"PlayerProfile.DailyReward.LastDailyRewardTime1\":" + ticks[1] + ",\"PlayerProfile.DailyReward.ConsecutiveDays\":" + days;
		}

		[Fact]
		public void AStartTheDayAfterARewardPaysTheNextOfTheStreakOnce()
		{
			// A window starting today with a streak of 1 pays 100 coins at boot.
			using (Play play = Player(NextReward(DateTime.Today, 1)))
			{
				Assert.Contains("Body: Welcome back! Here are 100 coins.", play.Screen);
				Assert.Contains("Coins: 100", play.Do("tap OK"));

				// A second start on the same day pays nothing more.
				play.Restart();
				Assert.DoesNotContain("Daily reward", play.Screen);
				Assert.Contains("Coins: 100", play.Screen);
			}
		}

		[Fact]
		public void AMissedDayPaysNothingAndResetsTheStreak()
		{
			using (Play play = Player(NextReward(DateTime.Today.AddDays(-1), 3)))
			{
				Assert.DoesNotContain("Daily reward", play.Screen);
				Assert.Contains("Coins: 0", play.Screen);
				play.Restart();
				// The default of -1 tells a missing key apart from a streak saved as 0.
				Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("PlayerProfile.DailyReward.ConsecutiveDays", -1));
			}
		}
	}
}
