// Stand-in for the engine (UnityEngine): SystemInfo, QualitySettings, GUIUtility, Handheld.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string id;

		// Stable for one prefs folder; a fresh one for each run that keeps its prefs in memory.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (EngineHost.PrefsFolder != null)
					return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(System.IO.Path.GetFullPath(EngineHost.PrefsFolder)))).ToLowerInvariant();
				return id ?? (id = Guid.NewGuid().ToString("N"));
			}
		}

		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static int graphicsShaderLevel { get { return 30; } }

		internal static void Reset() { id = null; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class GUIUtility
	{
		public static int hotControl { get; set; }
	}

	public static class Handheld
	{
		// No movie player here: nothing is played.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}
}
