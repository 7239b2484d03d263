/*
 * Checks coin purchases through the Play driver: consumables, costumes and tiered upgrades, bought
 * both in the store and from a level's item select. Each purchase is verified on screen and
 * through PlayerProfile's coins and owned counts, and Owned is shorthand for that count.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StoreTests
	{
		static int Owned(StoreData.StoreItemEnum item)
		{
			return PlayerProfile.Instance.NumberOfOwnedItems(item);
		}

		[Fact]
		public void ABoughtShieldTakesItsCoinsAndIsKeptAfterARestart()
		{
			using (Play play = new Play())
			{
				// 600 coins less the shield's 500 leaves the 100 checked below.
				PlayerProfile.Instance.AddVirtualCurrency(600, false);
				string store = play.Do("tap Store");
				Assert.DoesNotContain("[FreeCoins]", store);
				// Carriage returns are stripped so the multi-line match works whatever line
				// endings the screen text uses.
				Assert.Contains("Item: Shield\n  Description: Start the run with a shield.\n  Owned: 0\n  Price: 500", store.Replace("\r", ""));
				Assert.Contains("Buy Shield for 500 coins?", play.Do("tap Shield"));
				Assert.Contains("Coins: 100", play.Do("tap Yes"));
				Assert.Equal(1, Owned(StoreData.StoreItemEnum.Consumable_Shield));

				// Both the bought shield and the remaining coins must be restored from saved
				// state.
				play.Restart();
				Assert.Equal(1, Owned(StoreData.StoreItemEnum.Consumable_Shield));
				Assert.Contains("Coins: 100", play.Screen);
			}
		}

		[Fact]
		public void TooFewCoinsForACostumeGivesThePopupThatLeadsToTheCoinPacks()
		{
			using (Play play = new Play())
			{
				PlayerProfile.Instance.AddVirtualCurrency(2000, false);
				// The Underwear costume is reached through the Tuxedo entry. At 2500 it costs more
				// than the 2000 coins held, which leads to the coin-shop popup.
				Assert.Contains("Price: 2500", play.Do("tap Store", "tap Tuxedo", "tap Underwear"));
				Assert.Contains("Buy the Underwear costume for 2500 coins?", play.Do("tap BuyCostume"));
				Assert.Contains("You need more coins. Visit the coin shop?", play.Do("tap Yes"));
				play.Do("tap Yes", "wait 2");
				// Two seconds after agreeing, the store's scroll panel has moved to y 2233,
				// compared at zero decimal places.
				Assert.Equal(2233f, StoreManager.Instance.ScrollPanelObject.transform.localPosition.y, 0);
				Assert.Equal(0, Owned(StoreData.StoreItemEnum.Costume_Underwear));
				// Declining to buy leaves ownership and coins as they were.
				Assert.Equal(2000, PlayerProfile.Instance.VirtualCurrency);
			}
		}

		[Fact]
		public void AnUpgradeBuysTheNextTierUntilTheLast()
		{
			using (Play play = new Play())
			{
				PlayerProfile.Instance.AddVirtualCurrency(40000, false);
				play.Do("tap Store");
				// The five tiers cost 38500 in all, so 40000 leaves the 1500 checked after the
				// loop.
				foreach (int cost in new int[] { 1000, 2500, 5000, 10000, 20000 })
				{
					Assert.Contains("Upgrade Pogo stick for " + cost + " coins?", play.Do("tap Pogo stick"));
					play.Do("tap Yes");
				}
				Assert.Equal(5, Owned(StoreData.StoreItemEnum.Powerup_PogoStick));
				Assert.Equal(1500, PlayerProfile.Instance.VirtualCurrency);
				string done = play.Screen;
				Assert.Contains("PowerUp: Pogo stick\n  Tier: 1\n  Tier: 2\n  Tier: 3\n  Tier: 4\n  Tier: 5\n  PowerUp: Bubble blitz", done.Replace("\r", ""));
				// Once the last tier is bought, the upgrade button is gone.
				Assert.DoesNotContain("[Pogo stick]", done);
			}
		}

		[Fact]
		public void TheItemSelectBuysAHeadStartAndACostumeAndTheRunStartsWithBoth()
		{
			// A player past the first-boot and first-death tutorials.
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":131073},\"floats\":{},\"strings\":{}}"))
			{
				// 750 for the head start plus 2500 for the costume uses all 3250 coins.
				PlayerProfile.Instance.AddVirtualCurrency(3250, false);
				play.Do("tap Story", "tap 1");
				Assert.Contains("Buy Head start for 750 coins?", play.Do("tap HeadStart", "tap Buy"));
				Assert.Contains("HeadStarts: 1", play.Do("tap Yes"));
				Assert.Contains("Buy the Underwear costume for 2500 coins?", play.Do("tap Tuxedo", "tap Underwear", "tap BuyCostume"));
				play.Do("tap Yes");
				Assert.Equal(0, PlayerProfile.Instance.VirtualCurrency);
				// The head start has the hero carried from the start, and he wears the bought
				// costume.
				Assert.Contains(", carried, in the Underwear costume", play.Do("tap Play"));
			}
		}

		[Fact]
		public void OnlyAnOwnedCostumeInFrontIsPutOn()
		{
			// Past the first-boot tutorial, which holds the map.
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":1},\"floats\":{},\"strings\":{}}"))
			{
				PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Underwear);
				// Tapping the unowned Tuxedo must leave the Default costume selected.
				play.Do("tap Story", "tap 9999", "tap Tuxedo");
				Assert.Equal(Bob.Costumes.Default, PlayerProfile.Instance.SelectedCostume);
				play.Do("tap Underwear");
				Assert.Equal(Bob.Costumes.Underwear, PlayerProfile.Instance.SelectedCostume);
			}
		}
	}
}
