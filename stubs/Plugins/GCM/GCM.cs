// Stand-in for the Unity GCM plug-in: registration gives a local token on a later frame, written to the log and kept.
using System;
using UnityEngine;

public class GCM
{
	static string registrationId;
	static Action<string> registeredCallback;
	static bool registeredOnServer;

	public static void Initialize() { }

	public static void Register(params string[] senderIds)
	{
		PluginCallbacks.Later(() =>
		{
			registrationId = "local-" + Guid.NewGuid().ToString("N");
			Debug.Log("GCM: registered " + registrationId);
			if (registeredCallback != null) registeredCallback(registrationId);
		});
	}

	public static bool IsRegistered() { return registrationId != null; }

	public static string GetRegistrationId() { return registrationId; }

	public static void SetRegisteredCallback(Action<string> onRegistered) { registeredCallback = onRegistered; }

	public static void SetRegisteredOnServer(bool isRegistered) { registeredOnServer = isRegistered; }
}
