using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scroll drops of the current battle or booster, the booster animation state and the scroll
/// cooldowns (end times kept by ItemsCooldownManager, keyed by _static_id).
/// </summary>
public class ScrollManager : Singleton<ScrollManager>
{
	public List<Baseclass> dropped_scrolls = new List<Baseclass>();
	private List<Baseclass> _exchanged = new List<Baseclass>();
	private List<Baseclass> _upgraded = new List<Baseclass>();
	// Dropped during an attack; they reach the items on returning home.
	private List<Baseclass> _final_dropped = new List<Baseclass>();

	public bool booster_active;

	public void reset_drops()
	{
		dropped_scrolls.Clear();
		_exchanged.Clear();
		_upgraded.Clear();
	}

	public void add_dropped_scroll(Baseclass bc)
	{
		dropped_scrolls.Add(bc);
	}

	public void add_exchanged_scroll(Baseclass bc)
	{
		_exchanged.Add(bc);
	}

	public void add_upgraded_scroll(Baseclass bc)
	{
		_upgraded.Add(bc);
	}

	public void add_final_dropped_scroll(Baseclass bc)
	{
		_final_dropped.Add(bc);
	}

	public void add_user_scrolls()
	{
		foreach (Baseclass bc in _final_dropped)
		{
			ItemsManager.add_user_item(bc.class_id, 1);
		}
		_final_dropped.Clear();
	}

	/// <summary>
	/// An owned scroll merged into a higher level leaves the items.
	/// </summary>
	public void remove_item(int class_id)
	{
		ItemsManager.add_user_item(class_id, -1);
	}

	/// <summary>
	/// Opens a booster: the dialog plays the animation while open_booster rolls the scrolls.
	/// </summary>
	public void show_booster_anim(Baseclass booster)
	{
		booster_active = true;
		reset_drops();
		GenericBaseDialog<OpenBoosterDialog>.show_dialog(new Hashtable { { "baseclass", booster } });
		Config.request_queue.add_queued_command("open_booster", new Hashtable { { "item_id", booster.class_id } });
	}

	/// <summary>
	/// After a booster: the new scrolls are shown and, if asked, checked against the inventory size.
	/// </summary>
	public void check_scrolls(bool check_size)
	{
		reset_drops();
		ItemsManager.force_item_changed();
		if (check_size) ItemsManager.check_inventory_size();
	}

	public bool is_countless_scroll(Baseclass bc)
	{
		return bc.get_param<bool>("_countless", false);
	}

	public bool is_pack_scroll(Baseclass bc)
	{
		return bc.get_param<bool>("_is_pack", false);
	}

	public bool is_scroll_used(int class_id)
	{
		foreach (Baseclass bc in MonoSingleton<AttackManager>.Instance.GetUsedScrolls().Keys)
		{
			if (bc.class_id == class_id) return true;
		}
		return false;
	}

	public bool cooldown_active(int static_id)
	{
		return ItemsCooldownManager.countdown_time_left(cooldown_endtime(static_id)) > 0;
	}

	public int cooldown_endtime(int static_id)
	{
		return ItemsCooldownManager.get_value(static_id);
	}

	public float time_left(int end_time)
	{
		return Mathf.Max(0, ItemsCooldownManager.countdown_time_left(end_time));
	}

	/// <summary>
	/// Full cooldown of a scroll in seconds.
	/// </summary>
	public int countdown(Baseclass bc)
	{
		return (int)bc.get_param<float>("_countdown", 0f);
	}

	/// <summary>
	/// Gold for removing a whole cooldown: the "recharge" cost of the scroll.
	/// </summary>
	public float recharge_amount(Baseclass bc)
	{
		if (bc.costs == null) return 0f;
		Hashtable cost = Config.reward_manager.get_drop("recharge", bc.costs);
		return cost.ContainsKey("gold") ? Mathf.Abs(float.Parse(cost["gold"].ToString())) : 0f;
	}
}
