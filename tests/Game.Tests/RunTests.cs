using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class RunTests
	{
		[Fact]
		public void AContinueTakesAPattyFirstThenCoinsAtTheNextPriceEachTime()
		{
			using (Play play = EndlessTests.Player(10000, 0, false, "Consumable_KrabbyPatty", "1"))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				Assert.Contains("KrabbyPattyPrice: 1 left", EndlessTests.Die(play));
				Assert.Contains("Use a Krabby Patty", play.Do("tap KrabbyPatty"));
				string screen = play.Do("tap Yes");
				Assert.Contains(" rising ", screen);
				Assert.Contains("Coins: 10000", screen);
				Assert.Equal(0, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_KrabbyPatty));

				Assert.Contains("KrabbyPattyPrice: 2000 coins", EndlessTests.Die(play));
				screen = play.Do("tap KrabbyPatty", "tap Yes");
				Assert.Contains(" rising ", screen);
				Assert.Contains("Coins: 8000", screen);
				Assert.Contains("KrabbyPattyPrice: 3000 coins", EndlessTests.Die(play));
			}
		}

		[Fact]
		public void WithNeitherPattyNorCoinsTheCoinPacksOpenAndTheCountdownEndsTheRun()
		{
			using (Play play = EndlessTests.Player(0))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				EndlessTests.Die(play);
				Assert.StartsWith("== Store ==", play.Do("tap KrabbyPatty", "tap Yes"));
				Assert.Contains("[KrabbyPatty]", play.Do("back"));
				string screen = play.Do("wait 6");
				Assert.Contains("FailText", screen);
				Assert.DoesNotContain("[KrabbyPatty]", screen);
			}
		}

		[Fact]
		public void PauseHoldsTheRunUntilResumedAndMenuLeavesIt()
		{
			using (Play play = EndlessTests.Player(0, 0, false, "Consumable_HeadStart", "2"))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				string paused = play.Do("tap Pause");
				Assert.Contains("[Resume]", paused);
				Assert.Equal(paused, play.Do("wait 2"));
				Assert.NotEqual(Field(paused), Field(play.Do("tap Resume")));

				// The back key and leaving the game pause too; back resumes.
				Assert.Contains("Paused: Paused", play.Do("back"));
				Assert.DoesNotContain("Paused: Paused", play.Do("back"));
				Assert.Contains("Paused: Paused", play.Do("home"));

				Assert.StartsWith("== MainMenu ==", play.Do("tap Menu"));
				play.Do("tap Story", "tap 1");
				string start = play.Do("tap Play");
				Assert.Contains("[Pause]", start);
				Assert.NotEqual(Field(start), Field(play.Do("wait 1")));

				// Paused once the taxi has brought him to the chest, the results come in the chest's own
				// time; leaving them for the map does not hold the next run either.
				Assert.Contains("WinText", play.Do("wait 3", "tap Pause", "wait 4.5"));
				play.Do("tap Continue", "tap 1");
				start = play.Do("tap Play");
				Assert.Contains("[Pause]", start);
				Assert.NotEqual(Field(start), Field(play.Do("wait 1")));
			}
		}

		/// <summary>
		/// The head start's taxi carries the hero up to level 1's chest.
		/// </summary>
		[Fact]
		public void BoostsStartTheRunShieldedOnATaxiAndTryAgainRestartsTheLevelUnwon()
		{
			using (Play play = EndlessTests.Player(0, 0, false, "Consumable_Shield", "1", "Consumable_HeadStart", "1"))
			{
				play.Do("tap Story", "tap 1");
				Assert.Contains(" rising 12.0/s, carried, shielded", play.Do("tap Play"));
				// Paused once the chest is touched, the run still ends; the retry waits for Resume.
				Assert.Contains("WinText", play.Do("wait 4.5", "tap Pause", "wait 4.5"));

				string screen = play.Do("tap TryAgain", "tap Resume");
				Assert.Matches(@"    2\.\d Hero [^,]*\n", screen);
				screen = EndlessTests.Die(play);
				Assert.Contains("FailText", play.Do("wait 6"));
				Assert.DoesNotContain("WinText", play.Screen);
				// The pause the retry started in is taken off its play time from the retry on only.
				Assert.InRange(PlayerProfile.Instance.LastPlayTime, TimeSpan.Zero, TimeSpan.FromMinutes(1));
			}
		}

		static string Field(string screen)
		{
			return Regex.Match(screen, @"  Field[^\[]*").Value;
		}
	}
}
