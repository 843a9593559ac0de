/*
 * Applies a skill's effects at once to the targets picked for each effect around an object, then
 * shows a straight beam from the caster's skill anchor. Instant effects are added as the same
 * instance, while other effects get a fresh copy for each target. The first target of each effect
 * also triggers the spawn_effect hook. The projectile and effect hooks are virtual, with empty or
 * basic defaults that subclasses override.
 */
using UnityEngine;
using System;

public class InstantSkill : SkillBase {
	
	public InstantSkill() {
	}
		
	protected override void add_effects (ObjectBase obj) {	
		base.add_effects(obj);
		
		// Running maximum of effect durations, passed on to spawn_effect and spawn_projectile.
		float _longest_effect = 0;
		if (_effects != null) {
			for (int i = 0; i < _effects.Length; i++) {
				_longest_effect = Math.Max(_longest_effect, _effects[i].duration);
				var first_time = false;
				var targets = get_targets_for_effect(_effects[i], obj, obj.object_transform.position);
				foreach (var o in targets) {
					// Instant effects share one instance. Others are copied so that each target
					// keeps its own effect state.
					if (_effects[i].is_instant) {
						o.add_effect(_effects[i]);
					}
					else {
						o.add_effect(_effects[i].make_copy());
					}
					
					// Only the first target of each effect gets a visual, using the longest
					// duration seen so far. With durations 3 then 5, the first effect spawns with
					// 3 and the second with 5.
					if (!first_time) {
						first_time = true;
						spawn_effect(o, _longest_effect);		
					}
					
				}
			}
		}
		if (_spawn_projectiles) {
			spawn_projectile(obj, _longest_effect);
		}
	}
	
	protected override void add_effects (Vector3 target) {
		base.add_effects(target);
		float _longest_effect = 0;
		// _effects is null-checked here, as in the object overload.
		for (int i = 0; _effects != null && i < _effects.Length; i++) {
			_longest_effect = Math.Max(_longest_effect, _effects[i].duration);
		}
		
		// For a position, the projectile is spawned before the effect, without the
		// _spawn_projectiles check used for objects.
		spawn_projectile(target, 0f);
		spawn_effect(target, _longest_effect);
	}
	
	protected virtual GameObject base_spawn_projectile(Vector3 target_pos, float duration) {
		GameObject new_projectile = ResourcesManager.GetInstatinatedPrefab(_projectile_prefab_path);
		new_projectile.transform.position = caster_object.skill_anchor.position;
		new_projectile.transform.LookAt(target_pos);
		
		// Stretches the prefab along its local z to the distance from caster to target, so after
		// LookAt it spans the gap. A target 8 units away gives a z scale of 8.
		Vector3 projectile_scale = new_projectile.transform.localScale;
		projectile_scale.z = (target_pos - caster_object.skill_anchor.position).magnitude;
		new_projectile.transform.localScale = projectile_scale;
		
		// The beam is removed after 0.3 seconds.
		AutoDestroy autoDestroy = new_projectile.AddComponent<AutoDestroy>();
		autoDestroy.destroy_timeout = 0.3f;
		
		return new_projectile;
	}
	
	protected virtual void spawn_projectile(ObjectBase obj, float duration) {
		base_spawn_projectile(obj.object_transform.position, duration);
	}
	
	protected virtual void spawn_projectile(Vector3 target, float duration) {
		base_spawn_projectile(target, duration);
	}
	
	/// <summary>
	/// Hooks left empty here. RecyclableMatSkill overrides the position overload.
	/// </summary>
	protected virtual void spawn_effect(Vector3 target, float duration) {
		// empty
	}
	
	protected virtual void spawn_effect(ObjectBase obj, float duration) {
		// empty
	}
	
	protected virtual float projectile_length {
		get {
			return 0;
		}
	}
}
