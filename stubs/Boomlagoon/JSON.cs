// Stand-in for Boomlagoon JSON (Boomlagoon.JSON): JSONObject, JSONArray and JSONValue, parsed through
// System.Text.Json and written back as JSON text. Parse gives null for text that is not JSON of
// that kind.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		object value;

		/// <summary>
		/// Values come only through the implicit conversions, since this constructor is private;
		/// Boomlagoon's JSONValue has public constructors.
		/// </summary>
		JSONValue(object value) { this.value = value; }

		public JSONObject Obj { get { return value as JSONObject; } }
		public double Number { get { return value is double d ? d : 0.0; } }
		/// <summary>
		/// Str and Array are internal and there is no Boolean property, unlike Boomlagoon's public
		/// Str, Array and Boolean.
		/// </summary>
		internal string Str { get { return value as string; } }
		internal JSONArray Array { get { return value as JSONArray; } }

		public static implicit operator JSONValue(string s) { return new JSONValue(s); }
		public static implicit operator JSONValue(double d) { return new JSONValue(d); }
		public static implicit operator JSONValue(bool b) { return new JSONValue(b); }
		public static implicit operator JSONValue(JSONObject o) { return new JSONValue(o); }
		public static implicit operator JSONValue(JSONArray a) { return new JSONValue(a); }

		internal static JSONValue From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return JSONObject.From(e);
				case JsonValueKind.Array: return JSONArray.From(e);
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return new JSONValue(null);
			}
		}

		internal static JsonElement? Read(string text, JsonValueKind kind)
		{
			try
			{
				JsonElement e = JsonDocument.Parse(text).RootElement;
				return e.ValueKind == kind ? e : (JsonElement?)null;
			}
			catch (JsonException) { return null; }
		}

		public override string ToString()
		{
			if (value is double d) return d.ToString("R", CultureInfo.InvariantCulture);
			if (value is bool b) return b ? "true" : "false";
			if (value is string s) return JsonSerializer.Serialize(s);
			return value == null ? "null" : value.ToString();
		}
	}

	public class JSONObject
	{
		Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		public void Add(string key, JSONValue value) { values[key] = value; }
		JSONValue Get(string key) { return values.TryGetValue(key, out JSONValue v) ? v : null; }
		public string GetString(string key) { return Get(key)?.Str; }
		public double GetNumber(string key) { return Get(key)?.Number ?? 0.0; }
		public JSONArray GetArray(string key) { return Get(key)?.Array; }

		public static JSONObject Parse(string text)
		{
			JsonElement? e = JSONValue.Read(text, JsonValueKind.Object);
			return e == null ? null : From(e.Value);
		}

		internal static JSONObject From(JsonElement e)
		{
			JSONObject o = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject()) o.Add(p.Name, JSONValue.From(p.Value));
			return o;
		}

		public override string ToString()
		{
			return "{" + string.Join(",", values.Select(v => JsonSerializer.Serialize(v.Key) + ":" + v.Value)) + "}";
		}
	}

	public class JSONArray
	{
		List<JSONValue> values = new List<JSONValue>();

		public int Length { get { return values.Count; } }
		public JSONValue this[int index] { get { return values[index]; } }
		public void Add(JSONValue value) { values.Add(value); }

		public static JSONArray Parse(string text)
		{
			JsonElement? e = JSONValue.Read(text, JsonValueKind.Array);
			return e == null ? null : From(e.Value);
		}

		internal static JSONArray From(JsonElement e)
		{
			JSONArray a = new JSONArray();
			foreach (JsonElement x in e.EnumerateArray()) a.Add(JSONValue.From(x));
			return a;
		}

		public override string ToString() { return "[" + string.Join(",", values) + "]"; }
	}
}
