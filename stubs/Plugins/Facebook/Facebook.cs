// Stand-in for Prime31's Facebook plug-in (Facebook, FacebookCombo, FacebookManager, Prime31.P31Error): nobody is signed in.
using System;
using System.Collections.Generic;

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

	public static bool isSessionValid() { return false; }

	public static string getAccessToken() { return string.Empty; }

	public static void loginWithReadPermissions(string[] permissions)
	{
		PluginCallbacks.Later(() => FacebookManager.LoginFailed("Facebook is not available"));
	}

	public static void reauthorizeWithReadPermissions(string[] permissions)
	{
		PluginCallbacks.Later(() => FacebookManager.ReauthorizationFailed("Facebook is not available"));
	}

	public static void logout() { }
}

// Graph requests: with nobody signed in, "me" fails and the friends list is empty.
public class Facebook
{
	public static Facebook instance { get; } = new Facebook();
	public string accessToken;

	public void getMe(Action<string, FacebookMeResult> completionHandler)
	{
		PluginCallbacks.Later(() => completionHandler("Not signed in", null));
	}

	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		PluginCallbacks.Later(() => completionHandler(null, new FacebookFriendsResult()));
	}
}
