/*
 * Opens the shield shop grid: it puts a fresh cooldown end time, looked up by the shield's numeric
 * id, into each configured shield table and hands the list and a localized title to the base grid
 * dialog, which lays items out with the fixed sizes below.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShieldsShopDialog : GridShopDialog<ShieldsShopDialog>
{
    public static string get_prefab_path(){return "Dialogs/ShieldShopDialog";}

    protected override GameObject get_item_prefab()
    {
        return ResourcesManager.GetPrefab("UIItems/ShieldDialogItem") as GameObject;
    }

    public override void init_dialog(Hashtable param)
    {
        // Copying the collection into an array gives DictionaryEntry items whose Value is the
        // shield's Hashtable; int.Parse throws if a shield id is not numeric.
        var shields = new object[SharedConfig.shields.Count];
        SharedConfig.shields.CopyTo(shields, 0);
        foreach (DictionaryEntry pair in shields)
        {
            var shield = pair.Value as Hashtable;
            shield["cooldown_end_time"] = ItemsCooldownManager.get_value(int.Parse(shield["id"].ToString()));
        }

        var temp = new Hashtable();
        temp.Add("content", shields);
        temp.Add("title", LanguageManager.get_key("shop_dialog_sheild"));
        
        base.init_dialog(temp);
    }

    public override int item_width { get { return 236; } }

    public override int item_height { get { return 305; } }

    public override int margin_height { get { return -148; } }
}
