/*
 * Keeps effects from being applied to HumanChemist objects and passes every other object to the
 * base add_effects. Its description shows the damage over time, the aura radius, and an ally
 * warning row with no value.
 */
using System.Collections.Generic;

public class HazardousChemicals : InstantSkill
{
    protected override void add_effects(ObjectBase obj)
    {
        // HumanChemist objects get no effects from this skill; every other object goes to the base
        // method.
        if (obj is HumanChemist) return;

        base.add_effects(obj);
    }

    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = new List<SkillDescriptionParameter>();

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_damage"),
            LanguageManager.get_key("skill_dialog_over_time", new object[] { ((int)(attributes.damage.value / 1.5)).ToString() }),
            SkillDescriptionParameter.ParameterType.Negative));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_aura_radius"),
            range.ToString(),
            SkillDescriptionParameter.ParameterType.Netural));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_ally_warning"),
            string.Empty,
            SkillDescriptionParameter.ParameterType.Negative));

        return params_list;
    }
}
