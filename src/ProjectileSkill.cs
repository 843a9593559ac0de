/*
 * Fires a skill projectile from two units above the caster toward an object or a position.
 * spawn_base_projectile does the shared setup: it takes an EffectsManager effect and gives its
 * SkillProjectile component the speed, the skill effects and a length. The spawn_projectile
 * overloads then aim it and set either a tracked target or a fixed position. Subclasses can
 * override the spawners or projectile_length.
 */
using UnityEngine;

public class ProjectileSkill : SkillBase {
	
	public ProjectileSkill() {
	}
	
	protected override void add_effects (ObjectBase obj) {
		base.add_effects (obj);
		
		if (_spawn_projectiles) {
			spawn_projectile(obj);
		}
	}
	
	protected override void add_effects(Vector3 target)
	{
		base.add_effects(target);
		// This overload relies on spawn_projectile(Vector3) to check _spawn_projectiles; that
		// method returns null when spawning is off.
		spawn_projectile(target);
		
	}
	
	protected virtual SkillProjectile spawn_base_projectile() {
		var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(_projectile_prefab_path, 5f);
		
		effect.cachedTransform.position = caster_object.object_transform.position;
		effect.cachedTransform.Translate(Vector3.up * 2f);

		// AddOrGetComponent reuses a SkillProjectile already on the effect object instead of
		// adding a second one.
		var projectile_script = effect.cachedGameObject.AddOrGetComponent<SkillProjectile>();
		projectile_script.effect = effect;
		projectile_script.speed = base_class.projectile_speed;
		projectile_script.effects = _effects;
		projectile_script.length = projectile_length;
		
		return projectile_script;
	}
	
	protected virtual ProjectileBase spawn_projectile(ObjectBase obj) {
		SkillProjectile projectile_script = spawn_base_projectile();
		projectile_script.transform.LookAt(obj.object_transform.position);
		projectile_script.target = obj;
		
		return projectile_script;
	}
	
	protected virtual ProjectileBase spawn_projectile(Vector3 target) {
		if (!_spawn_projectiles)
			return null;

		SkillProjectile projectile_script = spawn_base_projectile();
		projectile_script.transform.LookAt(target);
		projectile_script.set_target_position(target);
		
		return projectile_script;
	}
	
	protected virtual float projectile_length {
		get {
			return 0;
		}
	}
}
