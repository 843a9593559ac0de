/*
 * Describes an instant skill as speed and attack-rate bonuses plus an aura radius, each shown as a
 * positive row.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeWarper : InstantSkill
{
    public override List<SkillDescriptionParameter> get_skill_description()
    {
        List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();

        // Speed uses the magnitude of the main effect, so a stored value of -20 still reads +20%.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_effect_speed"),
            "+" + Mathf.Abs(_main_effect.value) + "%",
            SkillDescriptionParameter.ParameterType.Positive));

        // Attack rate comes from the second effect as stored, with a plus sign added in front.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_effect_attack_rate"),
            "+" + _effects[1].value + "%",
            SkillDescriptionParameter.ParameterType.Positive));

        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_aura_radius"),
            range.ToString(),
            SkillDescriptionParameter.ParameterType.Positive));

        return result;
    }
}
