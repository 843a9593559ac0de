/*
 * Starts a gold purchase for a goods key and completes it through one of three paths. Tutorial
 * goods send a server command, local builds show an in-game BuyDialog, and other builds open the
 * platform payment box. Every path ends in on_buy_complite, which calls complete_purchase to
 * notify listeners, record statistics, queue the quest event and request a sync. _key holds the
 * last requested key, and it is the value the callbacks complete.
 */
using System;
using System.Collections;

public class MonetizationManager : Singleton<MonetizationManager>
{
	public OnPurchaseComplete	on_purchase_completed;
	
	private string				_key;

	public void buy_good(string key, int action_id=0)
	{
		_key	= key;
		
		Hashtable data			= SharedConfig.goods[key] as Hashtable;
		
		// The drop is computed only to read its "gold" amount for the title; complete_purchase
		// computes it again.
		Hashtable good			= Config.reward_manager.get_drop("create", data["reward"] as RewardData, 1);
		
		if(data.ContainsKey("tutorial"))
		{
			// Tutorial goods skip payment entirely, and the command's completion callback finishes
			// the purchase.
			Config.request_queue.add_urgent_command("add_gold", 
                                                new Hashtable(){{"key", _key}}, 
                                                on_buy_complite);
			Config.gui_manager.close_all_dialogs();
			return;
		}
		
		if(socialapi.DORDAVIOSocApi.isLocal())
		{
			Hashtable buy_data		= new Hashtable();
			
			buy_data.Add("description", data["description"].ToString());
			buy_data.Add("title",		LanguageManager.get_key(data["name"].ToString(), good["gold"]));
			buy_data.Add("callback", 	new SimpleDelegate(on_buy_callback));
			buy_data.Add("cost",		data["price"]);
			buy_data.Add("icon",		data["shop_icon"]);
			buy_data.Add("button_icon",	data["currency_icon"]);
			
			GenericBaseDialog<BuyDialog>.show_dialog(buy_data);
		}
		else
		{
			// Fullscreen is left and service mode entered before the external box opens;
			// on_buy_complite turns service mode off again. Order id example: key "pack1", action
			// 0 gives "gold:pack1:0".
			if(UnityEngine.Screen.fullScreen == true) UnityEngine.Screen.fullScreen = false;
			Config.scene.service_mode(true);
			
			socialapi.DORDAVIOSocApi.api.showPaymentOrOrderBox(
														data["price"].ToString(), 
														0, 
														"gold:" + key + ":" + action_id, 
														"item", 
														LanguageManager.get_key(data["name"].ToString(), good["gold"]),
														new SimpleDelegate(on_buy_complite));
		}
	}

	void on_fake_cancel()
	{
		if(IAPManager.Instance.onPurchaseCompleted != null)
		{
			IAPManager.Instance.onPurchaseCompleted(false);
		}
	}

	void on_buy_callback()
	{
		// Confirmation from the in-game dialog queues the gold command without a callback and
		// completes the purchase at once, without waiting for the server.
		Config.request_queue.add_urgent_command("add_gold", 
												new Hashtable(){{"key", _key}}, 
												null);
		
		on_buy_complite();
	}
	
	void on_buy_complite()
	{
		SoundManager.Instance.play("gui/buy_spice");
		complete_purchase(_key);
		Config.scene.service_mode(false);
	}
	
	public void complete_purchase(string product_key)
	{
		if(on_purchase_completed != null)
			on_purchase_completed(product_key);
		Config.gui_manager.close_all_dialogs();
		
		Hashtable data		= SharedConfig.goods[product_key] as Hashtable;
		
		Hashtable good			= Config.reward_manager.get_drop("create", data["reward"] as RewardData, 1);
		
		// The reported amount is the good's price, and the currency value is its gold reward.
		float		amount 		= float.Parse(data["price"].ToString());
		int			currency 	= (int)good["gold"];
		string 		transaction  = data["id"].ToString();

		StatisticsManager.track_payment(product_key,transaction, amount, currency);
		
		// добавить событие покупки на сервер, чтобы применить подарок только по факту покупки
		QuestManager.add_event("buy_gold", "gold", (int)good["gold"], 0, "add");
		// после того, как подарок применен - стреляем синком
		Config.request_queue.add_queued_command("sync");
	}
	
	public string get_last_requested_item()
	{
		return _key;
	}

	public Hashtable get_goods_by_id(string id)
	{
		// Searches by each good's "id" field rather than by table key, returns the first match, or
		// returns null.
		Hashtable result = SharedConfig.goods;
		foreach(DictionaryEntry kvp in result)
		{
			Hashtable h = kvp.Value as Hashtable;
			if(RtsHash.get_string(h, "id", String.Empty) == id)
				return h;
		}

		return null;
	}
}
