/*
 * Gold shop entry built from a DictionaryEntry whose key is the purchasable good and whose value
 * is the param Hashtable. init computes the gold amount from the reward drop and fills the labels
 * and icon. buy passes the key to MonetizationManager.
 */
using System.Collections;
using UnityEngine;

public class GoldsDialogItem : ShopDialogItem
{
    public UISprite currency_icon;
    protected string _key;
    protected int _cost;
    protected string _name;
    protected string _description;

    protected Hashtable param;
    string _shop_icon;

    public override void init(object data)
    {
        _key = ((DictionaryEntry)data).Key.ToString();        
        param = ((DictionaryEntry)data).Value as Hashtable;

        var reward = Config.reward_manager.get_drop("create", param["reward"] as RewardData, 1f);

        currency_icon.spriteName = param["currency_icon"].ToString();
        // The gold count comes from the reward table's gold entry and is also passed into the
        // title text.
        _cost = (int)reward["gold"];
        _description = LanguageManager.get_key(param["description"].ToString());

        _name = LanguageManager.get_key("buy_spice_dialog", LanguageManager.get_key(param["name"].ToString()));
        title.text = LanguageManager.get_key(param["name"].ToString(), _cost);
        cost.text = cost_label;
        lock_text.text = string.Empty;
        setup_button(info, "on_info");

        _shop_icon = param["shop_icon"].ToString();
        icon_installer.SetupIcon(_shop_icon, Config.gui_manager.bonus_atlas);
        // A larger gold amount gives a smaller name suffix: 100 gold names the object
        // gold_2147483547.
        gameObject.name = "gold_" + (int.MaxValue - _cost);
    }

    protected override void on_info()
    {
        base.on_info();
        lock_text.text = _description;
    }

    protected override void hide_info()
    {
        base.hide_info();
        lock_text.text = string.Empty;
    }

    protected float current_price
    {
        get
        {
            return float.Parse(param["price"].ToString());
        }
    }

    protected override void buy()
    {                
        Singleton<MonetizationManager>.Instance.buy_good(_key, 0);
    }

    /// <summary>
    /// Subclasses override this; GoldsBonusDialogItem builds the text through the social API
    /// instead.
    /// </summary>
    protected virtual string cost_label
    {
        get
        {
            return param["price"].ToString();
        }
    }
}
