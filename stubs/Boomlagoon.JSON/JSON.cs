// Stand-in for Boomlagoon JSON (the free JSON asset): JSONObject, JSONArray and JSONValue with the
// members fbModule.cs and DailySpinHandler.cs use, over a small real parser. The game parses the
// text that Prime31.Json.jsonEncode writes from a Facebook reply and reads values through Obj,
// GetString/GetBoolean/GetArray/GetValue, the indexer and ToString (which gives the value's JSON
// text: a string keeps its quotes, a number is written plainly).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		// null, string, double, bool, JSONObject or JSONArray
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
			if (value == null) return "null";
			if (value is string) return JSONObject.Quote((string)value);
			if (value is double) return ((double)value).ToString("R", CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? "true" : "false";
			return value.ToString();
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
				sb.Append(Quote(keys[i])).Append(':').Append(values[keys[i]].ToString());
			}
			return sb.Append('}').ToString();
		}

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
				}
			}
			return sb.Append('"').ToString();
		}

		// Parses a JSON object. Text that is not one well-formed object (as "null") gives null.
		public static JSONObject Parse(string jsonString)
		{
			if (jsonString == null) return null;
			try
			{
				int pos = 0;
				JSONValue v = ReadValue(jsonString, ref pos);
				SkipSpace(jsonString, ref pos);
				if (pos != jsonString.Length) return null;
				return v.Obj;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
		}

		private static char Next(string s, ref int pos)
		{
			SkipSpace(s, ref pos);
			if (pos >= s.Length) throw new FormatException("unexpected end of JSON");
			return s[pos];
		}

		private static void Expect(string s, ref int pos, char c)
		{
			if (Next(s, ref pos) != c) throw new FormatException("expected '" + c + "' at " + pos);
			pos++;
		}

		private static JSONValue ReadValue(string s, ref int pos)
		{
			char c = Next(s, ref pos);
			if (c == '{')
			{
				pos++;
				JSONObject obj = new JSONObject();
				if (Next(s, ref pos) == '}') { pos++; return new JSONValue(obj); }
				while (true)
				{
					if (Next(s, ref pos) != '"') throw new FormatException("expected a key at " + pos);
					string key = ReadString(s, ref pos);
					Expect(s, ref pos, ':');
					obj.Set(key, ReadValue(s, ref pos));
					c = Next(s, ref pos);
					pos++;
					if (c == '}') return new JSONValue(obj);
					if (c != ',') throw new FormatException("expected ',' or '}' at " + pos);
				}
			}
			if (c == '[')
			{
				pos++;
				JSONArray array = new JSONArray();
				if (Next(s, ref pos) == ']') { pos++; return new JSONValue(array); }
				while (true)
				{
					array.Add(ReadValue(s, ref pos));
					c = Next(s, ref pos);
					pos++;
					if (c == ']') return new JSONValue(array);
					if (c != ',') throw new FormatException("expected ',' or ']' at " + pos);
				}
			}
			if (c == '"') return new JSONValue(ReadString(s, ref pos));
			if (ReadWord(s, ref pos, "true")) return new JSONValue(true);
			if (ReadWord(s, ref pos, "false")) return new JSONValue(false);
			if (ReadWord(s, ref pos, "null")) return new JSONValue(null);
			return new JSONValue(ReadNumber(s, ref pos));
		}

		private static bool ReadWord(string s, ref int pos, string word)
		{
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
			pos += word.Length;
			return true;
		}

		private static double ReadNumber(string s, ref int pos)
		{
			int start = pos;
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
			double d;
			if (pos == start || !double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				throw new FormatException("bad value at " + start);
			}
			return d;
		}

		private static string ReadString(string s, ref int pos)
		{
			pos++; // opening quote
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				if (pos >= s.Length) throw new FormatException("unterminated string");
				char c = s[pos++];
				if (c == '"') return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= s.Length) throw new FormatException("unterminated string");
				c = s[pos++];
				switch (c)
				{
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'u':
					if (pos + 4 > s.Length) throw new FormatException("bad \\u escape");
					sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
					break;
				default: sb.Append(c); break; // \" \\ \/
				}
			}
		}
	}
}
