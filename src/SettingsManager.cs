/*
 * Wraps PlayerPrefs. Per-user reads and writes pass through user_key, which prefixes the global
 * user_id, so changing user_id switches which set of values is seen. Every write calls
 * PlayerPrefs.Save at once. Booleans are stored as the ints 1 and 0. The typed properties fix each
 * setting's key and default.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Local settings over PlayerPrefs. Plain keys belong to the signed-in user (prefixed with the
/// user id); *_global keys are shared by every user of the device.
/// </summary>
public class SettingsManager
{
	static string user_key(string key)
	{
		// User id "42" and key "sound_muted" give "42_sound_muted".
		return user_id + "_" + key;
	}

	/// <summary>
	/// Loads the user's sound settings.
	/// </summary>
	public static void init_settings()
	{
		// Reads under whatever user_id is stored at the time, so it loads that user's values.
		Config.sound_muted = read_bool("sound_muted", false);
		Config.music_muted = read_bool("music_muted", false);
	}

	/// <summary>
	/// No per-building settings are kept on the device, so there is nothing to drop.
	/// </summary>
	public static void reset_buildings_data()
	{
	}

	public static int read_int(string key, int def = 0) { return PlayerPrefs.GetInt(user_key(key), def); }
	public static void write_int(string key, int value) { PlayerPrefs.SetInt(user_key(key), value); PlayerPrefs.Save(); }

	/// <summary>
	/// Any non-zero stored int reads as true.
	/// </summary>
	public static bool read_bool(string key, bool def) { return read_int(key, def ? 1 : 0) != 0; }
	public static void write_bool(string key, bool value) { write_int(key, value ? 1 : 0); }

	public static string read_string(string key, string def = "") { return PlayerPrefs.GetString(user_key(key), def); }
	public static void write_string(string key, string value) { PlayerPrefs.SetString(user_key(key), value); PlayerPrefs.Save(); }

	public static bool read_bool_global(string key, bool def) { return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0; }
	public static void write_bool_global(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); PlayerPrefs.Save(); }

	public static string read_string_global(string key, string def) { return PlayerPrefs.GetString(key, def); }
	public static void write_string_global(string key, string value) { PlayerPrefs.SetString(key, value); PlayerPrefs.Save(); }

	public static string user_id
	{
		// Stored without the prefix, since user_key itself depends on this value.
		get { return read_string_global("user_id", string.Empty); }
		set { write_string_global("user_id", value); }
	}

	public static string auth_key
	{
		get { return read_string_global("auth_key", string.Empty); }
		set { write_string_global("auth_key", value); }
	}

	public static string chat_hide_data
	{
		get { return read_string("chat_hide_data", "{}"); }
		set { write_string("chat_hide_data", value); }
	}

	public static string clan_help_msg
	{
		get { return read_string("clan_help_msg", string.Empty); }
		set { write_string("clan_help_msg", value); }
	}

	public static bool friend_list_visible
	{
		get { return read_bool("friend_list_visible", true); }
		set { write_bool("friend_list_visible", value); }
	}

	public static int next_rate_dialog_time
	{
		get { return read_int("next_rate_dialog_time", 0); }
		set { write_int("next_rate_dialog_time", value); }
	}

	public static Hashtable notifications_data
	{
		get { return read_string("notifications_data", "{}").hashtableFromJson(); }
		set { write_string("notifications_data", value.toJson()); }
	}

	public static bool show_damage_float_text
	{
		get { return read_bool("show_damage_float_text", true); }
		set { write_bool("show_damage_float_text", value); }
	}

	public static float sound_volume
	{
		// Not stored at all: it is 0 while sound is muted and Config.SOUND_VOLUME otherwise.
		get { return Config.sound_muted ? 0f : Config.SOUND_VOLUME; }
	}
}
