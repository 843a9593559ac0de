using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The user's items (units, scrolls, relics) from the "items" list of the responses: each entry is
/// {item_id, count}. Turbo commands write the new counts into json["items"], so the local state
/// changes only when the response is loaded.
/// </summary>
public class ItemsManager
{
	public enum ScrollType { attacking, hero_powerup }

	public enum ScrollField { attacking }

	private static Dictionary<int, UserItem> _items = new Dictionary<int, UserItem>();
	private static List<int> _ignored = new List<int>();

	public static void reset()
	{
		_items.Clear();
		_ignored.Clear();
	}

	/// <summary>
	/// Counts are absolute. A count of 0 removes the item, except units (kept at 0, as the
	/// tutorial tasks read them) and countless scrolls.
	/// </summary>
	public static void load_items(object data)
	{
		IEnumerable list = data is Hashtable ? (data as Hashtable).Values : data as IEnumerable;
		if (list == null) return;
		foreach (Hashtable item in list)
		{
			int id = int.Parse(item["item_id"].ToString());
			int count = int.Parse(item["count"].ToString());
			set_count(id, count);
		}
		force_item_changed();
	}

	private static void set_count(int id, int count)
	{
		UserItem ui = by_id(id);
		if (ui == null)
		{
			ui = new UserItem(id, count);
			if (ui.baseclass == null) return;
			_items[id] = ui;
		}
		ui.count = count;
		if (count <= 0 && !ui.is_unit && !ui.baseclass.get_param<bool>("_countless", false))
		{
			_items.Remove(id);
		}
	}

	public static void force_item_changed()
	{
		if (InventoryWnd.m_currentWnd != null)
		{
			InventoryWnd.m_currentWnd.refresh();
		}
	}

	public static UserItem by_id(int id)
	{
		UserItem ui;
		return _items.TryGetValue(id, out ui) ? ui : null;
	}

	public static int count_by_id(int id)
	{
		UserItem ui = by_id(id);
		return ui == null ? 0 : (int)ui.count;
	}

	/// <summary>
	/// Applies the change at once. Returns false when the count would fall below zero.
	/// </summary>
	public static bool add_user_item(int id, int delta)
	{
		int count = count_by_id(id) + delta;
		if (count < 0) return false;
		set_count(id, count);
		force_item_changed();
		return true;
	}

	/// <summary>
	/// Turbo form: the new count goes into json["items"], counting changes already written there.
	/// </summary>
	public static bool add_user_item(Hashtable json, int id, int delta)
	{
		ArrayList list = json["items"] as ArrayList;
		if (list == null)
		{
			list = new ArrayList();
			json["items"] = list;
		}
		Hashtable entry = null;
		foreach (Hashtable e in list)
		{
			if (int.Parse(e["item_id"].ToString()) == id) entry = e;
		}
		int count = (entry != null ? int.Parse(entry["count"].ToString()) : count_by_id(id)) + delta;
		if (count < 0) return false;
		if (entry == null)
		{
			entry = new Hashtable();
			entry["item_id"] = id;
			list.Add(entry);
		}
		entry["count"] = count;
		return true;
	}

	public static List<UserItem> all_items()
	{
		return new List<UserItem>(_items.Values);
	}

	/// <summary>
	/// Units the player can deploy; tutorial-ignored units are left out.
	/// </summary>
	public static List<UserItem> all_units()
	{
		List<UserItem> units = new List<UserItem>();
		foreach (UserItem ui in _items.Values)
		{
			if (ui.is_unit && !_ignored.Contains(ui.item_id)) units.Add(ui);
		}
		return units;
	}

	public static int units_count()
	{
		int count = 0;
		foreach (UserItem ui in all_units()) count += ui.count;
		return count;
	}

	public static int support_units_count
	{
		get {
			int count = 0;
			foreach (UserItem ui in all_units())
			{
				if (ui.baseclass.get_param<bool>("_support", false)) count += ui.count;
			}
			return count;
		}
	}

	public static void AddIgnoredItem(int id)
	{
		if (!_ignored.Contains(id)) _ignored.Add(id);
	}

	public static void ClearIgnoredItems()
	{
		_ignored.Clear();
	}

	public static List<UserItem> get_scrolls_by_type(ScrollType type)
	{
		List<UserItem> scrolls = new List<UserItem>();
		foreach (UserItem ui in _items.Values)
		{
			if (ui.is_inventory && ui.baseclass.get_param<string>("_type") == type.ToString()) scrolls.Add(ui);
		}
		return scrolls;
	}

	public static int get_scroll_count_by_type(ScrollType type)
	{
		int count = 0;
		foreach (UserItem ui in get_scrolls_by_type(type)) count += ui.count;
		return count;
	}

