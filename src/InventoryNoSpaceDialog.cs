/*
 * Tells the user their inventory is full, lays out an icon for each item given in the parameters,
 * and offers either buying more slots or giving up the extra items. Buying is offered only when
 * SharedConfig.inventory_slots has an entry keyed by the current inventory size. Without one, just
 * a centred cancel or ok button remains. A purchase goes through a separate buy dialog, whose
 * callback sends the request and closes this dialog once the inventory size changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryNoSpaceDialog : GenericBaseDialog<InventoryNoSpaceDialog>
{
	public UILabel title;
	public UILabel text1;
	public UILabel text2;
	public UILabel buy_bt_label;

	public UISprite   dark_bg;
	public UISprite   spice_icon;

	public UIButtonMessage buy_btn;
	public UIButtonMessage cancel_btn;

	public GameObject items_parent;

	private List<InventoryDialogLootIcon> _loot;
	private Hashtable _items;
	private int _old_size;
	/// <summary>
	/// Holds the item count sent with the slot purchase. A value of -1 means none was supplied, so
	/// a computed count is used instead.
	/// </summary>
	private int  m_itemcount = -1;

	public static string get_prefab_path()
	{
		return "Dialogs/InventoryNoSpaceDialog";
	}

	public override void init_dialog(Hashtable param)
	{
		_loot = new List<InventoryDialogLootIcon>();

		if(param.ContainsKey("hide_bg") == true)
		{
			dark_bg.enabled = false;
		}

		if(param.ContainsKey("hide_spice_icon") == true)
		{
			spice_icon.enabled = false;
		}

		if (param.ContainsKey("items"))
		{
			_items = param["items"] as Hashtable;
			foreach (DictionaryEntry item in _items)
			{
				add_loot_item(item.Key.ToString(), (int) item.Value);
			}
		}

		m_itemcount = (int) (param["itemscount"] ?? -1);
		
		title.text =  LanguageManager.get_key("inventory_no_space_dialog_title");

		if(SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size) == true)
		{
			// With allow_cancel the button only closes the dialog. Otherwise on_cancel also queues
			// removal of the extra items.
			if(param.ContainsKey("allow_cancel"))
			{
				setup_button(cancel_btn, "close", LanguageManager.get_key("cancel"), "text");
			}
			else
			{
				setup_button(cancel_btn, "on_cancel", LanguageManager.get_key("cancel"), "text");
			}

			RewardData rd		= ((Hashtable)SharedConfig.inventory_slots["inventory_" + Config.app_user.inventory_size ])["reward"] as RewardData;
			Hashtable reward	= Config.reward_manager.get_drop("create", rd, 1f);
			// The drop's gold is negated for display, e.g. a gold entry of -150 shows as 150 on
			// the buy button.
			int reward_gold		= -(int)reward["gold"]; 

			if(param.ContainsKey("buy_text")){
				buy_bt_label.cachedTransform.localPosition = Vector3.zero;
				setup_button(buy_btn, "on_buy", param["buy_text"].ToString(), "text");
			}else{
				setup_button(buy_btn, "on_buy", reward_gold.ToString(), "text");
			}

			if(param.ContainsKey("info"))
			{
				text2.text = param["info"].ToString();
				text2.cachedTransform.localPosition = new Vector3(102, 0, 0);
			}
			else
			{
				text2.text = LanguageManager.get_key("inventory_no_space_dialog_need_buy_inventory");
			}
		}
		else
		{
			buy_btn.gameObject.SetActive(false);
			// Zeroing x moves the cancel button to the horizontal centre of its parent once the
			// buy button is hidden.
			cancel_btn.transform.localPosition = Vector3.Scale(cancel_btn.transform.localPosition, new Vector3(0, 1, 1));

			if(param.ContainsKey("allow_cancel"))
			{
				setup_button(cancel_btn, "close", LanguageManager.get_key("cancel"), "text");
			}
			else
			{
				setup_button(cancel_btn, "on_cancel", LanguageManager.get_key("ok"), "text");
			}

			if(param.ContainsKey("info"))
			{
				text2.cachedGameObject.transform.localPosition = new UnityEngine.Vector3(102, 0, 0);
				text2.text = param["info"].ToString();
			}
			else
			{
				text2.text = LanguageManager.get_key("inventory_no_space_dialog_max_size");
			}
		}
		StatisticsManager.track_inventory_action("Show no space dialog");
	}

	private void on_cancel()
	{
		// Sends the item table as JSON, and _items is set only when the items parameter was given.
		Config.request_queue.add_queued_command("remove_extra_items", new Hashtable () {{"items", _items.toJson()}}, null, null);
		close();
	}

	private void on_buy()
	{
		// The cost is not stored, so it is recomputed the same way as in init_dialog.
		RewardData rd = ((Hashtable)SharedConfig.inventory_slots["inventory_" + Config.app_user.inventory_size])["reward"] as RewardData;
		Hashtable reward = Config.reward_manager.get_drop("create", rd, 1f);
		int reward_gold = -(int)reward["gold"]; 
		Config.gui_manager.show_dialog(DialogType.BUY_INVENTORY_SLOTS_DIALOG, new Hashtable(){
			{"description", 		LanguageManager.get_key("increase_inventory_size_desc_rewarded")},
			{"title", 				LanguageManager.get_key("increase_inventory_size_title")},
			{"callback", 			new SimpleDelegate(on_buy_callback)},
			{"cost", 				reward_gold},
			{"key", 				"inventory_"+Config.app_user.inventory_size},
		});
	}

	private void on_buy_callback()
	{
		StatisticsManager.track_inventory_action("Buy in no space dialog");
		Config.request_queue.add_urgent_command("buy_inventory_slots", new Hashtable () {
			{"itemscount", m_itemcount >= 0 ? m_itemcount : 12 - ItemsManager.detect_extra_items().Count}}, on_buy_slots_responce);
		// The size is recorded so the response handler can tell whether the purchase changed it.
		_old_size = (int)Config.app_user.inventory_size;
	}
	
	private void on_buy_slots_responce()
	{
		// The dialog closes only when the size differs from the recorded one, so it stays open if
		// the size is unchanged.
		if (_old_size != (int)Config.app_user.inventory_size)
			close();
	}

	private void add_loot_item(string item_name, int count)
	{
		GameObject prefab	  = ResourcesManager.GetPrefab("UIItems/InventoryDialogLootIcon") as GameObject;
		GameObject new_object = NGUITools.AddChild(items_parent, prefab);
		InventoryDialogLootIcon loot_item = new_object.GetComponent<InventoryDialogLootIcon>();

		loot_item.init(item_name, count);
		_loot.Add(loot_item);
		reposition_loot();
	}

	private void reposition_loot()
	{
		for (int i = 0; i < _loot.Count; i ++)
		{
		    // Centres the row on x = 0 with 80 units between icons. For three icons the offset (i
		    // - 1) gives x = -80, 0 and 80, and the whole row is re-laid out each time an icon is
		    // added.
		    _loot[i].transform.localPosition = new Vector3((i - (_loot.Count - 1.0f)/2.0f) * 80, 0, 0);
		}
	}
}
