/*
 * Adds to the base skill description a neutral row naming, comma-joined, the targets that
 * ObjectsInRadiusManager finds for this skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class VacuumEssences : InstantSkill
{
	public override List<SkillDescriptionParameter> get_skill_description()
	{
		// The rows start from the base description, so the target row comes last.
		var result = base.get_skill_description ();

		result.Add (new SkillDescriptionParameter (
			LanguageManager.get_key("skill_dialog_target"),
            string.Join(", ", ObjectsInRadiusManager.check_targets(this)),
			SkillDescriptionParameter.ParameterType.Netural));

		return result;
	}
}
