/*
 * Offers one item in a dialog with take and close buttons, using the text and ids passed in param.
 * Both buttons queue a "buy_scroll" command for one unit of the item when the inventory has room.
 * Take also sends the event id as force_action. The bought flag keeps the command from being
 * queued twice.
 */
using UnityEngine;
using System.Collections;

public class FamiliarityWithRelicsActionDialog: GenericBaseDialog<FamiliarityWithRelicsActionDialog>
{
    public UILabel title;
    public UILabel description;
    public UIButtonMessage take_btn;
    public UIButtonMessage close_btn;
    public IconInstaller item_icon;

    private Baseclass item;
    private int event_id;
    private bool bought;

    public static string get_prefab_path()
    {
        return "Dialogs/FamiliarityWithRelicsActionDialog";
    }

    public override void init_dialog(Hashtable param)
    {
        // param must hold int values for "item_id" and "event_id"; unboxing a missing key throws.
        int item_id = (int)param["item_id"];
        item = ObjectsList.get_by_id(item_id);
        event_id = (int)param["event_id"];
        title.text = param["title"] as string;
        description.text = param["description"] as string;
        item_icon.SetupIcon(item.shop_icon);
        item_icon.IconScale = new Vector2(162f, 162f);
        item_icon.depth = 12;
        setup_button(take_btn, "on_take", param["take_btn_label"] as string, "text");
        setup_button(close_btn, "on_close_btn");
    }

    void on_take()
    {
        if (bought)
            return;

        if (!HaveEnoughSpaceInInventory)
        {
            // If the slot config has an entry for the current inventory size, the player is
            // offered more slots; otherwise an error text is shown. In both cases the method
            // returns early and the dialog stays open.
            if (SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size))
            {
                ItemsManager.BuySlotQuery(null, "increase_inventory_size_pending_rewarded_desc", "increase_inventory_size_title", -1);
            }
            else
            {
                Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_free_inventory"));
            }
            return;
        } 
        else
        {
            Config.request_queue.add_queued_command("buy_scroll", new Hashtable {
                { "item_id", item.class_id },
                { "item_amount", 1 },
                { "force_action", event_id }
            });
            bought = true;
        }
        close();
    }

    bool HaveEnoughSpaceInInventory
    {
        get
        {
            // For a pack, the space needed is the sum of the non-gold amounts in its "create"
            // drop. For example, {gold: 100, a: 2, b: 3} needs 5.
            if (item.get_param<bool>("_is_pack"))
            {
                Hashtable packContent = Config.reward_manager.get_drop("create", item.costs);
                packContent.Remove("gold");
                int count = 0;
                foreach (DictionaryEntry value in packContent)
                {
                    count += (int)value.Value;
                }
                return ItemsManager.CanAddScroll(item.class_id, count);
            }
            else
            {
                return ItemsManager.CanAddScroll(item.class_id, 1);
            }
        }
    }

    void on_close_btn()
    {
        // Closing also queues the purchase, without force_action, when there is room; without room
        // it just closes.
        if (!bought && HaveEnoughSpaceInInventory) 
        {
            Config.request_queue.add_queued_command("buy_scroll", new Hashtable {
                { "item_id", item.class_id },
                { "item_amount", 1 }
            });
            bought = true;
        }
        close();
    }
}
