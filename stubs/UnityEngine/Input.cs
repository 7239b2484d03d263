// Stand-in for the Unity engine's UnityEngine.Input (with Touch, TouchPhase and KeyCode). The host sets
// the device's state through the setters below; it is taken in at the start of the next frame and stays
// as set. Edges (a button or key going down or up, a touch beginning or ending) last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static Vector3 _acceleration;
		private static Vector2[] _heldTouches = new Vector2[0];
		private static Touch[] _touches = new Touch[0];
		private static Vector3 _nextMousePosition;
		private static Vector3 _mousePosition;
		private static readonly bool[] _nextButtons = new bool[3];
		private static readonly bool[] _buttons = new bool[3];
		private static readonly bool[] _buttonsDown = new bool[3];
		private static readonly bool[] _buttonsUp = new bool[3];
		private static readonly List<KeyCode> _nextKeys = new List<KeyCode>();
		private static readonly List<KeyCode> _keys = new List<KeyCode>();

		/// <summary>
		/// Device tilt, in units of gravity.
		/// </summary>
		public static Vector3 acceleration { get { return _acceleration; } }

		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static Vector3 mousePosition { get { return _mousePosition; } }

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < _buttons.Length && _buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < _buttons.Length && _buttonsDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < _buttons.Length && _buttonsUp[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _keys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _keys.Contains(key);
		}

		// The host's side.

		public static void SetAcceleration(Vector3 acceleration)
		{
			_acceleration = acceleration;
		}

		/// <summary>
		/// Fingers held from the next frame on, one a position (pixels, origin at the bottom left); finger i
		/// has fingerId i. An empty call lifts them: they are Ended for one frame.
		/// </summary>
		public static void SetTouches(params Vector2[] positions)
		{
			_heldTouches = positions == null ? new Vector2[0] : (Vector2[])positions.Clone();
		}

		public static void SetMouseButton(int button, bool pressed, Vector3 position)
		{
			_nextButtons[button] = pressed;
			_nextMousePosition = position;
		}

		/// <summary>
		/// The key goes down and comes up during the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			_nextKeys.Add(key);
		}

		internal static void BeginFrame()
		{
			List<Touch> touches = new List<Touch>();
			for (int finger = 0; finger < _heldTouches.Length; finger++)
			{
				Vector2 position = _heldTouches[finger];
				TouchPhase phase = TouchPhase.Began;
				Vector2 delta = Vector2.zero;
				foreach (Touch previous in _touches)
				{
					if (previous.fingerId == finger && previous.phase != TouchPhase.Ended && previous.phase != TouchPhase.Canceled)
					{
						delta = position - previous.position;
						phase = delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
					}
				}
				touches.Add(new Touch(finger, position, delta, phase));
			}
			foreach (Touch previous in _touches)
			{
				if (previous.fingerId >= _heldTouches.Length && previous.phase != TouchPhase.Ended && previous.phase != TouchPhase.Canceled)
				{
					touches.Add(new Touch(previous.fingerId, previous.position, Vector2.zero, TouchPhase.Ended));
				}
			}
			_touches = touches.ToArray();

			for (int button = 0; button < _buttons.Length; button++)
			{
				_buttonsDown[button] = _nextButtons[button] && !_buttons[button];
				_buttonsUp[button] = !_nextButtons[button] && _buttons[button];
				_buttons[button] = _nextButtons[button];
			}
			_mousePosition = _nextMousePosition;

			_keys.Clear();
			_keys.AddRange(_nextKeys);
			_nextKeys.Clear();
		}

		internal static void ResetState()
		{
			_acceleration = Vector3.zero;
			_heldTouches = new Vector2[0];
			_touches = new Touch[0];
			_nextMousePosition = Vector3.zero;
			_mousePosition = Vector3.zero;
			for (int button = 0; button < _buttons.Length; button++)
			{
				_nextButtons[button] = false;
				_buttons[button] = false;
				_buttonsDown[button] = false;
				_buttonsUp[button] = false;
			}
			_nextKeys.Clear();
			_keys.Clear();
		}
	}

	public struct Touch
	{
		private readonly int _fingerId;
		private readonly Vector2 _position;
		private readonly Vector2 _deltaPosition;
		private readonly TouchPhase _phase;

		internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			_fingerId = fingerId;
			_position = position;
			_deltaPosition = deltaPosition;
			_phase = phase;
		}

		public int fingerId { get { return _fingerId; } }
		public Vector2 position { get { return _position; } }
		public Vector2 deltaPosition { get { return _deltaPosition; } }
		public TouchPhase phase { get { return _phase; } }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
