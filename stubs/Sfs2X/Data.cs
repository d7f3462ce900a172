// Stand-in for the SmartFoxServer 2X client API (Sfs2X.Entities.Data): typed SFSObject/SFSArray
// containers. A missing key gives the type's default; reading a key as another type than it was put
// with throws. On the wire each value is a JSON pair [tag, value] (tags: s i l d f b o a).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Only the types the game uses are declared: SmartFox's ISFSObject also has byte, short, text
	/// and typed-array getters and putters, and members such as IsNull, RemoveElement and GetDump,
	/// none of which exist here.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		void PutUtfString(string key, string val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutDouble(string key, double val);
		void PutFloat(string key, float val);
		void PutBool(string key, bool val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
		string GetUtfString(string key);
		int GetInt(string key);
		long GetLong(string key);
		double GetDouble(string key);
		float GetFloat(string key);
		bool GetBool(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);
	}

	/// <summary>
	/// As with ISFSObject, only these element types are offered; SmartFox's ISFSArray also has
	/// further types and members such as Contains, RemoveElementAt and GetDump.
	/// </summary>
	public interface ISFSArray
	{
		int Count { get; }
		int Size();
		void AddUtfString(string val);
		void AddInt(int val);
		void AddLong(long val);
		void AddDouble(double val);
		void AddFloat(float val);
		void AddBool(bool val);
		void AddSFSObject(ISFSObject val);
		void AddSFSArray(ISFSArray val);
		string GetUtfString(int index);
		int GetInt(int index);
		long GetLong(int index);
		double GetDouble(int index);
		float GetFloat(int index);
		bool GetBool(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);
	}

	/// <summary>The wire form of one typed value: [tag, value].</summary>
	internal static class Wire
	{
		internal static string TagName(char tag)
		{
			switch (tag)
			{
				case 's': return "UtfString";
				case 'i': return "Int";
				case 'l': return "Long";
				case 'd': return "Double";
				case 'f': return "Float";
				case 'b': return "Bool";
				case 'o': return "SFSObject";
				default: return "SFSArray";
			}
		}

		internal static char TagOf(object v)
		{
			if (v is int) return 'i';
			if (v is long) return 'l';
			if (v is double) return 'd';
			if (v is float) return 'f';
			if (v is bool) return 'b';
			if (v is SFSObject) return 'o';
			if (v is SFSArray) return 'a';
			if (v == null || v is string) return 's';
			throw new ArgumentException("unsupported value type " + v.GetType().Name);
		}

		internal static JsonArray Encode(char tag, object v)
		{
			JsonNode node;
			if (v == null) node = null;
			else if (tag == 'o') node = ((SFSObject)v).ToJson();
			else if (tag == 'a') node = ((SFSArray)v).ToJson();
			else if (tag == 's') node = JsonValue.Create((string)v);
			else if (tag == 'i') node = JsonValue.Create((int)v);
			else if (tag == 'l') node = JsonValue.Create((long)v);
			else if (tag == 'd') node = JsonValue.Create((double)v);
			else if (tag == 'f') node = JsonValue.Create((float)v);
			else node = JsonValue.Create((bool)v);
			return new JsonArray(JsonValue.Create(tag.ToString()), node);
		}

		internal static KeyValuePair<char, object> Decode(JsonNode pair)
		{
			JsonArray a = (JsonArray)pair;
			char tag = a[0].GetValue<string>()[0];
			JsonNode v = a[1];
			object val = null;
			if (v != null)
			{
				switch (tag)
				{
					case 's': val = v.GetValue<string>(); break;
					case 'i': val = v.GetValue<int>(); break;
					case 'l': val = v.GetValue<long>(); break;
					case 'd': val = v.GetValue<double>(); break;
					case 'f': val = v.GetValue<float>(); break;
					case 'b': val = v.GetValue<bool>(); break;
					case 'o': val = SFSObject.FromJson((JsonObject)v); break;
					case 'a': val = SFSArray.FromJson((JsonArray)v); break;
					default: throw new FormatException("unknown type tag " + tag);
				}
			}
			return new KeyValuePair<char, object>(tag, val);
		}

		internal static T Check<T>(KeyValuePair<char, object> e, char tag, string where)
		{
			if (e.Key != tag)
				throw new InvalidCastException(where + " holds a " + TagName(e.Key) + ", not a " + TagName(tag));
			return e.Value == null ? default(T) : (T)e.Value;
		}
	}

	/// <summary>
	/// There is no static SFSObject.NewInstance as SmartFox has, so objects are made with new
	/// SFSObject(); there is also no public way to turn one into JSON text or build one from it,
	/// which SmartFox's ToJson and NewFromJsonData offer.
	/// </summary>
	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, KeyValuePair<char, object>> data = new Dictionary<string, KeyValuePair<char, object>>();

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return data.Keys.ToArray(); }
		public int Size() { return data.Count; }

		private void Put(string key, char tag, object val) { data[key] = new KeyValuePair<char, object>(tag, val); }
		private T Get<T>(string key, char tag)
		{
			KeyValuePair<char, object> e;
			return data.TryGetValue(key, out e) ? Wire.Check<T>(e, tag, "key '" + key + "'") : default(T);
		}

		public void PutUtfString(string key, string val) { Put(key, 's', val); }
		public void PutInt(string key, int val) { Put(key, 'i', val); }
		public void PutLong(string key, long val) { Put(key, 'l', val); }
		public void PutDouble(string key, double val) { Put(key, 'd', val); }
		public void PutFloat(string key, float val) { Put(key, 'f', val); }
		public void PutBool(string key, bool val) { Put(key, 'b', val); }
		public void PutSFSObject(string key, ISFSObject val) { Put(key, 'o', val); }
		public void PutSFSArray(string key, ISFSArray val) { Put(key, 'a', val); }
		public string GetUtfString(string key) { return Get<string>(key, 's'); }
		public int GetInt(string key) { return Get<int>(key, 'i'); }
		public long GetLong(string key) { return Get<long>(key, 'l'); }
		public double GetDouble(string key) { return Get<double>(key, 'd'); }
		public float GetFloat(string key) { return Get<float>(key, 'f'); }
		public bool GetBool(string key) { return Get<bool>(key, 'b'); }
		public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key, 'o'); }
		public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key, 'a'); }

		internal JsonObject ToJson()
		{
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, KeyValuePair<char, object>> e in data)
				o[e.Key] = Wire.Encode(e.Value.Key, e.Value.Value);
			return o;
		}

		internal static SFSObject FromJson(JsonObject o)
		{
			SFSObject r = new SFSObject();
			if (o != null)
				foreach (KeyValuePair<string, JsonNode> e in o)
					r.data[e.Key] = Wire.Decode(e.Value);
			return r;
		}
	}

	/// <summary>
	/// SmartFox's SFSArray.NewInstance is missing too, so arrays are made with new SFSArray().
	/// </summary>
	public class SFSArray : ISFSArray
	{
		private readonly List<KeyValuePair<char, object>> data = new List<KeyValuePair<char, object>>();

		public int Count { get { return data.Count; } }
		public int Size() { return data.Count; }

		private void Add(char tag, object val) { data.Add(new KeyValuePair<char, object>(tag, val)); }
		private T Get<T>(int index, char tag) { return Wire.Check<T>(data[index], tag, "index " + index); }

		public void AddUtfString(string val) { Add('s', val); }
		public void AddInt(int val) { Add('i', val); }
		public void AddLong(long val) { Add('l', val); }
		public void AddDouble(double val) { Add('d', val); }
		public void AddFloat(float val) { Add('f', val); }
		public void AddBool(bool val) { Add('b', val); }
		public void AddSFSObject(ISFSObject val) { Add('o', val); }
		public void AddSFSArray(ISFSArray val) { Add('a', val); }
		public string GetUtfString(int index) { return Get<string>(index, 's'); }
		public int GetInt(int index) { return Get<int>(index, 'i'); }
		public long GetLong(int index) { return Get<long>(index, 'l'); }
		public double GetDouble(int index) { return Get<double>(index, 'd'); }
		public float GetFloat(int index) { return Get<float>(index, 'f'); }
		public bool GetBool(int index) { return Get<bool>(index, 'b'); }
		public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index, 'o'); }
		public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index, 'a'); }

		internal JsonArray ToJson()
		{
			JsonArray a = new JsonArray();
			foreach (KeyValuePair<char, object> e in data)
				a.Add(Wire.Encode(e.Key, e.Value));
			return a;
		}

		internal static SFSArray FromJson(JsonArray a)
		{
			SFSArray r = new SFSArray();
			foreach (JsonNode n in a)
				r.data.Add(Wire.Decode(n));
			return r;
		}
	}
}
