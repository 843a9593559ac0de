/*
 * One selectable skill card. init fills the icon, the name on one line, the trimmed description
 * and a stats line, then wires the button. The owning dialog sets IsEnabled and IsSelected and
 * receives this card's index through on_selected.
 */
using System;
using UnityEngine;
public delegate void OnSkillSelected(int index);

public class SelectSkillDialogSkillItem : BaseGuiElement
{
    public UISprite icon;
    public UIButtonMessage select_btn;
    public UISprite bg;
    public UISprite bg_light;
    public OnSkillSelected on_selected;
    public UILabel description;
    public UILabel name_label;
    public UILabel stats;
    public UIPanel panel;

    public TweenAlpha bg_fade;
    public TweenAlpha bg_light_fade;


    [HideInInspector]
    public int index;
    
    bool is_enabled = false;
    bool is_selected = false;

    SkillBase skill;

    public void init(SkillBase skill, int index)
    {
        this.skill = skill;
        icon.spriteName = skill.base_class.get_param<string>("_icon");
        name_label.text = skill.base_class.name.Replace('\n', ' ');
        description.text = skill.base_class.description.Trim();
        this.index = index;

        init_stats();
        setup_button(select_btn, "on_select");
    }

    void init_stats()
    {
        string s = string.Empty;

        // Builds a comma-separated stats line, skipping hidden parameters; [FFFFFF] resets the
        // colour after each coloured part. Example: (Damage, "50") and (Stun, "") give "Damage
        // <prefix>50[FFFFFF], <prefix>Stun[FFFFFF]".
        foreach (SkillDescriptionParameter p in skill.get_skill_description())
        {
            if (p.hide)
                continue;

            if (s != string.Empty) 
                s += ", ";

            if (!string.IsNullOrEmpty(p.value))
                s = s + p.name + " " + p.color_prefix + p.value + "[FFFFFF]";
            else
                s += p.color_prefix + p.name + "[FFFFFF]";
        }

        stats.text = s;
    }

    public bool IsEnabled
    {
        get { return is_enabled; }
        set 
        { 
            is_enabled = value;
            // Disabling also turns off the button component so on_select cannot fire, and the
            // panel dims to 0.75 alpha.
            select_btn.enabled = is_enabled;

            if (is_enabled)
            {
                panel.alpha = 1.0f;
            }
            else
            {
                panel.alpha = 0.75f;
            }
        }
    }

    public bool IsSelected
    {
        get { return is_selected; }
        set 
        {
            // The fades only play on a real change of state.
            if (is_selected != value)
            {
                if (value)
                {
                    bg_fade.PlayReverse();
                    bg_light_fade.PlayForward();
                }
                else
                {
                    bg_fade.PlayForward();
                    bg_light_fade.PlayReverse();
                }
            }

            is_selected = value;
        }
    }

    void on_select()
    {
        if (on_selected != null)
            on_selected(index);
    }
}
