/*
 * Skill icon cell. init stores the skill, its level, a unit transform and an optional base class,
 * and shows the icon at width 72, half transparent when locked. A click opens SkillInfoDialog with
 * those four values.
 */
using UnityEngine;
using System.Collections;

public class SkillCellItem : BaseGuiElement
{
    public GameObject plus;
    public IconInstaller icon;

    SkillBase skill;
    int skill_level;
    Transform unit;
    Baseclass base_class;

    public void init(SkillBase skill, Transform unit, int skill_level, bool locked = false, Baseclass _base = null)
    {
        this.skill = skill;
        this.skill_level = skill_level;
        this.unit = unit;
        base_class = _base;

        // Expects a UIButtonMessage on the same object.
        UIButtonMessage btn = GetComponent<UIButtonMessage>();
        setup_button(btn, "on_click");

        string icon_name = skill.base_class.get_param<string>("_icon");

        icon.reliativeWidth = 72;
        icon.depth = 1;
        icon.SetupIcon(icon_name, Config.gui_manager.icons_atlas);
        
        if (locked)
        {
            icon.alpha = 0.5f;
        }
        else
        {
            icon.alpha = 1f;
        }
    }

    void on_click()
    {
        GenericBaseDialog<SkillInfoDialog>.show_dialog(new Hashtable()
        {
            { "skill", skill },
            { "skill_level", skill_level},
            { "unit", unit },
            { "base_class", base_class}
        });
    }
}
