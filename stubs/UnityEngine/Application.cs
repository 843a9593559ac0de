// Stand-in for the engine (UnityEngine): Application (levels, quit, paths, log callback).
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;
		static string dataPath;

		public static int loadedLevel { get; internal set; } = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string unityVersion { get { return "4.6.9f1"; } }
		public static int targetFrameRate { get; set; } = -1;

		// The host may set it; else the prefs folder, else a folder of this process under the temp folder.
		public static string persistentDataPath
		{
			get
			{
				string p = dataPath ?? EngineHost.PrefsFolder ?? Path.Combine(Path.GetTempPath(), "engine-" + System.Environment.ProcessId);
				Directory.CreateDirectory(p);
				return p;
			}
			set { dataPath = value; }
		}

		public static void LoadLevel(int index) { PlayerLoop.pendingLevel = index; }

		public static void Quit() { PlayerLoop.quitPending = true; }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		// Calls into the web page that hosts a web player: there is none here, the call is logged (its arguments cut at 2000 characters).
		public static void ExternalCall(string functionName, params object[] args)
		{
			string text = string.Join(", ", System.Array.ConvertAll(args ?? new object[0], a => a == null ? "null" : a.ToString()));
			Debug.Log("ExternalCall: " + functionName + "(" + (text.Length > 2000 ? text.Substring(0, 2000) + "…" : text) + ")");
		}

		public static void ExternalEval(string script) { }

		internal static void Reset()
		{
			logCallback = null;
			dataPath = null;
			loadedLevel = -1;
			targetFrameRate = -1;
		}
	}
}
