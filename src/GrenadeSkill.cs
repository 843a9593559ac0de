/*
 * Grenade skill whose add_effects only defers to the base behaviour. Its helper instantiates the
 * projectile prefab above the caster and attaches a GrenadeProjectile carrying the projectile
 * speed, the target object and the skill effects.
 */
using UnityEngine;

public class GrenadeSkill : SkillBase {

	public GrenadeSkill() {
	}
	
	protected override void add_effects(ObjectBase obj) {
		base.add_effects(obj);
	}
	
	private void spawn_projectile(ObjectBase obj) {
		if (_spawn_projectiles) {
			GameObject new_projectile = ResourcesManager.GetInstatinatedPrefab(_projectile_prefab_path);
			new_projectile.transform.position = caster_object.object_transform.position;
			// Lifts the spawn point by 2, which matches the baseline height that GrenadeProjectile
			// arcs from.
			new_projectile.transform.Translate(Vector3.up * 2f);
			GrenadeProjectile projectile_script = new_projectile.AddComponent<GrenadeProjectile>();
			projectile_script.speed = base_class.projectile_speed;
			projectile_script.target = obj;
			projectile_script.effects = _effects;
		}
	}
}
