/*
 * Auto-fires homing rockets. process_skill scans objects within range by target mask and keeps the
 * valid targets that are not walls. It fires only if at least one of them lies within the
 * activation radius. activate_skill then spreads a fixed number of rockets over the collected
 * targets in turn and records a replay event with their positions. Each rocket is an
 * EffectsManager effect with a RocketProjectile carrying damage computed in init, so init must run
 * before any firing. add_effects launches a single rocket at a ground position instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissileSkill : SkillBase {
	
	private float _sqr_activate_range;
	private float _damage;
	
	private List<ObjectBase> target_in_range;
	
	public MissileSkill() {
		
	}
	
	public override void init ()
	{
		base.init ();
		// Rocket damage is fixed at init: effect value 0.5 with caster damage 40 gives 20. Later
		// changes to caster damage are not picked up.
		_damage = _effects[0].value * caster_object.attributes.damage.value;
		
		target_in_range = new List<ObjectBase>();
		// Stored squared so it can be compared with squared distances without a square root.
		_sqr_activate_range = Mathf.Pow(base_class.get_param<float>("_activate_range"), 2);
	}
	
	protected override bool process_skill(object param) {
		var result = false;
		
		foreach (var _obj in ObjectsInRadiusManager.objects_in_radius_target_mask(caster_object, range, _target)) {
			if (_effects[0].is_valid_target(_obj) == false)
				continue;

			if (_obj.is_wall)
				continue;
			
			float sqr_range = ObjectBase.sqr_distance_to_target(caster_object.object_transform.position, _obj);
			// Every valid target in range is collected, even one outside the activation radius.
			// The radius only decides whether to fire.
			target_in_range.Add(_obj);
			if (sqr_range <= _sqr_activate_range) {
				result = true;
			}
		}
		
		if (result) {
			activate_skill();
		}
		// Cleared after each scan so targets do not carry over between calls.
		target_in_range.Clear();
		
		return result;
	}
	
	private void activate_skill() {
		int count = _targets_count;
		List<Vector3> target_positions = new List<Vector3>(target_in_range.Count);
		// Cycles through the targets until _targets_count rockets are out. Five rockets over
		// targets A and B go A, B, A, B, A.
		while (count > 0) {
			for (int i = 0; i < target_in_range.Count; i++) {
				// Skips targets destroyed since the scan, using Unity's object-to-bool check.
				if (!target_in_range[i])
					continue;

				spawn_projectile(target_in_range[i]);
				target_positions.Add(target_in_range[i].object_transform.position);
				count--;
				
				if (count <= 0)
					break;
			}
		}
		
		caster_object.records_event(new ReplayEvent(ReplayEvent.TYPE_USE_SKILL,
			new ReplayUseSkillEvent(base_class.class_id, target_positions)));
	}
	
	private void spawn_projectile(ObjectBase target) {
		var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(_projectile_prefab_path, 5f);		
		var projectile = effect.cachedGameObject.AddOrGetComponent<RocketProjectile>();
		projectile.cachedTransform.position = caster_object.object_transform.position;
		// Random starting heading. RocketProjectile then turns gradually toward its target, so the
		// rockets fan out.
		projectile.cachedTransform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
		projectile.effect = effect;
		projectile.speed = base_class.projectile_speed;
		projectile.damage = _damage;
		projectile.attacker = caster_object;
		projectile.target = target;
		projectile.hit_effect = _effect_prefab_path;	
	}
	
	protected override void add_effects(Vector3 pos)
	{
		var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(_projectile_prefab_path, 5f);
		var projectile = effect.cachedGameObject.AddOrGetComponent<RocketProjectile>();
		projectile.cachedTransform.position = caster_object.object_transform.position;
		projectile.cachedTransform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
		projectile.effect = effect;
		projectile.speed = base_class.projectile_speed;
		projectile.damage = _damage;
		projectile.attacker = caster_object;
		projectile.set_target_position(pos);
		projectile.hit_effect = _effect_prefab_path;
	}
}
