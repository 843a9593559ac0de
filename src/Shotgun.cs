/*
 * Lists an instant skill's description rows: a damage distance, an explosion value, and a bonus to
 * max hitpoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shotgun : InstantSkill
{
    public override List<SkillDescriptionParameter> get_skill_description()
    {
        List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();

        // Damage distance is the range minus the main effect's magnitude, so range 10 with a value
        // of -3 gives 7.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_damage_distance"),
            (attributes.range.value - Mathf.Abs(_main_effect.value)).ToString(),
            SkillDescriptionParameter.ParameterType.Negative));

        // Effects 1 and 2 are read by index, so the skill must have at least three effects.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_explode"),
            _effects[1].value.ToString(),
            SkillDescriptionParameter.ParameterType.Positive));

        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_effect_max_hitpoints"),
            "+" + _effects[2].value + "%",
            SkillDescriptionParameter.ParameterType.Positive));

        return result;
    }
}
