/*
 * Dialog item for the "hot_discounts" offer. on_init reads the current offer and bonus keys from
 * that manager and computes the base and bonus gold. It then overwrites the description and timer
 * caption with those amounts. A click subscribes to purchase completion and starts the purchase.
 * The completion handler unsubscribes, sends statistics, and may end the event. refresh re-reads
 * the keys and the price text.
 */
using UnityEngine;
using System.Collections;
using socialapi;

public class HotDiscountsEventItem : EventDialogBaseUI
{
    public UILabel offer_price;
    public UIButtonMessage buy_gold_bt;
    public UISprite spice_icon;
    public UISprite currency_icon;

    private string offer_key;
    private string bonus_key;
    private HotDiscountsAction hot_discounts_action;

    public override void on_init()
    {
        hot_discounts_action = Singleton<ActionsManager>.Instance.get_manager("hot_discounts") as HotDiscountsAction;
        offer_key = hot_discounts_action.get_offer_key();
        bonus_key = hot_discounts_action.get_bonus_key();
        Hashtable offer = SharedConfig.goods[offer_key] as Hashtable;
        // The same offer reward is evaluated twice. Once with "create" it gives the displayed
        // gold, and once with the bonus key it gives the bonus gold.
        Hashtable paid_data = Config.reward_manager.get_drop("create", offer["reward"] as RewardData, 1.0f);
        Hashtable paid_drop = Config.reward_manager.get_drop(bonus_key, offer["reward"] as RewardData, 1.0f);
        setup_button(buy_gold_bt, "on_click", paid_data["gold"].ToString(), "text");
        int gold_to_show = (int)paid_data["gold"];
        int bonus_to_show = (int)paid_drop["gold"];
        // On mobile the currency icon is left blank.
        currency_icon.spriteName = Config.is_mobile ? string.Empty : RtsHash.get_string(offer, "currency_icon", string.Empty);
        spice_icon.spriteName = RtsHash.get_string(offer, "shop_icon", string.Empty);
        description_label.text = LanguageManager.get_key(_data["desc"].ToString(), new object[] {gold_to_show.ToString(), bonus_to_show.ToString()});
        // The timer caption is replaced with a button-text key carrying the bonus amount.
        time_left_label.text = LanguageManager.get_key(_data["button_lebel"].ToString(), new object[] {bonus_to_show.ToString()});

        refresh();
    }

    private void on_click()
    {
        // The handler is attached before buy_good so the completion is not missed.
        Singleton<MonetizationManager>.Instance.on_purchase_completed += new OnPurchaseComplete(on_purchase_completed);
        Singleton<MonetizationManager>.Instance.buy_good(offer_key, event_id);
    }

    private void on_purchase_completed(string key)
    {
        // The handler removes itself, so it reacts to one completion per click.
        Singleton<MonetizationManager>.Instance.on_purchase_completed -= new OnPurchaseComplete(on_purchase_completed);
        Hashtable stats = new Hashtable();
        stats.Add("action_name", "Hot Discounts");
        stats.Add("product_key", offer_key);
        stats.Add("product_bonus_key", bonus_key);
        StatisticsManager.track_action_used(stats);
        // If the current bonus key equals the configured "last_bonus_key", the final tier has been
        // bought, so the event is disabled.
        if (hot_discounts_action.get_bonus_key() == RtsHash.get_string(_data, "last_bonus_key", string.Empty))
        {
            hot_discounts_action.disable_event();
        }
    }

    public override void refresh()
    {
        offer_key = hot_discounts_action.get_offer_key();

        bonus_key = hot_discounts_action.get_bonus_key();
        Hashtable offer = SharedConfig.goods[offer_key] as Hashtable;
        string _cost_text = DORDAVIOSocApi.get_purchache_cost_text(offer);
        offer_price.text = _cost_text;
    }
}
