/*
 * Critical hit effect in which radius holds the chance as a fraction from 0 to 1 and value holds
 * the damage multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectCriticalHit : SkillEffectBase<SkillEffectCriticalHit> {
    public SkillEffectCriticalHit(Hashtable data) : base(data) {
    }

    public SkillEffectCriticalHit() {
    }

    public override float affect_damage(float input_damage, ObjectBase target) {
        // Random.value lies between 0 and 1, so radius 0.2 crits on about one hit in five. The
        // multiplier then scales the damage; for example, value 2 turns 50 into 100.
        if (Random.value < radius) {
            // The float text is shown, and recorded for replay, only when the caster object
            // exists; the damage is multiplied either way.
            if (skill.caster_object) {
                string txt = value.ToString() + "x";
                Config.gui_manager.spawn_float_text_world(txt, skill.caster_object.object_transform.position + skill.caster_object.health_bar_shift, Color.red);

                skill.caster_object.records_event(new ReplayEvent(
                    ReplayEvent.TYPE_FLOAT_TEXT,
                    new FloatTextEvent(
                        txt,
                        Color.red.GetIntColor()
                    )
                ));
            }
            input_damage *= value;
        }
        return input_damage;
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        // The chance is shown as a percent by multiplying radius by 100.
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_crit", value), (radius * 100).ToString() + "%", SkillDescriptionParameter.ParameterType.Positive, false));
    }
}
