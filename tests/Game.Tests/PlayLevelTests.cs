using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class PlayLevelTests
	{
		/// <summary>
		/// A player who has seen the first-boot and first-death tutorials: level 1 is open.
		/// </summary>
		static Play NewPlayer()
		{
			return new Play("{\"ints\":{\"PlayerProfile.TutorialData.TutorialFlags\":131073},\"floats\":{},\"strings\":{}}");
		}

		[Fact]
		public void ClimbingLevelOneToTheChestWinsAndOpensLevelTwoForGood()
		{
			using (Play play = NewPlayer())
			{
				play.Do("tap Story", "tap 1");
				string screen = play.Do("tap Play");
				Assert.StartsWith("== GameHUD ==", screen);
				Assert.Contains(" Hero ", screen);

				screen = Climb(play, screen);

				Assert.Contains("WinText", screen);
				Assert.DoesNotContain("FailText", screen);
				Assert.Equal(Regex.Match(screen, @"  Score: (\d+)").Groups[1].Value, Regex.Match(screen, @"FinalScore: (\d+)").Groups[1].Value);
				// The chest pays 200 over the coins picked up on the way.
				Assert.Contains("Coins: " + (PlayerProfile.Instance.LifetimeCoins + 200), screen);
				// Level 2 opens with a second's cross-fade on the map.
				string map = play.Do("tap Continue", "wait 1");
				Assert.StartsWith("== LevelSelect ==", map);
				Assert.Contains("Open: Level 2", map);
				Assert.DoesNotContain("Open: Level 3", map);

				play.Restart();
				Assert.Contains("Open: Level 2", play.Do("tap Story"));
			}
		}

		[Fact]
		public void AHeroWhoFallsOffTheScreenDiesAndTheResultsShowFail()
		{
			using (Play play = NewPlayer())
			{
				play.Do("tap Story", "tap 1", "tap Play");
				// Without tilt he falls unless he started over a platform; a nudge sends him off it.
				string screen = play.Do("wait 3");
				for (int i = 0; i < 10 && !screen.Contains("[KrabbyPatty]"); ++i)
				{
					screen = play.Do("tilt 0.3", "tilt 0", "wait 3");
				}
				Assert.Contains(" dead", screen);
				Assert.DoesNotContain("[Continue]", screen);

				screen = play.Do("wait 6");
				Assert.Contains("FailText", screen);
				Assert.DoesNotContain("WinText", screen);
				Assert.Equal(Regex.Match(screen, @"  Score: (\d+)").Groups[1].Value, Regex.Match(screen, @"FinalScore: (\d+)").Groups[1].Value);
				Assert.DoesNotContain("Open: Level 2", play.Do("tap Continue", "wait 1"));
			}
		}

		/// <summary>
		/// Plays, until done (by default until a popup or cutscene shows), as someone watching the field would: tilts so as to be over the highest platform
		/// (or the chest) that the jump reaches in time, knowing how the hero answers a tilt (his
		/// speed follows it smoothly, at 15 units/s for a full tilt).
		/// </summary>
		internal static string Climb(Play play, string screen, Func<string, bool> done = null)
		{
			const float Gravity = 19.2f;
			float smoothed = 0f;
			for (int step = 0; step < 600 && !(done ?? (shown => shown.Contains("Text: ")))(screen); ++step)
			{
				Match hero = Regex.Match(screen, @"    (\S+) Hero (\S+) (rising|dropping) (\S+)/s");
				if (!hero.Success)
				{
					screen = play.Do("wait 0.5");
					continue;
				}
				float feet = Number(hero.Groups[1].Value), x = Number(hero.Groups[2].Value);
				float speed = Number(hero.Groups[4].Value) * (hero.Groups[3].Value == "rising" ? 1f : -1f);
				float apex = feet + Math.Max(speed, 0f) * speed / (2f * Gravity);
				float bestTop = float.MinValue, bestMargin = float.MinValue, dx = 0f, time = 0.5f;
				foreach (Match thing in Regex.Matches(screen, @"    (\S+) (Platform\w+|LevelFinish) (\S+)\.\.(\S+)"))
				{
					// The chest is touched anywhere: aim at its bottom. Broken platforms give no bounce.
					float top = Number(thing.Groups[1].Value) - (thing.Groups[2].Value == "LevelFinish" ? 1f : 0f);
					float left = Number(thing.Groups[3].Value), right = Number(thing.Groups[4].Value);
					if (thing.Groups[2].Value == "PlatformBroken" || top > apex - 0.05f)
					{
						continue;
					}
					float t = (speed + (float)Math.Sqrt(speed * speed + 2f * Gravity * (feet - top))) / Gravity;
					float offset = Wrap((left + right) / 2f - x);
					float margin = Math.Abs(Drift(smoothed, Math.Sign(offset), t, out _)) - Math.Abs(offset) + (right - left) / 2f;
					if (margin > 0.3f ? top > bestTop || bestMargin <= 0.3f : margin > bestMargin && bestMargin <= 0.3f)
					{
						bestTop = top;
						bestMargin = margin;
						dx = offset;
						time = t;
					}
				}
				float tilt = 0f;
				for (float a = -1f; a <= 1f; a += 0.05f)
				{
					tilt = Math.Abs(Drift(smoothed, a, time, out _) - dx) < Math.Abs(Drift(smoothed, tilt, time, out _) - dx) ? a : tilt;
				}
				Drift(smoothed, tilt, 0.5f, out smoothed);
				screen = play.Do("tilt " + tilt.ToString("0.00", CultureInfo.InvariantCulture));
			}
			return screen;
		}

		/// <summary>
		/// How far the hero moves sideways in that time with that tilt held: his tilt reading is
		/// smoothed each frame by 0.16 of the new value.
		/// </summary>
		static float Drift(float smoothed, float tilt, float time, out float smoothedAfter)
		{
			float x = 0f;
			for (int frame = 0; frame < (int)Math.Round(time * 30f); ++frame)
			{
				smoothed = tilt * 0.16f + smoothed * 0.84f;
				x += smoothed * 15f / 30f;
			}
			smoothedAfter = smoothed;
			return x;
		}

		static float Wrap(float dx)
		{
			return dx > 3.5f ? dx - 7f : dx < -3.5f ? dx + 7f : dx;
		}

		static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}
	}
}
