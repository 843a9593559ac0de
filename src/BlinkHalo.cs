/*
 * Toggles the halo every interval seconds; _timer starts at zero, so the first toggle happens on
 * the first frame.
 */
using UnityEngine;

public class BlinkHalo : MonoBehaviour {
	public Behaviour halo;
	public float interval = 1.0f;
	private float _timer;
	
	void Update() {
		if (Time.time > _timer) {
			halo.enabled = !halo.enabled;
			_timer = Time.time + interval;
		}
	}
}
