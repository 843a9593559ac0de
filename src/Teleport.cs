/*
 * Describes a teleport skill in three positive rows: a teleport label, the distance taken from
 * _range, and the countdown in seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teleport : InstantSkill
{	
    public override List<SkillDescriptionParameter> get_skill_description()
    {
        List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();

        // The value is empty, so this row shows only its label.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_teleport"),
            string.Empty,
            SkillDescriptionParameter.ParameterType.Positive));

        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_teleport_distance"),
            _range.ToString(),
            SkillDescriptionParameter.ParameterType.Positive));

        // The countdown fills the same seconds text that NotStepBack uses for its duration.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_teleport_cooldown"),
            LanguageManager.get_key("seconds_medium", new object[] { _countdown }),
            SkillDescriptionParameter.ParameterType.Positive));

        return result;
    }
}
