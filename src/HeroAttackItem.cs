/*
 * Selector button for a hero in battle. Before deployment, a press selects a deploy or attack tool
 * whose callback, set_deployed, records the spawned unit. After deployment, a press outside deploy
 * mode selects a tool to control that unit. Update fades the icon once the deployed unit is gone
 * and otherwise draws its health bar.
 */
using UnityEngine;
using System.Collections;
using System;

public class HeroAttackItem : UnitSelectorItem
{
    public UISprite progress_bar;
    public GameObject progress_conainer;
    public GameObject control_animation;

    bool deployed;
    HeroItem hero;
    UnitBase _deployed_hero;

    void OnDestroy()
    {
        // Clears the field tool so that a destroyed button does not leave its tool active.
        if (selected)
            Config.field.set_tool("none");
    }

    public override bool selected
    {
        get { return base.selected; }
        set
        {
            base.selected = value;
            if (!value) control_animation.SetActive(value);

        }
    }

    public void init(HeroItem hero_item)
    {
        hero = hero_item;
        init_icon();
        count.cachedGameObject.SetActive(false);
        setup_tooltip(use_btn.gameObject, hero.HeroName, TooltipType.String);
        refresh();
    }

    protected override void init_icon()
    {
        icon_sprite.IconPivot = UIWidget.Pivot.Bottom;
        icon_sprite.depth = 1;

        icon_sprite.reliativeWidth = icon_width;
        icon_sprite.SetupIcon(hero.BaseClass.shop_icon, Config.gui_manager.icons_atlas);
    }

    void Update()
    {
        // A deployed hero whose unit object has been destroyed is shown faded, with no health bar
        // or control animation.
        if (!_deployed_hero && deployed)
        {
            icon_sprite.alpha = 0.2f;
            progress_conainer.SetActive(false);
            control_animation.SetActive(false);
        }
        else
        {
            icon_sprite.alpha = 1;

            if (_deployed_hero && _deployed_hero.attributes.max_hitpoints.value > 0)
            {
                progress_conainer.SetActive(true);
                var val = _deployed_hero.attributes.hitpoints / _deployed_hero.attributes.max_hitpoints.value;
                // The bar is 107 wide at full health and shrinks with the hitpoint ratio.
                progress_bar.width = Mathf.RoundToInt(107 * val);
            }
        }

    }

    public override bool refresh()
    {

        return true;
    }

    void set_deployed(UnitBase unit)
    {
        _deployed_hero = unit;
        deployed = true;
        selected = false;
        refresh();
    }

    protected override void on_use()
    {        
        if (!selected)
        {
            // After deployment, a press only selects the control tool, and only outside deploy
            // mode; it returns before selected is toggled.
            if (deployed)
            {
                if(Config.mode != StageMode.MODE_DEPLOY)
                {
                    Config.field.set_tool("unit_tool", hero.BaseClass, new Hashtable() { { "unit", _deployed_hero } });
                    control_animation.SetActive(true);
                }
                return;
            }
            else
            {
                panel.on_use(null);
                // set_deployed is passed as the callback so that the tool can report the spawned
                // unit.
                Config.field.set_tool(Config.mode == StageMode.MODE_DEPLOY ? "hero_deploy_tool" : "hero_attack_tool", hero.BaseClass, new Hashtable() { { "hero", hero }, { "callback", new UnitAttackDelegate(set_deployed) } });
            }
        }
        else panel.on_unuse(null);
        // This is reached on first selection or when deselecting; when deselecting, the panel is
        // told first through on_unuse.
        selected = !selected;
    }

    public override UserItem item
    {
        get
        {
            return new UserItem(hero.BaseClass.class_id, 1);
        }
    }
}
