// Stand-in helper for the platform plug-ins: runs their callbacks on a later frame, as the native side would.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks runner;
	static readonly List<Action> queue = new List<Action>();

	public static void Later(Action action)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginCallbacks>();
		}
		queue.Add(action);
	}

	// the callbacks still due end with the run that awaited them (a new start in the same process gets none)
	void OnDestroy()
	{
		queue.Clear();
	}

	void Update()
	{
		Action[] due = queue.ToArray();
		queue.Clear();
		foreach (Action action in due)
			action();
	}
}
