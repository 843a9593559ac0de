/*
 * Applies the skill's effects to whoever is passed in as the caster when the skill is processed.
 * It also builds a two-row description: the stacking attack-rate reduction and its cap, both shown
 * as unsigned percentages marked negative.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockingRockets : InstantSkill
{
    protected override bool process_skill(object param)
    {
        // The as cast yields null when param is not an ObjectBase, and that null is passed to
        // add_effects as is.
        ObjectBase caster = param as ObjectBase;

        add_effects(caster);

       return false;
    }

    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = new List<SkillDescriptionParameter>();

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_effect_stack_attack_rate"),
            Mathf.Abs(_main_effect.value) + "%",
            SkillDescriptionParameter.ParameterType.Negative));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_effect_stack_max_cap"),
            Mathf.Abs((float)_main_effect.raw_data["cap"]) + "%",
            SkillDescriptionParameter.ParameterType.Negative));

        return params_list;
    }
}
