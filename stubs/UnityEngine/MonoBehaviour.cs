// Stand-in for the Unity engine's UnityEngine.MonoBehaviour (the base of every script), with its
// coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame) and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private ScriptInfo _script;
		internal bool _awoken;

		/// <summary>
		/// OnEnable was sent and OnDisable not yet: the script is active and enabled.
		/// </summary>
		internal bool _enableSent;

		internal bool _started;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

		internal ScriptInfo Script
		{
			get
			{
				if (_script == null)
				{
					_script = ScriptInfo.For(GetType());
				}
				return _script;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in _coroutines.ToArray())
			{
				if (coroutine._routine == routine)
				{
					EngineLoop.Stop(coroutine);
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine._owner == this)
			{
				EngineLoop.Stop(routine);
			}
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		/// <summary>
		/// Calls the parameterless method of that name after the given game time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		/// <summary>
		/// Awake the first time the object is active in the hierarchy, then OnEnable or OnDisable as the
		/// script becomes active and enabled or stops being so. Deactivation ends the coroutines.
		/// </summary>
		internal override void OnActiveChanged()
		{
			if (_destroyed || (object)_gameObject == null || _gameObject._isAsset)
			{
				return;
			}
			bool active = _gameObject.activeInHierarchy;
			if (active && !_awoken)
			{
				_awoken = true;
				EngineLoop.Call(this, Script.Awake, null);
				if (_destroyed)
				{
					return;
				}
				active = _gameObject.activeInHierarchy;
			}
			bool shouldBeEnabled = active && enabled;
			if (shouldBeEnabled && !_enableSent)
			{
				_enableSent = true;
				EngineLoop.Call(this, Script.OnEnable, null);
			}
			else if (!shouldBeEnabled && _enableSent)
			{
				_enableSent = false;
				EngineLoop.Call(this, Script.OnDisable, null);
			}
			if (!active)
			{
				EngineLoop.StopCoroutines(this);
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly IEnumerator _routine;
		internal bool _done;
		internal CoroutineWait _wait;
		internal int _yieldFrame;
		internal double _resumeTime;
		internal List<Coroutine> _waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
		}
	}

	internal enum CoroutineWait
	{
		NextFrame,
		Seconds,
		EndOfFrame,
		OtherCoroutine
	}

	/// <summary>
	/// Resumes the coroutine once this much scaled game time has passed.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame, after every LateUpdate.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
