// Stand-in for the studio's Android movie plugin (the Java class
// com.sellaria.SellariaMoviePlayerAndroid.MoviePlayerForUnity that SellariaMoviePlayer reaches through the
// Android bridge). There is no video here: a movie "plays" for its length, or until stopped, and the
// plugin then tells the listener object, as its UnitySendMessage call does on the device.
using UnityEngine;

namespace com.sellaria.SellariaMoviePlayerAndroid
{
	public class MoviePlayerForUnity : AndroidJavaObject
	{
		/// <summary>
		/// The plugin's singleton, read by the bridge as the Java static field "instance".
		/// </summary>
		public static MoviePlayerForUnity instance = new MoviePlayerForUnity();

		/// <summary>
		/// The intro is not in the sources, so every movie lasts this long.
		/// </summary>
		public const float MovieLength = 10f;

		private string _listener;
		private Playback _playback;

		private MoviePlayerForUnity() : base("com.sellaria.SellariaMoviePlayerAndroid.MoviePlayerForUnity")
		{
		}

		public void Init(string listener, bool a, bool b, bool c, bool d, float volume)
		{
			_listener = listener;
		}

		public void PlayMovie(string path)
		{
			System.Console.Error.WriteLine("[Movie] play " + path);
			_playback = new GameObject("MoviePlayback").AddComponent<Playback>();
			_playback.Finished = Finish;
		}

		public void StopMovie()
		{
			Finish();
		}

		public void PauseMovie(bool pause)
		{
			if (_playback != null)
			{
				_playback.enabled = !pause;
			}
		}

		private void Finish()
		{
			if (_playback == null)
			{
				return;
			}
			Object.Destroy(_playback.gameObject);
			_playback = null;
			System.Console.Error.WriteLine("[Movie] finished");
			GameObject listener = GameObject.Find(_listener);
			if (listener != null)
			{
				listener.SendMessage("OnSellariaMoviePlayBackDidFinished", string.Empty);
			}
		}

		/// <summary>
		/// Counts the movie's time on the player's frames.
		/// </summary>
		public class Playback : MonoBehaviour
		{
			public System.Action Finished;
			private float _time;

			void Update()
			{
				_time += Time.unscaledDeltaTime;
				if (_time >= MovieLength)
				{
					Finished();
				}
			}
		}
	}
}
