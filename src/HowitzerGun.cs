/*
 * An instant skill that builds its dialog entries from its effect list and attributes, and halts
 * the caster once the skill is used. Its entries are the damage distance, the damage and area
 * bonuses as percentages, and the main effect's duration. Events pass straight to the base
 * handler.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HowitzerGun : InstantSkill {
	public HowitzerGun() {
	}

	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		// The distance adds the fourth effect's value to the range attribute, e.g. 5 + 20 gives
		// "25".
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_damage_distance"),
		                                                    (_effects[3].value + attributes.range.value).ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Positive));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"),
		                                                    "+" + _effects[1].value + "%",
		                                                    SkillDescriptionParameter.ParameterType.Positive));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_covered_area"),
		                                                    "+" + _effects[2].value + "%",
		                                                    SkillDescriptionParameter.ParameterType.Positive));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_duration"),
		                                                    LanguageManager.get_key("seconds_medium", _main_effect.duration),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		return skill_desc_params;
	}

	public override bool process_event (string skill_event, object param = null)
	{
		return base.process_event (skill_event, param);
	}

	protected override void on_skill_used ()
	{
		// The base step runs first, and then the caster, taken as a UnitBase, is stopped.
		base.on_skill_used ();
		(caster_object as UnitBase).stop (true);
	}
}
