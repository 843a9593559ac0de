/*
 * Records a skill-init replay event outside replay mode, runs the base init, and places a
 * 2.5-second glow at the caster with height fixed at 1. When the custom effect plays, the cast
 * animation runs again and a 10-second trail is attached to the caster. The description lists the
 * speed and damage bonuses from the first two effects plus the casting time, so the effect array
 * must hold at least two entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BomberJetEngine : InstantSkill
{
    public override List<SkillDescriptionParameter> get_skill_description()
    {
        var params_list = new List<SkillDescriptionParameter>();

        // _effects[0] is read as the speed bonus and _effects[1] as the damage bonus; with fewer
        // than two effects these lookups throw.
        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_effect_speed"),
            "+" + _effects[0].value + "%",
            SkillDescriptionParameter.ParameterType.Netural));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("scroll_tooltip_damage"),
            "+" + _effects[1].value + "%",
            SkillDescriptionParameter.ParameterType.Netural));

        params_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_casting_time"),
            LanguageManager.get_key("seconds_medium", new object[] { _casting_time }),
            SkillDescriptionParameter.ParameterType.Netural));

        return params_list;
    }

    public override void init()
    {
        // In replay mode no event is written, so a replay does not record the skill init it is
        // itself playing back.
        if (Config.mode != StageMode.MODE_REPLAY)
        {
            //write replay event for using skill 
            caster_object.records_event(new ReplayEvent(
                ReplayEvent.TYPE_INIT_SKILL,
                new ReplayUseSkillEvent(base_class.class_id, null)));
        }

        // Base init runs only after the replay event is recorded, and before the glow and
        // animation are started.
        base.init();

        AutoDestroyEffect glow_effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/bomber_glow_effect", 2.5f);

        Vector3 effpos = caster_object.object_transform.position;
        // Only the height is overridden: the glow keeps the caster's x and z and sits at y = 1
        // whatever the caster's height.
        effpos.y = 1f;
        glow_effect.cachedTransform.position = effpos;

        caster_object.play_cast_animation();
    }

    protected override void play_custom_effect()
    {
        base.play_custom_effect();
        
        // The cast animation is played here as well as in init, so it runs once at init and again
        // when the custom effect plays.
        caster_object.play_cast_animation();

        AutoDestroyEffect trail_effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/bomber_trail", 10f);

        // Parenting the trail to the caster's transform makes it move with the caster for its
        // 10-second life.
        trail_effect.cachedTransform.parent = caster_object.object_transform;
        // The world position is set after parenting, so the trail starts exactly at the caster's
        // origin.
        trail_effect.cachedTransform.position = caster_object.object_transform.position;
    }
}
