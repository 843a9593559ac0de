using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads prefabs from Resources once and keeps them; assets that are not in Resources come from the
/// bundles.
/// </summary>
public class ResourcesManager
{
	static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

	public static Object GetPrefab(string path)
	{
		Object prefab;
		if (!_cache.TryGetValue(path, out prefab) || prefab == null)
		{
			prefab = Resources.Load(path);
			_cache[path] = prefab;
		}
		return prefab;
	}

	public static GameObject GetInstatinatedPrefab(string path)
	{
		Object prefab = GetPrefab(path);
		return prefab == null ? null : Object.Instantiate(prefab) as GameObject;
	}

	/// <summary>
	/// Hands the asset to the callback: at once from Resources or the bundle cache, else once its
	/// bundle is loaded.
	/// </summary>
	public static void Request(string path, Action<Object> callback, bool cache_asset)
	{
		Object asset = GetPrefab(path);
		if (asset != null)
		{
			callback(asset);
			return;
		}
		AssetRequest request = new AssetRequest(path, cache_asset);
		if (Config.bundles_manager.contains(request)) callback(Config.bundles_manager.get_object(request));
		else Config.bundles_manager.request(request, new OnBudleLoadDelegate(callback));
	}

	public static void unload_unused_assets()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Forgets every kept prefab, so they can be unloaded.
	/// </summary>
	public static void clear_all()
	{
		_cache.Clear();
	}
}
