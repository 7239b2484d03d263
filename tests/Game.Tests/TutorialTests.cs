using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		[Fact]
		public void AFreshProfileIsLedThroughTheTutorialLevelToLevelOneForGood()
		{
			using (Play play = new Play())
			{
				string map = play.Do("tap Story");
				Assert.Contains("Text: Ahoy! This is the map", map);
				Assert.DoesNotContain("Open: Level 1", map);
				map = play.Do("wait 1", "tap Next", "wait 1", "tap Next", "wait 1");
				Assert.Contains("arrow: 9999", map);
				Assert.DoesNotContain("[1]", map);

				string items = play.Do("tap 9999");
				Assert.Contains("arrow: Play", items);
				Assert.DoesNotContain("[Back]", items);
				Assert.Contains("a movie is playing", play.Do("tap Play"));
				string run = play.Do("wait 11");
				Assert.Contains("Text: Tilt the phone", run);
				Assert.Contains(" Hero ", run);
				play.Do("tap Next", "wait 1", "tap Next", "wait 1", "tap Pause", "tap Menu");

				Assert.Contains("Open: Level 1", play.Do("tap Story"));
				play.Restart();
				map = play.Do("tap Story");
				Assert.Contains("Open: Level 1", map);
				Assert.DoesNotContain("Text: ", map);
			}
		}
	}
}
