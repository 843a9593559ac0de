// Stand-in for the Amazon GameCircle plug-in (global AGS* types, GameCircleManager): nobody is signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCircleManager : MonoBehaviour
{
}

public class AGSPlayer
{
	public string playerId;
}

public class AGSAchievement
{
	public string id;
}

public class AGSRequestPlayerResponse
{
	public string error;
	public AGSPlayer player;

	public bool IsError() { return !string.IsNullOrEmpty(error); }
}

public class AGSRequestAchievementsResponse
{
	public List<AGSAchievement> achievements = new List<AGSAchievement>();
}

public class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		// Init always ends in ServiceNotReadyEvent here, sent later through PluginCallbacks.Later,
		// while the real plug-in connects to the service and raises ServiceReadyEvent.
		PluginCallbacks.Later(() => { if (ServiceNotReadyEvent != null) ServiceNotReadyEvent("GameCircle is not available"); });
	}

	// The sign-in attempt fails.
	public static void ShowSignInPage()
	{
		PluginCallbacks.Later(() => AGSPlayerClient.SignedInStateChanged(false));
	}
}

public class AGSPlayerClient
{
	public static event Action<bool> OnSignedInStateChangedEvent;
	public static event Action<AGSRequestPlayerResponse> RequestLocalPlayerCompleted;
	public static Action OnSinginClosedEvent;

	public static bool IsSignedIn() { return false; }

	public static void RequestLocalPlayer(int userData = 0)
	{
		AGSRequestPlayerResponse r = new AGSRequestPlayerResponse { error = "Not signed in" };
		PluginCallbacks.Later(() => { if (RequestLocalPlayerCompleted != null) RequestLocalPlayerCompleted(r); });
	}

	public static void OnSinginClosed()
	{
		if (OnSinginClosedEvent != null) OnSinginClosedEvent();
	}

	internal static void SignedInStateChanged(bool signedIn)
	{
		if (OnSignedInStateChangedEvent != null) OnSignedInStateChangedEvent(signedIn);
	}
}

public class AGSAchievementsClient
{
	public static event Action<AGSRequestAchievementsResponse> RequestAchievementsCompleted;

	public static void RequestAchievements(int userData = 0)
	{
		// The stub answers with an empty list and no error, while the real client returns the
		// player's achievements.
		AGSRequestAchievementsResponse r = new AGSRequestAchievementsResponse();
		PluginCallbacks.Later(() => { if (RequestAchievementsCompleted != null) RequestAchievementsCompleted(r); });
	}

	public static void UpdateAchievementProgress(string achievementId, float progress, int userData = 0)
	{
		Debug.Log("GameCircle: not signed in, achievement " + achievementId + " not sent");
	}

	public static void ShowAchievementsOverlay()
	{
		Debug.Log("GameCircle: not signed in, no achievements overlay");
	}
}
