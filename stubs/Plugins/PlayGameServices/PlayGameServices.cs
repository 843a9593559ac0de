// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager, GPGPlayerInfo): nobody is signed in.
using System;
using UnityEngine;

public class GPGPlayerInfo
{
	public string playerId;
}

public class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	internal static void AuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null) authenticationFailedEvent(error);
	}
}

public class PlayGameServices
{
	// The sign-in attempt fails.
	public static void authenticate()
	{
		PluginCallbacks.Later(() => GPGManager.AuthenticationFailed("Play Games is not available"));
	}

	public static bool isSignedIn() { return false; }

	public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo(); }

	public static void signOut() { }

	public static void showAchievements()
	{
		Debug.Log("PlayGameServices: not signed in, no achievements");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Debug.Log("PlayGameServices: not signed in, achievement " + achievementId + " not sent");
	}
}
