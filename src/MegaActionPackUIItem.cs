/*
 * Shows a discounted pack offer with a shrinking count of packs left, and buys it through the
 * monetization manager. init stores the config table, works out packs left from the remaining
 * action time, then calls refresh. refresh sets the pack and bonus keys that on_click and the
 * purchase tracking later use, so init must run before any click. The purchase handler is
 * subscribed only while awaiting_purchase is set. Completion clears the flag, unsubscribes, closes
 * all dialogs, disables the mega action and logs both keys.
 */
using System.Collections;
using UnityEngine;

public class MegaActionPackUIItem : BaseGuiElement
{
    public UILabel spice_offer;
    public UILabel old_offer;
    public UILabel new_offer;
    public UILabel packs_left_counter;
    public UILabel packs_left_label;
    public UILabel ribbon_discount_amount;
    public UIButtonMessage buy_btn;
    public UISprite locked_bg;

    string reward_pack_key;
    string bonus_key;

    int packs_left;
    bool awaiting_purchase = false;
    public int event_id;
    Hashtable _data;
    /// <summary>
    /// Seconds of elapsed action time before the configured drop rate replaces the flat +1 added to
    /// the packs ratio.
    /// </summary>
    int drop_delay_in_sec = 1800;


    public void init(Hashtable data, int packs_count, int action_duration)
    {
        setup_button(buy_btn, "on_click");
        _data = data;

        ribbon_discount_amount.text = RtsHash.get_string(data, "discount_label");

        int time_left = Singleton<ActionsManager>.Instance.action_end_time_in_sec("mega_action");
        float packs_ratio = (float)time_left / action_duration;
        // Until drop_delay_in_sec has elapsed the ratio gets +1, so Min clamps the result to the
        // full count. After that the drop rate applies: with 20 packs, 3600 of 7200 s left and
        // drop_rate 0.1, the ratio is 0.6 and packs_left is floor(12) = 12.
        packs_ratio += action_duration - time_left >= drop_delay_in_sec ? RtsHash.get_float(data, "drop_rate", 0f) : 1f;
        packs_left = Mathf.FloorToInt(Mathf.Min(packs_count * packs_ratio, packs_count));
        packs_left_label.text = LanguageManager.get_key("mega_action_packs_left");

        // Sold out: greys the item, disables its collider and clamps a negative result to zero for
        // display.
        if (packs_left <= 0)
        {
            locked_bg.enabled = true;
            collider.enabled = false;
            packs_left = 0;
        }

        packs_left_counter.text = packs_left.ToString();

        refresh();
    }

    void on_click()
    {
        awaiting_purchase = true;
        Singleton<MonetizationManager>.Instance.on_purchase_completed += on_purchase_completed;
        Singleton<MonetizationManager>.Instance.buy_good(reward_pack_key, event_id);
    }

    public void OnDestroy()
    {
        // Unsubscribes only while a purchase is pending, because completion already removes the
        // handler.
        if (awaiting_purchase)
            Singleton<MonetizationManager>.Instance.on_purchase_completed -= on_purchase_completed;
    }

    void on_purchase_completed(string key)
    {
        awaiting_purchase = false;
        Config.gui_manager.close_all_dialogs();
        Singleton<MonetizationManager>.Instance.on_purchase_completed -= on_purchase_completed;
        (Singleton<ActionsManager>.Instance.get_manager("mega_action") as MegaAction).disable_action();

        Hashtable track_data = new Hashtable();
        track_data.Add("action_name", "Mega Action");
        track_data.Add("product_key", reward_pack_key);
        track_data.Add("product_bonus_key", bonus_key);
        StatisticsManager.track_action_used(track_data);
    }


    public void refresh()
    {
        bonus_key = RtsHash.get_string(_data, "bonus_key");
        string old_pack_key = RtsHash.get_string(_data, "discounted_pack");
        reward_pack_key = RtsHash.get_string(_data, "reward_pack");
        Hashtable pack_data = SharedConfig.goods[reward_pack_key] as Hashtable;
        Hashtable old_pack_data = SharedConfig.goods[old_pack_key] as Hashtable;

        // The old pack's create drop supplies the gold amount shown as the spice offer.
        string spice_offer_text = RtsHash.get_string(Config.reward_manager.get_drop("create", old_pack_data["reward"] as RewardData, 1f), "gold");
        spice_offer.text = LanguageManager.get_key("gold_common", spice_offer_text);
        old_offer.text = socialapi.DORDAVIOSocApi.get_purchache_cost_text(old_pack_data);
        new_offer.text = socialapi.DORDAVIOSocApi.get_purchache_cost_text(pack_data);
    }
}
