/*
 * Turns the object's forward axis toward the main camera every frame.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	Transform _cached_transform;
	
	void Start() {
		_cached_transform = transform;
	}
	
	void Update() {
		_cached_transform.LookAt(Camera.main.transform.position);
	}
}
