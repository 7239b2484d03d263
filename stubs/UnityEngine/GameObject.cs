// Stand-in for the Unity engine's UnityEngine.GameObject: a named holder of components with a Transform,
// its own active flag, a tag and a layer. Activation changes send Awake/OnEnable/OnDisable to the
// scripts of every object whose activeInHierarchy changes; SendMessage calls scripts by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal readonly Transform _transform;
		internal bool _activeSelf = true;

		/// <summary>
		/// Part of a prefab asset: outside the scene, it receives no messages.
		/// </summary>
		internal bool _isAsset;

		private string _tag = "Untagged";
		private int _layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			_name = name;
			_isAsset = asset;
			_transform = new Transform();
			Attach(_transform);
			if (!asset)
			{
				EngineLoop.AddToScene(this);
			}
		}

		/// <summary>
		/// The first active object of the scene with that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			// Only an exact name matches here, whereas Unity also treats a name containing '/' as
			// a path through the hierarchy.
			return EngineLoop.ActiveSceneObjects().Find(g => g._name == name);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; (object)t != null; t = t._parent)
				{
					if (!t._gameObject._activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Any string is stored as the tag here, whereas Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		/// <summary>
		/// Any int is stored as the layer here, whereas Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get { return _layer; } set { _layer = value; } }

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (wasActive != activeInHierarchy)
			{
				PropagateActivation();
			}
		}

		/// <summary>
		/// Lets every component of this object and of its children catch up with its activeInHierarchy.
		/// </summary>
		internal void PropagateActivation()
		{
			if (_isAsset || _destroyed)
			{
				return;
			}
			foreach (Component component in _components.ToArray())
			{
				component.OnActiveChanged();
			}
			foreach (Transform child in _transform._children.ToArray())
			{
				if (child._gameObject._activeSelf)
				{
					child._gameObject.PropagateActivation();
				}
			}
		}

		/// <summary>
		/// Turns this hierarchy into an asset: taken out of the scene and made active again, silently.
		/// </summary>
		internal void MakeAsset()
		{
			_isAsset = true;
			foreach (Component component in _components)
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if ((object)behaviour != null)
				{
					behaviour._enableSent = false;
					EngineLoop.StopCoroutines(behaviour);
					EngineLoop.CancelInvokes(behaviour, null);
				}
			}
			foreach (Transform child in _transform._children)
			{
				child._gameObject.MakeAsset();
			}
			if ((object)_transform._parent == null)
			{
				_activeSelf = true;
				EngineLoop.ForgetAssets();
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
				|| componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + componentType + " to " + _name);
				return null;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (required.m_Type0 != null && !required.m_Type0.IsAbstract && (object)GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component component = AttachNew(componentType);
			component.OnActiveChanged();
			return component;
		}

		/// <summary>
		/// Creates a component the way the engine does (its field initializers run) and attaches it
		/// without any message.
		/// </summary>
		internal Component AttachNew(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			return component;
		}

		private void Attach(Component component)
		{
			component._gameObject = this;
			_components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ((object)behaviour != null && !_isAsset)
			{
				EngineLoop.Register(behaviour);
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in _components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in _components)
			{
				if (component is T)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// This object first, then its children depth first; only objects active in the hierarchy count.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			return activeInHierarchy ? FindInActiveChildren(type) : null;
		}

		private Component FindInActiveChildren(Type type)
		{
			Component component = GetComponent(type);
			if ((object)component != null)
			{
				return component;
			}
			foreach (Transform child in _transform._children)
			{
				if (child._gameObject._activeSelf)
				{
					component = child._gameObject.FindInActiveChildren(type);
					if ((object)component != null)
					{
						return component;
					}
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				CollectInChildren(found, includeInactive);
			}
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive) where T : Component
		{
			foreach (Component component in _components)
			{
				if (component is T)
				{
					found.Add((T)component);
				}
			}
			foreach (Transform child in _transform._children)
			{
				if (includeInactive || child._gameObject._activeSelf)
				{
					child._gameObject.CollectInChildren(found, includeInactive);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			Deliver(methodName, null, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Deliver(methodName, value, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(methodName, value, options, false);
		}

		public void BroadcastMessage(string methodName)
		{
			Deliver(methodName, null, SendMessageOptions.RequireReceiver, true);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			Deliver(methodName, value, SendMessageOptions.RequireReceiver, true);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(methodName, value, options, true);
		}

		private void Deliver(string methodName, object value, SendMessageOptions options, bool toChildren)
		{
			bool received = false;
			if (!_isAsset && !_destroyed && activeInHierarchy)
			{
				received = DeliverHere(methodName, value, toChildren);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		private bool DeliverHere(string methodName, object value, bool toChildren)
		{
			bool received = false;
			foreach (Component component in _components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if ((object)behaviour == null || behaviour._destroyed)
				{
					continue;
				}
				if (behaviour.Script.Receive(behaviour, methodName, value))
				{
					received = true;
				}
			}
			if (toChildren)
			{
				foreach (Transform child in _transform._children.ToArray())
				{
					if (child._gameObject._activeSelf && child._gameObject.DeliverHere(methodName, value, true))
					{
						received = true;
					}
				}
			}
			return received;
		}
	}
}
