/*
 * Shop entry that sells in-game money for gold. init works out the amount from a percentage of the
 * player's money cap, limited to the room still free. It gets the gold price from CostsManager and
 * fills the labels and icon. Buying closes the shop and opens a confirmation dialog, and its
 * callback queues an urgent buy_resource command with the entry's key.
 */
using UnityEngine;
using System.Collections;

public class ResourceDialogItem : ShopDialogItem
{
    public UILabel text;

    string _key;
    string _name;
    string _description;
    string _shop_icon;
    long _req_gold;
    long _money;

    public override void init(object data)
    {
        _key = ((DictionaryEntry)data).Key.ToString();
        Hashtable table = ((DictionaryEntry)data).Value as Hashtable;

        _description = LanguageManager.get_key(table["description"].ToString());
        _name = LanguageManager.get_key(table["name"].ToString());
        
        // The percent value is unboxed directly, so it must be stored as an int.
        int percent = (int)table["percent"];
        // Convert.ToInt64 rounds the double to the nearest integer. For example, a cap of 999 at 5
        // percent gives 49.95, which becomes 50.
        _money = System.Convert.ToInt64((long)Config.app_user.max_money * percent * 0.01);

        // The amount is capped at the free room. With a cap of 10000, 25 percent gives 2500, but
        // if the player already has 9000 it becomes 1000.
        if (_money > ((long)Config.app_user.max_money - (long)Config.app_user.money))
            _money = (long)Config.app_user.max_money - (long)Config.app_user.money;

        _req_gold = CostsManager.get_gold_for_money(_money);

        title.text = StringHelper.format_cost(_money);
        cost.text = _req_gold.ToString();
        text.text = _name;

        setup_button(info, "on_info");
        lock_text.text = string.Empty;

        _shop_icon = table["shop_icon"].ToString();
        icon_installer.IconScale = new Vector2(220, 184);
        icon_installer.SetupIcon(_shop_icon, Config.gui_manager.icons_atlas);
        // The percent is zero-padded to four digits, so 25 gives the name money_0025.
        gameObject.name = "money_" + percent.ToString().PadLeft(4, '0');
    }

    protected override void on_info()
    {
        base.on_info();

        // Info mode shows the description in lock_text and hides the amount title; hide_info
        // reverses both.
        lock_text.text = _description;
        title.cachedGameObject.SetActive(false);
    }

    protected override void hide_info()
    {
        base.hide_info();

        lock_text.text = string.Empty;
        title.cachedGameObject.SetActive(true);
    }

    protected override void buy()
    {
        wnd.close();
        SoundManager.Instance.play("gui/buy_essence");
        Hashtable data = new Hashtable();
        data.Add("description", _description);
        data.Add("title", _name);
        data.Add("callback", new SimpleDelegate(on_buy_callback));
        data.Add("cost", _req_gold);
        data.Add("icon", _shop_icon);

        BuyDialog.show_dialog(data);
    }

    void on_buy_callback()
    {
        Config.request_queue.add_urgent_command("buy_resource", new Hashtable() { { "key", _key } });
    }

    public override void disable()
    {
        // The info view is shown first, and then its text is replaced with the "filled" message
        // while the buy button is disabled.
        on_info();
        lock_text.text = LanguageManager.get_key("buy_resource_filled");
        buy_btn.enabled = false;
    }
}
