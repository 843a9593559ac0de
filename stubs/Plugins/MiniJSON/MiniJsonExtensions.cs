// Stand-in for Prime31's MiniJSON extensions (MiniJsonExtensions), on Newtonsoft.Json: objects as Hashtable, arrays as ArrayList.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj) { return Write(obj); }

	public static string toJson(this ArrayList obj) { return Write(obj); }

	// null when the text is not a JSON object.
	public static Hashtable hashtableFromJson(this string json) { return Parse(json) as Hashtable; }

	public static ArrayList arrayListFromJson(this string json) { return Parse(json) as ArrayList; }

	static object Parse(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonTextReader r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
			{
				if (!r.Read()) return null;
				object v = Read(r);
				return r.Read() ? null : v;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	// Whole numbers as int (long when too big), others as float.
	static object Read(JsonTextReader r)
	{
		switch (r.TokenType)
		{
		case JsonToken.StartObject:
			Hashtable h = new Hashtable(StableKeys.instance);
			while (r.Read() && r.TokenType != JsonToken.EndObject)
			{
				string key = (string)r.Value;
				r.Read();
				h[key] = Read(r);
			}
			return h;
		case JsonToken.StartArray:
			ArrayList a = new ArrayList();
			while (r.Read() && r.TokenType != JsonToken.EndArray)
				a.Add(Read(r));
			return a;
		case JsonToken.Integer:
			if (r.Value is long)
			{
				long l = (long)r.Value;
				return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
			}
			return (float)Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
		case JsonToken.Float:
			return (float)Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
		default:
			return r.Value;
		}
	}

	static string Write(object obj)
	{
		StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
		using (JsonTextWriter w = new JsonTextWriter(sw))
			Write(w, obj);
		return sw.ToString();
	}

	// Dictionaries as objects, lists and arrays as arrays, numbers and bools as such, anything else as its text.
	static void Write(JsonTextWriter w, object v)
	{
		if (v == null) w.WriteNull();
		else if (v is string || v is char || v is Enum) w.WriteValue(v.ToString());
		else if (v is bool) w.WriteValue((bool)v);
		else if (v is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry e in (IDictionary)v)
			{
				w.WritePropertyName(e.Key.ToString());
				Write(w, e.Value);
			}
			w.WriteEndObject();
		}
		else if (v is IEnumerable)
		{
			w.WriteStartArray();
			foreach (object o in (IEnumerable)v)
				Write(w, o);
			w.WriteEndArray();
		}
		else if (v is IConvertible && ((IConvertible)v).GetTypeCode() >= TypeCode.SByte && ((IConvertible)v).GetTypeCode() <= TypeCode.Decimal)
			w.WriteValue(v);
		else w.WriteValue(v.ToString());
	}
}

// the engine's runtime hashes a string the same in every run, so a parsed table lists its keys in one order run after
// run; .NET randomizes string hashes per process, so the tables take a fixed hash of their own
class StableKeys : IEqualityComparer
{
	public static readonly StableKeys instance = new StableKeys();

	public new bool Equals(object a, object b) { return object.Equals(a, b); }

	public int GetHashCode(object o)
	{
		var s = o as string;
		if (s == null) return o.GetHashCode();
		var h = unchecked((int)2166136261);
		foreach (var c in s) h = unchecked((h ^ c) * 16777619);
		return h;
	}
}
