/*
 * Tests coin purchases through the store. A pack bought without payment ends on a failure popup
 * and leaves the coins alone. Purchases completed from the test through GoogleIAB pay their coins
 * and keep the coin doubler, which Restore and Claim each give back after it is used. A coin
 * picked up in a story run then pays double.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BillingTests
	{
		[Fact]
		public void ACoinPackBoughtUnpaidFailsAndLeavesTheCoins()
		{
			using (Play play = new Play())
			{
				// The first tap opens the store and the second buys a pack; billing never
				// completes it, so the store shows its failure popup.
				Assert.Contains("Body: The purchase failed.", play.Do("tap Store", "tap Bag of coins"));
				// OK closes the popup with the coin count still at 0.
				Assert.Contains("Coins: 0", play.Do("tap OK"));
				Assert.Contains("Body: The purchase failed.", play.Do("tap Sack of coins"));
				// Checked on the profile as well as on the screen label.
				Assert.Equal(0, PlayerProfile.Instance.VirtualCurrency);
			}
		}

		[Fact]
		public void APaidPackGivesItsCoinsAndThePaidDoublerIsKeptRestoredClaimedAndDoublesACoin()
		{
			// A player past the tutorials of the first level, the first death and the first power-up.
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":395269},\"floats\":{},\"strings\":{}}"))
			{
				Assert.Contains("[CoinDoubler]", play.Do("tap Store"));
				// Completes the purchase as paid; the game shows the result only after the wait on
				// the next line lets it run.
				GoogleIAB.CompletePurchaseForTest("coins.bagofcoin");
				Assert.Contains("Coins: 5000", play.Do("wait 0.1"));
				GoogleIAB.CompletePurchaseForTest("coins.coindoubler");
				// The doubler's store entry goes away once it is owned.
				Assert.DoesNotContain("[CoinDoubler]", play.Do("wait 0.1"));
				// Only the doubler is listed among kept purchases, not the coin pack.
				Assert.Equal(new[] { "coins.coindoubler" }, InAppPurchasesManager.Instance.Purchases);

				foreach (string claim in new[] { "tap Restore", "tap Claim" })
				{
					// Using the doubler first brings the count to 0, so the count of 1 afterwards
					// proves that the tap gave it back.
					PlayerProfile.Instance.UseInventoryItem(StoreData.StoreItemEnum.CoinBundle_CoinDoubler);
					Assert.Equal(0, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler));
					play.Do(claim);
					Assert.Equal(1, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler));
				}
				// Neither Restore nor Claim pays the coin pack a second time.
				Assert.Equal(5000, PlayerProfile.Instance.VirtualCurrency);

				play.Do("tap Back", "tap Story", "tap 1", "tap Play");
				Bob hero = GameManager.sInstance.Bob;
				// Waits up to 100 steps of 0.1 until the hero drops faster than 2 units/s, so that
				// a coin put just under his feet is met.
				for (int i = 0; i < 100 && hero.Velocity.y > -2f; ++i)
				{
					play.Do("wait 0.1");
				}
				Level.sInstance.GetOrCreateLevelObject(LevelObject.ObjectType.ItemGameCoin).Position = hero.CachedTransform.position + new Vector3(0f, -0.3f, 0f);
				// A coin pays 10, so 5000 + 20 shows it was doubled.
				Assert.Contains("Coins: 5020", play.Do("wait 0.3"));
			}
		}
	}
}
