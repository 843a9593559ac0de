/*
 * Static helpers that read typed values from Hashtables decoded from server JSON. The
 * Convert-based getters take values that are already numbers or booleans. The parse-based getters
 * go through ToString for values sent as text. The section helpers pull named sub-tables, and the
 * user helpers read and rewrite the "user" table in place.
 */
using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Typed reads over the server's JSON tables, and the sections of a response (user, field, ...).
/// A missing or null key gives the default.
/// </summary>
public static class RtsHash
{
	public static string get_string(this Hashtable h, string key, string def = null)
	{
		object v = h[key];
		return v == null ? def : v.ToString();
	}

	public static int get_int(Hashtable h, string key, int def)
	{
		object v = h[key];
		// Convert.ToInt32 rounds a double to the nearest even number, so 2.5 gives 2 and 3.5 gives
		// 4.
		return v == null ? def : Convert.ToInt32(v, CultureInfo.InvariantCulture);
	}

	public static float get_float(Hashtable h, string key, float def)
	{
		object v = h[key];
		return v == null ? def : Convert.ToSingle(v, CultureInfo.InvariantCulture);
	}

	public static bool get_bool(Hashtable h, string key, bool def)
	{
		object v = h[key];
		// A string must be "true" or "false" in any case; a string such as "1" throws
		// FormatException, while a number gives true when it is non-zero.
		return v == null ? def : Convert.ToBoolean(v, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads values that may come as strings.
	/// </summary>
	public static int get_parse_int(Hashtable h, string key, int def = 0)
	{
		object v = h[key];
		// Only integer text parses. A stored double such as 3.5 becomes "3.5" and throws
		// FormatException.
		return v == null ? def : int.Parse(v.ToString(), CultureInfo.InvariantCulture);
	}

	public static long get_parse_long(Hashtable h, string key)
	{
		object v = h[key];
		return v == null ? 0L : long.Parse(v.ToString(), CultureInfo.InvariantCulture);
	}

	public static float get_parse_float(Hashtable h, string key)
	{
		object v = h[key];
		return v == null ? 0f : float.Parse(v.ToString(), CultureInfo.InvariantCulture);
	}

	public static DictionaryEntry First(Hashtable h)
	{
		// Returns the first entry in enumeration order, which need not be insertion order. An
		// empty table gives a DictionaryEntry whose key and value are null.
		foreach (DictionaryEntry de in h) return de;
		return new DictionaryEntry();
	}

	/// <summary>
	/// Chat posts carry their creation time in seconds under "time".
	/// </summary>
	public static int get_chat_message_creation_time(this Hashtable h)
	{
		return get_parse_int(h, "time", 0);
	}

	// Response sections

	public static Hashtable user(Hashtable h) { return h["user"] as Hashtable; }
	public static Hashtable current_user(Hashtable h) { return h["current_user"] as Hashtable; }
	public static Hashtable field(Hashtable h) { return h["field"] as Hashtable; }
	/// <summary>
	/// field(h) is null when the response has no "field", and indexing it then throws
	/// NullReferenceException.
	/// </summary>
	public static ArrayList field_content(Hashtable h) { return field(h)["content"] as ArrayList; }
	public static bool is_all_field(Hashtable h) { return get_bool(field(h), "all", false); }
	public static ArrayList messages(Hashtable h) { return h["messages"] as ArrayList; }
	public static ArrayList pve(Hashtable h) { return h["pve"] as ArrayList; }
	public static ArrayList upgrades(Hashtable h) { return h["upgrades"] as ArrayList; }
	public static ArrayList current_upgrades(Hashtable h) { return h["current_upgrades"] as ArrayList; }
	public static ArrayList heroes(Hashtable h) { return h["heroes"] as ArrayList; }
	public static ArrayList quests(Hashtable h) { return h["quests"] as ArrayList; }
	public static ArrayList items(Hashtable h) { return h["items"] as ArrayList; }
	public static ArrayList friends(Hashtable h) { return h["friends"] as ArrayList; }
	public static ArrayList inbox(Hashtable h) { return h["inbox"] as ArrayList; }
	public static Hashtable attack_list(Hashtable h) { return h["attack_list"] as Hashtable; }
	public static Hashtable clan_list(Hashtable h) { return h["clan_list"] as Hashtable; }

	// The user's resources inside a response

	// money is a long (User.money), so a shortfall reaches NoMoneyDialog as the long it unboxes
	public static long get_user_money(Hashtable h) { return get_parse_long(user(h), "money"); }
	public static long get_user_max_money(Hashtable h) { return get_parse_long(user(h), "max_money"); }
	public static int get_user_gold(Hashtable h) { return get_parse_int(user(h), "gold"); }
	public static int get_user_level(Hashtable h) { return get_parse_int(user(h), "level"); }
	public static int get_user_hq_level(Hashtable h) { return get_parse_int(user(h), "hq_level"); }

	public static void set_user_money(Hashtable h, long value) { user(h)["money"] = value; }
	/// <summary>
	/// The old value is parsed from its text and a boxed long is written back, so "100" plus 25 is
	/// stored as 125L and the entry changes type.
	/// </summary>
	public static void add_user_money(Hashtable h, int value) { user(h)["money"] = get_user_money(h) + value; }
	public static void add_user_gold(Hashtable h, int value) { user(h)["gold"] = get_user_gold(h) + value; }
	public static void add_user_exp(Hashtable h, int value) { user(h)["exp"] = get_parse_int(user(h), "exp") + value; }

	/// <summary>
	/// The user's counters travel as a JSON string under "counters".
	/// </summary>
	public static T get_user_counter<T>(Hashtable h, string name)
	{
		Hashtable counters = user_counters(h);
		// The cast unboxes, so T must match the stored type exactly; a different numeric type
		// throws InvalidCastException.
		return counters.ContainsKey(name) ? (T)counters[name] : default(T);
	}

	public static void set_user_counter(Hashtable h, string name, object value)
	{
		Hashtable counters = user_counters(h);
		counters[name] = value;
		// The counters are serialised again on every write, so "counters" always stays a JSON
		// string.
		user(h)["counters"] = counters.toJson();
	}

	static Hashtable user_counters(Hashtable h)
	{
		string json = get_string(user(h), "counters", "{}");
		// When parsing gives null, an empty table is used, and the next set_user_counter then
		// writes back only the new counter.
		return json.hashtableFromJson() ?? new Hashtable();
	}
}
