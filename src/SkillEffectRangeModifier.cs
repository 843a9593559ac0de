/*
 * Attribute bonus that applies only to objects whose range reaches a threshold, and that clears
 * the holder's AI target when it expires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectRangeModifier : SkillEffectBase<SkillEffectRangeModifier> {
    private float required_range;

    public SkillEffectRangeModifier(Hashtable data)
        : base(data) {
    }

    public SkillEffectRangeModifier() {
    }

    public override void apply_bonuses(ObjectBase obj) {
        Attribute _attr = obj.attributes.GetAttribute(this.field);
        if(_attr == null) {
            return;
        }

        // required_range is read from raw data on each call. When the key is absent, the field
        // keeps its previous value, which is 0 until first set, and 0 lets every object qualify.
        if (raw_data.ContainsKey("required_range"))
            required_range = float.Parse(raw_data["required_range"].ToString());

        if (obj.attributes.range.value < required_range)
            return;

        // Type 0 adds value as a flat amount. Any other type adds value as a percent to the
        // multiplier, so 20 becomes +0.2.
        if (type == 0)
            _attr.add_value += value;
        else
            _attr.multiplier += value / 100.0f;
    }

    public override void tick(ObjectBase obj) {
        base.tick(obj);
        // The timer test repeats the base removal condition, so the AI target is dropped on the
        // same tick that the effect is removed.
        if (obj != null && this._timer >= this.duration) {
            obj.ai.current_target = null;
        }
    }

    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        var _sign = "+";
        var _color = _skill.base_class.get_param<bool>("_value_upgraded", false) ? _skill.base_class.get_param<string>("_skills_color") : "[00FFF4]";
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("scroll_tooltip_" + field), _color + _sign + value.ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), "[00FFF4]" + (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
