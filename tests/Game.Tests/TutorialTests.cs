/*
 * Checks the scripted tutorials (first boot, first death, forced shop visit and first power-up) by
 * starting Play from a seeded profile and following each one's taps. Player builds that saved
 * state, Die plays until the hero dies, and Patties reads the owned count. Most tests restart
 * afterwards to prove a tutorial shows only once.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		/// <summary>
		/// A player with these tutorial flags, coins and story levels done.
		/// </summary>
		static Play Player(int flags, int coins = 0, int levelsDone = 0)
		{
			// Builds the saved-state JSON that Play loads, with three ints and empty floats and
			// strings. For example, Player(131073, 0, 4) stores flags 131073, 0 coins and level 4.
			return new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":" + flags + ",\"PlayerProfile.PlayerData.VirtualCurrency\":" + coins
				+ ",\"PlayerProfile.Game.Level\":" + levelsDone + "},\"floats\":{},\"strings\":{}}");
		}

		static string Die(Play play)
		{
			string screen = play.Do("wait 3");
			// Tilts right and back in 3-second rounds until the screen says " dead", giving up
			// after 10 rounds (33 seconds of play in all). The last screen is returned either way.
			for (int i = 0; i < 10 && !screen.Contains(" dead"); ++i)
			{
				screen = play.Do("tilt 0.3", "tilt 0", "wait 3");
			}
			return screen;
		}

		static int Patties()
		{
			return PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_KrabbyPatty);
		}

		[Fact]
		public void TheFirstDeathGivesThreePattiesOnceAndAContinueUsesOne()
		{
			using (Play play = Player(1))
			{
				play.Do("tap Story", "tap 1", "tap Play");
				string screen = Die(play);
				Assert.Contains("KrabbyPattyPrice: 3 left", screen);
				Assert.Contains("Text: You fell!", screen);
				// The continue button stays hidden until the tutorial lines are tapped through.
				Assert.DoesNotContain("[KrabbyPatty]", screen);
				play.Do("tap Next", "wait 1", "tap Next", "wait 1", "tap KrabbyPatty");
				Assert.DoesNotContain(" dead", play.Do("tap Yes", "wait 1"));
				// Three patties given and one used leaves 2, with no coins spent.
				Assert.Equal(2, Patties());
				Assert.Equal(0, PlayerProfile.Instance.VirtualCurrency);

				play.Do("tap Pause", "tap Menu", "wait 0.1");
				play.Restart();
				play.Do("tap Story", "tap 1", "tap Play");
				screen = Die(play);
				Assert.Contains("KrabbyPattyPrice: 2 left", screen);
				// After a restart the second death shows no tutorial line and starts from the 2
				// patties left.
				Assert.DoesNotContain("Text: ", screen);
			}
		}

		[Fact]
		public void WithLevelFourDoneTheMapLeadsOnceToTheStoreToBuyAPattyWithTheCoinsGiven()
		{
			// Past the first boot and death.
			using (Play play = Player(131073, 0, 4))
			{
				Assert.Contains("Text: The levels get harder", play.Do("tap Story", "wait 1"));
				string menu = play.Do("tap Next", "wait 1");
				Assert.Contains("arrow: Store", menu);
				Assert.Contains("buttons: [Store] [Privacy]", menu);
				string store = play.Do("tap Store", "wait 1", "tap Next", "wait 1");
				// The player starts with 0 coins, so the 1000 shown are given by the tutorial.
				// Only the patty and the coin doubler are offered.
				Assert.Contains("Coins: 1000", store);
				Assert.Contains("[Krabby Patty] [CoinDoubler]", store);
				Assert.DoesNotContain("[Shield]", store);
				play.Do("tap Krabby Patty", "tap Yes", "wait 1", "tap Next", "wait 1");
				Assert.Equal(1, Patties());
				Assert.StartsWith("== MainMenu ==", play.Do("tap Back", "wait 1"));
				// The patty costs all 1000 given coins.
				Assert.Contains("Coins: 0", play.Screen);

				play.Restart();
				Assert.DoesNotContain("Text: ", play.Do("tap Story", "wait 1"));
				// A line without text, after one with text, shows its speaker alone.
				TutorialCutscene.ShowCutscene("Tutorial_ForceShop_1", TutorialSingleBase.Script.CharImage.Krab);
				TutorialCutscene.ShowCutscene(null, TutorialSingleBase.Script.CharImage.Sandy);
				string line = play.Do("wait 1", "tap Next", "wait 1");
				// The speaker line is shown, but no text.
				Assert.Contains("Speaker: Sandy", line);
				Assert.DoesNotContain("Text: ", line);
			}
		}

		[Fact]
		public void AfterTheFirstPowerUpTheMainMenuLeadsOnceToThePogoStickUpgrade()
		{
			// Past the first boot and death and the force-shop tutorial.
			using (Play play = Player(133121))
			{
				play.Do("tap Story", "tap 1", "tap Play", "wait 1");
				Bob hero = GameManager.sInstance.Bob;
				// Places a balloon transport half a unit above the hero so that he is picked up,
				// which counts as his first power-up.
				Level.sInstance.GetOrCreateLevelObject(LevelObject.ObjectType.TransportBalloons).Position = hero.CachedTransform.position + new Vector3(0f, 0.5f, 0f);
				Assert.Contains(", carried", play.Do("wait 0.5"));
				string menu = play.Do("tap Pause", "tap Menu", "wait 1");
				Assert.Contains("Text: You found a power-up!", menu);
				Assert.Contains("arrow: Store", play.Do("tap Next", "wait 1"));
				string store = play.Do("tap Store", "wait 1");
				Assert.Contains("Coins: 1000", store);
				// Only the pogo stick is offered, and the 1000 coins given pay for its first tier.
				Assert.DoesNotContain("[Rocket ride]", store);
				play.Do("tap Pogo stick", "tap Yes", "wait 1", "tap Next", "wait 1");
				Assert.Equal(1, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Powerup_PogoStick));
				Assert.StartsWith("== MainMenu ==", play.Do("tap Back", "wait 1"));

				play.Restart();
				// After a restart the main menu shows no tutorial line.
				Assert.DoesNotContain("Text: ", play.Screen);
			}
		}

		[Fact]
		public void AFreshProfileIsLedThroughTheTutorialLevelToLevelOneForGood()
		{
			using (Play play = new Play())
			{
				string map = play.Do("tap Story");
				Assert.Contains("Text: Ahoy! This is the map", map);
				Assert.DoesNotContain("Open: Level 1", map);
				map = play.Do("wait 1", "tap Next", "wait 1", "tap Next", "wait 1");
				// The map points only to the tutorial level, 9999; level 1 is not shown yet.
				Assert.Contains("arrow: 9999", map);
				Assert.DoesNotContain("[1]", map);

				string items = play.Do("tap 9999");
				Assert.Contains("arrow: Play", items);
				// With no Back button on the item select, the only way on is Play.
				Assert.DoesNotContain("[Back]", items);
				Assert.Contains("a movie is playing", play.Do("tap Play"));
				string run = play.Do("wait 11");
				// After an 11-second wait the intro movie has given way to the run and its first
				// line.
				Assert.Contains("Text: Tilt the phone", run);
				Assert.Contains(" Hero ", run);
				play.Do("tap Next", "wait 1", "tap Next", "wait 1");
				// A death in the tutorial level: its own line, then the first death's free patties.
				Assert.Contains("Text: Ouch! Don't worry", Die(play));
				// Three tutorial lines are tapped through, then a free patty is used to continue.
				play.Do("tap Next", "wait 1", "tap Next", "wait 1", "tap Next", "wait 1", "tap KrabbyPatty", "tap Yes", "wait 1");
				float height = GameManager.sInstance.Bob.CachedTransform.position.y;
				play.Do("wait 1");
				// A changed height shows the hero is moving again after the continue.
				Assert.NotEqual(height, GameManager.sInstance.Bob.CachedTransform.position.y);
				// The next death's offer runs out, and the results lead back to the map.
				Die(play);
				Assert.Contains("FailText", play.Do("wait 8"));

				Assert.Contains("Open: Level 1", play.Do("tap Continue", "wait 1"));
				// The next level ends the tutorial level's own tutorial, which clears its in-level flag.
				play.Do("tap 1", "wait 0.1");
				// The in-level first-boot flag is off as soon as level 1 is opened.
				Assert.False(PlayerProfile.Instance.GetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel));
				play.Restart();
				map = play.Do("tap Story");
				Assert.Contains("Open: Level 1", map);
				// After a restart level 1 stays open and the map shows no tutorial line.
				Assert.DoesNotContain("Text: ", map);
			}
		}
	}
}
