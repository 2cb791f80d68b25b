// Stand-in for the Unity engine: JsonUtility, over System.Text.Json, reading and writing the fields the
// engine serializes (public or [SerializeField]; nested [Serializable] classes, arrays, List<T>).
// JsonReader is also the base of the Resources file reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				{
					WriteFields(writer, obj, 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return new JsonReader().Read(doc.RootElement, type, null);
			}
		}

		private static void WriteFields(Utf8JsonWriter w, object obj, int depth)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Engine.SerializedFields(obj.GetType()))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
		{
			if (v == null)
			{
				if (type == typeof(string)) w.WriteStringValue(""); else w.WriteNullValue();
			}
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is float f) w.WriteNumberValue(f);
			else if (v is double d) w.WriteNumberValue(d);
			else if (v is decimal m) w.WriteNumberValue(m);
			else if (v is ulong u) w.WriteNumberValue(u);
			else if (v is Enum || v.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
			else if (v is Object o)
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", o.GetInstanceID());
				w.WriteEndObject();
			}
			else if (v is IList list)
			{
				Type element = Engine.ElementType(v.GetType()) ?? typeof(object);
				w.WriteStartArray();
				foreach (object item in list)
				{
					WriteValue(w, item, element, depth + 1);
				}
				w.WriteEndArray();
			}
			else if (depth < 10) WriteFields(w, v, depth);
			else w.WriteNullValue();
		}
	}

	/// <summary>Turns JSON into values of the engine's serializable types. Object references are not kept by
	/// JsonUtility (null); the Resources reader overrides that.</summary>
	internal class JsonReader
	{
		protected virtual bool Strict { get { return false; } }

		protected virtual object ReadReference(JsonElement e, Type type, string fieldName) { return null; }

		/// <summary>Called on each class or struct after its given fields are set.</summary>
		protected virtual void Filled(object target, HashSet<string> given) { }

		internal object Read(JsonElement e, Type type, string fieldName)
		{
			// In this base reader a type derived from Object reads as null, while Unity's
			// JsonUtility.FromJson throws an ArgumentException for types derived from
			// UnityEngine.Object.
			if (typeof(Object).IsAssignableFrom(type))
			{
				return ReadReference(e, type, fieldName);
			}
			if (e.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string))
			{
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
			if (type == typeof(bool))
			{
				return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
			}
			if (type.IsEnum)
			{
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				object number = e.ValueKind == JsonValueKind.String ? (object)e.GetString()
					: type == typeof(float) || type == typeof(double) ? (object)e.GetDouble() : e.GetDecimal();
				return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
			}
			Type element = Engine.ElementType(type);
			if (element != null)
			{
				IList items = type.IsArray ? (IList)new ArrayList() : (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in e.EnumerateArray())
				{
					items.Add(Read(item, element, fieldName));
				}
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Count);
					items.CopyTo(array, 0);
					return array;
				}
				return items;
			}
			object target = Engine.Create(type);
			Fill(target, e);
			return target;
		}

		/// <summary>Sets the target's serialized fields (or, failing that, public settable properties) named in the JSON object.</summary>
		internal void Fill(object target, JsonElement obj)
		{
			Type type = target.GetType();
			HashSet<string> given = new HashSet<string>();
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				FieldInfo field = Array.Find(Engine.SerializedFields(type), f => f.Name == p.Name);
				if (field != null)
				{
					field.SetValue(target, Read(p.Value, field.FieldType, field.Name));
					given.Add(field.Name);
					continue;
				}
				// Unlike Unity's JsonUtility, which reads fields only, a JSON name with no
				// matching serialized field falls back here to a public settable property.
				PropertyInfo property = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, Read(p.Value, property.PropertyType, p.Name));
				}
				else if (Strict)
				{
					throw new InvalidDataException("No serialized field or settable property '" + p.Name + "' on " + type.FullName);
				}
			}
			Filled(target, given);
		}
	}
}
