// Stand-in for the Unity engine's UnityEngine.Time. The clock moves only when the host runs a frame, by
// the frame's length, so a run is the same every time: there is no wall clock.
namespace UnityEngine
{
	public static class Time
	{
		private static double _time;
		private static double _realtime;
		private static float _deltaTime;
		private static float _unscaledDeltaTime;
		private static float _timeScale = 1f;
		private static int _frameCount;

		/// <summary>
		/// The length of the current frame in game time (scaled by timeScale).
		/// </summary>
		public static float deltaTime { get { return _deltaTime; } }

		/// <summary>
		/// Game time of the current frame: the scaled lengths of the frames run so far, this one included.
		/// </summary>
		public static float time { get { return (float)_time; } }

		public static float timeScale { get { return _timeScale; } set { _timeScale = value < 0f ? 0f : value; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)_realtime; } }
		public static int frameCount { get { return _frameCount; } }
		internal static double timeAsDouble { get { return _time; } }

		internal static void Advance(float frameLength)
		{
			if (frameLength < 0f)
			{
				frameLength = 0f;
			}
			_frameCount++;
			_unscaledDeltaTime = frameLength;
			_deltaTime = frameLength * _timeScale;
			_time += _deltaTime;
			_realtime += frameLength;
		}

		internal static void ResetState()
		{
			_time = 0;
			_realtime = 0;
			_deltaTime = 0f;
			_unscaledDeltaTime = 0f;
			_timeScale = 1f;
			_frameCount = 0;
		}
	}
}
