/*
 * Lets the skill fire only while the caster is at or below half of its maximum hitpoints. At that
 * point it spawns a 3-second cloud above the caster and then defers to the base use_skill. The
 * description extends the base rows with the main effect's duration.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmergencyResponseSystem : InstantSkill
{
    public override bool use_skill(bool force = false)
    {
        // The threshold is half of max_hitpoints. With a max of 200, the skill fires at 100
        // hitpoints or less and is refused at 101.
        if (caster_object.attributes.hitpoints <= caster_object.attributes.max_hitpoints.value * 1f / 2f)
        {
            // The cloud is spawned before base.use_skill runs, so it appears even if the base call
            // then returns false.
            spawn_chemist_cloud();
            return base.use_skill(force);
        }

        // Above half health nothing is spawned and the base is never called.
        return false;        
    }

    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = base.get_skill_description();
        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_duration"),
            LanguageManager.get_key("seconds_medium", new object[] { _main_effect.duration }),
            SkillDescriptionParameter.ParameterType.Netural));

        return params_list;
    }

    void spawn_chemist_cloud()
    {
        AutoDestroyEffect ade = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/ChemistSkillCloud", 3);
        
        Vector3 cloudpos = caster_object.object_transform.position;
        // The cloud is placed at the caster's x and z but at a fixed height of 3.
        cloudpos.y = 3f;
        ade.transform.position = cloudpos;
    }
}
