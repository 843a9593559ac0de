/*
 * Marks its holder invisible through is_invisible while the base timer runs, and adds no tick or
 * apply logic of its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectInvisibility : SkillEffectBase<SkillEffectInvisibility> {
    public SkillEffectInvisibility(Hashtable data) : base(data) {
    }

    public SkillEffectInvisibility() {
    }

    public override bool is_invisible {
        get {
            return true;
        }
    }

    public override void add_effect_description(List<SkillDescriptionParameter> desk) {
        // The tooltip states how long invisibility lasts, taken from duration.
        desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_invisability"), LanguageManager.get_key("skill_dialog_in_time", duration), SkillDescriptionParameter.ParameterType.Positive, false));
    }

    public override void start_effect() {
    }

    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        // The distance value takes the skill's own color only when its range was upgraded, while
        // the info line always uses the default color code.
        bool _range_upgraded = _skill.base_class.get_param<bool>("_range_upgraded", false);
        var color = _range_upgraded ? _skill.base_class.get_param<string>("_skills_color") : "[00FFF4]";
        return_list.Add(new SkillDescriptionParameter("[00FFF4]" + LanguageManager.get_key("scroll_tooltip_invisibility_info"), string.Empty, SkillDescriptionParameter.ParameterType.Netural, false));
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), color + (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
