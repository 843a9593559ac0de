// Stand-in for the AppsFlyer plug-in: events go to the log and are kept in a list; there is no conversion data.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	public static readonly List<string> events = new List<string>();
	static string appsFlyerKey, appID;

	public static void setAppsFlyerKey(string key) { appsFlyerKey = key; }

	public static void setAppID(string appleAppId) { appID = appleAppId; }

	// No install attribution here: the failure method of the callback object is told so.
	public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
	{
		PluginCallbacks.Later(() =>
		{
			GameObject go = GameObject.Find(callbackObject);
			if (go != null) go.SendMessage(callbackFailedMethod, "No conversion data", SendMessageOptions.DontRequireReceiver);
		});
	}

	public static void trackAppLaunch() { Track("launch " + appID); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		string e = eventName;
		foreach (KeyValuePair<string, string> kv in eventValues) e += " " + kv.Key + "=" + kv.Value;
		Track(e);
	}

	static void Track(string e)
	{
		Debug.Log("AppsFlyer: " + e);
		events.Add(e);
	}
}
