// Stand-in for the Unity engine's UnityEngine.Object: the base of everything the engine owns. It keeps
// the name and the instance id, makes a destroyed object compare equal to null, and does Destroy,
// FindObjectOfType and Instantiate (a deep copy of a hierarchy with its internal references remapped).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _lastInstanceId;
		private int _instanceId;
		internal string _name = string.Empty;
		internal bool _destroyed;

		/// <summary>
		/// A component has no name of its own: it reads and writes the name of its GameObject.
		/// </summary>
		public string name
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null && (object)component._gameObject != null)
				{
					return component._gameObject._name;
				}
				return _name;
			}
			set
			{
				Component component = this as Component;
				if ((object)component != null && (object)component._gameObject != null)
				{
					component._gameObject._name = value;
				}
				else
				{
					_name = value;
				}
			}
		}

		/// <summary>
		/// Unique among the objects of the run; given on first use.
		/// </summary>
		public int GetInstanceID()
		{
			if (_instanceId == 0)
			{
				_instanceId = ++_lastInstanceId;
			}
			return _instanceId;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xIsNull = (object)x == null || x._destroyed;
			bool yIsNull = (object)y == null || y._destroyed;
			if (xIsNull || yIsNull)
			{
				return xIsNull && yIsNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists._destroyed;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override string ToString()
		{
			return _destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Inside a frame the object goes at the end of the frame, after LateUpdate; outside a frame at once.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (EngineLoop.InFrame)
			{
				EngineLoop.QueueDestroy(obj);
			}
			else
			{
				DestroyNow(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// There is one scene and it is never unloaded.
		}

		public static Object FindObjectOfType(Type type)
		{
			return EngineLoop.FindObjectOfType(type);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)EngineLoop.FindObjectOfType(typeof(T));
		}

		/// <summary>
		/// Every object of that type on the active objects of the scene, in creation order.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject gameObject in EngineLoop.ActiveSceneObjects())
			{
				if (gameObject is T)
				{
					found.Add(gameObject as T);
				}
				foreach (Component component in gameObject._components)
				{
					if (component is T)
					{
						found.Add(component as T);
					}
				}
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj._destroyed)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			if ((object)gameObject != null)
			{
				Transform parent = gameObject._transform._parent;
				if ((object)parent != null)
				{
					parent._children.Remove(gameObject._transform);
					gameObject._transform._parent = null;
				}
				DestroyTree(gameObject);
				return;
			}
			Component component = obj as Component;
			if ((object)component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(component);
				if ((object)component._gameObject != null)
				{
					component._gameObject._components.RemoveAll(c => (object)c == (object)component);
				}
				return;
			}
			obj._destroyed = true;
		}

		private static void DestroyTree(GameObject gameObject)
		{
			foreach (Component component in gameObject._components.ToArray())
			{
				DestroyComponent(component);
			}
			foreach (Transform child in gameObject._transform._children.ToArray())
			{
				DestroyTree(child._gameObject);
			}
			gameObject._destroyed = true;
		}

		private static void DestroyComponent(Component component)
		{
			if (component._destroyed)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if ((object)behaviour != null && !behaviour._gameObject._isAsset)
			{
				if (behaviour._enableSent)
				{
					behaviour._enableSent = false;
					EngineLoop.Call(behaviour, behaviour.Script.OnDisable, null);
				}
				EngineLoop.StopCoroutines(behaviour);
				EngineLoop.CancelInvokes(behaviour, null);
				if (behaviour._awoken)
				{
					EngineLoop.Call(behaviour, behaviour.Script.OnDestroy, null);
				}
			}
			component._destroyed = true;
		}

		private static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject;
			if ((object)sourceRoot == null && original is Component)
			{
				sourceRoot = ((Component)original)._gameObject;
			}
			if ((object)sourceRoot == null)
			{
				Object copy = (Object)Serialization.CreatePlain(original.GetType());
				Serialization.CopyFields(original, copy, null, 0);
				copy._name = original._name + "(Clone)";
				return copy;
			}

			// The copies are built first, silently; fields are copied once every copy exists, so that
			// references inside the hierarchy can be pointed at the copies.
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copyRoot = CloneHierarchy(sourceRoot, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					Serialization.CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			copyRoot._name = sourceRoot._name + "(Clone)";
			Transform rootTransform = copyRoot._transform;
			rootTransform.localPosition = placed ? position : sourceRoot._transform.position;
			rootTransform.localRotation = placed ? rotation : sourceRoot._transform.rotation;
			if (copyRoot.activeInHierarchy)
			{
				copyRoot.PropagateActivation();
			}
			return (object)sourceRoot == (object)original ? copyRoot : map[original];
		}

		private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source._name, false);
			copy._activeSelf = source._activeSelf;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source._transform] = copy._transform;
			if ((object)parent != null)
			{
				copy._transform._parent = parent;
				parent._children.Add(copy._transform);
			}
			foreach (Component component in source._components)
			{
				if (!(component is Transform))
				{
					map[component] = copy.AttachNew(component.GetType());
				}
			}
			foreach (Transform child in source._transform._children)
			{
				CloneHierarchy(child._gameObject, copy._transform, map);
			}
			return copy;
		}
	}
}
