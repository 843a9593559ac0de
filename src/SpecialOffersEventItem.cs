/*
 * Wraps a gold purchase dialog for the special offers action and shows its discount ribbon. It
 * also keeps the timer running until the action ends, then closes all dialogs. on_init subscribes
 * to purchase completion and sets is_inited, so OnDestroy unsubscribes only after a subscription.
 * The handler logs only purchases that match the active offer.
 */
using System.Collections;
using UnityEngine;

public class SpecialOffersEventItem : EventDialogBaseUI
{
    public BuyGoldEventsDialog buy_gold_bt;
    bool is_inited = false;

    public override void on_init()
    {
        buy_gold_bt.gameObject.SetActive(true);
        buy_gold_bt.Init(_data);

        Singleton<MonetizationManager>.Instance.on_purchase_completed += on_purchase_complete;
        is_inited = true;

        string action = (Singleton<ActionsManager>.Instance.get_manager("specialoffers") as SpecialOfferManager).get_active_action();
        Hashtable action_data = SharedConfig.goods[action] as Hashtable;
        string temp = RtsHash.get_string(action_data, "discount_for");
        Hashtable og_data = SharedConfig.goods[temp] as Hashtable;
        // The discount is one minus the price ratio: an offer at 3.99 against 9.99 gives 1 -
        // 0.3994 = 0.6006, shown as -60%.
        float temp_res = 1f - RtsHash.get_parse_float(action_data, "price") / RtsHash.get_parse_float(og_data, "price");
        ribbon_label.text = "-" + Mathf.RoundToInt(temp_res * 100) + "%";

    }

    public override void Update()
    {
        // Polled every frame. Once the remaining time is zero or less, all dialogs are closed.
        int seconds = Singleton<ActionsManager>.Instance.action_end_time_in_sec("specialoffers");

        if (seconds > 0)
            timer.seconds = seconds;
        else
            Config.gui_manager.close_all_dialogs();
    }

    void on_purchase_complete(string key)
    {
        SpecialOfferManager manager = Singleton<ActionsManager>.Instance.get_manager("specialoffers") as SpecialOfferManager;
        // Purchases of other goods, and a missing manager, are ignored.
        if (manager != null && key == manager.get_active_action())
        {
            Hashtable pack_data = SharedConfig.goods[key] as Hashtable;
            // The price is parsed from its string form and logged as real money spent.
            float placement_price = float.Parse(pack_data["price"].ToString());
            Hashtable track_data = new Hashtable();
            track_data.Add("action_name", "Special Offers");
            track_data.Add("real_spent", placement_price);
            track_data.Add("action_stage", "After " + manager.action_day + " Days");
            StatisticsManager.track_action_used(track_data);
        }
    }

    public void OnDestroy()
    {
        if (is_inited)
        {
            Singleton<MonetizationManager>.Instance.on_purchase_completed -= on_purchase_complete;
        }
    }

    public override void refresh()
    {
        buy_gold_bt.refresh();
    }
}
