/*
 * Adds a GameCircleManager on Start and reports the sign-in page closed once the app regains
 * focus.
 */
using UnityEngine;

public class AmazonGCFakeManager : MonoSingleton<AmazonGCFakeManager>
{
	GameCircleManager manager;

	public void init()
	{
	}

	public void Start()
	{
		RtsDebug.Log("AGC", "Init manager", null);
		manager = gameObject.AddComponent<GameCircleManager>();
	}

	bool _singinIn;
	public void ShowSingIn()
	{
		_singinIn = true;
		AGSClient.ShowSignInPage();
	}

	public void OnApplicationFocus(bool focusStatus)
	{
		Debug.Log("OnApplicationFocus");
		if (_singinIn)
		{
			// Regaining focus is taken as the sign-in page closing, and the flag clears so it is
			// reported only once.
			if (focusStatus)
			{
				_singinIn = false;
				AGSPlayerClient.OnSinginClosed();
			}
		}
	}
}