	/// <summary>
	/// One entry per inventory slot: an item fills ceil(count / stack) slots.
	/// </summary>
	public static List<InventoryItem> get_inventory()
	{
		List<InventoryItem> inventory = new List<InventoryItem>();
		foreach (UserItem ui in _items.Values)
		{
			if (!ui.is_inventory) continue;
			int left = Mathf.Max(1, (int)ui.count);
			while (left > 0)
			{
				int n = Mathf.Min(left, ui.stack);
				inventory.Add(new InventoryItem { user_item = ui, count = n });
				left -= n;
			}
		}
		return inventory;
	}

	public static bool has_free_space()
	{
		return get_inventory().Count < Config.app_user.inventory_size;
	}

	private static int slots_for(int id, int count)
	{
		Baseclass bc = ObjectsList.get_by_id(id);
		if (bc == null || bc.item_category != "inventory") return 0;
		int have = count_by_id(id);
		return Mathf.CeilToInt((float)(have + count) / bc.stack) - Mathf.CeilToInt((float)have / bc.stack);
	}

	public static bool CanAddScroll(int id, int count)
	{
		return get_inventory().Count + slots_for(id, count) <= Config.app_user.inventory_size;
	}

	/// <summary>
	/// True when the inventory items of a drop (item name -> count) fit in the free slots.
	/// </summary>
	public static bool check_drop(Hashtable drop)
	{
		int slots = 0;
		foreach (DictionaryEntry e in drop)
		{
			if (Config.reward_manager.is_resource(e.Key.ToString())) continue;
			Baseclass bc = ObjectBase.class_baseclass_from_name(e.Key.ToString());
			if (bc != null) slots += slots_for(bc.class_id, int.Parse(e.Value.ToString()));
		}
		return get_inventory().Count + slots <= Config.app_user.inventory_size;
	}

	/// <summary>
	/// Items in the slots past inventory_size, as item name -> count.
	/// </summary>
	public static Hashtable detect_extra_items()
	{
		Hashtable extra = new Hashtable();
		List<InventoryItem> inventory = get_inventory();
		for (int i = Config.app_user.inventory_size; i < inventory.Count; i++)
		{
			string name = inventory[i].user_item.baseclass.item_name;
			extra[name] = (extra.ContainsKey(name) ? (int)extra[name] : 0) + inventory[i].count;
		}
		return extra;
	}

	/// <summary>
	/// Shows the no-space dialog when items overflow the inventory; true when all fit.
	/// </summary>
	public static bool check_inventory_size()
	{
		Hashtable extra = detect_extra_items();
		if (extra.Count == 0) return true;
		GenericBaseDialog<InventoryNoSpaceDialog>.show_dialog_and_close(new Hashtable { { "items", extra } });
		return false;
	}

	/// <summary>
	/// Offers 12 more slots for the price of the current size; on_bought runs once the size grew.
	/// </summary>
	public static void BuySlotQuery(System.Action on_bought, string desc_key, string title_key, int itemscount)
	{
		string key = "inventory_" + Config.app_user.inventory_size;
		if (!SharedConfig.inventory_slots.ContainsKey(key))
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("inventory_no_space_dialog_max_size"));
			return;
		}
		RewardData rd = (SharedConfig.inventory_slots[key] as Hashtable)["reward"] as RewardData;
		int gold = -(int)Config.reward_manager.get_drop("create", rd, 1f)["gold"];
		int old_size = Config.app_user.inventory_size;
		SimpleDelegate buy = delegate {
			if ((int)Config.app_user.gold < gold)
			{
				GenericBaseDialog<NoGoldDialog>.show_dialog();
				return;
			}
			StatisticsManager.track_inventory_action("Buy slots");
			Config.request_queue.add_urgent_command("buy_inventory_slots", new Hashtable {
				{ "itemscount", itemscount >= 0 ? itemscount : 12 - detect_extra_items().Count } }, delegate {
				if (on_bought != null && Config.app_user.inventory_size != old_size) on_bought();
			});
		};
		GenericBaseDialog<GoldActionDialog>.show_dialog(new Hashtable {
			{ "title", LanguageManager.get_key(title_key) },
			{ "text", LanguageManager.get_key(desc_key) },
			{ "gold", gold },
			{ "on_ok", buy }
		});
	}

	public static void clear_fake_use()
	{
		foreach (UserItem ui in _items.Values) ui.fake_used = false;
	}

	/// <summary>
	/// Training battles hand lost units back.
	/// </summary>
	public static void restore_dead_units(Dictionary<Baseclass, int> units)
	{
		foreach (KeyValuePair<Baseclass, int> p in units) add_user_item(p.Key.class_id, p.Value);
	}

	public static void restore_used_scrolls(Dictionary<Baseclass, int> scrolls)
	{
		foreach (KeyValuePair<Baseclass, int> p in scrolls)
		{
			if (!p.Key.get_param<bool>("_countless", false)) add_user_item(p.Key.class_id, p.Value);
		}
	}
}
