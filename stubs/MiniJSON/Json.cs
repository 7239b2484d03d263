// Stand-in for SellariaMiniJSON.Json, the studio's copy of the MiniJSON reader/writer. The work is
// handed on to System.Text.Json; values come back in the shapes MiniJSON gives: objects as
// Dictionary<string, object>, arrays as List<object>, strings, whole numbers as long, other numbers
// as double, true/false as bool, null as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SellariaMiniJSON
{
	public static class Json
	{
		private static readonly JsonWriterOptions _writerOptions = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		/// <summary>
		/// Returns null when the text is null or not valid JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return ToObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// Writes dictionaries as objects (keys by their text), lists and arrays as arrays, numbers
		/// as numbers, enums and any other value by their text. A float or double is always written
		/// with a decimal point or an exponent, so it reads back as a double.
		/// </summary>
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, _writerOptions))
				{
					WriteValue(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToObject(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToObject(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					string text = element.GetRawText();
					long whole;
					if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out whole))
					{
						return whole;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is char)
			{
				writer.WriteStringValue(value.ToString());
			}
			else if (value is Enum)
			{
				writer.WriteStringValue(value.ToString());
			}
			else if (value is float)
			{
				WriteReal(writer, (float)value, ((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				WriteReal(writer, (double)value, ((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is decimal)
			{
				writer.WriteNumberValue((decimal)value);
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (value is ulong)
			{
				writer.WriteNumberValue((ulong)value);
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(entry.Key.ToString());
					WriteValue(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					WriteValue(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStringValue(value.ToString());
			}
		}

		/// <summary>
		/// NaN and the infinities have no JSON form and are written as null.
		/// </summary>
		private static void WriteReal(Utf8JsonWriter writer, double value, string text)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				writer.WriteNullValue();
				return;
			}
			if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
			{
				text += ".0";
			}
			writer.WriteRawValue(text);
		}
	}
}
