// Stand-in for the Unity engine's UnityEngine.Resources (with ScriptableObject and TextAsset): assets by
// path. A path resolves to an asset the host registered, else to a file under the Resources root
// (<path>.txt is a TextAsset, <path>.json a data asset or a one-script prefab), else, for art, to a blank
// placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> _placeholders = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> _scriptTypes = new Dictionary<string, Type>();
		private static string _root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// The folder of the game's data files.
		/// </summary>
		public static string Root { get { return _root; } set { _root = value; } }

		/// <summary>
		/// Makes an asset loadable by path. A GameObject (or a component's GameObject) becomes a prefab:
		/// its hierarchy leaves the scene, gets no more messages, and its root is active again (silently).
		/// </summary>
		public static void Register(string path, Object asset)
		{
			GameObject root = asset as GameObject;
			if ((object)root == null && asset is Component)
			{
				root = ((Component)asset)._gameObject;
			}
			if ((object)root != null)
			{
				root.MakeAsset();
			}
			_assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!_assets.TryGetValue(path, out asset))
			{
				asset = LoadFile(path);
				if ((object)asset != null)
				{
					_assets[path] = asset;
				}
			}
			if ((object)asset != null)
			{
				if (systemTypeInstance.IsInstanceOfType(asset))
				{
					return asset;
				}
				if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					return ((GameObject)asset).GetComponent(systemTypeInstance);
				}
			}
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance) || typeof(Sprite).IsAssignableFrom(systemTypeInstance)
				|| typeof(RuntimeAnimatorController).IsAssignableFrom(systemTypeInstance))
			{
				return Placeholder(path, systemTypeInstance);
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void ResetState()
		{
			foreach (Object asset in _assets.Values)
			{
				GameObject root = asset as GameObject;
				if ((object)root == null && asset is Component)
				{
					root = ((Component)asset)._gameObject;
				}
				if ((object)root != null)
				{
					Object.DestroyNow(root);
				}
			}
			_assets.Clear();
			_placeholders.Clear();
		}

		private static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object placeholder;
			if (!_placeholders.TryGetValue(key, out placeholder))
			{
				placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = LastSegment(path);
				_placeholders[key] = placeholder;
			}
			return placeholder;
		}

		private static Object LoadFile(string path)
		{
			string file = Path.Combine(_root, path);
			if (File.Exists(file + ".txt"))
			{
				TextAsset text = new TextAsset(File.ReadAllText(file + ".txt"));
				text.name = LastSegment(path);
				return text;
			}
			if (File.Exists(file + ".json"))
			{
				return LoadJson(path, file + ".json");
			}
			return null;
		}

		/// <summary>
		/// The JSON object's "m_Script" names the class: a ScriptableObject is created and filled; a script
		/// becomes a prefab holding that one component, filled, on a GameObject named after the file.
		/// </summary>
		private static Object LoadJson(string path, string file)
		{
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			options.CommentHandling = JsonCommentHandling.Skip;
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), options))
			{
				JsonElement root = document.RootElement;
				JsonElement script;
				if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("m_Script", out script) || script.ValueKind != JsonValueKind.String)
				{
					Debug.LogError("Resources: " + file + " names no class in m_Script.");
					return null;
				}
				Type type = FindScriptType(script.GetString());
				string name = LastSegment(path);
				if (type != null && typeof(ScriptableObject).IsAssignableFrom(type))
				{
					ScriptableObject data = ScriptableObject.CreateInstance(type);
					Serialization.Fill(data, root, 0);
					data.name = name;
					return data;
				}
				if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				{
					GameObject prefab = new GameObject(name, true);
					Serialization.Fill(prefab.AttachNew(type), root, 0);
					return prefab;
				}
				Debug.LogError("Resources: " + file + " names " + script.GetString() + ", which is no ScriptableObject or script class.");
				return null;
			}
		}

		private static Type FindScriptType(string name)
		{
			Type type;
			if (_scriptTypes.TryGetValue(name, out type))
			{
				return type;
			}
			type = SearchLoaded(name);
			if (type == null && Assembly.GetEntryAssembly() != null)
			{
				foreach (AssemblyName reference in Assembly.GetEntryAssembly().GetReferencedAssemblies())
				{
					Assembly.Load(reference);
				}
				type = SearchLoaded(name);
			}
			_scriptTypes[name] = type;
			return type;
		}

		private static Type SearchLoaded(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name, false);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		private static string LastSegment(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	public class TextAsset : Object
	{
		private readonly string _text;

		internal TextAsset(string text)
		{
			_text = text;
		}

		public string text { get { return _text; } }
	}
}
