using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;


/// <summary>
/// Displays dialog for purchase scrolls.
/// </summary>
public class BuyManyDialog : BuyDialog 
{
	/// <summary>
	/// Dialog for selecting number.
	/// </summary>
	public NumberSelectorDialog selector;

	/// <summary>
	/// Label with price of item purchase.
	/// </summary>
	public UILabel price;

	/// <summary>
	/// Labels for description and value of buff from scroll.
	/// </summary>
	public UILabel description;
	public UILabel values;

	public UILabel offer_label;

	public UISprite dark_bg;
	
	private static Dictionary<string, PropertyInfo> current_class_info;

	/// <summary>
	/// Collects writable non-public instance properties declared on this class only, such as
	/// item_id, so init_dialog can fill them from param keys.
	/// </summary>
	static BuyManyDialog()
	{
		Func<Dictionary<string, PropertyInfo>> fetch_class_info = () => {
			var bmd_type = MethodBase.GetCurrentMethod ().DeclaringType;
			var dict = new Dictionary<string, PropertyInfo>();
			foreach (var prop_info in bmd_type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (prop_info.CanWrite) { dict.Add(prop_info.Name, prop_info); }
			}
			return dict;
		};
		current_class_info = fetch_class_info ();
	}
	
	/// <summary>
	/// Assigning value to obj's property via reflection. Checks name and type of assigned value for coherency.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="value">Value.</param>
	private void AssignValue(string name, object value) {
		// Keys with no matching property are ignored; a value of the wrong type is logged and
		// skipped.
		if (name != null && current_class_info.ContainsKey (name)) {
			if (current_class_info [name].PropertyType.IsAssignableFrom (value.GetType ())) {
				current_class_info [name].SetValue (this, value, null);
			} else {
				Debug.LogWarning (string.Format (
					"Incompartible types. Attempt to assign {0} to {1}, skipping.",
					value.GetType(),
					current_class_info [name].PropertyType));
			}
		}
	}

	int _item_id;

	/// <summary>
	/// Item ID trackinng property.
	/// </summary>
	/// <value>The item I.</value>
	private int item_id
	{
		get { return _item_id; }
		set { _item_id = value; }
	}

	/// <summary>
	/// BaseItem.
	/// </summary>
	/// <value>The base item.</value>
	protected Baseclass base_item { get { return DataListBase<ObjectsList, Baseclass>.get_by_id(item_id); } }
	
	/// <summary>
	/// Callback method for purchase button clicking. If the selected amount does not fit into the inventory,
	/// offers to buy more inventory slots; otherwise performs the purchase.
	/// </summary>
	protected override void on_buy ()
	{
		// Subtracting free space left in stacks of the same item already in inventory.
		int decreased_value = this.selector.current_value;
		List<InventoryItem> items = ItemsManager.get_inventory();  
		foreach (InventoryItem item in items)
		{
			if (item.user_item.item_id == this.item_id) {
				decreased_value -= (item.user_item.stack - (int)item.count);
			}
		}
		// Example: buying 30 of an item with stack 10 while holding one stack of 4 leaves 30 - 6 =
		// 24 to place, which needs ceil(2.4) = 3 new slots.
		int real_value = (int)Mathf.Ceil((float)decreased_value / (float)this.base_item.stack);
		if (Config.app_user.inventory_size < ItemsManager.get_inventory().Count + real_value)
		{
			// Compromise decision for offering purchase of inventory size for <this.selector.current_value / this.baseItem.stack>
			ItemsManager.BuySlotQuery(base.on_buy, "increase_inventory_size_pending_rewarded_desc", "increase_inventory_size_pending_title", 
				Mathf.Clamp(Config.current_user.inventory_size + 12 - (ItemsManager.get_inventory().Count + real_value), 0, 12));
			return;
		}
		base.on_buy ();
	}
	
	public override void init_dialog(Hashtable param)
	{
		// The caller passes an Action<int>. It is wrapped before base.init_dialog casts it to
		// SimpleDelegate, and it reads the selector value at purchase time.
		if (param.ContainsKey("callback")) {
			Action<int> purchasing_callback = param ["callback"] as Action<int>;
			param ["callback"] = new SimpleDelegate(() => purchasing_callback(this.selector.current_value));
		}
		base.init_dialog(param);
		Hashtable selector_param = new Hashtable ();

		this.offer_label.text = LanguageManager.get_key ("scroll_bonus");

		// Must run before base_item is read below, because item_id arrives through param.
		foreach (object key in param.Keys) {
			this.AssignValue(key.ToString(), param[key]);
		}

		Baseclass base_item = DataListBase<ObjectsList, Baseclass>.get_by_id(item_id);
		selector_param.Add ("min_value", 1);
		List<InventoryItem> items = ItemsManager.get_inventory();
		// Adds 12 slots when inventory_slots has a Hashtable entry for the current size. Other
		// items take whole slots, while the same item counts by fraction, so free room in its
		// stacks counts too.
		float inventory_size = Config.app_user.inventory_size + (float)(SharedConfig.inventory_slots["inventory_" + Config.app_user.inventory_size] is Hashtable ? 12 : 0);
		foreach (InventoryItem item in items) {
			inventory_size -= (item.user_item.baseclass.class_id != base_item.class_id ?
				Mathf.CeilToInt((float)item.count / item.user_item.stack) :
				((float)item.count / (float)item.user_item.stack));
		}
		// Converts free slots to units: 4.6 slots with stack 10 gives 46.
		inventory_size = Mathf.Floor (inventory_size * base_item.stack);
		if (ScrollManager.Instance.is_pack_scroll(base_item)) {
			this.dark_bg.enabled = false;
            this.offer_label.enabled = false;
		}
		if (ScrollManager.Instance.is_countless_scroll (base_item))
		{
			inventory_size = 1;
		}
		// Caps one purchase at 24 units.
		selector_param.Add("max_value", Mathf.Min(24, (int)inventory_size));
        selector_param.Add("free_index", (int)SharedConfig.free_scroll_index);
		List<SkillDescriptionParameter> help = SkillHelper.get_scroll_help(base_item);
		this.description.text = string.Empty;
		this.values.text = string.Empty;
        for (int i = 0; i < help.Count; i++)
        {
            this.description.text += help[i].name + "\n";
            this.values.text += help[i].color_prefix + help[i].value + "\n";
        }

		selector_param.Add("number_changed", new Action(() => {
            // Every free_scroll_index-th unit is free: with index 5, buying 12 charges for 10.
            int free = this.selector.current_value / SharedConfig.free_scroll_index;
            this.price.text = ((DataListBase<ObjectsList, Baseclass>.get_by_id(this.item_id)).cost_gold * (this.selector.current_value - free)).ToString();
        }));
		this.selector.init_dialog(selector_param);
        // With the selector hidden, exactly one unit is bought.
        if (param.ContainsKey("disable_selector") && (bool)param["disable_selector"] || ScrollManager.Instance.is_countless_scroll(base_item))
        {
            this.selector.current_value = 1;
            this.selector.gameObject.SetActive(false);
        }
    }
}
