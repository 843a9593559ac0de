/*
 * Attaches a long-lived aura effect to the caster at init, using a path read from a class
 * parameter, and locks its rotation. On every update it resets that rotation to identity so the
 * aura does not turn with the caster. The description gathers one set of rows from each effect and
 * appends the aura range.
 */
using UnityEngine;
using System.Collections.Generic;

public class GallarReaperAura : InstantSkill
{
    /// <summary>
    /// Holds the aura spawned in init; it stays null until init has run.
    /// </summary>
    AutoDestroyEffect effect = null;

    public override void init()
    {
        base.init();

        // A lifetime of 9999 keeps the aura alive for the skill's practical duration, unlike the
        // short timed effects of other skills.
        effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(base_class.get_param<string>("_aura_effect_path"), 9999);
        effect.cachedTransform.parent = caster_object.object_transform;
        // A zero local position centres the aura on the caster after parenting.
        effect.cachedTransform.localPosition = Vector3.zero;

        RotationLocker.LockRotation(effect.gameObject, Quaternion.identity);
    }

    public override bool update()
    {
        if (effect != null)
        {
            // The null check lets update run before init without failing, and the reset undoes any
            // rotation inherited from the parent.
            effect.cachedTransform.rotation = Quaternion.identity;
        }

        return base.update();
    }

    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = new List<SkillDescriptionParameter>();
        // Each effect appends its own description rows; the aura range row is added only after all
        // of them.
        for (int i = 0; i < _effects.Length; ++i)
        {
            _effects[i].add_effect_description(params_list);
        }

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_range_aura"),
            _range.ToString(),
            SkillDescriptionParameter.ParameterType.Netural));

        return params_list;
    }
}
