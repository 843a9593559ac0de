/*
 * Applies the skill's effects to its own caster and builds a description of the bonuses those
 * effects give.
 */
using System.Collections.Generic;
using UnityEngine;

public class PainCollector : InstantSkill
{
	protected override bool process_skill(object param)
	{
		// With no caster, no effects are applied.
		if (caster_object != null)
		{
			add_effects(caster_object);
		}

		// Returns false whether or not effects were applied.
		return false;
	}

	public override List<SkillDescriptionParameter> get_skill_description()
	{
		// Each row reads a fixed slot: attack from the main effect, health from _effects[2], rate
		// from _effects[1], and the cap from the main effect's raw_data "cap" entry. The effect
		// list therefore needs at least three entries, and the raw data needs a "cap" key.
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		
		// damage bonus
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_killer_bonues"), LanguageManager.get_key("skill_dialog_effect_killer_value_atk", new object[] { "+" + _main_effect.value + "%" }), SkillDescriptionParameter.ParameterType.Positive));
		
		// health bonus
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_killer_bonues"), LanguageManager.get_key("skill_dialog_effect_killer_value_health", new object[] { "+" + _effects[2].value + "%" }), SkillDescriptionParameter.ParameterType.Positive));

		// rate bonus
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_killer_bonues"), LanguageManager.get_key("skill_dialog_effect_killer_value", new object[] { "+" + _effects[1].value + "%" }), SkillDescriptionParameter.ParameterType.Positive));
		
		// max bonus
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_stack_max"), "+" + _main_effect.raw_data["cap"].ToString() + "%", SkillDescriptionParameter.ParameterType.Positive));
		
		return descs;
	}
}
