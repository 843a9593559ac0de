/*
 * Shows one discounted item with its old gold price, and buys it as a queued buy_scroll command
 * when the inventory has room. Init resolves the item class from discounted_item_id. When the
 * inventory is full, on_buy offers a slot purchase if a matching inventory size entry exists, or
 * shows an error otherwise.
 */
using System.Collections;
using UnityEngine;

public class TreasurePyramidEventItem : EventDialogBaseUI
{
    public UIButtonMessage buy_btn;
    public UILabel hint;
    public IconInstaller item_icon;
    public UILabel buy_btn_discount;
    Baseclass item_baseclass;
    public UILabel old_price;

    public override void Init(Hashtable data)
    {
        base.Init(data);
        int _object_class_id = (int)data["discounted_item_id"];
        item_baseclass = ObjectsList.get_by_id(_object_class_id);
        hint.text = LanguageManager.get_key(data["hint"] as string);
        item_icon.SetupIcon(item_baseclass.shop_icon);
        item_icon.IconScale = new Vector2(64, 64);
        item_icon.depth = 5;

        Baseclass ob = ObjectsList.get_by_id(_object_class_id);
        Hashtable old = Config.reward_manager.get_drop("create", ob.costs, 1f);
        // Create costs hold gold as a negative amount, so the absolute value is shown. A missing
        // gold entry shows 0.
        old_price.text = Mathf.Abs(RtsHash.get_int(old, "gold", 0)).ToString();

        buy_btn_discount.text = LanguageManager.get_key(data["ribbon_label"].ToString());
        setup_button(buy_btn, "on_buy", item_baseclass.cost_gold.ToString(), "text");
    }

    void on_buy()
    {
        if (!HaveEnoughSpaceInInventory)
        {
            // A slot offer is made only when inventory_slots has an entry keyed by the user's
            // current inventory size.
            bool has_more_slots = SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size);

            if (has_more_slots)
                ItemsManager.BuySlotQuery(null, "increase_inventory_size_pending_rewarded_desc", "increase_inventory_size_title", -1);
            else
                Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_free_inventory"));
        }
        else
        {
            Config.request_queue.add_queued_command("buy_scroll", new Hashtable { { "item_id", item_baseclass.class_id }, { "item_amount", 1 } });
        }
    }


    bool HaveEnoughSpaceInInventory
    {
        get
        {
            // Every non-gold entry of the create drop counts toward the space needed. For example,
            // 2 of one resource and 3 of another need 5.
            Hashtable stuff_to_add = Config.reward_manager.get_drop("create", item_baseclass.costs, 1f);

            stuff_to_add.Remove("gold");
            int required_space = 0;
            foreach (DictionaryEntry p in stuff_to_add)
                required_space += (int)p.Value;

            if (ItemsManager.CanAddScroll(item_baseclass.class_id, required_space))
                return true;

            return false;
        }
    }
}
