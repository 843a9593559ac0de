/*
 * Flat attribute bonus that grows with the user's hq_level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectGallarReaperAttribute : SkillEffectBase<SkillEffectGallarReaperAttribute> {
    public SkillEffectGallarReaperAttribute(Hashtable data) : base(data) {
    }

    public SkillEffectGallarReaperAttribute() {
    }

    /// <summary>
    /// The named attribute gains value * (10 + 3 * hq_level), so value 2 at level 5 adds 2 * 25 =
    /// 50. A field that names no attribute leaves the object unchanged.
    /// </summary>
    public override void apply_bonuses(ObjectBase obj) {
        Attribute _attr = obj.attributes.GetAttribute(this.field);
        if(_attr == null) {
            return;
        }

        int _lvl = (int)Config.app_user.hq_level;
        _attr.add_value += value * (10 + (3 * _lvl));
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        int _lvl = (int)Config.app_user.hq_level;
        // Uses the same formula as apply_bonuses, so the text matches the bonus applied.
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_" + this.field), "+" + (value * (10 + (3 * _lvl))), SkillDescriptionParameter.ParameterType.Positive, false));
    }
}
