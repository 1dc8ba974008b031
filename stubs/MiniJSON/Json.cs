// Stands in for the MiniJSON library: JSON text to and from IDictionary, List<object>, long, double, bool and string,
// done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>
		/// Objects come back as Dictionary&lt;string,object&gt;, arrays as List&lt;object&gt;, whole numbers as long.
		/// Trailing NUL characters are ignored; malformed text gives null.
		/// </summary>
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json.TrimEnd('\0'))) {
					return Read(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.GetRawText().IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		/// <summary>
		/// Writes dictionaries (keys as text), lists and arrays, strings, bools, numbers and null; anything else as its
		/// text.
		/// </summary>
		public static string Serialize(object obj) {
			using (MemoryStream ms = new MemoryStream()) {
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, Options)) Write(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v) {
			if (v == null) w.WriteNullValue();
			else if (v is string || v is char) w.WriteStringValue(v.ToString());
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry d in (IDictionary)v) {
					w.WritePropertyName(d.Key.ToString());
					Write(w, d.Value);
				}
				w.WriteEndObject();
			} else if (v is IEnumerable) {
				w.WriteStartArray();
				foreach (object item in (IEnumerable)v) Write(w, item);
				w.WriteEndArray();
			} else if (v is float || v is double) {
				double d = Convert.ToDouble(v);
				if (!double.IsFinite(d)) w.WriteNullValue();
				else if (v is float) w.WriteNumberValue((float)v);
				else w.WriteNumberValue(d);
			} else if (v is decimal) w.WriteNumberValue((decimal)v);
			else if (v is ulong) w.WriteNumberValue((ulong)v);
			else if (v is IConvertible && v.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else w.WriteStringValue(v.ToString());
		}
	}
}
