// Stand-in for the shared part of Prime31's plug-ins (namespace Prime31): Json (a small real JSON
// writer and reader), P31Error, Utils.logObject, the ActionExtensions.fire helpers and HTTPVerb.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET
	}

	public class P31Error
	{
		public string message { get; private set; }

		public P31Error(string message)
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}

	public static class ActionExtensions
	{
		public static void fire<T>(this Action<T> handler, T param)
		{
			if (handler != null)
			{
				handler(param);
			}
		}

		public static void fire<T, U>(this Action<T, U> handler, T param1, U param2)
		{
			if (handler != null)
			{
				handler(param1, param2);
			}
		}
	}

	public static class Utils
	{
		// Prints the object as JSON text.
		public static void logObject(object obj)
		{
			// The line goes to Engine.Print, which adds it to Engine.Lines and writes it to the
			// host's writer, rather than to Unity's Debug.Log console.
			Engine.Print("prime31 log: " + Json.encode(obj));
		}
	}

	public static class Json
	{
		public static string jsonEncode(object obj)
		{
			return encode(obj);
		}

		// Writes dictionaries as objects, lists and other collections as arrays, strings, numbers,
		// booleans and null; anything else as the string of its ToString().
		public static string encode(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object obj)
		{
			if (obj == null)
			{
				sb.Append("null");
			}
			else if (obj is string || obj is char || obj is Enum)
			{
				WriteString(sb, obj.ToString());
			}
			else if (obj is bool)
			{
				sb.Append((bool)obj ? "true" : "false");
			}
			else if (obj is float)
			{
				sb.Append(((float)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is double)
			{
				sb.Append(((double)obj).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (obj is IConvertible && obj.GetType().IsPrimitive || obj is decimal)
			{
				sb.Append(Convert.ToString(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)obj)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (obj is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)obj)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			}
			else
			{
				WriteString(sb, obj.ToString());
			}
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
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
			sb.Append('"');
		}

		// Reads JSON text: objects as Dictionary<string, object>, arrays as List<object>, whole
		// numbers as long, other numbers as double. Malformed text throws FormatException.
		public static object jsonDecode(string json)
		{
			int pos = 0;
			object value = Read(json, ref pos);
			SkipSpace(json, ref pos);
			if (pos != json.Length) throw new FormatException("trailing text in JSON at " + pos);
			return value;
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

		private static object Read(string s, ref int pos)
		{
			char c = Next(s, ref pos);
			if (c == '{')
			{
				pos++;
				Dictionary<string, object> obj = new Dictionary<string, object>();
				if (Next(s, ref pos) == '}') { pos++; return obj; }
				while (true)
				{
					if (Next(s, ref pos) != '"') throw new FormatException("expected a key at " + pos);
					string key = ReadString(s, ref pos);
					if (Next(s, ref pos) != ':') throw new FormatException("expected ':' at " + pos);
					pos++;
					obj[key] = Read(s, ref pos);
					c = Next(s, ref pos);
					pos++;
					if (c == '}') return obj;
					if (c != ',') throw new FormatException("expected ',' or '}' at " + pos);
				}
			}
			if (c == '[')
			{
				pos++;
				List<object> list = new List<object>();
				if (Next(s, ref pos) == ']') { pos++; return list; }
				while (true)
				{
					list.Add(Read(s, ref pos));
					c = Next(s, ref pos);
					pos++;
					if (c == ']') return list;
					if (c != ',') throw new FormatException("expected ',' or ']' at " + pos);
				}
			}
			if (c == '"') return ReadString(s, ref pos);
			foreach (string word in new[] { "true", "false", "null" })
			{
				if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
				{
					pos += word.Length;
					return word == "null" ? null : (object)(word == "true");
				}
			}
			int start = pos;
			while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
			string number = s.Substring(start, pos - start);
			long l;
			double d;
			if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
			if (number.Length > 0 && double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			throw new FormatException("bad value at " + start);
		}

		private static string ReadString(string s, ref int pos)
		{
			pos++;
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
				default: sb.Append(c); break;
				}
			}
		}
	}
}
