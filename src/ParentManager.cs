/*
 * Holds the scene's "temp" and "objects" transforms so other code can reparent children under them
 * or destroy all their children; Init must run first.
 */
using UnityEngine;

public class ParentManager {

	static Transform _temp_transform;
	static Transform _objects_transform;

	public static void Init() {
		_temp_transform = GameObject.Find("temp").transform;
		_objects_transform = GameObject.Find("objects").transform;
	}

	public static void set_temp_parent(Transform child) {
		child.parent = _temp_transform;
	}

	public static void set_objects_parent(Transform child) {
		child.parent = _objects_transform;
	}

	public static void clear_temp() {
		// Walks children from last to first because each immediate destroy removes a child and
		// shifts later indices.
		for(int i = _temp_transform.childCount - 1; i >= 0; i--) {
			GameObject.DestroyImmediate(_temp_transform.GetChild(i).gameObject);
		}
	}

	static public void clear_objects() {
		for (int i = _objects_transform.childCount - 1; i >= 0; i--) {
			// Children get a deactivate message first; those without a handler are skipped
			// silently.
			_objects_transform.GetChild(i).SendMessage("deactivate", SendMessageOptions.DontRequireReceiver);
			GameObject.DestroyImmediate(_objects_transform.GetChild(i).gameObject);
		}
	}
}
