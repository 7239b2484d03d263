/*
 * Drives the options and side menus from a fresh start. Choices made in Options survive a restart:
 * they are applied as audio events and as calibration, and each is shown in its label. Reset asks
 * first and clears stats and local scores. Privacy and EULA send their pages to WebViewManager, ad
 * rewards unlock items, a purchase pushed by the ad network fails in billing, and a pause and
 * resume leaves the game usable.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OptionsTests
	{
		[Fact]
		public void OptionChoicesShowInTheirLabelsAndAreKeptAndAppliedAfterARestart()
		{
			using (Play play = new Play())
			{
				// Calibrate is tapped while the tilt is held at 0.3, so the stored manual
				// calibration is its negative, -0.3, as checked below.
				play.Do("tap Options", "tap Music", "tap Sound", "tilt 0.3", "tap CalibrateManual", "tap Calibrate", "tilt 0", "tap MarkersFriends", "tap SubmitOff");
				play.Restart();
				// The music and sound choices are applied at boot, seen here through the audio
				// events.
				Assert.Contains("AudioObjectEvent_Option_SetMusicVolumeOff", SellariaAudioManager.RecentEvents);
				Assert.Contains("AudioObjectEvent_Option_SetSFXVolumeOff", SellariaAudioManager.RecentEvents);
				Assert.Equal(-0.3f, PlayerProfile.Instance.ManualCalibration, 3);

				string options = play.Do("tap Options");
				Assert.Contains("SoundState: Off (blue)", options);
				Assert.Contains("MusicState: Off (blue)", options);
				Assert.Contains("CalibrateManualState: Manual (yellow)", options);
				Assert.Contains("CalibrateAutoState: Auto (blue)", options);
				Assert.Contains("MarkersFriendsState: Friends (yellow)", options);
				Assert.Contains("MarkersLocalState: Local (blue)", options);
				Assert.Contains("SubmitOffState: Off (yellow)", options);
				Assert.StartsWith("== About ==", play.Do("tap About"));
			}
		}

		[Fact]
		public void ResetAsksFirstThenClearsTheStatsAndLocalScores()
		{
			using (Play play = new Play())
			{
				// The score and stat are set straight on the profile rather than by playing a run.
				PlayerProfile.Instance.SetStatLastScore(1234f, true);
				PlayerProfile.Instance.ReportScore("High Score", new LocalScore("Player", 1234, 27f, DateTime.UtcNow));
				Assert.Contains("Score: 1234", play.Do("tap Achievements"));
				Assert.Contains("TotalGamesPlayed: 1", play.Do("tap StatsTab"));
				Assert.Contains("Body: Reset your stats and local scores?", play.Do("back", "tap Options", "tap Reset"));
				// Answering No leaves the stats as they were.
				Assert.Contains("TotalGamesPlayed: 1", play.Do("tap No", "back", "tap Achievements", "tap StatsTab"));

				play.Do("back", "tap Options", "tap Reset", "tap Yes");
				// The restart shows that the cleared values were saved, not just shown.
				play.Restart();
				Assert.DoesNotContain("Score: 1234", play.Do("tap Achievements"));
				string stats = play.Do("tap StatsTab");
				Assert.Contains("TotalGamesPlayed: 0", stats);
				Assert.Contains("HighestScore: 0", stats);
			}
		}

		[Fact]
		public void PrivacyAndEulaOpenTheirPageInTheWebView()
		{
			using (Play play = new Play())
			{
				play.Do("tap Privacy");
				// WebViewManager keeps the last address it was asked to open.
				Assert.Equal("http://www.kids-network.example/legal.html", WebViewManager.Instance.LastUrl);
				play.Do("tap Options", "tap EULA");
				Assert.Equal("http://www.kids-network.example/info/eula.html", WebViewManager.Instance.LastUrl);
			}
		}

		[Fact]
		public void AnAdRewardUnlocksItsItemOnceAndAnUnknownOneNothing()
		{
			using (Play play = new Play())
			{
				// The same reward is given twice, and names that match no item are included.
				play.Do("reward outfit_cowboy", "reward outfit_cowboy", "reward single_coin", "reward outfit_astronaut", "reward 3");
				// None of the rewards gave a shield.
				Assert.Equal(0, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Consumable_Shield));
				play.Restart();
				// Read after a restart, so the counts come from saved data: the cowboy costume is
				// owned once.
				Assert.Equal(1, PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Costume_Cowboy));
				// single_coin paid exactly one coin.
				Assert.Contains("Coins: 1", play.Screen);
			}
		}

		[Fact]
		public void APurchaseTheAdNetworkPushesGoesToBillingWhichAnswersUnpaid()
		{
			using (Play play = new Play())
			{
				UpsightManager.DeliverPurchase("coins.bagofcoin");
				// The wait lets billing answer the delivered purchase.
				string screen = play.Do("wait 0.5");
				Assert.Contains("Body: The purchase failed.", screen);
				Assert.Contains("Coins: 0", screen);
			}
		}

		[Fact]
		public void GoingHomeAndBackKeepsTheGameOnItsMenuWithTheCameraOn()
		{
			using (Play play = new Play())
			{
				// Going home and back is sent as a pause and a resume; afterwards the game must
				// not ask to quit, its UI camera must stay on, and taps must still work.
				EngineLoop.SendApplicationPause(true);
				EngineLoop.SendApplicationPause(false);
				Assert.False(EngineLoop.QuitRequested);
				Assert.True(Host.Scene.UICamera.enabled);
				Assert.StartsWith("== Options ==", play.Do("tap Options"));
			}
		}
	}
}
