using System;
using UnityEngine;

/// <summary>
/// Whether the device lets the screen turn: Android's "auto-rotate screen" setting. Without an
/// Android system there is no lock.
/// </summary>
public class AndroidRotationLockUtil
{
	public static bool AllowAutorotation()
	{
		try
		{
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject resolver = activity.Call<AndroidJavaObject>("getContentResolver");
			return new AndroidJavaClass("android.provider.Settings$System").CallStatic<int>("getInt", resolver, "accelerometer_rotation", 1) == 1;
		}
		catch (Exception)
		{
			return true;
		}
	}
}
