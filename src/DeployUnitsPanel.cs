/*
 * Specializes the attack-units panel for placing defending units. It hides clan, scroll and hero
 * entries but keeps hero attack, sends a picked item to the field's deploy tool, and shows a
 * deployed-versus-capacity counter after each base refresh.
 */
using UnityEngine;
using System.Collections;

public class DeployUnitsPanel : AttackUnitsPanel
{
    public UILabel counter;

    protected override void set_tool(UserItem uitem)
    {
        var parms = new Hashtable();
        parms.Add("user_item", uitem);
        // Passes the item both as the tool's baseclass and inside the parameter table under
        // "user_item".
        Config.field.set_tool("deploy_tool", uitem.baseclass, parms);
    }

    protected override bool show_clan_attack
    {
        get
        {
            return false;
        }
    }

    protected override bool show_hero_attack
    {
        get
        {
            return true;
        }
    }

    public override void refresh()
    {
        base.refresh();
        // The localized counter is filled with the current defence units total size and then the
        // protectors capacity, in that order.
        counter.text = LanguageManager.get_key("hud_deploy_count", new object[]
        {
            DefenceUnitsManager.total_size,
            UnitsCapacityManager.get_total_units_protectors_capacity()
        });
    }

    /// <summary>
    /// This override is empty and makes no base call, so the base panel's init_panel body does not
    /// run for this panel.
    /// </summary>
    public override void init_panel()
    {
    }

    protected override bool show_scrolls
    {
        get
        {
            return false;
        }
    }

    protected override bool show_heroes
    {
        get
        {
            return false;
        }
    }
}
