/*
 * Bombing run. After launch_delay counts down, the ship flies along world +X at 50 units per
 * second and drops a bomb every 0.3 seconds between 1.5 and 4 seconds of flight. It climbs after 3
 * seconds and is destroyed after 5.5 seconds, dispatching "bomber_away".
 */
using UnityEngine;

public class BomberDropship : MonoBehaviour {
    public float launch_delay;
    public float fly_time;
    public float bomb_timer;
	
	void Start() {
		AudioSource audio = gameObject.GetComponent<AudioSource>();
		audio.volume = SettingsManager.sound_volume;
	}
	
	void Update() {
		if (launch_delay > 0) {
			launch_delay -= Time.deltaTime;
			return;
		}
		
		fly_time += Time.deltaTime;
		transform.Translate(Vector3.right * Time.deltaTime * 50, Space.World);
		if (fly_time > 3.0f) {
			// Climb speed grows with time past 3 seconds: at 4 seconds of flight it is 20 units
			// per second.
			transform.Translate(Vector3.up * Time.deltaTime * (fly_time - 3.0f) * 20, Space.World);
		}
		if (fly_time > 5.5f) {
			Destroy (gameObject);
			Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("bomber_away"));
		}
		// bomb_timer starts from its serialized value, so a zero or negative value drops the first
		// bomb on the first frame inside the window.
		if (fly_time > 1.5f && fly_time < 4.0f) {
			if (bomb_timer <= 0) {
				spawn_bomb();
				bomb_timer = 0.3f;
			} else {
				bomb_timer -= Time.deltaTime;
			}
		}
	}
	
	private void spawn_bomb() {
		GameObject go = ResourcesManager.GetInstatinatedPrefab("Prefubs/Units/Human/bomb");
		
		go.transform.position = transform.position;
		
		Vector3 target_position = transform.position;
		// Each bomb targets the ground point directly below the ship at y = 0.
		target_position.y = 0;
		
		SkillProjectile skill_projectile = go.GetComponent<SkillProjectile>();
        SkillEffectDamage effect = new SkillEffectDamage();
		effect.load_data(new System.Collections.Hashtable{
			{ "value", "100" },
			{ "radius", "35" },
            { "target", "248" },
		});
		effect.caster_player = 0;
		effect.skill = new FakeSkill((int)HotSkill.nuclear_bomb);
        skill_projectile.effects = new ISkillEffect[] {
			effect
		};

		skill_projectile.speed = 50f;

		skill_projectile.hit_effect = "Prefubs/Skills/nuclear_explosion";
		skill_projectile.hit_effect_timer = 1f;
		skill_projectile.set_target_position(target_position);
	}
}
