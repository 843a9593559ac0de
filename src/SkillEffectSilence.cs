/*
 * Silence effect that reports is_silince as true while held. Its length comes from the base timer,
 * and the tooltip states that duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectSilence : SkillEffectBase<SkillEffectSilence> {
    public SkillEffectSilence(Hashtable data)
        : base(data) {
    }

    public SkillEffectSilence() {
    }

    public override bool is_silince {
        get {
            return true;
        }
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_silence"), LanguageManager.get_key("skill_dialog_in_time", duration), SkillDescriptionParameter.ParameterType.Netural, false));
    }
}
