/*
 * Opens the debug menu of a new player and reads each tuned value in a row under its group, along
 * with slider positions. Sliding JumpSpeed to its end raises the value used in the next story run.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class DebugMenuTests
	{
		static Play NewPlayer()
		{
			return new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":131073},\"floats\":{},\"strings\":{}}");
		}

		[Fact]
		public void TheDebugMenuShowsARowPerTunedValueAndASlidJumpSpeedLiftsTheHeroOfTheNextRun()
		{
			using (Play play = NewPlayer())
			{
				string menu = play.Do("tap Debug");
				Assert.Contains("Label - Title: Bob\n  Label - Description: MaxSpeedX\n", menu);
				// JumpSpeed starts at 11, with its slider at 0.40.
				Assert.Contains("Label - Description: JumpSpeed\n  Label - Value: 11\n", menu);
				Assert.Contains("Label - Title: Environment\n  Label - Description: Gravity\n  Label - Value: 19.2\n", menu);
				Assert.Contains("sliders: [MaxSpeedX 0.29] [MaxSpeedYDown 0.47] [JumpSpeed 0.40] [Gravity 0.31]", menu);
				Assert.DoesNotContain("[FreeCoins]", menu);

				// The slider's end, 1, sets the value to 20.
				Assert.Contains("Label - Description: JumpSpeed\n  Label - Value: 20 (red)\n", play.Do("slide JumpSpeed 1"));

				// The first jump is already under way when the run shows; from the first bounce he
				// rises faster than a jump of 11 could make him.
				string screen = play.Do("tap CloseDebug", "tap Story", "tap 1", "tap Play", "wait 1");
				// Reads the rising speed from the hero's line on the run's screen; a speed above
				// 11 can only come from the changed value.
				float speed = float.Parse(Regex.Match(screen, @"Hero [-\d.]+ rising ([\d.]+)/s").Groups[1].Value, CultureInfo.InvariantCulture);
				Assert.True(speed > 11f, screen);
			}
		}
	}
}
