/*
 * Sends analytics events to a configurable HTTP statistics server and handles partner install and
 * postback tracking. Each public track method builds a Hashtable of fields and hands it to send.
 * send drops everything until init has stored a server and key; otherwise it tags the table with
 * an event type and starts a coroutine that POSTs a form built by makeVars, carrying the app key
 * and the current user id. trackLaunch hashes and stores the user id, then arms the 60-second
 * session ping that Update fires. The reply to trackPInstall is parsed and its partner fields
 * saved through SettingsManager; trackPostback reads them back and sends only when a partner is
 * stored.
 */
using System;
using Hashtable = System.Collections.Hashtable;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using TapjoyUnity;

using DamienG.Security.Cryptography;
using Object = System.Object;

public class DORDAVIOStatistics : MonoSingleton<DORDAVIOStatistics> {
public const string LAUNCH = "launch";
public const string SESSION = "session";
public const string PAYMENT = "payment";
public const string AD_COMPANIES = "ad-companies";
public const string REQUEST = "request";
public const string POST = "post";
public const string CPU = "cpu";
public const string MISSION = "mission";
public const string CUSTOM = "custom";
public const string POSTBACK = "postback";
public const string PINSTALL = "pinstall";
	/// <summary>
	/// APP_KEY and STAT_SERVER are static and replaced by init; events raised before init are
	/// dropped by send rather than going to these defaults.
	/// </summary>
	private static string APP_KEY = "YOUR_APP_KEY";
	private static string STAT_SERVER = "https://statistics.stats-host.example/track.php";

	/// <summary>
	/// Starts at float.MaxValue so Update never fires a session event until startSessionTracking
	/// sets a real deadline.
	/// </summary>
	private float _next_update_interval = float.MaxValue;

	/// <summary>
	/// Static and read by every form makeVars builds; it stays "0" until update_user_id runs.
	/// </summary>
	private static string _user = "0";
	private bool _inited;

	public void init(string server, string app_key)
	{
		APP_KEY = app_key;
		STAT_SERVER = server;
		_inited = true;
	}

	/// <summary>
	/// The user id is set before the table is built, so the launch event and every later send carry
	/// the new id. ref and type are added only for a non-empty referal, and session pings are armed
	/// after the launch is queued.
	/// </summary>
	public void trackLaunch(string user, int gender = -1, int age = -1, int friends = -1, string who_invite = null, string c_code = null, string ab_group = null, string referal = null, string type = null)
	{
		update_user_id(user);

		Hashtable new_hash = new Hashtable();

		new_hash.Add("user_", _user);
		new_hash.Add("gender", gender);
		new_hash.Add("age", age);
		new_hash.Add("friends", friends);
		new_hash.Add("who_invite_", who_invite);
		new_hash.Add("ab_group", ab_group);

		if (!string.IsNullOrEmpty(referal)) {
			new_hash["ref"] = referal;
			new_hash["type"] = type;
		}
		send(LAUNCH, new_hash);
		startSessionTracking();
	}

	public void update_user_id(string user_id)
	{
		_user = network_user_id(user_id);
	}

	public void startSessionTracking()
	{
		_next_update_interval = Time.time + 60.0f;
	}

	public void Update()
	{
		// Checked every frame. Once Time.time passes the deadline, one session event is sent and
		// the next deadline is set 60 seconds after the current frame, so a long stall yields a
		// single ping rather than several.
		if (_next_update_interval < Time.time) {
			trackSession();
			_next_update_interval = Time.time + 60.0f;
		}
	}

	private void trackSession()
	{
		send(SESSION, new Hashtable());
	}

	public void trackCustom(string type, string add = "", int add2 = 0)
	{
		Hashtable new_hash = new Hashtable();
		new_hash.Add("type", type);
		new_hash.Add("add", add);
		new_hash.Add("add2", add2);
		send(CUSTOM, new_hash);
	}

	public void trackCounter(string type)
	{
		Hashtable new_hash = new Hashtable();
		new_hash.Add("type", type);
		send(CUSTOM, new_hash);
	}

	public void trackPayment(int price, int amount, int level, bool real, string itemId = "-1", string ab_group = null)
	{
		Hashtable new_hash = new Hashtable();

		new_hash.Add("price", price);
		new_hash.Add("amount", amount);
		new_hash.Add("level", level);
		new_hash.Add("real", real);
		new_hash.Add("item_", itemId);
		new_hash.Add("ab_group", ab_group);
		send(PAYMENT, new_hash);
	}

	public void trackAdCompanies(string referal, string type)
	{
		// A missing referal sends nothing at all.
		if (string.IsNullOrEmpty(referal)) {
			return;
		}
		Hashtable new_hash = new Hashtable();

		new_hash.Add("ref", referal);
		new_hash.Add("type", type);
		send(AD_COMPANIES, new_hash);
	}

	public void trackRequest(string user_from, string user_to)
	{
		Hashtable new_hash = new Hashtable();

		new_hash.Add("user_from_", user_from);
		new_hash.Add("user_to_", user_to);
		send(REQUEST, new_hash);
	}

	public void trackPost(string type = null)
	{
		// Caps type at 100 characters; a null type passes through and makeVars sends it as an
		// empty field.
		if (type != null && type.Length > 100) {
			type = type.Substring(0, 100);
		}
		Hashtable new_hash = new Hashtable();

		new_hash.Add("type", type);
		send(AD_COMPANIES, new_hash);
	}

	public void trackCpu(int gender = -1, int age = -1, int friends = -1, string c_code = null, int level = -1)
	{
		Hashtable new_hash = new Hashtable();

		new_hash.Add("gender", gender);
		new_hash.Add("age", age);
		new_hash.Add("friends", friends);
		new_hash.Add("c_code", c_code);
		new_hash.Add("level", level);
		send(CPU, new_hash);
	}

