/*
 * Builds the description rows for an instant skill: its effect duration as a neutral row and its
 * usable range as a positive row.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotStepBack : InstantSkill 
{
    public override List<SkillDescriptionParameter> get_skill_description()
    {
        List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();

        // The rows appear in the order they are added, and the duration is the single format
        // argument of the seconds text.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_duration"),
            LanguageManager.get_key("seconds_medium", new object[] { _main_effect.duration }),
            SkillDescriptionParameter.ParameterType.Netural));

        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_range_use"),
            range.ToString(),
            SkillDescriptionParameter.ParameterType.Positive));

        return result;
    }
}
