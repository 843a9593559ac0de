/*
 * Plays the drop_ship clip at 0.4 speed with sound and camera shake. ship_arrived swaps in the
 * takeoff sound and fires on_arrived 0.1 seconds later, and animation_end destroys the ship.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class Dropship : MonoBehaviour {
	private AudioSource _audio;
	public SimpleDelegate on_arrived;
	
	void Start () {
		animation.clip = animation.GetClip("drop_ship");
		animation["drop_ship"].speed = 0.4f;
		animation.Play();
		_audio = gameObject.GetComponent<AudioSource>();
		_audio.volume = SettingsManager.sound_volume;
		Config.field_camera.shake(0.5f, 0.01f, 1f);
	}
	
	public void ship_arrived() {
		_audio.volume = SettingsManager.sound_volume;
		_audio.clip = Resources.Load("NewSounds/drop_ship_takeoff") as AudioClip;
		_audio.Play();
		// Invoke looks the method up by name, so renaming ship_arrived_delayed breaks this call.
		Invoke ("ship_arrived_delayed", 0.1f);
		Config.field_camera.shake(0.5f, 0.01f, 1f);
	}
	
	private void ship_arrived_delayed() {
		if (on_arrived != null)
			on_arrived();
	}
	
	public void animation_end() {
		Destroy(gameObject);
	}
}
