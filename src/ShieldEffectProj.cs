/*
 * Fades a colour property of its renderer's material from the starting colour to black over time.
 * Each time the object is enabled, the fade restarts from the saved colour.
 */
using UnityEngine;

public class ShieldEffectProj : AutoDestroyEffect {
	
	public string property_name;
	public float speed;
	
	private Color start_color;
	private Material _current_material;
	private float _timer;
	
	public ShieldEffectProj() {}
	
	public void OnEnable() {
		if (!_current_material) {
			// The first enable caches the material and its original colour. Later enables restore
			// that colour, so a reused object fades again from the start.
			_current_material = cachedGameObject.renderer.material;
			start_color = _current_material.GetColor(property_name);
		} else {
			_current_material.SetColor(property_name, start_color);
		}
		
		_timer = 0f;
	}
	
	public override void Update() {
		base.Update();
		_timer += Time.deltaTime * speed;
		// Lerp clamps at 1, so with speed 2 the colour reaches black after 0.5 s.
		_current_material.SetColor(property_name, Color.Lerp(start_color, Color.black, _timer));	
	}
	
	public override void OnDestroy() {}
}
