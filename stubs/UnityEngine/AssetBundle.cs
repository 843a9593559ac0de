// Stand-in for the engine (UnityEngine): AssetBundle (blank placeholders) and Caching (what was downloaded).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<Object> loaded = new List<Object>();

		public Object mainAsset { get { return Load(name); } }

		public Object Load(string name)
		{
			// Unity's Load returns the asset with that name, or null when there is none; this stub
			// always makes a new placeholder GameObject and keeps it for Unload.
			Object o = Resources.Placeholder(typeof(GameObject), "bundle:" + this.name + "/" + name, name);
			loaded.Add(o);
			return o;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded) PlayerLoop.DestroyNow(o);
			PlayerLoop.DestroyNow(this);
		}
	}

	public static class Caching
	{
		static readonly HashSet<string> cached = new HashSet<string>();

		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version) { lock (cached) return cached.Contains(version + "|" + url); }

		internal static void Add(string url, int version) { lock (cached) cached.Add(version + "|" + url); }

		internal static void Reset() { lock (cached) cached.Clear(); }
	}
}
