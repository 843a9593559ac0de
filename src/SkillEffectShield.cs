/*
 * Instant shield that always goes to the caster object, whichever object the skill hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectShield : SkillEffectBase<SkillEffectShield> {
    public SkillEffectShield(Hashtable data) : base(data) {
        this.is_instant = true;
    }

    public SkillEffectShield() {
        this.is_instant = true;
    }

    public override void process_instant_effect(ObjectBase obj) {
        if (skill.caster_object != null)
            this.shield(skill.caster_object);
    }

    private void shield(ObjectBase target) {
        // The shield is assigned rather than added, so a new cast replaces any remaining shield.
        if (this.is_valid_target(target))
            target.attributes.shield = GetShieldValue(target);
    }
    /// <summary>
    /// The shield equals the attribute named by field times value, or 0 when the object lacks that
    /// attribute; for example, an attribute of 300 and value 0.5 give 150.
    /// </summary>
    public float GetShieldValue(ObjectBase obj)
    {
        Attribute _attr = obj.attributes.GetAttribute(this.field);
        float _shield;
        if (_attr != null) {
            _shield = _attr.value * this.value;
        } else {
            _shield = 0;
        }
        return _shield;

    }
    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        // The tooltip reads the attribute from the skill, not from the caster object.
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_shield"), (skill.attributes.GetAttribute(this.field).value * this.value).ToString(), SkillDescriptionParameter.ParameterType.Positive, false));
    }
}
