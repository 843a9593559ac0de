/*
 * An instant skill whose single dialog entry shows its reflect chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MirroredSuit : InstantSkill {
	public MirroredSuit() {
	}

	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_reflect_chance"),
		                                                    Mathf.Abs(_main_effect.value) + "%",
		                                                    SkillDescriptionParameter.ParameterType.Positive));
		return skill_desc_params;
	}
}
