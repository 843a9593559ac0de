/*
 * An instant skill with one dialog entry, its area heal percentage.
 */
using System.Collections.Generic;

public class MassRegeneration : InstantSkill {
	public MassRegeneration() {
	}
	
	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		// The main effect value is shown with a plus sign, e.g. 15 gives "+15%".
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_range_heal"), "+" + _main_effect.value + "%", SkillDescriptionParameter.ParameterType.Positive));
		return skill_desc_params;
	}
}
