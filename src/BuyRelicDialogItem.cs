using UnityEngine;
using System.Collections;

/// <summary>
/// Relic shop entry ("UIItems/BuyRelicDialogItem"). data is the relic's Baseclass; it is bought for gold with
/// buy_scroll, one at a time, when the inventory has room for it.
/// </summary>
public class BuyRelicDialogItem : ShopDialogItem
{
	public Baseclass baseclass;

	public override void init(object data)
	{
		baseclass = data as Baseclass;
		title.text = baseclass.name;
		icon_money.gameObject.SetActive(false);
		icon_gold.gameObject.SetActive(true);
		icon_installer.SetupIcon(baseclass.shop_icon, Config.gui_manager.icons_atlas);
		setup_button(info, "on_info");
		lock_text.text = string.Empty;
		refresh();
	}

	public override bool isFocused(Baseclass compareTo)
	{
		return baseclass == compareTo;
	}

	public override void refresh()
	{
		cost.text = StringHelper.format_cost(baseclass.cost_gold);
		// A price above the player's gold shows red.
		cost.color = baseclass.cost_gold > (int)Config.app_user.gold ? Color.red : Color.white;
	}

	protected override void on_info()
	{
		base.on_info();
		lock_text.text = baseclass.description;
	}

	protected override void hide_info()
	{
		base.hide_info();
		lock_text.text = string.Empty;
	}

	/// <summary>
	/// A full inventory offers more slots (or says it is at its largest); the gold is checked by buy_scroll.
	/// </summary>
	protected override void buy()
	{
		if (!ItemsManager.CanAddScroll(baseclass.class_id, 1))
		{
			if (SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size))
				ItemsManager.BuySlotQuery(null, "increase_inventory_size_desc_rewarded", "increase_inventory_size_title", -1);
			else
				Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_free_inventory"));
			return;
		}
		Config.request_queue.add_queued_command("buy_scroll", new Hashtable {
			{ "item_id", baseclass.class_id },
			{ "item_amount", 1 }
		});
	}
}
