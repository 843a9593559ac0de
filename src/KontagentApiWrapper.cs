/*
 * Wraps an analytics API singleton. init stores the key, seeds the API with a random session id
 * and schedules the first performance report; until then, most track methods return without doing
 * anything because the key is still empty. Each tracking call passes the current hashed user id
 * from setUserId, a Hashtable of fields and two callbacks that ignore their results. Update keeps
 * a running frame-rate average over half-second windows and reports it every 60 seconds through
 * trackPrf. Tracking tags are cut from MD5 text, and trackAppStart adds device, locale, network
 * and a stored install time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;
using DamienG.Security.Cryptography;
using socialapi;

public class KontagentApiWrapper : MonoSingleton<KontagentApiWrapper>
{
	/// <summary>
	/// screen and level are static values set from outside and sent with performance reports as st1
	/// and l; level also goes with every trackEvent.
	/// </summary>
	public static int screen = -1;
	public static int level;
	public static SocApiUser socApiUser;

	private string _api_key = string.Empty;
	private float _timer = 0f;
	private KontagentApi _kontagentApi;
	private float updateInterval = 0.5f;

	private float accum = 0f;
	private int frames = 0;
	/// <summary>
	/// timeleft starts at 0, so the first Update closes a window after a single frame and fps
	/// becomes that frame's rate.
	/// </summary>
	private float timeleft;
	private float fps;

	public void init(string key)
	{
		RtsDebug.Log("KT", "init : " + key);
		_api_key = key;
		_kontagentApi = KontagentApi.Instance;
		// The session id is a random non-negative int chosen on each init.
		_kontagentApi.init(key, new Hashtable{{"sid",UnityEngine.Random.Range(0, int.MaxValue)}});
		// The first fps report comes a minute after init rather than on the first frame.
		_timer = Time.time + 60.0f;
	}

	public void Update()
	{
		if (_api_key == string.Empty) {
			return;
		}

		timeleft -= Time.deltaTime;
		// Each frame adds its instantaneous rate scaled by timeScale. When the window ends, the
		// sum is divided by the frame count; for example, 30 frames at deltaTime 1/60 and
		// timeScale 1 each add 60, giving fps 60. A paused game (timeScale 0) reports 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - store fps and start new interval
		if(timeleft <= 0.0)
		{
			fps = accum/frames;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}

		if (_timer <= Time.time) {
			trackPrf("fps", fps);
			_timer = Time.time + 60.0f;
		}
	}

	public void trackPrf(string name, float val)
	{
		_kontagentApi.trackPrf(new Hashtable{
			{"n", name},
			{"v", val},
			{"b", HardConfig.version},
			{"r", Application.unityVersion},
			{"sw", Screen.width},
			{"sh", Screen.height},
			{"s", _userId},
			{"l", level},
			{"st1", screen},
		});
	}

	/// <summary>
	/// Static, shared by all calls; it is empty until setUserId runs and again after reset_user_id,
	/// in which case events go out with an empty user id.
	/// </summary>
	private static string _userId = string.Empty;
	public void setUserId(string userId, string network)
	{
		_userId = KT_network_user_id(userId, network);
	}

	public void reset_user_id()
	{
		_userId = string.Empty;
	}

	public void trackApplicationStart()
	{
		if (_api_key == string.Empty) {
			return;
		}

		_kontagentApi.trackPageRequest(_userId, new Hashtable(), successCallback, validationErrorCallback);
	}

	public void trackApplicationAdded(string us = "", string u = "")
	{
		if (_api_key == string.Empty) {
			return;
		}

		Hashtable userData = new Hashtable();

		if (!string.IsNullOrEmpty(us))
			userData["shortUniqueTrackingTag"] = us;

		if (!string.IsNullOrEmpty(u))
			userData["uniqueTrackingTag"] = u;

		_kontagentApi.trackApplicationAdded(_userId, userData, successCallback, validationErrorCallback);
	}

	public void trackUserInformation(string birthYear, string gender, int friendCount)
	{
		if (_api_key == string.Empty) {
			return;
		}

		// Maps gender codes: "2" becomes "m", "1" becomes "f", and anything else, null included,
		// becomes "u".
		gender = (gender == "2") ? "m" : ((gender == "1") ? "f" : "u");
		_kontagentApi.trackUserInformation(_userId, new Hashtable{
			{"birthYear",birthYear},
			{"gender",gender},
			{"friendCount",friendCount},
			{"country",string.Empty}
		}, successCallback, validationErrorCallback);
	}

	public void trackPayment(int value, string subtype1, string subtype2 = "", string subtype3 = "")
	{
		if (_api_key == string.Empty) {
			return;
		}

		_kontagentApi.trackRevenue(_userId, value, new Hashtable {
			{"type", "direct"},
			{"subtype1", subtype1},
			{"subtype2", subtype2},
			{"subtype3", subtype3},
		}, successCallback, validationErrorCallback);
	}

	public string trackAD(string trackingTag)
	{
		if (_api_key == string.Empty)
			return string.Empty;

		RtsDebug.Log("KT", "trackAD");
		// The returned tag is the first 8 characters of the MD5 text of a random float, so each
		// call gets a fresh tag.
		var rndNum = UnityEngine.Random.Range(0, 1.0f);
		var hash = MD5Wrapper.Md5Sum(rndNum.ToString()).Substring(0, 8);

		// For example, "kad_banner_top_x" becomes "banner_top_x", split into banner, top and x as
		// subtype1 to subtype3; a fourth part is ignored. Replace removes every "kad_", not only a
		// leading one.
		trackingTag = trackingTag.Replace("kad_", string.Empty);
		var tags = trackingTag.Split('_');
		
		var data = new Hashtable{
			{"userId", _userId},
			{"shortUniqueTrackingTag", hash},
			{"subtype1", tags[0]},
		};

		if (tags.Length > 1) {
			data["subtype2"] = tags[1];
		}
		if (tags.Length > 2) {
			data["subtype3"] = tags[2];
		}

		_kontagentApi.trackThirdPartyCommClick("ad", data, successCallback, validationErrorCallback);
		return hash;
	}

	/// <summary>
	/// Deterministic: the same id always yields the same 16-character tag.
	/// </summary>
	public string getUniqueTag(string id)
	{
		return MD5Wrapper.Md5Sum(id).Substring(0, 16);
	}

	public void trackPost()
	{
		if (_api_key == string.Empty) {
			return;
		}

		// The tag is derived from the user's own id, so every post by that user carries the same
		// tag.
		_kontagentApi.trackStreamPost(_userId, getUniqueTag(_userId), "stream", null, successCallback, validationErrorCallback);
	}

	public void trackPostResponse(string trackingTag)
	{
		if (_api_key == string.Empty) {
			return;
		}

		_kontagentApi.trackStreamPostResponse(trackingTag, "stream", new Hashtable{{"recipientUserId", _userId}}, successCallback, validationErrorCallback);
	}

	public void trackInviteSent(string[] userIds)
	{
		if (_api_key == string.Empty) {
			return;
		}

		// Recipients are sent as one comma-joined string; the tag is the sender's fixed tag from
		// getUniqueTag.
		_kontagentApi.trackInviteSent(_userId, string.Join(",", userIds), getUniqueTag(_userId), null, successCallback, validationErrorCallback);
	}

	public void trackInviteResponse(string trackingTag)
	{
		if (_api_key == string.Empty) {
			return;
		}

		_kontagentApi.trackInviteResponse(trackingTag, new Hashtable {
			{"recipientUserId", _userId}
		}, successCallback, validationErrorCallback);
	}

	public void trackNotificationSent(string userIds, string trackingTag)
	{
		if (_api_key == string.Empty) {
			return;
		}
	}

	public void trackNotificationResponse(string notifUid)
	{
		if (_api_key == string.Empty) {
			return;
		}

		// The tag is recomputed from notifUid, so it matches any tag derived from the same id
		// through getUniqueTag.
		var trackingTag = getUniqueTag(notifUid);
		_kontagentApi.trackNotificationEmailResponse(trackingTag, new Hashtable {
			{"recipientUserId", _userId}
		}, successCallback, validationErrorCallback);
	}

	public void trackEvent(string ev, string s1 = null, string s2 = null, string s3 = null, int value = 1)
	{
		if (_api_key == string.Empty) {
			return;
		}
		var data = new Hashtable();
		data["value"] = value;
		data["level"] = level;
		if (s1 != null) {
			data["subtype1"] = s1;
		}
		if (s2 != null) {
			data["subtype2"] = s2;
		}
		if (s3 != null) {
			data["subtype3"] = s3;
		}
		_kontagentApi.trackEvent(_userId, ev, data);
	}

	public KontagentApi api {
		get { return _kontagentApi; }
	}

	private void successCallback(object data = null) {}

	private void validationErrorCallback(object data = null) {}

	/// <summary>
	/// Unlike most methods here, this one does not check _api_key. The user id and key are included
	/// only when a user id is set.
	/// </summary>
	public void trackAppStart(bool install, KtDelegate successCallBack = null)
	{
		Hashtable hash = new Hashtable();

		hash["install"] = install.ToString().ToLower();
		if (!string.IsNullOrEmpty(Config.viewer_id)) {
			hash["user_id"] = Config.viewer_id;
		}
		// Only local-area reachability counts as "wf"; carrier data and no connection both report
		// "3g".
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			hash["net"] = "wf";
		} else {
			hash["net"] = "3g";
		}
		hash["dloc"] = LanguageManager.current_locale;
		hash["gloc"] = LanguageManager.current_lang;
		hash["platform"] = "android";
		hash["advertising_id"] = socialapi.DORDAVIOSocApi.get_advertising_id();
		hash["build"] = HardConfig.bundle_version;
		hash["app"] = "star_battle";
		hash["install_at"] = install_time;
		hash["device_model"] = SystemInfo.deviceModel;
		hash["device_id"] = SystemInfo.deviceUniqueIdentifier;
		if (!string.IsNullOrEmpty(_userId)) {
			hash["s"] = _userId;
			hash["kt_key"] = _api_key;
		}
		hash["client_uid"] = Config.session_id;
		hash["push_token"] = SettingsManager.read_string("token", string.Empty);
		_kontagentApi.trackAppStart(hash, successCallBack);
	}

	/// <summary>
	/// A stored value of 0 is taken as not yet stored, so the first read saves the current Unix
	/// time in seconds, and every later read returns that saved value.
	/// </summary>
	private int install_time {
		get {
			int res = SettingsManager.read_int("install_at");
			if (res == 0) {
				res = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				SettingsManager.write_int("install_at", res);
			}
			return res;
		}
	}

	public void trackError(string typeError, string nameError, Byte[] crashLog = null, string st = null)
	{
		var hash = new Hashtable();
		hash["s"] = _userId;
		hash["st1"] = "android";
		hash["st2"] = typeError;
		hash["st3"] = SystemInfo.deviceModel;
		hash["l"] = Config.app_user.level;
		hash["n"] = nameError;
		hash["b"] = HardConfig.bundle_version;
		// The stack text is added only when non-empty.
		if (!string.IsNullOrEmpty(st)) {
			hash["st"] = st;
		}
		_kontagentApi.trackError(hash);
	}

	public static void KontagentLog(object log)
	{
		RtsDebug.Log("KT", "LOG " + log);
	}

	/// <summary>
	/// Same derivation as the statistics class: on mobile, the CRC-32 bytes are read as hex digits
	/// and returned as a decimal uint; otherwise, the id is returned unchanged.
	/// </summary>
	private static string KT_network_user_id(string userId, string network)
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
