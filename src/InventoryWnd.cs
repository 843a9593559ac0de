/*
 * Drives a paged inventory grid. init_dialog builds one shared set of cells, m_tabCount rows of
 * m_collumnCount, and Start then selects tab 0. Each tab switch goes through the ActiveTab setter.
 * The setter sorts the inventory and refills the same cells from the slice for that tab. refresh
 * recolours the tab buttons by how many pages the inventory size unlocks, and shows the buy button
 * only when a larger slot tier is configured.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryWnd : GenericBaseDialog<InventoryWnd>
{
	/// <summary>
	/// Set in init_dialog and cleared in OnDestroy, so it is non-null only while a window instance
	/// exists.
	/// </summary>
	public static InventoryWnd m_currentWnd;
	public UIButtonMessage m_close;
	public UIButtonMessage m_buy;

	public UILabel title;

	public UIButtonMessage[] m_tabButtons;

	public int m_tabCount = 2;
	public int m_collumnCount = 6;

	public GameObject[] m_tabObjects;

	public Vector2 m_collumnItemBoundaries;
	public Vector3 m_gridOriginPos;

	private List<InventoryWndCell> m_items = new List<InventoryWndCell>();

	public Transform items_anhor;

	private GameObject[,] m_invGrid;
	private int? m_activeTab;

	public static string get_prefab_path()
	{
		return "Dialogs/InventoryWnd";
	}

	void OnDestroy()
	{
		m_currentWnd = null;
	}

	public override void Start()
	{
		title.text =							LanguageManager.get_key("inventory_dialog_title");
		setup_button(m_close, "close");
		setup_button(m_buy, "BuyMoreSlots", LanguageManager.get_key("inventory_dialog_buy_slots"), "text");
		ActiveTab = 0;
		refresh();
	}

	public override void refresh()
	{
		base.refresh();
		// ActiveTab is -1 before any tab is chosen; reassigning a valid tab re-runs the setter,
		// which reloads the cells with current inventory data.
		int max = ActiveTab;
		if (max >= 0)
			ActiveTab = max;

		else
			ActiveTab = 0;

		// Each page holds 12 slots; for example, an inventory_size of 30 gives 2 unlocked pages.
		int tabs = (int)Config.app_user.inventory_size / 12;
		foreach (var item in m_tabButtons)
			item.GetComponent<UISprite>().spriteName = "button_hud_" + (tabs-- <= 0 ? "disabled" : "blue");
		// The button is shown only if the next tier key exists, for example "inventory_24" for the
		// current size 24.
		m_buy.gameObject.SetActive(SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size));
	}

	private void BuyMoreSlots()
	{
		ItemsManager.BuySlotQuery(null, "increase_inventory_size_desc_rewarded", "increase_inventory_size_title", -1);
	}

	public override void close()
	{
		// Restores the shop panel's inventory button before the base close runs.
		Config.gui_manager.shop_panel.btn_inventory.gameObject.SetActive(true);
		base.close();
	}

	public int ActiveTab
	{
		get
		{
			if (m_activeTab == null)
				return -1;

			return m_activeTab.Value;
		}
		set 
		{
			// Only unlocked pages are accepted; a larger index is ignored and the current tab
			// stays.
			if (value < (int)Config.app_user.inventory_size / 12)
			{
				// On the first selection no tab is active yet, so tab object 0 is hidden instead.
				m_tabObjects[m_activeTab != null ? (int)m_activeTab : 0].SetActive(false);
				m_tabObjects[value].SetActive(true);
				var cont = ItemsManager.get_inventory();
				sort(cont);
				// The cells start at this page's first item; with 2 rows of 6, tab 1 starts at
				// index 12. Cells past the end of the list are refreshed with null.
				int pos = value * m_tabCount * m_collumnCount;
				foreach (var item in m_items)
				{
					var	it = pos >= cont.Count ? null : cont[pos];
					item.refresh(it);
					pos++;
				}

				m_activeTab = value;
			}
		}
	}

	void OnTab(int i)
	{
		ActiveTab = i;
	}

	void OnTab0()
	{
		OnTab(0);
	}

	void OnTab1()
	{
		OnTab(1);
	}

	void OnTab2()
	{
		OnTab(2);
	}

	void OnTab3()
	{
		OnTab(3);
	}

	public override void init_dialog(System.Collections.Hashtable param)
	{
		m_currentWnd = this;
		base.init_dialog(param);
		// The cells built here are the ones the ActiveTab setter fills, so tab selection depends
		// on this running first.
		m_invGrid = new GameObject[m_tabCount, m_collumnCount];
		List<GameObject> items = new List<GameObject>();

		for (int i = 0; i < m_tabButtons.Length; i++)
			setup_button(m_tabButtons[i], "OnTab" + i, (i+1).ToString(), "text");
		
		var item_prefab = ResourcesManager.GetPrefab("UIItems/InventoryWndItem") as GameObject;
		Vector3 item_pos = Vector3.zero + m_gridOriginPos;

		for (int i = 0; i < m_collumnCount * m_tabCount; i++)
			items.Add(NGUITools.AddChild(items_anhor.gameObject, item_prefab));

		var items_enum = items.GetEnumerator();

		for (int i = 0; i < m_tabCount; i++)
		{
			for (int j = 0; j < m_collumnCount && items_enum.MoveNext(); j++)
			{
				var item = items_enum.Current;

				item.transform.localPosition = item_pos;
				item_pos.x += m_collumnItemBoundaries.x;

				m_invGrid[i, j] = item;
				m_items.Add(item.GetComponent<InventoryWndCell>());
			}

			// Each row restarts at the origin's x offset and moves down by one row height.
			item_pos.x = (transform.position + m_gridOriginPos).x;
			item_pos.y -= m_collumnItemBoundaries.y;
		}

		// All pages start hidden; selecting a tab activates the chosen one.
		foreach (var item in m_tabObjects)
			item.SetActive(false);
	}

	public override bool animate
	{
		get
		{
			return true;
		}
	}

	protected void sort(List<InventoryItem> content)
	{
		// Orders items by their "_sort_id" parameter, defaulting to 0. List.Sort is not stable, so
		// items with equal ids may swap order.
		content.Sort(delegate(InventoryItem u1, InventoryItem u2)
		{
			int id1 = u1.user_item.baseclass.get_param<int>("_sort_id", 0);
			int id2 = u2.user_item.baseclass.get_param<int>("_sort_id", 0);
			return id1.CompareTo(id2);
		});
	}

}
