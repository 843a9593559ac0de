/*
 * Keeps a fixed world rotation of (-15, 45, 0) on every LateUpdate, cancelling any parent
 * rotation; Start applies it at once.
 */
using UnityEngine;

public class BuffBillboard : MonoBehaviour {
	private Transform _cached_transform;
    private static Quaternion plane_rotation = Quaternion.Euler(-15, 45, 0);

	void Start() {
		_cached_transform = transform;
		LateUpdate();
		_cached_transform.rotation = plane_rotation;
	}

	void LateUpdate() {
		_cached_transform.rotation = plane_rotation;
	}
}
