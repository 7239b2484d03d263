using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// A fresh start of the game from the host, with its own PlayerPrefs file; commands are typed
	/// as the player would and the screen is read back.
	/// </summary>
	public sealed class Play : IDisposable
	{
		public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");

		/// <summary>
		/// With prefs, the game starts on that PlayerPrefs file content.
		/// </summary>
		public Play(string prefs = null)
		{
			if (prefs != null)
			{
				File.WriteAllText(PrefsPath, prefs);
			}
			// The same draws on every run, so a test meets the same level each time.
			UnityEngine.Random.seed = 1;
			Program.Start(PrefsPath);
		}

		public string Do(params string[] commands)
		{
			foreach (string command in commands)
			{
				Program.Command(command);
			}
			return Program.ShowScreen();
		}

		public string Screen
		{
			get { return Program.ShowScreen(); }
		}

		/// <summary>
		/// Closes the game as the player would and starts it again on the same saved data.
		/// </summary>
		public void Restart()
		{
			EngineLoop.Quit();
			Program.Start(PrefsPath);
		}

		public void Dispose()
		{
			EngineLoop.Quit();
			File.Delete(PrefsPath);
			File.Delete(Path.ChangeExtension(PrefsPath, ".gameservices.json"));
		}
	}
}
