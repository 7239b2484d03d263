// Stand-in for the Unity engine's rendering and animation pieces (Renderer, SpriteRenderer, Sprite,
// Texture, Texture2D, RuntimeAnimatorController, Animator, ParticleSystem, Gizmos, GL). Nothing is drawn:
// they hold what the game sets, so that it can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class RuntimeAnimatorController : Object
	{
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

		public void SetTrigger(string name)
		{
			_parameters[name] = true;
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
