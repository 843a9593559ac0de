// Stand-in for the Kontagent API: each tracked message goes to the log and is kept in a list, then its success callback runs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KontagentApi
{
	public static KontagentApi Instance { get; } = new KontagentApi();
	public readonly List<string> messages = new List<string>();
	string apiKey;

	public void init(string apiKey, Hashtable optionalParams) { this.apiKey = apiKey; }

	public void trackPrf(Hashtable optionalParams) { Track("prf", optionalParams, null); }

	public void trackError(Hashtable optionalParams) { Track("err", optionalParams, null); }

	public void trackEvent(string userId, string eventName, Hashtable optionalParams) { Track("evt " + eventName + " " + userId, optionalParams, null); }

	// The callback is the game's KtDelegate(object).
	public void trackAppStart(Hashtable optionalParams, Delegate successCallback)
	{
		Track("apa start", optionalParams, successCallback == null ? null : (Action<object>)(o => successCallback.DynamicInvoke(o)));
	}

	public void trackPageRequest(string userId, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("pgr " + userId, optionalParams, successCallback); }

	public void trackApplicationAdded(string userId, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("apa " + userId, optionalParams, successCallback); }

	public void trackUserInformation(string userId, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("cpu " + userId, optionalParams, successCallback); }

	public void trackRevenue(string userId, int value, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("mtu " + userId + " " + value, optionalParams, successCallback); }

	public void trackThirdPartyCommClick(string type, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("ucc " + type, optionalParams, successCallback); }

	public void trackStreamPost(string userId, string uniqueTrackingTag, string type, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("pst " + userId + " " + uniqueTrackingTag + " " + type, optionalParams, successCallback); }

	public void trackStreamPostResponse(string uniqueTrackingTag, string type, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("psr " + uniqueTrackingTag + " " + type, optionalParams, successCallback); }

	public void trackInviteSent(string userId, string recipientUserIds, string uniqueTrackingTag, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("ins " + userId + " " + recipientUserIds + " " + uniqueTrackingTag, optionalParams, successCallback); }

	public void trackInviteResponse(string uniqueTrackingTag, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("inr " + uniqueTrackingTag, optionalParams, successCallback); }

	public void trackNotificationEmailResponse(string uniqueTrackingTag, Hashtable optionalParams, Action<object> successCallback, Action<object> validationErrorCallback) { Track("nei " + uniqueTrackingTag, optionalParams, successCallback); }

	void Track(string message, Hashtable optionalParams, Action<object> successCallback)
	{
		string m = message + (optionalParams == null ? string.Empty : " " + optionalParams.toJson());
		Debug.Log("Kontagent: " + m);
		messages.Add(m);
		// Every message succeeds here: nothing is sent to a server, validationErrorCallback is
		// never used, and the success callback always gets null later through
		// PluginCallbacks.Later.
		if (successCallback != null) PluginCallbacks.Later(() => successCallback(null));
	}
}
