/*
 * Ramps the material's _Alpha up at 1 per second, then down at 8 per second, and deactivates the
 * object at zero. OnEnable restarts the cycle and caches the material on first use.
 */
using UnityEngine;

public class BfrMuzzeflash : MonoBehaviour {
    Material _material;
	float _cur_alpha;
	bool _up;

	float _start_speed = 1f;
	float _end_speed = 8f;

	void OnEnable() {
		if (!_material)
			_material = renderer.material;

		_material.SetFloat("_Alpha", 0);

		_cur_alpha = 0;
		_up = true;
	}
	
	void Update() {
		if (_up) {
			_cur_alpha += Time.deltaTime * _start_speed;
			_material.SetFloat("_Alpha", _cur_alpha);
			// The rise takes one second and the fall an eighth of a second.
			if (_cur_alpha >= 1.0f) {
				_up = false;
			}
		} else {
			_cur_alpha -= Time.deltaTime * _end_speed;
			_material.SetFloat("_Alpha", _cur_alpha);
			if (_cur_alpha <= 0f) { 
				/* Inactivate */
				gameObject.SetActive (false);
			}
		}
	}
}
