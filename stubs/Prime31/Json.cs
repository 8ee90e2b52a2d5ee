// Stand-in for Prime31's JSON helpers (Prime31.Json, JsonObject, JsonArray): real JSON read and
// written with System.Text.Json. decode gives JsonObject for objects, JsonArray for arrays, string,
// long for whole numbers, double for other numbers, bool and null; it gives null for text that is
// not JSON. encode writes dictionaries, lists/arrays, strings, numbers, enums (as numbers), bools,
// null, and other objects by their public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return Json.encode(this);
		}
	}

	public class JsonArray : List<object>
	{
		public override string ToString()
		{
			return Json.encode(this);
		}
	}

	public static class Json
	{
		public static object decode(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return FromElement(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject obj = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						obj[p.Name] = FromElement(p.Value);
					return obj;
				case JsonValueKind.Array:
					JsonArray arr = new JsonArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.Add(FromElement(item));
					return arr;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string encode(object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object o)
		{
			if (o == null) { w.WriteNullValue(); return; }
			if (o is string s) { w.WriteStringValue(s); return; }
			if (o is bool b) { w.WriteBooleanValue(b); return; }
			if (o is char c) { w.WriteStringValue(c.ToString()); return; }
			if (o is Enum) { w.WriteNumberValue(Convert.ToInt64(o)); return; }
			if (o is float f) { WriteReal(w, f, f.ToString("R", CultureInfo.InvariantCulture)); return; }
			if (o is double d) { WriteReal(w, d, d.ToString("R", CultureInfo.InvariantCulture)); return; }
			if (o is decimal m) { w.WriteNumberValue(m); return; }
			if (o is ulong ul) { w.WriteNumberValue(ul); return; }
			if (o is IConvertible && o.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(o)); return; }
			if (o is IDictionary dict)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict)
				{
					w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(w, entry.Value);
				}
				w.WriteEndObject();
				return;
			}
			if (o is IEnumerable list)
			{
				w.WriteStartArray();
				foreach (object item in list)
					Write(w, item);
				w.WriteEndArray();
				return;
			}
			w.WriteStartObject();
			foreach (FieldInfo field in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				w.WritePropertyName(field.Name);
				Write(w, field.GetValue(o));
			}
			w.WriteEndObject();
		}

		static void WriteReal(Utf8JsonWriter w, double value, string text)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				w.WriteNullValue();
			else
				w.WriteRawValue(text, true);
		}
	}
}
