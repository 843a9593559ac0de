// Host-facing control of the engine stand-in (not an engine API): scenes, frames, input, folders, host map.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void RegisterScene(int level, Action build) { PlayerLoop.scenes[level] = build; }

		public static void Frame(float dt) { PlayerLoop.Frame(dt); }

		public static bool QuitRequested { get { return PlayerLoop.quit; } }

		public static string PrefsFolder { get; set; }

		public static string ResourcesFolder { get; set; }

		public static Dictionary<string, string> HostMap { get; } = new Dictionary<string, string>();

		public static GameObject SceneObject(string name) { return new GameObject(name) { _fill = true }; }

		public static void SetMouse(Vector3 position, bool button0Down)
		{
			Input.hostMouse = position;
			Input.hostButton = button0Down;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) Input.hostKeys.Add(key); else Input.hostKeys.Remove(key);
		}

		public static void SetScreen(int width, int height) { Screen.SetResolution(width, height, Screen.fullScreen); }

		public static void Reset()
		{
			PlayerLoop.Reset();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			SystemInfo.Reset();
			Caching.Reset();
			QualitySettings.SetQualityLevel(3, false);
			GUIUtility.hotControl = 0;
			PrefsFolder = ResourcesFolder = null;
			HostMap.Clear();
		}

		public static IEnumerable<GameObject> AllObjects
		{
			get
			{
				foreach (GameObject go in PlayerLoop.objects.ToArray())
					if (!go._destroyed && !go.transform.root.gameObject._asset) yield return go;
			}
		}

		// The URL to call for one the code names: its host sent through the map when one is set; null
		// when the map is set and does not hold the host.
		internal static string MapUrl(Uri uri)
		{
			if (HostMap.Count == 0 || uri.IsLoopback) return uri.AbsoluteUri;
			string to;
			if (!HostMap.TryGetValue(uri.Host, out to)) return null;
			return "http://" + to + uri.PathAndQuery;
		}
	}
}
