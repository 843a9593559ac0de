/*
 * Shows one inventory slot. refresh(item) sets the icon, tooltip, count and, for countless
 * scrolls, a cooldown overlay. refresh() then toggles the delete and cooldown widgets. Deleting
 * asks for confirmation, lowers the local count and queues a removal. For countless scrolls,
 * Update redraws the cooldown every frame. Clearing the cooldown costs gold, goes through a
 * confirm dialog and sends a queued request that refreshes the cell when it completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryWndCell : BaseGuiElement
{
	/// <summary>
	/// Set from the item in refresh. Cleared when the last copy is deleted.
	/// </summary>
	public Baseclass m_displayedItem;
	public UIButtonMessage button;
	public IconInstaller icon;
	public UIButtonMessage delete_btn;
	public UILabel count;

	[HideInInspector]
	public InventoryItem m_item;

	public UISprite countdown_sprite;
	public UILabel lock_text;

	/// <summary>
	/// _time_left holds the remaining seconds and _countdown the full cooldown from ScrollManager.
	/// _fill_amount is their ratio, which also prices the cooldown reset.
	/// </summary>
	private float _time_left;
	private float _fill_amount;
	private int _countdown;

	public UIButtonMessage remove_cooldown_bt;

	/// <summary>
	/// Computed in on_remove_cooldown and checked again in on_reset_cooldown, because gold may
	/// change while the dialog is open.
	/// </summary>
	int _needed_spice_amount;

	public override void Start()
	{
		setup_button(button, "click");
	}

	public void on_delete_click()
	{		
		Hashtable args = new Hashtable();
		args.Add("on_ok", new SimpleDelegate(() => {

			int item_class_id = m_displayedItem.class_id;
			// The server command is queued only if the local inventory accepted the -1 change.
			if (ItemsManager.add_user_item(item_class_id, -1))
				Config.request_queue.add_queued_command("remove_item", new Hashtable { 
						{"count", 1},
						{"item_id", item_class_id}
					});
			// Example: a count of 1 gives 0, so the cell empties. A count of 3 becomes 2 and the
			// cell redraws with it.
			if (m_item.count - 1 < 1)
			{
				m_displayedItem = null;

				refresh(null);
				InventoryWnd.m_currentWnd.refresh();
			}
			else
			{
				m_item.count -= 1;
				InventoryWnd.m_currentWnd.refresh();
				refresh(m_item);
			}

		}));	
		args.Add("title", LanguageManager.get_key("remove_item_alert_title"));
		args.Add("text", LanguageManager.get_key("remove_item_alert_text", m_displayedItem.name));
		args.Add("cancel_label", LanguageManager.get_key("cancel"));
			
		
		WrapDialog<AlertDialog>.show_dialog(args);
	}


	public void click()
	{
		// Empty cells ignore clicks. refresh also disables their collider.
		if (m_item == null)
			return;

		ItemRegularClick();
	}

	void ItemRegularClick()
	{
		// The scroll needs a hero. With one, a power-up dialog opens for the last hero enumerated.
		// Without one, it opens the altar on the field if there is one, else the shop department
		// that sells the altar.
		if (m_displayedItem.item_name == "AncientHeroScroll")
		{
			HeroItem hero = null;
			foreach (var my_hero in HeroesManager.user_heroes())
				hero = my_hero;

			if (hero != null)
			{
				Hashtable args = new Hashtable();
				args.Add("item_id", m_displayedItem.class_id);
				args.Add("hero", hero);
				
				WrapDialog<HeroActivatePowerupDialog>.show_dialog(args);
			}
			else
			{
				List<ObjectBase> altars = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "altar");
				if (altars != null && altars.Count > 0)
				{
					AltarBase altar = altars[0] as AltarBase;
					altar.show_window(null);
				}
				else
				{
					Baseclass altar_baseclass = ObjectsList.get_shoppable_baseclass_by_tag("altar", Config.app_user.race);
					Hashtable ahargs = new Hashtable();
					ahargs.Add("content", ObjectsList.get_department(Config.app_user.race, altar_baseclass.get_param<string>("_shop_department")));
					ahargs.Add("focus", altar_baseclass);
					ahargs.Add("title", LanguageManager.get_key("shop_dialog_" + altar_baseclass.get_param<string>("_shop_department")));
					WrapDialog<BuildingShopDialog>.show_dialog(ahargs);
				}
			}

			InventoryWnd.m_currentWnd.hide();

		}

		if (m_displayedItem.get_param<bool>("_is_pack", false))
		{
			// Opening a pack removes it and adds _relics_count items, so the net growth is that
			// count minus one. Example: size 20, 18 items and a pack of 4 gives 20 < 21, so the
			// no-space dialog shows.
			if (Config.app_user.inventory_size < ItemsManager.get_inventory().Count + m_displayedItem.get_param<int>("_relics_count") - 1)
			{
				Hashtable args = new Hashtable();				
				args.Add("info", LanguageManager.get_key("no_space_inventer_booster", m_displayedItem.name));
				args.Add("buy_text", LanguageManager.get_key("inventory_dialog_buy_slots"));
				args.Add("allow_cancel", true);
				args.Add("hide_bg", true);
				args.Add("hide_spice_icon", true);

				WrapDialog<InventoryNoSpaceDialog>.show_dialog(args);
				return;
			}


			ScrollManager.Instance.show_booster_anim(m_displayedItem);
			InventoryWnd.m_currentWnd.hide();
		}
	}

	public void refresh(InventoryItem item)
	{
		m_item = item;
		if (m_item != null)
		{
			icon.gameObject.SetActive(true);

			m_displayedItem = m_item.user_item.baseclass;
			icon.depth = 4;
			icon.reliativeWidth = 100f;
			icon.SetupIcon(m_item.user_item.baseclass.shop_icon, null);

			button.collider.enabled = true;
			setup_tooltip(button.gameObject, m_item.user_item.baseclass, TooltipType.ScrollDescription);

			if (!is_countless_scroll)
			{
				if (m_item.user_item.baseclass.contains("_show_count") && m_item.user_item.baseclass.get_param<bool>("_show_count"))
				{
					count.cachedGameObject.SetActive(true);
					count.text = "x" + m_item.count;
				}
				else
				{
					count.cachedGameObject.SetActive(false);
				}

				// Pack scrolls never show a count, even when _show_count is set.
				if (ScrollManager.Instance.is_pack_scroll(m_displayedItem))
				{
					count.cachedGameObject.SetActive(false);
				}

			}
			else
			{
				count.cachedGameObject.SetActive(false);
				_countdown = ScrollManager.Instance.countdown(m_displayedItem);
				setup_button(remove_cooldown_bt, "on_remove_cooldown");
				if (_countdown < 0)
				{
					countdown_sprite.enabled = false;
					lock_text.enabled = false;
				}
				else
				{
					countdown_sprite.enabled = true;
					lock_text.enabled = true;
				}
			}

		}
		else
		{
			button.collider.enabled = false;
			count.cachedGameObject.SetActive(false);
			icon.gameObject.SetActive(false);
		}

		refresh();
	}

	public void refresh()
	{
		// The icon's active state stands for "has an item", so this must run after refresh(item)
		// has toggled it.
		if (icon.gameObject.activeSelf)
		{
			delete_btn.gameObject.SetActive(true);
			setup_button(delete_btn, "on_delete_click");
		}
		else
			delete_btn.gameObject.SetActive(false);

		// Both widgets are optional. Without them, cooldown drawing and the remove-cooldown button
		// are skipped.
		if (countdown_sprite && lock_text)
		{
			countdown_sprite.gameObject.SetActive(is_countless_scroll);
			lock_text.gameObject.SetActive(is_countless_scroll);
			if (is_countless_scroll)
				update_countDown();
			else
				remove_cooldown_bt.gameObject.SetActive(false);
		}
	}

	public void update_countDown()
	{
		_time_left = (ItemsCooldownManager.countdown_time_left((object)m_displayedItem.get_param<int>("_static_id")));
		// Example: 30 s left of a 120 s cooldown gives a fill of 0.25. The reset button shows only
		// while the fill is above zero.
		_fill_amount = _time_left / _countdown;
		lock_text.text = StringHelper.seconds_to_time(_time_left, 2, false);
		countdown_sprite.fillAmount = _fill_amount;
		remove_cooldown_bt.gameObject.SetActive(_fill_amount > 0);
	}

	public bool is_countless_scroll
	{
		get
		{
			return m_item != null && ScrollManager.Instance.is_countless_scroll(m_item.user_item.baseclass);
		}
	}

	void Update()
	{
		if (is_countless_scroll)
			update_countDown();
	}

	void on_remove_cooldown()
	{
		// The price scales with the remaining fraction. Example: a recharge amount of 40 at a fill
		// of 0.25 costs CeilToInt(10) = 10 gold.
		_needed_spice_amount = Mathf.CeilToInt(ScrollManager.Instance.recharge_amount(m_item.user_item.baseclass) * _fill_amount);

		if (Config.app_user.gold < _needed_spice_amount)
		{
			Hashtable args = new Hashtable();
			args.Add("object", m_item.user_item);
			WrapDialog<NoGoldDialog>.show_dialog(args);
			return;
		}

		Hashtable dialog_args = new Hashtable();
		dialog_args.Add("title", LanguageManager.get_key("remove_scrool_cooldown_title"));
		dialog_args.Add("text", LanguageManager.get_key("remove_scroll_cooldown_text_inv", _needed_spice_amount));
		dialog_args.Add("gold", _needed_spice_amount);
		dialog_args.Add("on_ok", new SimpleDelegate(on_reset_cooldown));
		dialog_args.Add("on_cancel", null);
		WrapDialog<GoldActionDialog>.show_dialog(dialog_args);
	}

	void on_reset_cooldown()
	{
		if (Config.app_user.gold < _needed_spice_amount)
		{
			Hashtable args = new Hashtable();
			args.Add("object", m_item.user_item);
			WrapDialog<NoGoldDialog>.show_dialog(args);
			return;
		}

		Config.request_queue.add_queued_command("remove_scroll_cooldown", new Hashtable { 
			{"item_id", m_item.user_item.baseclass.class_id}
			}, new SimpleDelegate(on_recharge_scroll));
	}

	/// <summary>
	/// Runs after the queued request completes, then redraws from the same item so the new cooldown
	/// shows.
	/// </summary>
	void on_recharge_scroll()
	{
		StatisticsManager.track_use_gold("Reset Relic Cooldown (Inventory)", m_item.user_item.baseclass.item_name, _needed_spice_amount);
		refresh(m_item);
	}

}
