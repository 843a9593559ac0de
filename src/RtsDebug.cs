using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Tagged logging, and the full log of the session (every message the engine logged) that goes
/// with debug reports.
/// </summary>
public static class RtsDebug
{
	const int FULL_LOG_SIZE = 300;

	public static List<string> full_log = new List<string>();

	// a tagged line goes to the log and to the in-game console (ConsoleDialog)
	public static void Log(string tag, object message, UnityEngine.Object context = null)
	{
		Debug.Log("[" + tag + "] " + message, context);
		RtsConsole.add_line("[" + tag + "] " + message);
	}

	public static void LogWarning(string tag, string message)
	{
		Debug.LogWarning("[" + tag + "] " + message);
	}

	public static void add_full_log(string line)
	{
		full_log.Add(line);
		if (full_log.Count > FULL_LOG_SIZE) full_log.RemoveAt(0);
	}

	/// <summary>
	/// Calls the delegate; an exception in it is logged instead of breaking the caller.
	/// </summary>
	public static void safe_invoke(this Delegate callback, params object[] args)
	{
		try
		{
			callback.DynamicInvoke(args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(e.InnerException.ToString());
		}
	}
}
