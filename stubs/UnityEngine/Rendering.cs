// Stand-in for the Unity engine's rendering and animation pieces (Renderer, SpriteRenderer, Sprite,
// Texture, Texture2D, RuntimeAnimatorController, Animator, ParticleSystem, Gizmos, GL). Nothing is drawn:
// they hold what the game sets, so that it can be read back; an Animator sends the animation events that
// the host gave its controller.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	/// <summary>
	/// The stand-in's controller has no clips; what matters of them is the animation events: the host
	/// sets, per trigger, the events that the clip it plays sends and when (the stand-in's own API).
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly Dictionary<string, List<KeyValuePair<float, string>>> _events = new Dictionary<string, List<KeyValuePair<float, string>>>();

		/// <summary>
		/// The clip that the trigger starts sends the animation event functionName, time seconds in.
		/// </summary>
		public void AddEvent(string trigger, float time, string functionName)
		{
			List<KeyValuePair<float, string>> events;
			if (!_events.TryGetValue(trigger, out events))
			{
				events = _events[trigger] = new List<KeyValuePair<float, string>>();
			}
			events.Add(new KeyValuePair<float, string>(time, functionName));
			events.Sort((a, b) => a.Key.CompareTo(b.Key));
		}
	}

	/// <summary>
	/// A blank sprite, one world unit square around its pivot.
	/// </summary>
	public class Sprite : Object
	{
		[SerializeField] private Bounds _bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

		public Bounds bounds { get { return _bounds; } }
	}

	public class Renderer : Component
	{
		[SerializeField] private bool _enabled = true;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] private Sprite _sprite;
		[SerializeField] private Color _color = Color.white;

		public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
		public Color color { get { return _color; } set { _color = value; } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController _runtimeAnimatorController;
		[SerializeField] private float _speed = 1f;
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public RuntimeAnimatorController runtimeAnimatorController { get { return _runtimeAnimatorController; } set { _runtimeAnimatorController = value; } }
		public float speed { get { return _speed; } set { _speed = value; } }

		/// <summary>
		/// A trigger with events in the controller starts its clip, unless that clip is playing: the
		/// clip's events replace those still to come, and are sent, as the engine does, to the
		/// scripts of this object.
		/// </summary>
		public void SetTrigger(string name)
		{
			_parameters[name] = true;
			List<KeyValuePair<float, string>> events;
			if (_runtimeAnimatorController != null && _runtimeAnimatorController._events.TryGetValue(name, out events)
				&& !(_clip == name && _pending.Count > 0))
			{
				_clip = name;
				_pending.Clear();
				_pending.AddRange(events);
				_clipTime = 0f;
				if (!_playing.Contains(this))
				{
					_playing.Add(this);
				}
			}
		}

		private static readonly List<Animator> _playing = new List<Animator>();
		private readonly List<KeyValuePair<float, string>> _pending = new List<KeyValuePair<float, string>>();
		private float _clipTime;
		private string _clip;

		/// <summary>
		/// The animation step of a frame, after Update: clips advance by the frame's time at their
		/// animator's speed and send the events they pass; an inactive animator drops its clip.
		/// </summary>
		internal static void Step(float deltaTime)
		{
			foreach (Animator animator in _playing.ToArray())
			{
				if (animator == null || !animator.enabled || !animator.gameObject.activeInHierarchy)
				{
					animator._pending.Clear();
					_playing.Remove(animator);
					continue;
				}
				animator._clipTime += deltaTime * animator._speed;
				while (animator._pending.Count > 0 && animator._pending[0].Key <= animator._clipTime)
				{
					string functionName = animator._pending[0].Value;
					animator._pending.RemoveAt(0);
					animator.gameObject.SendMessage(functionName, null, SendMessageOptions.DontRequireReceiver);
				}
				if (animator._pending.Count == 0)
				{
					_playing.Remove(animator);
				}
			}
		}

		internal static void ResetState()
		{
			_playing.Clear();
		}

		public void SetInteger(string name, int value)
		{
			_parameters[name] = value;
		}

		public void SetBool(string name, bool value)
		{
			_parameters[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			_parameters[name] = value;
		}
	}

	/// <summary>
	/// Plays from Play (or from activation, with playOnAwake) until Stop; a system that does not loop
	/// stops by itself once its start delay and particle lifetime have passed in game time.
	/// </summary>
	public class ParticleSystem : Component
	{
		[SerializeField] private bool _loop = true;
		[SerializeField] private bool _playOnAwake = true;
		[SerializeField] private float _startDelay;
		[SerializeField] private float _startLifetime = 5f;
		[SerializeField] private float _playbackSpeed = 1f;
		private bool _playing;
		private double _playStart;
		private bool _wasActive;

		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public float startDelay { get { return _startDelay; } set { _startDelay = value; } }
		public float startLifetime { get { return _startLifetime; } set { _startLifetime = value; } }
		public float playbackSpeed { get { return _playbackSpeed; } set { _playbackSpeed = value; } }

		public bool isPlaying
		{
			get
			{
				if (_playing && !_loop && _playbackSpeed > 0f
					&& (Time.timeAsDouble - _playStart) * _playbackSpeed >= _startDelay + _startLifetime)
				{
					_playing = false;
				}
				return _playing;
			}
		}

		public void Play()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system._playing = true;
				system._playStart = Time.timeAsDouble;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				system._playing = false;
			}
		}

		public void Clear()
		{
		}

		public bool IsAlive(bool withChildren)
		{
			if (!withChildren)
			{
				return isPlaying;
			}
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (system.isPlaying)
				{
					return true;
				}
			}
			return false;
		}

		internal override void OnActiveChanged()
		{
			bool active = gameObject.activeInHierarchy;
			if (active && !_wasActive && _playOnAwake)
			{
				_playing = true;
				_playStart = Time.timeAsDouble;
			}
			else if (!active)
			{
				_playing = false;
			}
			_wasActive = active;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawIcon(Vector3 center, string name)
		{
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
		}
	}
}
