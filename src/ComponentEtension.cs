using UnityEngine;

/// <summary>
/// Helpers on game objects and transforms.
/// </summary>
public static class ComponentEtension
{
	/// <summary>
	/// The transform's path from its root, e.g. "/Scene/gui/panel".
	/// </summary>
	public static string GetPath(this Transform transform)
	{
		string path = "/" + transform.name;
		for (Transform t = transform.parent; t != null; t = t.parent) path = "/" + t.name + path;
		return path;
	}

	public static void SetLayerRecursively(this GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform) SetLayerRecursively(child.gameObject, layer);
	}

	public static T AddOrGetComponent<T>(this GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		return component != null ? component : obj.AddComponent<T>();
	}
}
