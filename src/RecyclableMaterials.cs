/*
 * Describes healing as the main effect value in percent of target health, e.g. 25 gives "25%".
 * Behaviour comes from RecyclableMatSkill.
 */
using System.Collections.Generic;

public class RecyclableMaterials : RecyclableMatSkill
{
    public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
        descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_healing"), LanguageManager.get_key("skill_dialog_target_health", new object[] { _main_effect.value + "%" }), SkillDescriptionParameter.ParameterType.Positive));
		return descs;
	}
}
