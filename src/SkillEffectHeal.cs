/*
 * Instant heal applied once per cast, only to objects below their maximum hitpoints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectHeal : SkillEffectBase<SkillEffectHeal> {
    public SkillEffectHeal(Hashtable data) : base(data) {
        this.is_instant = true;
    }

    public SkillEffectHeal() {
        this.is_instant = true;
    }

    public override void process_instant_effect(ObjectBase obj) {
        this.heal(obj);
    }

    /// <summary>
    /// An object at or above its max hitpoints is not a valid target, so full-health units are
    /// skipped.
    /// </summary>
    public override bool is_valid_target(ObjectBase obj) {
        return obj != null && obj.attributes.hitpoints < obj.attributes.max_hitpoints.value;
    }

    private void heal(ObjectBase target) {
        // The check is repeated here because process_instant_effect calls heal directly without
        // it.
        if (!this.is_valid_target(target))
            return;

        // The amount is value times one update interval, scaled by an attribute when a field is
        // set. Type 0 reads the caster's attribute, and any other type reads the target's. With
        // value 2, an interval of 0.5 and an attribute of 100, the heal is 100.
        float _heal = this.value * Config.EFFECT_UPDATE_INTERVAL;
        if (!string.IsNullOrEmpty(this.field)) {
            if (this.type == 0) {
                _heal = _heal * skill.caster_object.attributes.GetAttribute(this.field).value;
            }
            else {
                _heal = _heal * target.attributes.GetAttribute(this.field).value;
            }
        }

        // The float text depends on the user's damage-text setting, but the heal itself always
        // happens.
        if (SettingsManager.show_damage_float_text)
            Config.gui_manager.spawn_float_text_world("+" + _heal, target.object_transform.position, Color.green, 16);
        target.heal(_heal);
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_healing"), value.ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
    }

    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        // For type 1, the tooltip shows value times the skill's _duration parameter times 100,
        // falling back to this effect's duration when that parameter is absent. Other types show
        // value per second.
        float _healing_value = value * _skill.base_class.get_param<float>("_duration", this.duration) * 100f;
        return_list.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_tooltip_healing"),
            type == 1 ? LanguageManager.get_key("scroll_tooltip_healing_from_max_hp", _healing_value.ToString()) : LanguageManager.get_key("scroll_tooltip_healing_pre_sec", new object[] { value.ToString() }),
            SkillDescriptionParameter.ParameterType.Positive,
            false
        ));

        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
