// Stand-in for the third-party WyrmTale JSON script: an object of named values read and written as
// JSON text (parsing and writing are handed to System.Text.Json). Objects become JSON, arrays
// object[], numbers int/long/double, so ToInt also takes numbers sent as strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace WyrmTale
{
	public class JSON
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get { object v; return fields.TryGetValue(key, out v) ? v : null; }
			set { fields[key] = value; }
		}

		/// <summary>The object as JSON text; setting it replaces the fields with the parsed text.</summary>
		public string serialized
		{
			get
			{
				var ms = new MemoryStream();
				using (var w = new Utf8JsonWriter(ms)) Write(w, this);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
			set
			{
				fields.Clear();
				JsonDocument doc;
				try { doc = JsonDocument.Parse(value); }
				catch (JsonException) { return; } // text that is no JSON (the back-end's "failed") leaves no fields
				using (doc)
				{
					JSON parsed = Read(doc.RootElement) as JSON;
					if (parsed != null) foreach (var pair in parsed.fields) fields[pair.Key] = pair.Value;
				}
			}
		}

		public JSON ToJSON(string key) { return this[key] as JSON; }
		public string ToString(string key) { object v = this[key]; return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture); }
		public int ToInt(string key) { return (int)ToDouble(this[key]); }
		public float ToFloat(string key) { return (float)ToDouble(this[key]); }
		public bool ToBoolean(string key)
		{
			object v = this[key];
			return v is bool ? (bool)v : v is string ? ((string)v == "true" || (string)v == "1") : ToDouble(v) != 0;
		}
		public T[] ToArray<T>(string key)
		{
			IEnumerable list = this[key] as IEnumerable;
			if (list == null || this[key] is string) return new T[0];
			return list.Cast<object>().Select(o => o is T ? (T)o : (T)Convert.ChangeType(o, typeof(T), CultureInfo.InvariantCulture)).ToArray();
		}
		public override string ToString() { return serialized; }

		static double ToDouble(object v)
		{
			if (v == null) return 0;
			if (v is string) { double d; return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
			if (v is bool) return (bool)v ? 1 : 0;
			return Convert.ToDouble(v, CultureInfo.InvariantCulture);
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSON j = new JSON();
					foreach (JsonProperty p in e.EnumerateObject()) j.fields[p.Name] = Read(p.Value);
					return j;
				case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					int i; long l;
					if (e.TryGetInt32(out i)) return i;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is JSON)
			{
				w.WriteStartObject();
				foreach (var pair in ((JSON)v).fields) { w.WritePropertyName(pair.Key); Write(w, pair.Value); }
				w.WriteEndObject();
			}
			else if (v is string) w.WriteStringValue((string)v);
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object o in (IEnumerable)v) Write(w, o);
				w.WriteEndArray();
			}
			else if (v is IConvertible) w.WriteNumberValue(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
			else w.WriteStringValue(v.ToString());
		}
	}
}
