// Stand-in for the Unity engine's player loop, which the engine runs by itself and the host drives here:
// one call runs one frame (pending Starts, Update, coroutines, Invoke, LateUpdate, end-of-frame
// coroutines, destroys). It also keeps the scene, and finds and calls the scripts' messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class PendingInvoke
		{
			internal MonoBehaviour Target;
			internal string MethodName;
			internal double Due;
			internal bool Done;
		}

		private static readonly List<GameObject> _scene = new List<GameObject>();
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
		private static readonly List<Object> _pendingDestroys = new List<Object>();
		private static bool _inFrame;
		private static readonly Dictionary<FieldInfo, object> _firstStaticValues = new Dictionary<FieldInfo, object>();

		/// <summary>
		/// Set when the game calls Application.Quit().
		/// </summary>
		public static bool QuitRequested { get; internal set; }

		internal static bool InFrame { get { return _inFrame; } }

		/// <summary>
		/// Runs one frame that lasts deltaTime seconds of real time (scaled by Time.timeScale for game time).
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			if (_inFrame)
			{
				throw new InvalidOperationException("EngineLoop.RunFrame was called from inside a frame.");
			}
			Time.Advance(deltaTime);
			Input.BeginFrame();
			_inFrame = true;
			try
			{
				RunStarts();
				foreach (MonoBehaviour behaviour in _behaviours.ToArray())
				{
					if (behaviour._started && behaviour._enableSent && !behaviour._destroyed)
					{
						Call(behaviour, behaviour.Script.Update, null);
					}
				}
				StepCoroutines(false);
				RunInvokes();
				Animator.Step(Time.deltaTime);
				foreach (MonoBehaviour behaviour in _behaviours.ToArray())
				{
					if (behaviour._started && behaviour._enableSent && !behaviour._destroyed)
					{
						Call(behaviour, behaviour.Script.LateUpdate, null);
					}
				}
				StepCoroutines(true);
				// Unity carries out a delayed Destroy right after the current Update loop and
				// before rendering, so before WaitForEndOfFrame coroutines run. Here every queued
				// destroy waits until after those coroutines, so end-of-frame code still sees
				// objects destroyed earlier in the frame. The count is read on each pass, so a
				// destroy queued while this loop runs is also carried out in this frame.
				for (int i = 0; i < _pendingDestroys.Count; i++)
				{
					Object.DestroyNow(_pendingDestroys[i]);
				}
				_pendingDestroys.Clear();
			}
			finally
			{
				_inFrame = false;
				Compact();
			}
		}

		/// <summary>
		/// Wipes the scene, the assets, Time, Input and the in-memory PlayerPrefs, without any message.
		/// Objects of the old scene compare equal to null afterwards.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject gameObject in _scene)
			{
				gameObject._destroyed = true;
				foreach (Component component in gameObject._components)
				{
					component._destroyed = true;
				}
			}
			_scene.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_pendingDestroys.Clear();
			_inFrame = false;
			QuitRequested = false;
			Resources.ResetState();
			Time.ResetState();
			Input.ResetState();
			PlayerPrefs.ResetState();
			Animator.ResetState();
			ReloadScripts();
		}

		/// <summary>
		/// As the engine reloads the script domain on each start: the static fields of the assemblies
		/// that hold scripts (MonoBehaviours) get back the values they had at the first start (an empty
		/// collection as a new empty one); readonly and constant fields keep theirs, and the engine's
		/// own are left.
		/// </summary>
		private static void ReloadScripts()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types = assembly.IsDynamic ? new Type[0] : assembly.GetTypes();
				// Unity reloads every script assembly. Here an assembly is skipped unless it
				// defines a MonoBehaviour outside the UnityEngine namespace, so the static fields
				// of an assembly with no such script keep their values across Reset.
				if (!Array.Exists(types, t => t.IsSubclassOf(typeof(MonoBehaviour)) && t.Namespace != "UnityEngine"))
				{
					continue;
				}
				foreach (Type type in types)
				{
					if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters)
					{
						continue;
					}
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object first;
						// Unity's domain reload runs the static initializers again and builds new
						// objects, readonly fields included. This loop does something else.
						// Readonly and constant fields are never touched. The values are recorded
						// when Reset first runs, so that call restores nothing, and anything
						// changed before it is what later Resets bring back. A non-empty
						// collection or any other object comes back as the same instance, with
						// every change made to it since.
						if (field.IsLiteral || field.IsInitOnly)
						{
							continue;
						}
						if (!_firstStaticValues.TryGetValue(field, out first))
						{
							_firstStaticValues[field] = field.GetValue(null);
						}
						else
						{
							ICollection collection = first as ICollection;
							bool empty = collection != null && collection.Count == 0 && !(first is Array);
							// Only an empty collection is replaced by a new instance of its type.
							// An empty array is excluded by the Array check, so it comes back as
							// the same instance.
							field.SetValue(null, empty ? Activator.CreateInstance(first.GetType()) : first);
						}
					}
				}
			}
		}

		/// <summary>
		/// What the engine does when the application closes: OnApplicationQuit, then the scene is
		/// unloaded (OnDisable, OnDestroy), then PlayerPrefs saved.
		/// </summary>
		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in _behaviours.ToArray())
			{
				if (behaviour._awoken && !behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
				{
					Call(behaviour, behaviour.Script.OnApplicationQuit, null);
				}
			}
			foreach (GameObject gameObject in _scene.ToArray())
			{
				if ((object)gameObject._transform._parent == null)
				{
					Object.DestroyNow(gameObject);
				}
			}
			PlayerPrefs.Save();
		}

		public static void SendApplicationPause(bool paused)
		{
			object[] arguments = { paused };
			foreach (MonoBehaviour behaviour in _behaviours.ToArray())
			{
				if (behaviour._awoken && !behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
				{
					Call(behaviour, behaviour.Script.OnApplicationPause, arguments);
				}
			}
		}

		internal static void AddToScene(GameObject gameObject)
		{
			_scene.Add(gameObject);
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			_behaviours.Add(behaviour);
		}

		internal static void ForgetAssets()
		{
			_scene.RemoveAll(g => g._isAsset);
			_behaviours.RemoveAll(b => b._gameObject._isAsset);
		}

		internal static void QueueDestroy(Object obj)
		{
			_pendingDestroys.Add(obj);
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject gameObject in _scene)
			{
				if (gameObject._destroyed || gameObject._isAsset || !gameObject.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(gameObject))
				{
					return gameObject;
				}
				Component component = gameObject.GetComponent(type);
				if ((object)component != null)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// The live objects of the scene that are active in the hierarchy, in creation order.
		/// </summary>
		internal static List<GameObject> ActiveSceneObjects()
		{
			List<GameObject> active = new List<GameObject>();
			foreach (GameObject gameObject in _scene)
			{
				if (!gameObject._destroyed && !gameObject._isAsset && gameObject.activeInHierarchy)
				{
					active.Add(gameObject);
				}
			}
			return active;
		}

		/// <summary>
		/// Calls a script's method; an exception is printed as the engine's console does, and the caller goes on.
		/// </summary>
		internal static object Call(MonoBehaviour target, MethodInfo method, object[] arguments)
		{
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				return null;
			}
		}

		private static void RunStarts()
		{
			// Scripts created by a Start get theirs in the same frame, before any Update.
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour behaviour in _behaviours.ToArray())
				{
					if (behaviour._started || !behaviour._enableSent || behaviour._destroyed)
					{
						continue;
					}
					behaviour._started = true;
					any = true;
					IEnumerator routine = Call(behaviour, behaviour.Script.Start, null) as IEnumerator;
					if (routine != null && !behaviour._destroyed)
					{
						StartCoroutine(behaviour, routine);
					}
				}
				if (!any)
				{
					break;
				}
			}
		}

		private static void Compact()
		{
			_scene.RemoveAll(g => g._destroyed || g._isAsset);
			_behaviours.RemoveAll(b => b._destroyed || b._gameObject._isAsset);
			_coroutines.RemoveAll(c => c._done);
			_invokes.RemoveAll(i => i.Done);
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new ArgumentNullException("routine");
			}
			if (owner._destroyed || owner._gameObject._isAsset || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine);
			owner._coroutines.Add(coroutine);
			_coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void Stop(Coroutine coroutine)
		{
			coroutine._done = true;
			coroutine._owner._coroutines.Remove(coroutine);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in owner._coroutines)
			{
				coroutine._done = true;
			}
			owner._coroutines.Clear();
		}

		private static void StepCoroutines(bool endOfFrame)
		{
			int frame = Time.frameCount;
			foreach (Coroutine coroutine in _coroutines.ToArray())
			{
				if (coroutine._done)
				{
					continue;
				}
				bool due;
				switch (coroutine._wait)
				{
					case CoroutineWait.EndOfFrame:
						due = endOfFrame;
						break;
					case CoroutineWait.NextFrame:
						due = !endOfFrame && frame > coroutine._yieldFrame;
						break;
					case CoroutineWait.Seconds:
						due = !endOfFrame && frame > coroutine._yieldFrame && Time.timeAsDouble + 1e-5 >= coroutine._resumeTime;
						break;
					default:
						due = false;
						break;
				}
				if (due)
				{
					Step(coroutine);
				}
			}
		}

		private static void Step(Coroutine coroutine)
		{
			object current;
			try
			{
				if (!coroutine._routine.MoveNext())
				{
					Finish(coroutine);
					return;
				}
				current = coroutine._routine.Current;
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				Finish(coroutine);
				return;
			}
			if (coroutine._done)
			{
				return;
			}

			coroutine._wait = CoroutineWait.NextFrame;
			coroutine._yieldFrame = Time.frameCount;
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				current = StartCoroutine(coroutine._owner, nested);
			}
			WaitForSeconds seconds = current as WaitForSeconds;
			Coroutine other = current as Coroutine;
			if (seconds != null)
			{
				coroutine._wait = CoroutineWait.Seconds;
				coroutine._resumeTime = Time.timeAsDouble + seconds._seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				coroutine._wait = CoroutineWait.EndOfFrame;
			}
			else if (other != null && !other._done)
			{
				coroutine._wait = CoroutineWait.OtherCoroutine;
				if (other._waiters == null)
				{
					other._waiters = new List<Coroutine>();
				}
				other._waiters.Add(coroutine);
			}
		}

		private static void Finish(Coroutine coroutine)
		{
			Stop(coroutine);
			if (coroutine._waiters == null)
			{
				return;
			}
			// Whoever waited for this coroutine goes on at once.
			foreach (Coroutine waiter in coroutine._waiters)
			{
				if (!waiter._done && waiter._wait == CoroutineWait.OtherCoroutine)
				{
					Step(waiter);
				}
			}
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
		{
			PendingInvoke invoke = new PendingInvoke();
			invoke.Target = target;
			invoke.MethodName = methodName;
			invoke.Due = Time.timeAsDouble + delay;
			_invokes.Add(invoke);
		}

		internal static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			foreach (PendingInvoke invoke in _invokes)
			{
				if ((object)invoke.Target == (object)target && (methodName == null || invoke.MethodName == methodName))
				{
					invoke.Done = true;
				}
			}
		}

		internal static bool IsInvoking(MonoBehaviour target, string methodName)
		{
			foreach (PendingInvoke invoke in _invokes)
			{
				if (!invoke.Done && (object)invoke.Target == (object)target && (methodName == null || invoke.MethodName == methodName))
				{
					return true;
				}
			}
			return false;
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke invoke in _invokes.ToArray())
			{
				if (invoke.Done)
				{
					continue;
				}
				if (invoke.Target._destroyed)
				{
					invoke.Done = true;
					continue;
				}
				if (Time.timeAsDouble + 1e-5 < invoke.Due)
				{
					continue;
				}
				invoke.Done = true;
				MethodInfo method = invoke.Target.Script.Find(invoke.MethodName, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + invoke.Target.GetType().Name + "." + invoke.MethodName + " couldn't be called.");
					continue;
				}
				Call(invoke.Target, method, null);
			}
		}
	}

	/// <summary>
	/// The methods of a script type that the engine calls by name, looked up once per type through the
	/// whole class chain, whatever their access level.
	/// </summary>
	internal sealed class ScriptInfo
	{
		private static readonly Dictionary<Type, ScriptInfo> _byType = new Dictionary<Type, ScriptInfo>();
		private readonly Type _type;
		private readonly Dictionary<string, MethodInfo[]> _byName = new Dictionary<string, MethodInfo[]>();
		internal readonly MethodInfo Awake;
		internal readonly MethodInfo OnEnable;
		internal readonly MethodInfo Start;
		internal readonly MethodInfo Update;
		internal readonly MethodInfo LateUpdate;
		internal readonly MethodInfo OnDisable;
		internal readonly MethodInfo OnDestroy;
		internal readonly MethodInfo OnApplicationPause;
		internal readonly MethodInfo OnApplicationQuit;

		private ScriptInfo(Type type)
		{
			_type = type;
			Awake = Find("Awake", 0);
			OnEnable = Find("OnEnable", 0);
			Start = Find("Start", 0);
			Update = Find("Update", 0);
			LateUpdate = Find("LateUpdate", 0);
			OnDisable = Find("OnDisable", 0);
			OnDestroy = Find("OnDestroy", 0);
			OnApplicationPause = Find("OnApplicationPause", 1);
			OnApplicationQuit = Find("OnApplicationQuit", 0);
		}

		internal static ScriptInfo For(Type type)
		{
			ScriptInfo info;
			if (!_byType.TryGetValue(type, out info))
			{
				info = new ScriptInfo(type);
				_byType[type] = info;
			}
			return info;
		}

		/// <summary>
		/// The methods of that name with at most one parameter, the most derived first, overridden ones left out.
		/// </summary>
		internal MethodInfo[] Methods(string name)
		{
			MethodInfo[] methods;
			if (_byName.TryGetValue(name, out methods))
			{
				return methods;
			}
			List<MethodInfo> found = new List<MethodInfo>();
			List<MethodInfo> bases = new List<MethodInfo>();
			for (Type t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != name || method.IsGenericMethodDefinition || method.GetParameters().Length > 1)
					{
						continue;
					}
					MethodInfo baseDefinition = method.GetBaseDefinition();
					if (bases.Contains(baseDefinition))
					{
						continue;
					}
					bases.Add(baseDefinition);
					found.Add(method);
				}
			}
			methods = found.ToArray();
			_byName[name] = methods;
			return methods;
		}

		internal MethodInfo Find(string name, int parameterCount)
		{
			foreach (MethodInfo method in Methods(name))
			{
				if (method.GetParameters().Length == parameterCount)
				{
					return method;
				}
			}
			return null;
		}

		/// <summary>
		/// SendMessage: a method whose one parameter takes the value (null when none was given), else a
		/// parameterless one.
		/// </summary>
		internal bool Receive(MonoBehaviour target, string name, object value)
		{
			MethodInfo chosen = null;
			object[] arguments = null;
			foreach (MethodInfo method in Methods(name))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 1 && Accepts(parameters[0].ParameterType, value))
				{
					chosen = method;
					arguments = new object[] { value };
					break;
				}
			}
			if (chosen == null)
			{
				chosen = Find(name, 0);
			}
			if (chosen == null)
			{
				return false;
			}
			EngineLoop.Call(target, chosen, arguments);
			return true;
		}

		private static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
			{
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			}
			return parameterType.IsInstanceOfType(value);
		}
	}
}
