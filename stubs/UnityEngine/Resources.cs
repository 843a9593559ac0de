// Stand-in for the engine (UnityEngine): Resources (blank placeholders named after the path; text assets from the host's folder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] _bytes = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(_bytes); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Untyped, the asset's file in the host's folder tells its type, as the engine's asset database does.
		public static Object Load(string path) { return Load(path, AssetType(path)); }

		static Type AssetType(string path)
		{
			string folder = EngineHost.ResourcesFolder;
			if (folder != null && File.Exists(Path.Combine(folder, path + ".mat"))) return typeof(Material);
			if (folder != null && File.Exists(Path.Combine(folder, path + ".wav"))) return typeof(AudioClip);
			return typeof(GameObject);
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(Object)) type = typeof(GameObject);
			// a prefab whose components are not named like it, or whose children are asked for all at once:
			// its .prefab file names them, one a line (a child by its path after a slash, "/sparks/1")
			string folder = EngineHost.ResourcesFolder;
			string[] lines = null;
			if (type == typeof(GameObject) && folder != null && File.Exists(Path.Combine(folder, path + ".prefab")))
				PlayerLoop.prefabComponents[Path.GetFileName(path)] = lines = File.ReadAllLines(Path.Combine(folder, path + ".prefab"));
			Object o = Placeholder(type, type.FullName + ":" + path, Path.GetFileName(path));
			if (lines != null)
				foreach (string line in lines)
					if (line.StartsWith("/")) ((GameObject)o).transform.Find(line.Trim().Substring(1));
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// A GameObject stands in for a prefab: an asset in no scene, whose GetComponent adds what it asks for.
		internal static Object Placeholder(Type type, string key, string name)
		{
			Object o;
			if (loaded.TryGetValue(key, out o) && !o._destroyed) return o;
			if (type == typeof(GameObject)) {
				GameObject go = new GameObject(name) { _asset = true, _blank = true };
				o = go;
			} else {
				o = type.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(2, 2) : (Object)Activator.CreateInstance(type, true);
				o.name = name;
			}
			return loaded[key] = o;
		}

		static TextAsset LoadText(string path)
		{
			string folder = EngineHost.ResourcesFolder;
			if (folder == null) return null;
			foreach (string ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv", "" }) {
				string file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), _bytes = File.ReadAllBytes(file) };
			}
			return null;
		}

		internal static void Reset() { loaded.Clear(); }
	}
}
