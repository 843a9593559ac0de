using System;
using UnityEngine;

/// <summary>
/// Marks each scene start and the device in the session's full log.
/// </summary>
public class LogManager : Singleton<LogManager>
{
	public void init()
	{
		RtsDebug.add_full_log("=== start " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " version " + HardConfig.bundle_version);
	}

	public void addDeviceInfo()
	{
		RtsDebug.add_full_log("device " + SystemInfo.deviceModel + ", " + SystemInfo.operatingSystem + ", " + SystemInfo.systemMemorySize + " MB");
	}
}
