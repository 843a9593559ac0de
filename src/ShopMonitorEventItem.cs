/*
 * Shows a gold pack offer chosen by a per-user counter, with its bonus gold written into the timer
 * label, and buys it through the monetization manager. on_init sets the offer and bonus keys that
 * on_click and purchase tracking reuse. On completion the handler logs both keys, unsubscribes and
 * disables the shop monitor event.
 */
using System.Collections;
using UnityEngine;

public class ShopMonitorEventItem : EventDialogBaseUI
{
    public UILabel offer_price;
    public UIButtonMessage buy_gold_bt;
    public UISprite spice_icon;
    public UISprite currency_icon;
    string offer_key;
    string bonus_key;

    public override void on_init()
    {
        setup_button(buy_gold_bt, "on_click");
        offer_key = Config.app_user.get_counter<string>("shop_monitor_key", "gold_3");
        bonus_key = RtsHash.get_string(_data, "bonus_key");

        Hashtable pack_data = SharedConfig.goods[offer_key] as Hashtable;
        Hashtable cost = Config.reward_manager.get_drop("create", pack_data["reward"] as RewardData, 1f);
        // The second setup_button call adds the create drop's gold amount as the button text; the
        // first one only binds the handler.
        setup_button(buy_gold_bt, "on_click", cost["gold"].ToString(), "text");

        cost = Config.reward_manager.get_drop(bonus_key, pack_data["reward"] as RewardData, 1f);
        // The bonus drop uses the bonus key as its drop type, and its gold value must be boxed as
        // an int for this cast.
        int bonus_gold = (int)cost["gold"];
        
        currency_icon.spriteName = RtsHash.get_string(pack_data, "currency_icon");
        spice_icon.spriteName = RtsHash.get_string(pack_data, "shop_icon");
        time_left_label.text = LanguageManager.get_key(_data["above_timer_label"].ToString(), bonus_gold.ToString());

        refresh();
    }

    void on_click()
    {
        // Subscribes on each click. The handler removes itself as soon as any purchase completes,
        // without checking which key completed.
        Singleton<MonetizationManager>.Instance.on_purchase_completed += on_purchase_completed;
        Singleton<MonetizationManager>.Instance.buy_good(offer_key, event_id);
    }

    void on_purchase_completed(string key)
    {
        Hashtable track_data = new Hashtable();
        track_data.Add("action_name", "Shop Monitor");
        track_data.Add("product_key", offer_key);
        track_data.Add("product_bonus_key", bonus_key);
        StatisticsManager.track_action_used(track_data);

        Singleton<MonetizationManager>.Instance.on_purchase_completed -= on_purchase_completed;
        (Singleton<ActionsManager>.Instance.get_manager("shop_monitor") as ShopMonitorAction).disable_event();
    }

    public override void refresh()
    {
        Hashtable pack_data = SharedConfig.goods[offer_key] as Hashtable;
        offer_price.text = socialapi.DORDAVIOSocApi.get_purchache_cost_text(pack_data);
    }
}
