using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Texts by key from the langs data (LangList). The language is the user's, else the device's,
/// fixed to one the game has; a missing key reads as the key itself.
/// </summary>
public class LanguageManager
{
	const string FALLBACK_LANG = "en";

	// the language the player switched to; the user's lang becomes it when set_lang is processed
	static string _chosen_lang;

	public static string current_lang
	{
		get
		{
			if (!string.IsNullOrEmpty(_chosen_lang)) return _chosen_lang;
			if (Config.app_user != null && !string.IsNullOrEmpty(Config.app_user.lang)) return Config.app_user.lang;
			return fix_lang(current_locale);
		}
	}

	public static string current_locale
	{
		get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
	}

	/// <summary>
	/// Before the data package is ready only the languages of the local table count.
	/// </summary>
	public static string fix_lang(string lang)
	{
		if (!MonoSingleton<DataParser>.Instance.ready)
		{
			return lang != null && LangList.lang_list.ContainsKey(lang) ? lang : FALLBACK_LANG;
		}
		return Array.IndexOf(SharedConfig.avaliable_language, lang) >= 0 ? lang : SharedConfig.default_language;
	}

	public static string get_key(string key, params object[] args)
	{
		Hashtable texts;
		LangList.lang_list.TryGetValue(current_lang, out texts);
		object text = key == null || texts == null ? null : texts[key];
		string result = text == null ? key : text.ToString();
		if (result != null && args != null && args.Length > 0) result = string.Format(result, args);
		return result;
	}

	/// <summary>
	/// One of the comma-separated texts of the key, picked at random.
	/// </summary>
	public static string get_rand_by_key(string key)
	{
		string[] variants = get_key(key).Split(',');
		return variants[UnityEngine.Random.Range(0, variants.Length)].Trim();
	}

	/// <summary>
	/// Switches to the next available language, tells the server and relabels the GUI.
	/// </summary>
	public static void next_lang()
	{
		string[] langs = SharedConfig.avaliable_language;
		string lang = langs[(Array.IndexOf(langs, current_lang) + 1) % langs.Length];
		// the user's lang is left to set_lang's turbo, which sends only a changed language
		_chosen_lang = lang;
		Config.request_queue.add_queued_command("set_lang", new Hashtable { { "lang", lang } });
		Config.gui_manager.update_gui_language();
	}
}
