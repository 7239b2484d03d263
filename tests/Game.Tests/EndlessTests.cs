using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EndlessTests
	{
		/// <summary>
		/// A player past the first-boot, first-death, first power-up and force-shop tutorials, with
		/// these coins, story levels done, endless mode bought or not, and items (name and count).
		/// </summary>
		public static Play Player(int coins, int levelsDone = 0, bool endless = false, params string[] items)
		{
			string inventory = string.Empty;
			for (int i = 0; i + 1 < items.Length; i += 2)
			{
				inventory += (inventory.Length > 0 ? "," : string.Empty) + "\"{\\\"ItemType\\\":\\\"ConsumableItem\\\",\\\"ItemName\\\":\\\"" + items[i] + "\\\",\\\"ItemQuantity\\\":" + items[i + 1] + "}\"";
			}
			return new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":133125,\"PlayerProfile.PlayerData.VirtualCurrency\":" + coins
				+ ",\"PlayerProfile.Game.Level\":" + levelsDone + ",\"PlayerProfile.Game.EndlessMode\":" + (endless ? 1 : 0)
				+ "},\"floats\":{},\"strings\":{\"PlayerProfile.PlayerData.ItemInventory\":" + Json("[" + inventory + "]") + "}}");
		}

		static string Json(string text)
		{
			return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// Lets the hero fall: a nudge sends him off the platform he stands on; ends on the continue
		/// screen.
		/// </summary>
		public static string Die(Play play)
		{
			string screen = play.Do("wait 3");
			for (int i = 0; i < 10 && !screen.Contains("[KrabbyPatty]"); ++i)
			{
				screen = play.Do("tilt 0.3", "tilt 0", "wait 3");
			}
			Assert.Contains(" dead", screen);
			return screen;
		}

		[Fact]
		public void LockedEndlessModeIsBoughtWithCoinsOrLeadsToTheCoinPacks()
		{
			using (Play play = Player(500))
			{
				play.Do("tap Story");
				Assert.Contains("Unlock endless mode for 10000 coins?", play.Do("tap 0"));
				Assert.Contains("You need more coins", play.Do("tap Yes"));
				Assert.StartsWith("== Store ==", play.Do("tap Yes"));
				Assert.DoesNotContain("Open: Endless", play.Do("back"));
			}
			using (Play play = Player(12000))
			{
				play.Do("tap Story", "tap 0");
				string map = play.Do("tap No");
				Assert.DoesNotContain("Open: Endless", map);
				Assert.Contains("Coins: 12000", map);

				play.Do("tap 0");
				map = play.Do("tap Yes");
				Assert.Contains("Open: Endless", map);
				Assert.Contains("Coins: 2000", map);
				Assert.StartsWith("== ItemSelect ==", play.Do("tap 0"));

				play.Restart();
				Assert.Contains("Open: Endless", play.Do("tap Story"));
			}
		}

		[Fact]
		public void EachWorldOpensWithTheLastLevelOfItsStory()
		{
			using (Play play = Player(0, 20))
			{
				string map = play.Do("tap Story");
				Assert.Contains("Open: World 2", map);
				Assert.Contains("Open: World 3", map);
				Assert.DoesNotContain("Open: World 4", map);
				Assert.StartsWith("== LevelSelect ==", play.Do("tap 103"));
				Assert.StartsWith("== GameHUD ==", play.Do("tap 102", "tap Play"));
			}
			using (Play play = Player(0, 40))
			{
				Assert.Contains("Open: World 5", play.Do("tap Story"));
			}
		}

		[Fact]
		public void AnEndlessRunEndsByDeathOnTheBoardAndMarksTheNextRun()
		{
			using (Play play = Player(0, 0, true))
			{
				play.Do("tap Story", "tap 0", "tap Play");
				string screen = Die(play);
				Assert.DoesNotContain("LevelFinish", screen);
				screen = play.Do("wait 6");
				Assert.Contains("FailText", screen);
				string score = Regex.Match(screen, @"FinalScore: (\d+)").Groups[1].Value;
				Assert.Single(Regex.Matches(play.Do("tap Menu", "tap Achievements"), "  Score: " + score + "\n"));
				// Saved with whole numbers, as a JSON writer may save a float, the run's height and
				// the level's best load back after a restart.
				foreach (string key in new string[] { "PlayerProfile.Game.LocalLeaderboard", "PlayerProfile.Game.LevelHighScoreValue" })
				{
					PlayerPrefs.SetString(key, Regex.Replace(PlayerPrefs.GetString(key), @"(\d)\.\d+", "$1"));
				}
				play.Restart();

				screen = play.Do("back", "tap Story", "tap 0", "tap Play");
				// One mark for the run, on the field at its height.
				Assert.Single(Regex.Matches(screen, @"    \d\.\d ScoreMark \w+\(" + score + @"\)\n"));
				// Past a height of 15, the mark has gone below the screen.
				screen = PlayLevelTests.Climb(play, screen, shown => shown.Contains(" dead") || Regex.IsMatch(shown, @"    (1[5-9]|[2-9]\d)\.\d Hero "));
				Assert.DoesNotContain(" dead", screen);
				Assert.DoesNotContain("ScoreMark", screen);
			}
		}
	}
}
