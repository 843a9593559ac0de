/*
 * Destroys its GameObject once destroy_timeout seconds have passed since Start; later changes to
 * the timeout are ignored.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	private float _destroy_timer;
	public float destroy_timeout = 1.0f;
	
	public void Start() {
		_destroy_timer = Time.time + destroy_timeout;
	}
	
	void Update() {
		if (Time.time > _destroy_timer) {
			Destroy(gameObject);
		}
	}
}
