/*
 * Instant skill that spawns a ground-crack visual at its target and describes its damage, range
 * and cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerKick : InstantSkill
{
	/// <summary>
	/// Holds the last effect spawned by play_custom_effect so that fake_use can move it.
	/// </summary>
	AutoDestroyEffect effect;

	protected override void play_custom_effect()
	{
		effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(
			"Prefubs/Projectiles/crack_ground_visual", 
			1.0f);
		// Without a skill target, the effect's position is left unchanged.
		if(skill_target != null)
			effect.cachedTransform.position = skill_target.object_transform.position;
	}
	
	public override List<SkillDescriptionParameter> get_skill_description()
	{
		// The damage shown is the main effect value times the damage attribute, without
		// formatting.
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		
		// strike power
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"), (_main_effect.value * attributes.damage.value).ToString(), SkillDescriptionParameter.ParameterType.Positive));
		
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_range_use"), _main_effect.radius.ToString(), SkillDescriptionParameter.ParameterType.Positive));
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_cooldown"), _countdown.ToString(), SkillDescriptionParameter.ParameterType.Positive));
		return descs;
	}

	public override void fake_use (List<Vector3> targets)
	{
		 base.fake_use (targets);
		// effect is only set once play_custom_effect has run. The first target position then
		// replaces any placement made from skill_target.
		if (targets.Count > 0) {
			effect.cachedTransform.position = targets[0];
		}
	}
}
