/*
 * A relic shop built on the grid shop base. init_dialog writes a localized title into the caller's
 * param, wires the info button and passes param on. The sort override orders items with type
 * "pack" first, then by ascending gold cost. show_info opens RelicsInfoDialog with a fixed array
 * of scroll baseclasses looked up by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class RelicsShopDialog : GridShopDialog<RelicsShopDialog>{

    public UIButtonMessage info_btn;
    
    public static string get_prefab_path() {
        return "Dialogs/RelicsShopDialog";
    }

    protected override GameObject get_item_prefab() {
        return ResourcesManager.GetPrefab("UIItems/BuyRelicDialogItem") as GameObject;
    }

    public override void init_dialog(Hashtable param) {
        // The title is written into the caller's own table, so param must be non-null, and the
        // caller's table keeps the added title.
        param["title"] = LanguageManager.get_key("shop_dialog_relics");
        setup_button(info_btn, "show_info");
        base.init_dialog(param);
        
   }

    public override int item_width {
        get {
            return 236;
        }
    }
    
    public override int item_height {
        get {
            return 305;
        }
    }
    
    public override int margin_height {
        get {
            return -148;
        }
    }

    protected override object[] sort(object[] content) {
        // Sorts in place and returns the same array instance.
        Array.Sort(content, sort_f);
        return content;
    }

    void show_info() {
        Hashtable table = new Hashtable();
        // Each entry is resolved by name through class_baseclass_from_name. RelicsInfoDialog later
        // reorders this array by rarity.
        var packs = new Baseclass[]{
            ObjectBase.class_baseclass_from_name("AncientHeroScroll"),
            ObjectBase.class_baseclass_from_name("RayOfAncientsScroll"), 
            ObjectBase.class_baseclass_from_name("RageScroll"), 
            ObjectBase.class_baseclass_from_name("HealingScroll"),
            ObjectBase.class_baseclass_from_name("RestoringScroll"),
            ObjectBase.class_baseclass_from_name("ProlamyvatelScroll"),
            ObjectBase.class_baseclass_from_name("GaitSpiritsScrollLevel10"),
            ObjectBase.class_baseclass_from_name("ShieldOfFaithScrollLevel10"),
            ObjectBase.class_baseclass_from_name("TimeStopperScrollLevel10"),
            ObjectBase.class_baseclass_from_name("RapidShellsScrollLevel10"),
            ObjectBase.class_baseclass_from_name("InvisibilityMaskScrollLevel10"),
            ObjectBase.class_baseclass_from_name("DvastationScrollLevel10"),
            ObjectBase.class_baseclass_from_name("PowerOfTheAncientsScrollLevel10"),
            ObjectBase.class_baseclass_from_name("GallarReaperScrollLevel10"),
        };
        table.Add("content", packs);
        GenericBaseDialog<RelicsInfoDialog >.show_dialog(table);
    }

    /// <summary>
    /// A pack costing 200 comes before a non-pack costing 50. Two items of different non-pack types
    /// fall through to the cost comparison, so one costing 50 comes before one costing 200.
    /// </summary>
    int sort_f(object ia, object ib) {
        Baseclass a = ia as Baseclass;
        Baseclass b = ib as Baseclass;
        int costA = a.cost_gold;
        int costB = b.cost_gold;
        
        string type_a = a.get_param<string>("_type");
        string type_b = b.get_param<string>("_type");
        if (type_a != type_b) {
            if (type_a == "pack") {
                return -1;
            }
            if (type_b == "pack") {
                return 1;
            }
        }
        if (costA < costB) {
            return -1;
        }
        
        if (costA > costB) {
            return 1;
        }

        return 0;
    }
}
