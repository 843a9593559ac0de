/*
 * Scales the damage bonus by how many units the caster's player has with the caster's tag, capped
 * at 45. The base value is saved in init, and each process rebuilds the scaled value from that
 * saved base. The description then reports whatever value was last written.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupAttackSystem : InstantSkill
{
    /// <summary>
    /// The unscaled value of the main effect, saved in init. Without it, each cast would multiply
    /// the previous, already scaled, value.
    /// </summary>
    private float main_value = 0;
    public override void init()
    {
        base.init();
        // Init must run before process_skill, or main_value stays 0 and every scaled value is 0.
        main_value = _main_effect.value;
    }
    protected override bool process_skill(object param)
    {
        // A unit count of zero is treated as 1. For a base of 5, four units give 20 and zero units
        // give 5.
        float new_val = main_value * ((Config.object_manager.get_unit_count(caster_object.base_class.tag, caster_object.player) == 0) ? 1 : Config.object_manager.get_unit_count(caster_object.base_class.tag, caster_object.player));
        // With a base of 5 and twelve units the result is 60, which is cut to 45.
        if (new_val > 45) new_val = 45;
        // The scaled value is written back into the shared main effect, so get_skill_description
        // shows the most recent result.
        _main_effect.value = new_val;
        return base.process_skill(param);
    }

    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = new List<SkillDescriptionParameter>();

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_damage_increase"),
            string.Empty,
            SkillDescriptionParameter.ParameterType.Positive));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_bonus_damage"),
            "+" + _main_effect.value + "%",
            SkillDescriptionParameter.ParameterType.Positive));

        // The 45 shown here matches the cap applied in process_skill.
        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_max_bonus"),
            "+" + 45 + "%",
            SkillDescriptionParameter.ParameterType.Positive));


        return params_list;
    }
}
