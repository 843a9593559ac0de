/*
 * A missile skill that lists its damage, its radius and an activation range read from its base
 * class parameters.
 */
using System.Collections.Generic;

public class MissileSystem : MissileSkill {
	public MissileSystem() {
	}

	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		// Format "0" rounds to a whole number, e.g. 10 * 1.27 = 12.7 gives "13".
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"),
		                                                    (attributes.damage.value * _main_effect.value).ToString("0"),
		                                                    SkillDescriptionParameter.ParameterType.Negative));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_radius"),
		                                                    this.range.ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_range_activate"),
		                                                    base.base_class.get_param<object>("_activate_range").ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		return skill_desc_params;
	}
}
