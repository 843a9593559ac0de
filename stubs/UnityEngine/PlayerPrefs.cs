// Stand-in for the engine (UnityEngine): PlayerPrefs, kept in a file in the host's prefs folder (memory only without one).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath { get { return EngineHost.PrefsFolder == null ? null : Path.Combine(EngineHost.PrefsFolder, "playerprefs.txt"); } }

		// Lines of "kind<TAB>key<TAB>value", with tab, newline and backslash escaped.
		static Dictionary<string, object> Prefs
		{
			get
			{
				string path = FilePath;
				if (prefs != null && loadedFrom == path) return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = path;
				if (path == null || !File.Exists(path)) return prefs;
				foreach (string line in File.ReadAllLines(path)) {
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					// Only int and string kinds exist here. Unity's PlayerPrefs also stores
					// floats.
					if (p[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else prefs[key] = v;
				}
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		/// <summary>
		/// Only this call writes the file, and it does nothing without a prefs folder. Unity also
		/// saves on its own when the application quits.
		/// </summary>
		public static void Save()
		{
			string path = FilePath;
			if (path == null) return;
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> e in Prefs) {
				string kind = e.Value is int ? "i" : "s";
				lines.Add(kind + "\t" + Escape(e.Key) + "\t" + Escape(string.Format(CultureInfo.InvariantCulture, "{0}", e.Value)));
			}
			File.WriteAllLines(path, lines);
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }

		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }

		internal static void Reset() { prefs = null; loadedFrom = null; }
	}
}
