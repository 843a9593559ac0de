// Stand-in for the GameAnalytics SDK v1 (GA, GA_Settings, GA_Design, GA_GenericInfo, GA_Queue): events go to the log and are kept in a list.
using System.Collections.Generic;
using UnityEngine;

public class GA_Settings
{
	public string Build;
	public bool CustomUserID;
	public bool DebugMode;
	public bool DebugAddEvent;
	internal string gameKey, userID;

	public void SetKeys(string gameKey, string secretKey) { this.gameKey = gameKey; }

	public void SetCustomUserID(string customID) { userID = customID; }
}

public class GA_Design
{
	public readonly List<string> events = new List<string>();

	public void NewEvent(string eventName) { Add(eventName); }

	public void NewEvent(string eventName, float eventValue) { Add(eventName + " " + eventValue); }

	void Add(string e)
	{
		Debug.Log("GameAnalytics: " + e);
		events.Add(e);
	}
}

public class GA_GenericInfo
{
	internal string sessionID;

	public void SetSessionUUID(string sessionID) { this.sessionID = sessionID; }
}

// Nothing is uploaded, so no event ever fails.
public class GA_Queue
{
	public static List<string> FailedEventsData = new List<string>();

	public static int FailedEventsNumber { get { return FailedEventsData.Count; } }

	public static void ClearDebugInfo() { FailedEventsData.Clear(); }
}

public class GA : MonoBehaviour
{
	public class GA_API
	{
		public GA_Design Design = new GA_Design();
		public GA_GenericInfo GenericInfo = new GA_GenericInfo();
	}

	public static GA_API API = new GA_API();
	public static GA_Settings SettingsGA = new GA_Settings();
}
