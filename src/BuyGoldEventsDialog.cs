/*
 * Shows the gold and price of the currently active special offer and buys it. Init stores the
 * event id, wires the button and calls refresh, which sets _key; on_buy then passes that key and
 * the id to MonetizationManager.buy_good.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Buy button of the special-offers event: shows the active offer's gold and price and buys it.
/// </summary>
public class BuyGoldEventsDialog : BaseGuiElement
{
	public UIButtonMessage buy_btn;
	public UILabel gold;
	public UILabel price;
	public UISprite currency_icon;

	private string _key;
	private int _event_id;

	public void Init(Hashtable data)
	{
		_event_id = int.Parse(data["id"].ToString());
		setup_button(buy_btn, "on_buy");
		refresh();
	}

	public void refresh()
	{
		// The offer key is read only here, so a purchase always uses the offer that was active at
		// the last refresh.
		_key = (Singleton<ActionsManager>.Instance.get_manager("specialoffers") as SpecialOfferManager).get_active_action();
		Hashtable pack_data = SharedConfig.goods[_key] as Hashtable;
		Hashtable reward = Config.reward_manager.get_drop("create", pack_data["reward"] as RewardData, 1f);
		gold.text = StringHelper.format_cost((int)reward["gold"], " ");
		price.text = pack_data["price"].ToString();
		currency_icon.spriteName = RtsHash.get_string(pack_data, "currency_icon");
	}

	void on_buy()
	{
		Singleton<MonetizationManager>.Instance.buy_good(_key, _event_id);
	}
}
