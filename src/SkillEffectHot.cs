/*
 * Heal over time that splits a total heal evenly across duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectHot : SkillEffectBase<SkillEffectHot> {
    public SkillEffectHot(Hashtable data) : base(data) {
    }

    public SkillEffectHot() {
    }

    public override void tick(ObjectBase obj) {
        // Ticking continues at full health, but no heal is given on those ticks.
        base.tick(obj);

        if (!this.is_valid_target(obj))
            return;

        float _full_heal;
        // Type 0 uses value as the total heal; otherwise, value is a percent of max hitpoints. For
        // example, value 10 on 500 max gives 50, so over 5 seconds at an interval of 0.5 each tick
        // heals 5.
        if (type == 0)
            _full_heal = value;
        else
            _full_heal = obj.attributes.max_hitpoints.value * value / 100.0f;

        float _heal = _full_heal;
        _heal = (_heal / this.duration) * Config.EFFECT_UPDATE_INTERVAL;
        obj.heal(_heal);

        if (Config.show_float_texts)
            obj.spawn_float_text("+" + _heal, Color.cyan);
    }

    public override bool is_valid_target(ObjectBase obj) {
        return obj != null && obj.attributes.hitpoints < obj.attributes.max_hitpoints.value;
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        var _sym = string.Empty;
        // The percent sign marks the percent-of-max form.
        if (type == 1)
            _sym = "%";
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_healing"), LanguageManager.get_key("skill_dialog_over_time", (value / duration).ToString() + _sym), SkillDescriptionParameter.ParameterType.Positive, false));
    }
}
