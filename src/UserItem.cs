/*
 * Wraps one owned item or unit with its count and catalog entry, and works out how many remain
 * once queued deploy_unit and use_item requests are subtracted. For scrolls it also computes the
 * cooldown speed-up cost from the user's gold and queues remove_scroll_cooldown.
 */
using UnityEngine;
using System.Collections;

public class UserItem : ISpeedUpTarget
{
	public int item_id;
	public PInt count;
	public int visible;
	public Baseclass baseclass;
	public bool fake_used;
	private int _units_in_queue;

	private static string[] COMMAND_AFFECT_UNIT_COUNT = {
		"deploy_unit",
		"use_item"
	};
	
	/// <summary>
	/// Each matching queued command counts as one unit, whatever amount it carries. _units_in_queue
	/// is scratch state that is reset here and incremented by CheckUnitsCount.
	/// </summary>
	public int count_with_queue
	{
		get {
			int total = count;
			_units_in_queue = 0;
			foreach(string cmd in COMMAND_AFFECT_UNIT_COUNT) {
				Config.request_queue.with_commands(cmd, CheckUnitsCount);
			}
			
			return total - _units_in_queue;
		}
	}

	public int count_in_queue
	{
		get {
			_units_in_queue = 0;
			foreach(string cmd in COMMAND_AFFECT_UNIT_COUNT) {
				Config.request_queue.with_commands(cmd, CheckUnitsCount);
			}

			return _units_in_queue;
		}
	}

	private void CheckUnitsCount(RequestData r)
	{
		if ((int)r.data["item_id"] == item_id) {
			_units_in_queue++;
		}
	}

	public UserItem(int item_id, int count)
	{
		this.item_id = item_id;
		this.count = count;
		baseclass = ObjectsList.get_by_id(item_id);
	}

	public int stack
	{
		get {
			return baseclass.stack;
		}
	}

	public Hashtable to_json_data()
	{
		var data = new Hashtable();
		data["item_id"] = this.item_id;
		data["count"] = (int)this.count;
		return data;
	}

	public bool is_inventory
	{
		get {
			return baseclass.item_category == "inventory";
		}
	}

	public bool is_unit
	{
		get {
			return baseclass.item_category == "units";
		}
	}

	public int static_id 
	{
		get { 
			return baseclass.get_param<int>("_static_id");
		}
	}

	public int progress_time_left
	{
		get {
			return ItemsCooldownManager.countdown_time_left((object)static_id);
		}
	}

	/// <summary>
	/// Seconds of cooldown the user's gold can pay for, clamped to the time left: a 600-second
	/// countdown, a full recharge of 30 gold and 10 gold owned give 200. Units return 0.
	/// </summary>
	public int speed_up_seconds
	{
		get {
			if (is_unit)
				return 0;
			float d = baseclass.get_param<float>("_countdown", 0f);
			float total_gold = ScrollManager.Instance.recharge_amount(baseclass);
			return Mathf.CeilToInt(Mathf.Clamp(d * (int)Config.app_user.gold / total_gold, 0f, progress_time_left));
		}
	}

	/// <summary>
	/// Without enough gold for the full recharge, a partial price is sent: 200 of 600 seconds at a
	/// cost of 30 gives 10 gold. Otherwise no gold field is sent.
	/// </summary>
	public void speed_up()
	{
		var d = new Hashtable {{"item_id", baseclass.class_id}};

		float total_gold = ScrollManager.Instance.recharge_amount(baseclass);
		if ((int)Config.app_user.gold < total_gold) 
		{
			int secs = speed_up_seconds;
			float d_max = baseclass.get_param<float>("_countdown", 0f);
			total_gold *= Mathf.Clamp01(secs / d_max);
			d["gold"] = Mathf.CeilToInt(total_gold);
		}
		
		Config.request_queue.add_queued_command("remove_scroll_cooldown", d);
	}

	/// <summary>
	/// A countless scroll with a count of 0 counts as one. Queued uses are then subtracted, and
	/// during its cooldown the scroll cannot be used at all.
	/// </summary>
	public bool can_use_scroll()
	{
		int count_scrolls = count;
		bool countless_scroll = ScrollManager.Instance.is_countless_scroll(baseclass);
		if (countless_scroll && count_scrolls == 0)
			count_scrolls = 1;
		count_scrolls -= count_in_queue;
		if (countless_scroll &&
		    ScrollManager.Instance.cooldown_active(baseclass.get_param<int>("_static_id")))
			return false;
		return count_scrolls > 0;
	}
}
