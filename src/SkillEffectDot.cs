/*
 * Damage over time: the total set by value is spread evenly over duration and dealt in slices on
 * each tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectDot : SkillEffectBase<SkillEffectDot> {
    public SkillEffectDot(Hashtable data) : base(data) {
    }

    public SkillEffectDot() {
    }

    public override void tick(ObjectBase obj) {
        // base.tick runs first, so the timer advances and the effect may already be removed on
        // this call, yet this tick's slice is still dealt.
        base.tick(obj);

        float _dmg = this.value;
        // When a field is set, value is a percent of the caster's attribute of that name; for
        // example, an attribute of 200 and value 30 give a total of 60.
        if (!string.IsNullOrEmpty(this.field)) {
            Attribute _attr = skill.caster_object.attributes.GetAttribute(this.field);
            _dmg = (_attr.value * this.value) / 100.0f;
        }
        // Each slice is total / duration * interval, so 60 over 6 seconds at an interval of 0.5 is
        // 5 per tick.
        float _total_dmg = (_dmg / this.duration) * Config.EFFECT_UPDATE_INTERVAL;
        // With target 1, the slice is cut so the object keeps at least 1 hitpoint. No hit is made
        // once the slice reaches zero or below.
        if (target == 1) {
            if(obj.attributes.hitpoints - _total_dmg < 1){
                _total_dmg = obj.attributes.hitpoints - 1;
            }
        }
        if (_total_dmg > 0) {
            obj.hit(HitInfo.create(skill.caster_object, _total_dmg, DamageType.SPELL, HitType.DIRECT, null));
        }
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        var _sign = string.Empty;
        var _sym = string.Empty;
        var _title = string.Empty;
        string _value;
        // The text shows value per second rather than the resolved damage, and adds a percent sign
        // when a field is set.
        float _dmg = this.value / this.duration;
        _value = _dmg.ToString();
        if (!string.IsNullOrEmpty(this.field)) {
            _sym = "%";
            if (this.field == "hit_points" || this.field == "max_hitpoints") {
                _sign = "-";
                _title = "skill_dialog_effect_hit_points";
            } else if (this.field == "damage") {
                _title = "skill_dialog_damage";
            }
        }

        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key(_title), LanguageManager.get_key("skill_dialog_over_time", _sign + _value + _sym), SkillDescriptionParameter.ParameterType.Negative, false));
    }

    public float damage_per_second {
        get {
            float _dmg = this.value;
            if (!string.IsNullOrEmpty(this.field)) {
                // Unlike tick, this reads the attribute from the skill rather than from the caster
                // object.
                Attribute _attr = skill.attributes.GetAttribute(this.field);
                _dmg = (_attr.value * this.value) / 100.0f;
            }

            return _dmg / this.duration;
        }
    }
}
