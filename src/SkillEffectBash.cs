/*
 * Stun effect: applying it marks the object bashed and stops its current attack, and is_bash
 * reports the effect as a bash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectBash : SkillEffectBase<SkillEffectBash> {
    public SkillEffectBash(Hashtable data) : base(data) {
    }

    public SkillEffectBash() {
    }

    public override bool is_bash {
        get {
            return true;
        }
    }

    public override void process_instant_effect(ObjectBase obj) {
        obj.is_bashed = true;
        obj.stop_attack();
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        // The tooltip line gives the stun length from duration through the seconds_medium text
        // key.
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_bash"), LanguageManager.get_key("seconds_medium", duration), SkillDescriptionParameter.ParameterType.Negative, false));
    }

    /// <summary>
    /// Unlike the base version, this always adds the distance line, whatever the skill's range.
    /// </summary>
    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        return_list.Add(new SkillDescriptionParameter("[00FFF4]" + LanguageManager.get_key("scroll_tooltip_bash_info"), string.Empty, SkillDescriptionParameter.ParameterType.Netural, false));
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), "[00FFF4]" + (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
