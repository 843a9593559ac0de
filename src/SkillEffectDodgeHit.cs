/*
 * Dodge chance against direct hits, with an optional reflect that sends the dodged hit back to its
 * attacker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectDodgeHit : SkillEffectBase<SkillEffectDodgeHit> {
    public SkillEffectDodgeHit(Hashtable data) : base(data) {
    }

    public SkillEffectDodgeHit() {
    }

    /// <summary>
    /// Only direct hits qualify, and only when value is non-zero and the caster object exists.
    /// Random.Range(0, 100) yields 0 to 99 and the test uses &lt;=, so value 30 dodges on rolls 0
    /// through 30.
    /// </summary>
    public override bool affect_dodge(HitInfo hit_info) {
        if (!this.value.Equals(0) && hit_info.hit_type == HitType.DIRECT && skill.caster_object) {
            int random_obstruct_number = Random.Range(0, 100);
            if (random_obstruct_number <= this.value) {
                // Reflecting is switched on by a reflect flag in the raw data. True is returned
                // either way, so the original hit counts as dodged.
                if (RtsHash.get_bool(this.raw_data, "reflect", false))
                    reflect(hit_info);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The clone is marked REFLECT and takes the caster as its attacker. A projectile with an
    /// effect is turned around and restarted toward the attacker; otherwise, the cloned hit is
    /// applied to the attacker directly.
    /// </summary>
    private void reflect(HitInfo hit_info) {
        if (!hit_info.attacker)
            return;
        var composed = hit_info.clone();
        composed.hit_type = HitType.REFLECT;
        composed.attacker = skill.caster_object;
        if (hit_info.projectile && hit_info.projectile.effect) {
            hit_info.projectile.target = hit_info.attacker;
            hit_info.projectile.attacker = skill.caster_object;
            hit_info.projectile.Start();
            hit_info.projectile.effect.enable();
        }
        else {
           hit_info.attacker.hit(composed);
        }
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_dodge"), value + "%", SkillDescriptionParameter.ParameterType.Positive, false));
    }
}
