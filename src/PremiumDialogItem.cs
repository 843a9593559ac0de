/*
 * Shop entry for a premium package, passed as a DictionaryEntry. Its key identifies the package,
 * and its value holds the name, description, icon and reward keys. Price and duration come from
 * the reward's create drop. The info button shows the description in the lock label. Buying checks
 * gold, confirms in a buy dialog, then queues an urgent purchase and shows an alert.
 */
using System;
using System.Collections;
using UnityEngine;

public class PremiumDialogItem : ShopDialogItem
{

	string _key;
	int _cost;
	string _name;
	string _description;
	string _shop_icon;

	public override void init(System.Object data)
	{
		_key = ((DictionaryEntry)data).Key.ToString();
		Hashtable premium_data = ((DictionaryEntry)data).Value as Hashtable;

		title.text = LanguageManager.get_key(premium_data["name"].ToString());

		Hashtable reward = Config.reward_manager.get_drop("create", premium_data["reward"] as RewardData);
		icon_money.gameObject.SetActive(false);
		icon_gold.gameObject.SetActive(true);
		// Negation turns the drop's gold amount into a positive price. Example: -50 becomes a cost
		// of 50.
		_cost = -(int)reward["gold"];

		_description = LanguageManager.get_key(premium_data["description"].ToString());
		_name = LanguageManager.get_key(premium_data["name"].ToString());

		cost.text = _cost.ToString();

		setup_button(info, "on_info");

		lock_text.text = string.Empty;

		_shop_icon = premium_data["shop_icon"].ToString();

		// The reward's premium_time is passed as seconds to the duration label.
		timer.text = StringHelper.seconds_to_time((int)reward["premium_time"], 4, false) + ".";

		icon_installer.SetupIcon(_shop_icon, Config.gui_manager.bonus_atlas);
		icon_installer.PixelPrefect();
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

	protected override void buy()
	{
		// Gold is checked only here, before the dialog opens. on_buy_callback does not check it
		// again.
		if (_cost > Config.app_user.gold)
		{
			WrapDialog<NoGoldDialog>.show_dialog();
			return;
		}

		Hashtable hargs = new Hashtable();
		hargs.Add("description", LanguageManager.get_key("premium_description"));
		hargs.Add("title", _name);
		hargs.Add("callback", new SimpleDelegate(on_buy_callback));
		hargs.Add("cost", _cost);
		hargs.Add("icon", _shop_icon);
		hargs.Add("atlas", Config.gui_manager.bonus_atlas);
	    WrapDialog<BuyDialog>.show_dialog(hargs);

	}

	void on_buy_callback()
	{
		// The alert below shows right after queuing, without waiting for the server.
		Config.request_queue.add_urgent_command("buy_premium_account", new Hashtable { {
				"key",
				_key
			}, {
				"is_action",
				string.Empty
			}
		});

		Hashtable args = new Hashtable();
		args.Add("title", LanguageManager.get_key("premium_bought_title"));
		args.Add("text", LanguageManager.get_key("premium_bought_text"));
		WrapDialog<AlertDialog>.show_dialog(args);
	}
}
