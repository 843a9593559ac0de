/*
 * Instant spell damage: each target takes one direct hit from the caster. The amount is either
 * flat or scaled from the caster's damage attribute, and it is raised for the skill's primary
 * target kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectDamage : SkillEffectBase<SkillEffectDamage> {
    public SkillEffectDamage(Hashtable data) : base(data) {
        this.is_instant = true;
    }

    public SkillEffectDamage() {
        this.is_instant = true;
    }

    public override void process_instant_effect(ObjectBase obj) {
        float _damage;
        // Type 1 makes value a multiplier on the caster's damage attribute, so an attribute of 40
        // and value 1.5 give 60. Any other type uses value as the damage itself.
        if (this.type == 1)
            _damage = skill.caster_object.attributes.damage.value * this.value;
        else
            _damage = this.value;
        HitInfo _hit_info = HitInfo.create(skill.caster_object, _damage, DamageType.SPELL, HitType.DIRECT, null);
        // primary_target is a mask. When it is non-zero and the target's mask, taken relative to
        // player index 1 - obj.player, shares a bit with it, the damage becomes _damage times
        // primary_multiplier.
        if (skill.primary_target != 0 && (obj.object_mask(1 - obj.player) & skill.primary_target) != 0) {
            _hit_info.damage = _damage * skill.primary_multiplier;
        }
        obj.hit(_hit_info);
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        string _value;
        if (this.type == 1) {
            // The text reads the damage attribute from the skill rather than from the caster
            // object.
            float _raw_damage = skill.attributes.damage.value * this.value;
            _value = _raw_damage.ToString();
        } else {
            float _raw_damage = this.value;
            _value = _raw_damage.ToString();
        }
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"), _value, SkillDescriptionParameter.ParameterType.Negative, false));
    }

    /// <summary>
    /// The value line is always added here, even for zero. The extra info line appears only when
    /// the skill class defines a non-empty _additional_info, and its text key comes from the class
    /// item_name.
    /// </summary>
    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_" + field), value.ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        if (_skill.range > 1)
            return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), "[00FFF4]" + (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        string _additional_info = _skill.base_class.get_param<string>("_additional_info");
        if (!string.IsNullOrEmpty(_additional_info))
            return_list.Add(new SkillDescriptionParameter("[00FFF4]" + LanguageManager.get_key("additional_info_" + _skill.base_class.item_name), string.Empty, SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
