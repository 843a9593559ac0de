/*
 * Gold shop entry that adds extras on top of GoldsDialogItem: a bonus percentage, a gift icon for
 * a non-gold reward, a struck-through discount price, a two-word sticker, and a free marker at
 * price 0. init reads these from the shared param table and refresh decides what is visible. The
 * info mode flag keeps the discount hidden while the description shows.
 */
using System.Collections;
using UnityEngine;

public class GoldsBonusDialogItem : GoldsDialogItem {
    public UILabel bonus_price;
    public UISprite gift_icon;
    public UILabel new_price;
    public UILabel free_label;
    public GameObject red_line;
    public GameObject free_spice;    
    public UISprite sticker;
    public UILabel striker_line1;
    public UILabel striker_line2;
    public GameObject glow;

    bool _info_mode;

    bool has_discount
    {
        get
        {
            // object.Equals compares the boxed values, so a discount needs different old and
            // current prices as well as an enabled gold action.
            return !object.Equals(param["old_price"], param["price"]) && MonoSingleton<GoldsActionManager>.Instance.action_enabled;
        }
    }
        
    protected override string cost_label
    {
        get
        {            
            return socialapi.DORDAVIOSocApi.get_purchache_cost_text(param);            
        }
    }
    
    public override void init(object data)
    {
        base.init(data);
        var bonus = (int)param["bonus"];
        if (bonus == 0)
        {            
            bonus_price.cachedGameObject.SetActive(false);
        }
        else
            bonus_price.text = LanguageManager.get_key("gold_shop_bonus_percentage", bonus);

        free_label.text = LanguageManager.get_key("gold_free");

        // Only the first non-gold reward that maps to a baseclass sets the gift tooltip, using its
        // amount and name.
        var reward = Config.reward_manager.get_drop("create", param["reward"] as RewardData, 1f);
        foreach (DictionaryEntry drop in reward)
        {
            if (drop.Key.ToString() != "gold")
            {
                var baseclass = ObjectBase.class_baseclass_from_name(drop.Key.ToString());
                if (baseclass != null)
                {
                    has_gift = true;
                    setup_tooltip(gift_icon.cachedGameObject, LanguageManager.get_key("shop_donation_reward_tooltip", drop.Value.ToString(), baseclass.name), TooltipType.String, false);
                    break;
                }
            }
        }
    }

    bool has_gift;

    public override void refresh()
    {
        base.refresh();
        gift_icon.cachedGameObject.SetActive(has_gift);
        if (!has_discount)
        {
            new_price.cachedGameObject.SetActive(false);
            red_line.SetActive(false);
        }
        else
        {
            new_price.cachedGameObject.SetActive(has_discount && !_info_mode);
            red_line.SetActive(has_discount && !_info_mode);
            // The price is formatted with up to two decimals: 4.5 shows as 4.5, 1.256 as 1.26, and
            // 3 as 3.
            new_price.text = current_price.ToString("0.##");
        }
        cost.text = cost_label;        
        // The sticker text must have at least two space-separated words; the sticker is skipped
        // when the cost text is longer than 15 characters.
        if (param.ContainsKey("sticker") && cost.text.Length <= 15)
        {
            var text = LanguageManager.get_key(param["sticker"].ToString()).Split(new char[] { ' ' });
            striker_line1.text = text[0];
            striker_line2.text = text[1];
        }
        else
        {
            glow.SetActive(false);
            sticker.cachedGameObject.SetActive(false);
        }

        // At price 0 the free marker replaces the cost label and the currency icon.
        bool free = current_price == 0;
        free_spice.SetActive(free);
        cost.cachedGameObject.SetActive(!free);
        currency_icon.cachedGameObject.SetActive(!free);
    }

    protected override void on_info()
    {
        base.on_info();
        _info_mode = true;
        bonus_price.gameObject.SetActive(false);
        new_price.gameObject.SetActive(false);        
        red_line.gameObject.SetActive(false);
    }

    protected override void hide_info()
    {
        base.hide_info();
        _info_mode = false;
        // The bonus label returns only for a positive bonus; refresh then restores the discount
        // and sticker state.
        var bonus = (int)param["bonus"];
        if (bonus > 0)
            bonus_price.gameObject.SetActive(true);
        cost.cachedGameObject.SetActive(true);
        refresh();
    }
}
