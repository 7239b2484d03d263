/*
 * Boots a player who is past the first tutorial and walks the main menu. Each button opens its
 * screen, back returns to the menu, and only level 1 is open on the map. Coins added to the
 * profile are still there after a restart.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		[Fact]
		public void BootShowsTheMainMenuAndEachButtonOpensItsMenuAndBackReturns()
		{
			// Past the first-boot tutorial, which holds the map.
			using (Play play = new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":1},\"floats\":{},\"strings\":{}}"))
			{
				Assert.StartsWith("== MainMenu ==", play.Screen);
				Assert.Contains("Coins: 0", play.Screen);

				string map = play.Do("tap Story");
				Assert.StartsWith("== LevelSelect ==", map);
				Assert.Contains("Open: Level 1", map);
				Assert.DoesNotContain("Open: Level 2", map);
				Assert.StartsWith("== MainMenu ==", play.Do("back"));
				Assert.StartsWith("== Store ==", play.Do("tap Store"));
				Assert.StartsWith("== MainMenu ==", play.Do("back"));
				Assert.StartsWith("== ScoresAchivements ==", play.Do("tap Achievements"));
				Assert.StartsWith("== MainMenu ==", play.Do("back"));
				Assert.StartsWith("== Options ==", play.Do("tap Options"));
				// Options goes back through its own Back button rather than the back command.
				Assert.StartsWith("== MainMenu ==", play.Do("tap Back"));

				PlayerProfile.Instance.AddVirtualCurrency(500, false);
				// One frame runs between the coin change and the restart, which reads the coins
				// back from the same prefs file.
				play.Do("wait 0.1");
				play.Restart();
				Assert.Contains("Coins: 500", play.Screen);
			}
		}
	}
}
