// Stand-in for SellariaAudioManager, the front end of the studio's sound engine. No sound is
// played and nothing is printed (the game fires many events a frame): the names of the latest
// events are kept.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public static class SellariaAudioManager
{
	private const int kMaxRecentEvents = 64;

	private static readonly List<string> _recentEvents = new List<string>();
	private static readonly ReadOnlyCollection<string> _recentEventsView = _recentEvents.AsReadOnly();

	/// <summary>
	/// The latest events, oldest first, at most 64.
	/// </summary>
	public static IList<string> RecentEvents
	{
		get { return _recentEventsView; }
	}

	public static void PlayEvent(string eventName)
	{
		PlayEvent(eventName, null);
	}

	/// <summary>
	/// The emitter only places the sound in the world; it does not change what is kept.
	/// </summary>
	public static void PlayEvent(string eventName, Transform emitter)
	{
		if (_recentEvents.Count >= kMaxRecentEvents)
		{
			_recentEvents.RemoveAt(0);
		}
		_recentEvents.Add(eventName);
	}
}
