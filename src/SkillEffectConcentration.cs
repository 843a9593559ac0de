/*
 * Loot boost on a building. Applying it raises the building's available loot and capacity by value
 * percent and keeps the attack manager's loot total and bonus sum in step. end_effect reverses the
 * same steps and refreshes the attack panel.
 */
using System.Collections;
using System.Collections.Generic;

public class SkillEffectConcentration : SkillEffectBase<SkillEffectConcentration> {
    public SkillEffectConcentration(Hashtable data) : base(data) {
    }

    public SkillEffectConcentration() {
    }

    /// <summary>
    /// The building's old loot is taken out of the manager total before scaling, and the new amount
    /// is added back afterwards, so the total changes by exactly the bonus. With loot 200 and value
    /// 25, the bonus is 50, loot becomes 250, and the total rises by 50.
    /// </summary>
    public override void process_instant_effect(ObjectBase obj) {
        LootBuilding building = obj as LootBuilding;
        MaterialsManager.add_building_buff(obj);

        MonoSingleton<AttackManager>.Instance.avaliable_loot -= building.avaliable_loot;
        float _bonus = building.avaliable_loot * (value / 100.0f);
        building.avaliable_loot += _bonus;
        building.current_capacity += _bonus;
        MonoSingleton<AttackManager>.Instance.avaliable_loot += building.avaliable_loot;
        MonoSingleton<AttackManager>.Instance.effect_bonus += _bonus;
        Config.gui_manager.attack_player_panel.refresh();
    }

    /// <summary>
    /// This works on the obj property rather than a parameter, and does nothing when obj evaluates
    /// to false.
    /// </summary>
    public override void end_effect() {
        if (!obj)
            return;
        MaterialsManager.remove_building_buff(obj);

        LootBuilding _building = obj as LootBuilding;
        MonoSingleton<AttackManager>.Instance.avaliable_loot -= _building.avaliable_loot;
        // Dividing by 1 + value/100 undoes the boost: 250 / 1.25 gives back 200. The bonus
        // recomputed from 200 is again 50, the same amount that was added at the start.
        _building.avaliable_loot /= (1.0f + (value / 100.0f));
        _building.current_capacity /= (1.0f + (value / 100.0f));
        float _bonus = _building.avaliable_loot * (value / 100.0f);
        MonoSingleton<AttackManager>.Instance.effect_bonus -= _bonus;
        MonoSingleton<AttackManager>.Instance.avaliable_loot += _building.avaliable_loot;
        Config.gui_manager.attack_player_panel.refresh();
    }

    public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();

        // The value is tinted with the skill's own color when its value was upgraded, and with the
        // default color code otherwise.
        var color = _skill.base_class.get_param<bool>("_value_upgraded", false) ? _skill.base_class.get_param<string>("_skills_color") : "[00FFF4]";
        var sign = "+";
        var sym = "%";
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_concentration"), color + sign + value.ToString() + sym, SkillDescriptionParameter.ParameterType.Netural, false));
        return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), "[00FFF4]" + (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}
