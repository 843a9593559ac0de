/*
 * Instant skill whose own code is only its description. The healing range is the caster attribute
 * named by the main effect's field plus the main effect value, e.g. 5 + 2 gives "7". The attack
 * rate bonus comes from _effects[1].
 */
using System.Collections.Generic;

public class PulsedHealingSystem : InstantSkill
{
	public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		
		// healing range
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("unit_info_dialog_attack_range_healer"), (attributes.GetAttribute(_main_effect.field).value + _main_effect.value).ToString() , SkillDescriptionParameter.ParameterType.Negative));
		// buff speed
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_attack_rate_healer"), "+" + _effects[1].value + "%", SkillDescriptionParameter.ParameterType.Positive));

		return descs;
	}		
}
