/*
 * Hits every matching object on a flat line from the caster's skill anchor towards a target, up to
 * the main effect's radius. add_effects collects those objects through get_targets_in_line and
 * applies the main effect to each. When _spawn_projectiles is set, it also draws a stretched beam
 * to the line's end. process_skill itself does nothing and returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Railgun : InstantSkill
{
	protected override void add_effects(ObjectBase obj)
	{
		foreach(ObjectBase target in get_targets_in_line(obj, _main_effect))
		{
			target.add_effect(_main_effect);
		}

		if (_spawn_projectiles)
		{
			// The beam ends at the anchor moved one radius towards the target. Anchor (0,0,0),
			// target (3,0,4) and radius 10 give (6,0,8); y is then taken from the target.
			Vector3 target_pos = caster_object.skill_anchor.position + (obj.object_transform.position - caster_object.skill_anchor.position).normalized * _main_effect.radius;
			target_pos.y = obj.object_transform.position.y;
			base_spawn_projectile(target_pos, 0f);
		}
	}

	IEnumerable get_targets_in_line(ObjectBase target, ISkillEffect effect)
	{
		// Direction and origin are both flattened to y = 0, so the ray runs along the ground plane
		// whatever the heights of anchor and target.
		Vector3 direction = target.object_transform.position - caster_object.skill_anchor.position;
		direction.y = 0f;
		Vector3 origin = caster_object.skill_anchor.position;
		origin.y = 0f;
		Ray ray = new Ray(origin, direction);
		
		// RaycastAll returns hits in no set order. The physics mask narrows hits by layer, and
		// object_mask then keeps only objects matching the effect's target bits.
		foreach(RaycastHit hit in Physics.RaycastAll(ray, effect.radius, ObjectsInRadiusManager.get_physics_mask(caster_object.player, effect.target)))
		{
			ObjectBase obj = hit.transform.GetComponent<ObjectBase>();
			if (obj != null && (obj.object_mask(caster_object.player) & effect.target) > 0)
			{
				yield return obj;
			}
		}
	}

	protected override bool process_skill(object param)
	{
		return false;
	}

	public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_aiming_time"),  LanguageManager.get_key("seconds_medium", new object[] { _casting_time }), SkillDescriptionParameter.ParameterType.Netural));
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_turret_damage"), (attributes.damage.value * _main_effect.value).ToString(), SkillDescriptionParameter.ParameterType.Negative));
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_turret_ray_length"), _main_effect.radius.ToString(), SkillDescriptionParameter.ParameterType.Positive));
		return descs;
	}

	protected override GameObject base_spawn_projectile(Vector3 target_pos, float duration)
	{
		var effect_obj = ResourcesManager.GetInstatinatedPrefab(_projectile_prefab_path);
		effect_obj.transform.position = caster_object.skill_anchor.position;
		effect_obj.transform.LookAt(target_pos);
		Vector3 scale = effect_obj.transform.localScale;
		// The beam's z scale is set to the anchor-to-target distance and its x scale is fixed at
		// 4. AutoDestroy removes it after 0.3 seconds.
		scale.z = (target_pos - caster_object.skill_anchor.position).magnitude;
		scale.x = 4f;
		effect_obj.transform.localScale = scale;
		AutoDestroy destroy = effect_obj.AddComponent<AutoDestroy>();
		destroy.destroy_timeout = 0.3f;
        return effect_obj;
	}
}
