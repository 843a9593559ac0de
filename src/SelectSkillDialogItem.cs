/*
 * One unit row in a skill selection dialog. Init sets the unit icon and wires the select button.
 * If the unit's upgrade level unlocks any skill, Init also shows the icon of the skill index
 * stored in UpgradesManager. The dialog reads or sets SelectedSkillIndex and checks
 * IsSkillIndexChanged against the stored index. refresh retries the skill icon only while it is
 * still hidden, and IsSelected plays the background fades.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public delegate int OnSkillCompare(SkillBase skill);
public delegate void OnShowSkillChain(Baseclass unit, int selected_skill_index);
public delegate void OnUnitSelected(SelectSkillDialogItem item);

public class SelectSkillDialogItem : BaseGuiElement
{
    public UISprite unit_icon;
    public UISprite skill_icon;
    public UISprite skill_bg;
    public UIButtonMessage select_btn;

    public OnUnitSelected on_selected;
    public UISprite bg;
    public UISprite bg_light;
    public TweenAlpha bg_light_fade;
    public TweenAlpha bg_fade;


    Baseclass unit;
    int selected_skill_index = 0;
    int db_skill_index = 0;
    bool is_selected = false;

    public void Init(Baseclass unit)
    {
        this.unit = unit;
        unit_icon.spriteName = unit.shop_icon;
        // Free aspect lets MakePixelPerfect apply the sprite's native size; switching to
        // BasedOnWidth then makes the height follow a width of 178.
        unit_icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        unit_icon.MakePixelPerfect();
        unit_icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        unit_icon.dimension = new Vector2(178, 0);


        setup_button(select_btn, "on_select");
        
        try_init_selected_skill_icon();
    }

    void try_init_selected_skill_icon()
    {
        if (has_any_opened_skill)
        {
            skill_bg.gameObject.SetActive(true);
            skill_icon.gameObject.SetActive(true);
            display_selected_skill();
        }
        else
        {
            skill_bg.gameObject.SetActive(false);
            skill_icon.gameObject.SetActive(false);
        }
    }

    void display_selected_skill()
    {
        Hashtable skills = unit.get_param<Hashtable>("_skills");
        // Keying by unlock level makes the SortedDictionary order skills by that level, and the
        // selected index counts in this order. Example: {a:1, b:3} gives index 0 = a and index 1 =
        // b. Two skills with the same level leave only the last one read.
        SortedDictionary<int, string> desc = new SortedDictionary<int, string>();

        //в таблице хранится имя_скилла => открывающий его уровень
        //нам хочется наоборот, поэтому конвертируем
        foreach (DictionaryEntry p in skills)
        {
            desc[(int)p.Value] = p.Key.ToString();
        }

        int index = -1;

        // Both indices take the stored value, so IsSkillIndexChanged is false right after each
        // display.
        db_skill_index = selected_skill_index = UpgradesManager.get_selected_skill_index(unit.upgrade_id);
        foreach (KeyValuePair<int, string> kvp in desc)
        {
            ++index;
            // If the stored index is past the last skill, no branch matches and the icon keeps its
            // previous sprite.
            if (index == selected_skill_index)
            {
                SkillBase skill = DataListBase<SkillsList, Baseclass>.get_by_name(kvp.Value).get_new_class_instance() as SkillBase;
                skill_icon.spriteName = skill.base_class.get_param<string>("_icon");
            }
        }

    }

    public bool IsSkillIndexChanged
    {
        get { return db_skill_index != selected_skill_index; }
    }

    public int SelectedSkillIndex
    {
        get { return selected_skill_index; }
        set { selected_skill_index = value; }
    }

    public int UnitUpgradeId
    {
        get { return unit.upgrade_id; }
    }

    bool is_skill_icon_inited
    {
        get
        {
            return skill_icon.gameObject.activeSelf;
        }
    }

    public void refresh()
    {
        if (!is_skill_icon_inited)
        {
            try_init_selected_skill_icon();
        }
    }

    void on_select()
    {
        if (on_selected != null)
            on_selected(this);
    }

    public bool IsSelected
    {
        get {return is_selected; }
        set 
        {
            // The fades only play on an actual change, so assigning the same value twice does not
            // replay them.
            if (is_selected != value)
            {
                if(value)
                {
                    bg_light_fade.PlayForward();
                    bg_fade.PlayReverse();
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
    
    public Baseclass UnitBaseclass
    {
        get {return unit;}
    }

    bool has_any_opened_skill
    {
        get
        {
            Hashtable skills = unit.get_param<Hashtable>("_skills");
            UserUpgrade uu = UpgradesManager.get_upgrade(unit.upgrade_id);
            // A missing upgrade counts as level 0, otherwise level + 1. Upgrade level 2 gives 3,
            // which opens skills needing level 3 or lower.
            int lvl = uu == null ? 0 : uu.level + 1;
            foreach (int req_lvl in skills.Values)
            {
                if (lvl >= req_lvl)
                    return true;
            }
            return false;
        }
    }
}
