// Stand-in for the Unity engine's UnityEngine.PlayerPrefs: typed key/value pairs kept in memory, read from
// and written to a JSON file whose path the host sets ({"ints": {..}, "floats": {..}, "strings": {..}}).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the preferences in a dictionary in memory and writes them to a JSON file only when
	/// Save is called with a path set, unlike Unity, which keeps them in a per-platform store and
	/// also writes them when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		private static string _filePath;

		/// <summary>
		/// The file the preferences live in. Setting it loads that file if it exists, else starts empty;
		/// null keeps them in memory only.
		/// </summary>
		public static string FilePath
		{
			get { return _filePath; }
			set
			{
				_filePath = value;
				_values.Clear();
				if (!string.IsNullOrEmpty(value) && File.Exists(value))
				{
					Load(value);
				}
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return _values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return _values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return _values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			_values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			_values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			_values[key] = value ?? string.Empty;
		}

		public static bool HasKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			_values.Remove(key);
		}

		public static void DeleteAll()
		{
			_values.Clear();
		}

		/// <summary>
		/// Writes the file (when a path is set).
		/// </summary>
		public static void Save()
		{
			if (string.IsNullOrEmpty(_filePath))
			{
				return;
			}
			string folder = Path.GetDirectoryName(Path.GetFullPath(_filePath));
			Directory.CreateDirectory(folder);
			string temporary = _filePath + ".tmp";
			using (FileStream stream = File.Create(temporary))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				writer.WriteStartObject();
				WriteSection(writer, "ints", typeof(int));
				WriteSection(writer, "floats", typeof(float));
				WriteSection(writer, "strings", typeof(string));
				writer.WriteEndObject();
			}
			File.Move(temporary, _filePath, true);
		}

		internal static void ResetState()
		{
			_values.Clear();
			_filePath = null;
		}

		private static void WriteSection(Utf8JsonWriter writer, string section, Type type)
		{
			writer.WriteStartObject(section);
			foreach (KeyValuePair<string, object> pair in _values.Where(p => p.Value.GetType() == type).OrderBy(p => p.Key, StringComparer.Ordinal))
			{
				if (pair.Value is int)
				{
					writer.WriteNumber(pair.Key, (int)pair.Value);
				}
				else if (pair.Value is float && float.IsFinite((float)pair.Value))
				{
					writer.WriteNumber(pair.Key, (float)pair.Value);
				}
				else
				{
					writer.WriteString(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
				}
			}
			writer.WriteEndObject();
		}

		private static void Load(string path)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
				{
					JsonElement root = document.RootElement;
					JsonElement section;
					if (root.TryGetProperty("ints", out section))
					{
						foreach (JsonProperty property in section.EnumerateObject())
						{
							_values[property.Name] = property.Value.GetInt32();
						}
					}
					if (root.TryGetProperty("floats", out section))
					{
						foreach (JsonProperty property in section.EnumerateObject())
						{
							_values[property.Name] = property.Value.ValueKind == JsonValueKind.String
								? float.Parse(property.Value.GetString(), CultureInfo.InvariantCulture) : property.Value.GetSingle();
						}
					}
					if (root.TryGetProperty("strings", out section))
					{
						foreach (JsonProperty property in section.EnumerateObject())
						{
							_values[property.Name] = property.Value.GetString();
						}
					}
				}
			}
			catch (Exception exception) when (exception is JsonException || exception is IOException
				|| exception is FormatException || exception is InvalidOperationException)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + path + ", starting empty: " + exception.Message);
				_values.Clear();
			}
		}
	}
}