	public void trackMission(string event_type, string mission)
	{
		Hashtable new_hash = new Hashtable();

		new_hash.Add("event_type", event_type);
		new_hash.Add(MISSION, mission);
		send(MISSION, new_hash);

		// After the mission event, missions "3", "6" and "9" also trigger the postbacks "1lvl",
		// "3lvl" and "5lvl"; trackPostback ignores them unless a partner has been stored.
		switch (mission)
		{
		case "3":
			trackPostback("1lvl");
			break;
		case "6":
			trackPostback("3lvl");
			break;
		case "9":
			trackPostback("5lvl");
			break;
		}
	}

	public void trackPInstall(string refferer)
	{
		Hashtable extraFields = new Hashtable();

		extraFields.Add("referrer", refferer);
		// Whole seconds since 1970-01-01, truncated to int.
		extraFields.Add("localUnixTime", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
		extraFields.Add("language", LanguageManager.current_lang);
		extraFields.Add("manufacturer", SystemInfo.deviceModel);
		extraFields.Add("os", SystemInfo.operatingSystem);
		extraFields.Add("screenDPI", Screen.dpi);
		extraFields.Add("screenResolutionX", Screen.width);
		extraFields.Add("screenResolutionY", Screen.height);

		// pinstallResult runs only when the request, or a redirected retry of it, succeeds.
		send(PINSTALL, extraFields, pinstallResult);
	}

	private void pinstallResult(string data)
	{
		// Stores the four values from the JSON reply, then sends the install postback, which reads
		// them straight back from settings.
		Hashtable hash = MiniJsonExtensions.hashtableFromJson(data);

		var userCountry = RtsHash.get_string(hash, "userCountry");
		var click_id = RtsHash.get_string(hash, "click_id");
		var aff_sub = RtsHash.get_string(hash, "aff_sub");
		var partner = RtsHash.get_string(hash, "partner");
		
		SettingsManager.write_string("s2s_userCountry", userCountry);
		SettingsManager.write_string("s2s_click_id", click_id);
		SettingsManager.write_string("s2s_aff_sub", aff_sub);
		SettingsManager.write_string("s2s_partner", partner);

		trackPostback("install");
	}

	public void trackPostback(string type)
	{
		var userCountry = SettingsManager.read_string("s2s_userCountry");
		var click_id = SettingsManager.read_string("s2s_click_id");
		var aff_sub = SettingsManager.read_string("s2s_aff_sub");
		var partner = SettingsManager.read_string("s2s_partner");

		// Without a stored partner nothing is sent, so postbacks stay off until a pinstall reply
		// has saved one.
		if (string.IsNullOrEmpty(partner))
			return;

		Hashtable extraFields = new Hashtable();

		extraFields.Add("type", type);
		extraFields.Add("partner", partner);
		extraFields.Add("userCountry", userCountry);
		extraFields.Add("device", "Android");
		extraFields.Add("click_id", click_id);
		extraFields.Add("aff_sub", aff_sub);
		send(POSTBACK, extraFields);
	}


	private delegate void DORDAVIOResult(string data);

	private void send(string eventType, Hashtable args, DORDAVIOResult callback = null)
	{
		if (!_inited) {
			Debug.Log("DORDAVIO stat disabled");
			return;
		}

		// Overwrites any "event" key already in args; this field is what separates the event kinds
		// on the server side.
		args["event"] = eventType;

		StartCoroutine(send_coroutine(STAT_SERVER, makeVars(args), callback));
	}

	private IEnumerator send_coroutine(string url, WWWForm vars, DORDAVIOResult callback)
	{
		WWW request = null;

		// A null form makes a plain GET, which is how redirect retries are issued.
		if (vars != null) {
			request = new WWW(url, vars);
		} else {
			request = new WWW(url);
		}

		yield return request;

		if (!string.IsNullOrEmpty(request.error)) {
			// Only an error whose STATUS header contains "302 Mov" and that carries a
			// UNITY-LOCATION header is retried, as a GET to that location with the same callback.
			// Other failures are dropped, and the callback is not called.
			if (request.responseHeaders.ContainsKey("STATUS") && request.responseHeaders["STATUS"].Contains("302 Mov")) {
				if (request.responseHeaders.ContainsKey("UNITY-LOCATION")) {
					StartCoroutine(send_coroutine(request.responseHeaders["UNITY-LOCATION"], null, callback));
				}
			}
		} else if (callback != null) {
			callback(request.text);
		}
	}

	private WWWForm makeVars(Hashtable args)
	{
		WWWForm post_vars = new WWWForm();
		post_vars.AddField("app_key", APP_KEY);
		post_vars.AddField("user_", _user);

		foreach (DictionaryEntry item in args) {
			// Null values become empty strings, and other values use ToString, so a bool arrives
			// as "True" or "False" and an int as its decimal text.
			string value = item.Value == null ? string.Empty : item.Value.ToString();
			post_vars.AddField(item.Key.ToString(), value);
		}
		return post_vars;
	}

	/// <summary>
	/// On mobile, the id becomes the decimal form of its CRC-32. Each hash byte is written as two
	/// hex digits and the string is parsed as a uint; for example, bytes 12 34 56 78 give
	/// "12345678" and then "305419896". On other platforms, the id is returned unchanged.
	/// </summary>
	private static string network_user_id(string userId)
	{
		if (Config.is_mobile) {
			var crc = new Crc32();
			String hash = String.Empty;
			foreach (byte bytes in crc.ComputeHash(userId.GetBytes())) {
				hash += bytes.ToString("x2").ToLower();
			}
			return Convert.ToUInt32(hash, 16).ToString();
		} else {
			return userId.ToString();
		}
	}
}
