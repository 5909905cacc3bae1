// Stand-in for Boomlagoon JSON (the free JSON asset): JSONObject, JSONArray and JSONValue with the
// members fbModule.cs and DailySpinHandler.cs use, over the Prime31 stand-in's JSON reader and
// writer (one JSON code for both stand-ins). The game parses the
// text that Prime31.Json.jsonEncode writes from a Facebook reply and reads values through Obj,
// GetString/GetBoolean/GetArray/GetValue, the indexer and ToString (which gives the value's JSON
// text: a string keeps its quotes, a number is written plainly).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		// null, string, long, double, bool, JSONObject or JSONArray
		internal readonly object value;

		internal JSONValue(object value)
		{
			this.value = value;
		}

		public JSONObject Obj
		{
			get { return value as JSONObject; }
		}

		public override string ToString()
		{
			if (value is JSONObject || value is JSONArray) return value.ToString();
			return Json.encode(value);
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> values = new List<JSONValue>();

		internal void Add(JSONValue v)
		{
			values.Add(v);
		}

		public int Length
		{
			get { return values.Count; }
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return values.GetEnumerator();
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(values[i].ToString());
			}
			return sb.Append(']').ToString();
		}
	}

	public class JSONObject
	{
		private readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();
		private readonly List<string> keys = new List<string>();

		internal void Set(string key, JSONValue v)
		{
			if (!values.ContainsKey(key)) keys.Add(key);
			values[key] = v;
		}

		public bool ContainsKey(string key)
		{
			return values.ContainsKey(key);
		}

		// A missing key gives null.
		public JSONValue GetValue(string key)
		{
			JSONValue v;
			values.TryGetValue(key, out v);
			return v;
		}

		public JSONValue this[string key]
		{
			get { return GetValue(key); }
		}

		// A missing key or a value that is not a string gives an empty string.
		public string GetString(string key)
		{
			JSONValue v = GetValue(key);
			return v != null && v.value is string ? (string)v.value : string.Empty;
		}

		public bool GetBoolean(string key)
		{
			JSONValue v = GetValue(key);
			return v != null && v.value is bool && (bool)v.value;
		}

		// A missing key or a value that is not an array gives null.
		public JSONArray GetArray(string key)
		{
			JSONValue v = GetValue(key);
			return v == null ? null : v.value as JSONArray;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < keys.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(Json.encode(keys[i])).Append(':').Append(values[keys[i]].ToString());
			}
			return sb.Append('}').ToString();
		}

		// Parses a JSON object. Text that is not one well-formed object (as "null") gives null.
		public static JSONObject Parse(string jsonString)
		{
			if (jsonString == null) return null;
			try
			{
				return Wrap(Json.jsonDecode(jsonString)).Obj;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		// Prime31.Json's reader gives dictionaries, lists and plain values.
		private static JSONValue Wrap(object v)
		{
			Dictionary<string, object> d = v as Dictionary<string, object>;
			if (d != null)
			{
				JSONObject obj = new JSONObject();
				foreach (KeyValuePair<string, object> e in d) obj.Set(e.Key, Wrap(e.Value));
				return new JSONValue(obj);
			}
			List<object> l = v as List<object>;
			if (l != null)
			{
				JSONArray array = new JSONArray();
				foreach (object e in l) array.Add(Wrap(e));
				return new JSONValue(array);
			}
			return new JSONValue(v);
		}
	}
}
