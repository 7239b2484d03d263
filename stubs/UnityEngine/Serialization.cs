// Stand-in for the Unity engine's serializer, used where the engine uses it: Instantiate copies the
// serialized fields of each component, and Resources fills data assets from JSON. Serialized fields are
// the public instance fields without [NonSerialized] and the others with [SerializeField], through the
// whole class chain, of a type the engine can store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class Serialization
	{
		private const int MaxDepth = 8;
		private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (_fields.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType))
					{
						found.Add(field);
					}
				}
			}
			fields = found.ToArray();
			_fields[type] = fields;
			return fields;
		}

		private static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return type != typeof(IntPtr) && type != typeof(UIntPtr);
			}
			if (type.IsArray)
			{
				// An array counts whenever its element type passes this test, so an array of
				// arrays or of lists is serialized here too, while Unity's serializer skips such
				// nested containers.
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (IsList(type))
			{
				// A list of lists or of arrays counts here as well, unlike in Unity, whose
				// serializer does not store a container inside a container.
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			if (type.IsGenericType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)
				|| type.Assembly == typeof(object).Assembly)
			{
				return false;
			}
			return (type.IsValueType && type.Namespace == "UnityEngine") || type.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		/// <summary>
		/// A new instance as the engine makes one: the parameterless constructor if any (field initializers run).
		/// </summary>
		internal static object CreatePlain(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// Instantiate

		/// <summary>
		/// Copies the serialized fields; engine objects found in the map are replaced by their copies.
		/// </summary>
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo field in SerializedFields(source.GetType()))
			{
				field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, depth));
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			// A null array, list or serializable class stays null in the copy, while Unity's
			// serializer stores no null for these and gives the copy an empty array or list or a
			// new instance.
			if (value == null)
			{
				return null;
			}
			Object engineObject = value as Object;
			if ((object)engineObject != null)
			{
				Object copy;
				return map != null && map.TryGetValue(engineObject, out copy) ? copy : value;
			}
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && type.Namespace == "UnityEngine"))
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return type.IsValueType ? value : null;
			}
			if (type.IsArray)
			{
				Type elementType = type.GetElementType();
				Array source = (Array)value;
				Array array = Array.CreateInstance(elementType, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					array.SetValue(CopyValue(source.GetValue(i), elementType, map, depth + 1), i);
				}
				return array;
			}
			if (IsList(type))
			{
				Type elementType = type.GetGenericArguments()[0];
				IList source = (IList)value;
				IList list = (IList)Activator.CreateInstance(type, source.Count);
				foreach (object item in source)
				{
					list.Add(CopyValue(item, elementType, map, depth + 1));
				}
				return list;
			}
			// A serializable struct or class: its serialized fields, copied the same way.
			object instance = type.IsValueType ? value : CreatePlain(type);
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}

		// JSON data assets

		/// <summary>
		/// Sets the serialized fields named in the JSON object; the others keep their initial values.
		/// </summary>
		internal static void Fill(object target, JsonElement json, int depth)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				return;
			}
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				JsonElement value;
				object result;
				if (json.TryGetProperty(field.Name, out value) && TryRead(value, field.FieldType, field.GetValue(target), depth, out result))
				{
					field.SetValue(target, result);
				}
			}
		}

		private static bool TryRead(JsonElement json, Type type, object current, int depth, out object result)
		{
			result = current;
			try
			{
				if (json.ValueKind == JsonValueKind.Null)
				{
					result = null;
					return !type.IsValueType;
				}
				if (type == typeof(string))
				{
					result = json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
					return true;
				}
				if (type == typeof(bool))
				{
					result = json.ValueKind == JsonValueKind.True
						|| (json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0)
						|| (json.ValueKind == JsonValueKind.String && bool.Parse(json.GetString()));
					return true;
				}
				if (type.IsEnum)
				{
					result = json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
					return true;
				}
				if (type.IsPrimitive)
				{
					long whole;
					if (json.ValueKind == JsonValueKind.Number && json.TryGetInt64(out whole))
					{
						result = Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
						return true;
					}
					double number = json.ValueKind == JsonValueKind.String
						? double.Parse(json.GetString(), CultureInfo.InvariantCulture) : json.GetDouble();
					result = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
					return true;
				}
				if (typeof(Object).IsAssignableFrom(type) || depth >= MaxDepth)
				{
					return false;
				}
				if (type.IsArray || IsList(type))
				{
					if (json.ValueKind != JsonValueKind.Array)
					{
						return false;
					}
					Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
					foreach (JsonElement item in json.EnumerateArray())
					{
						object element;
						TryRead(item, elementType, null, depth + 1, out element);
						items.Add(element == null && elementType.IsValueType ? Activator.CreateInstance(elementType) : element);
					}
					if (type.IsArray)
					{
						Array array = Array.CreateInstance(elementType, items.Count);
						items.CopyTo(array, 0);
						result = array;
					}
					else
					{
						result = items;
					}
					return true;
				}
				object instance = current ?? CreatePlain(type);
				Fill(instance, json, depth + 1);
				result = instance;
				return true;
			}
			catch (Exception exception) when (exception is FormatException || exception is InvalidOperationException
				|| exception is ArgumentException || exception is OverflowException || exception is InvalidCastException)
			{
				Debug.LogWarning("Cannot read " + json.GetRawText() + " as " + type.Name + ": " + exception.Message);
				result = current;
				return false;
			}
		}
	}
}
