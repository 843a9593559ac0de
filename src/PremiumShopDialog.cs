/*
 * Builds the premium-account shop. It copies the configured premium accounts into an array and
 * fills six info labels from localized keys. It then passes the array and a localized title to the
 * grid shop base through init_dialog. The overrides for ItemsVisible, the item prefab and the item
 * sizes set how the base lays out the cells, three visible at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PremiumShopDialog : GridShopDialog<PremiumShopDialog>{
    public UILabel info_title_label;
    public UILabel param_label_1;
    public UILabel param_label_2;
    public UILabel param_label_3;
    public UILabel param_label_4;
    public UILabel param_label_5;
    public UILabel param_label_6;

    public override int ItemsVisible { get { return 3;} }
    public static string get_prefab_path(){
        return "Dialogs/PremiumShopDialog";
    }

    protected override GameObject get_item_prefab(){
        return ResourcesManager.GetPrefab("UIItems/PremiumDialogItem") as GameObject;
    }

    public override void init_dialog(Hashtable param){
        // The array is sized from Count before CopyTo, so it holds exactly the configured
        // accounts; an empty collection gives an empty grid.
        object[] cont = new object[SharedConfig.premium_accounts.Count];
        SharedConfig.premium_accounts.CopyTo(cont, 0);

        info_title_label.text = LanguageManager.get_key("premium_dialog_info_title");
        // The config value is scaled by 100 before formatting, so 0.25 reaches the text as 25.
        param_label_1.text = LanguageManager.get_key("premium_dialog_info_param1", SharedConfig.premium_units_preduce_descount * 100f);
        param_label_2.text = LanguageManager.get_key("premium_dialog_info_param2", SharedConfig.premium_steal_multiplier * 100f);
        param_label_3.text = LanguageManager.get_key("premium_dialog_info_param3", SharedConfig.premium_hero_bonus * 100f);
        param_label_4.text = LanguageManager.get_key("premium_dialog_info_param4");
        param_label_5.text = LanguageManager.get_key("premium_dialog_info_param5");
        // Only this line goes through the premium manager's color helper before display.
        param_label_6.text = Singleton<PremiumAccountManager>.Instance.add_premium_color(LanguageManager.get_key("premium_dialog_info_param6"));

        // A fresh table is built, so nothing the caller put in param reaches the base class.
        Hashtable table = new Hashtable();
        table.Add("content", cont);
        table.Add("title", LanguageManager.get_key("shop_dialog_premium_accounts"));

        base.init_dialog(table);
    }

    public override int item_width{get{return 236;}}
    public override int item_height{get{return 305;}}
    public override int margin_height{get{return -148;}}
}
