// Stand-in for Prime31's Facebook plug-in (Facebook, FacebookCombo, FacebookManager, Prime31.P31Error): nobody is signed in,
// unless the setting GAME_FACEBOOK_ID names the signed-in account's id; his friends are then the other players of
// data/players.json that carry a social id (`soc_id`). A logout ends his session, a login opens it again.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;

		public override string ToString() { return message; }
	}
}

public class FacebookMeResult
{
	public string id;
}

public class FacebookFriend
{
	public string id, name;
}

public class FacebookFriendsResult
{
	public List<FacebookFriend> data = new List<FacebookFriend>();
}

public class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<Prime31.P31Error> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<Prime31.P31Error> reauthorizationFailedEvent;

	internal static void SessionOpened()
	{
		if (sessionOpenedEvent != null) sessionOpenedEvent();
	}

	internal static void LoginFailed(string m)
	{
		if (loginFailedEvent != null) loginFailedEvent(new Prime31.P31Error { message = m });
	}

	internal static void ReauthorizationFailed(string m)
	{
		if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(new Prime31.P31Error { message = m });
	}
}

public class FacebookCombo
{
	public static void init() { }

	public static bool isSessionValid() { return Facebook.account != null; }

	public static string getAccessToken() { return string.Empty; }

	// with the setting, the login opens the session of its account
	public static void loginWithReadPermissions(string[] permissions)
	{
		Facebook.signed_out = false;
		if (Facebook.account != null) PluginCallbacks.Later(FacebookManager.SessionOpened);
		else PluginCallbacks.Later(() => FacebookManager.LoginFailed("Facebook is not available"));
	}

	public static void reauthorizeWithReadPermissions(string[] permissions)
	{
		PluginCallbacks.Later(() => FacebookManager.ReauthorizationFailed("Facebook is not available"));
	}

	public static void logout() { Facebook.signed_out = true; }
}

// Graph requests: with nobody signed in, "me" fails and the friends list is empty.
public class Facebook
{
	public static Facebook instance { get; } = new Facebook();
	public string accessToken;

	// the session was ended by a logout
	internal static bool signed_out;

	// the setting GAME_FACEBOOK_ID: the signed-in account's id (unset or signed out: nobody is signed in)
	internal static string account
	{
		get { var id = Environment.GetEnvironmentVariable("GAME_FACEBOOK_ID"); return string.IsNullOrEmpty(id) || signed_out ? null : id; }
	}

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		var id = account;
		PluginCallbacks.Later(() => completionHandler(id == null ? "Not signed in" : null, id == null ? null : new FacebookMeResult { id = id }));
	}

	// the other players of data/players.json (beside the engine's Resources folder) that carry a social id
	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		var result = new FacebookFriendsResult();
		if (account != null)
			foreach (var player in JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(EngineHost.ResourcesFolder), "players.json")))["players"])
				if (player["soc_id"] != null && (string)player["soc_id"] != account)
					result.data.Add(new FacebookFriend { id = (string)player["soc_id"], name = (string)player["user"]["name"] });
		PluginCallbacks.Later(() => completionHandler(null, result));
	}
}
