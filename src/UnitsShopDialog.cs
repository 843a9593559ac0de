/*
 * Shows a unit-production dialog for one factory, with a grid of unit cells to order from and a
 * grid of progress cells that mirrors the factory's production queue. Start relies on init_dialog
 * having run, because _factory is only assigned there and the unit cells are built there. Orders
 * and cancellations are not applied to the factory directly. They are added as "start_produce" and
 * "cancel_produce" commands on Config.request_queue, and start_produce commands still pending for
 * this factory count toward the queue limit. refresh rebuilds the progress cells from
 * get_extra_input, updates labels and money, then locks unit cells the current building level
 * cannot produce.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class UnitsShopDialog : GenericBaseDialog<UnitsShopDialog>
{
	public UIButtonMessage close_btn;

	public UIButtonMessage end_btn;
	public UIButtonMessage next_building_btn;
	public UIButtonMessage prev_building_btn;

	public UIGrid items_container;
	public UIGrid progress_items_container;
	public UILabel title;
	public UILabel time_label;
	public UILabel time_value;
	public UILabel end_label;
	public UILabel overhead_units_label;

	public UILabel status_label;
	public UILabel total_capacity;
	public UILabel label_money;
	public UILabel label_gold;

	public UIScrollView view;
	
	public UISprite  end_btn_bg;
	public UISprite  end_btn_icon;
	
	/// <summary>
	/// Factory whose queue this dialog shows; taken from param["object"] in init_dialog and read by
	/// almost every other method, so it must be set before Start.
	/// </summary>
	private UnitsFactoryBase _factory;
	/// <summary>
	/// One cell per unit name in the max level's _units_produce list, in that order.
	/// </summary>
	private List<UnitsDialogItem> _items;
	/// <summary>
	/// Progress cells kept in step with the rows of get_extra_input: cell i always shows row i
	/// after refresh.
	/// </summary>
	private List<UnitsDialogProgressItem> _process_items;
	
	/// <summary>
	/// Upper bound on total queued unit size; starts at the building's capacity and can be replaced
	/// through set_produce_limit.
	/// </summary>
	private int     produce_limit;
	/// <summary>
	/// Total unit capacity read in Start; refresh subtracts it from the total unit size to get
	/// overhead_units.
	/// </summary>
	private int     capacity;
	private int     overhead_units;
	
	/// <summary>
	/// Optional unit class from param["focus"]; focus_item points the tutorial arrow at its cell.
	/// </summary>
	private Baseclass _bc_to_focus;
	
	public static string get_prefab_path() 
	{
	   return "Dialogs/BuyUnitsDialog";
	}
	
	/// <summary>
	/// The next and previous building buttons are wired only when the field has another production
	/// building of this kind; otherwise both are hidden. capacity is read before refresh because
	/// refresh computes the overhead from it.
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		setup_button(close_btn, "close");
		
		if (Config.field.get_next_production_building(_factory.base_class, _factory.id) != null)
		{
			setup_button(next_building_btn, "next_building");
			setup_button(prev_building_btn, "prev_building");
		}
		else 
		{
			next_building_btn.gameObject.SetActive(false);
			prev_building_btn.gameObject.SetActive(false);
		}
		
		status_label.text = LanguageManager.get_key("building_info_dialog_train_hint");
		time_label.text	  = LanguageManager.get_key("bld_units_shop_time");
		end_label.text	  = LanguageManager.get_key("bld_units_shop_finish_now");
	
		capacity = UnitsCapacityManager.get_total_units_capacity();
		refresh();
		// A zero-delay Invoke runs focus_item later, not inside this Start call.
		Invoke("focus_item", 0f);
	}
	
	/// <summary>
	/// Puts the arrow on the first cell whose isFocused matches; does nothing when no focus was
	/// passed or no cell matches.
	/// </summary>
	private void focus_item()
	{
		if (_bc_to_focus != null)
		{
			foreach (UnitsDialogItem unit in _items) {
				if (unit.isFocused(_bc_to_focus))
				{
					TutorialArraowManager.show_arrow_for(unit.gameObject, 0f, 70f, -90f, 2f, false);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds a cell for every unit the max level can produce, so units not yet available still
	/// appear; refresh_items later locks those that the current level lacks. param["object"] must
	/// be a UnitsFactoryBase.
	/// </summary>
	public override void init_dialog(Hashtable param)
	{
		_items = new List<UnitsDialogItem>();
		_process_items = new List<UnitsDialogProgressItem>();
		
		_factory = param["object"] as UnitsFactoryBase;
		produce_limit = _factory.base_class.capacity;
		// Shows a queue of 0 out of produce_limit until refresh replaces it with the real queue
		// length.
		title.text = LanguageManager.get_key("bld_units_shop_title", 0, produce_limit);
		total_capacity.text = LanguageManager.get_key("building_info_dialog_train_total", UnitsCapacityManager.get_total_units_size(),
			capacity);
		
		GameObject cell_prefab = ResourcesManager.GetPrefab("UIItems/UnitCell") as GameObject;
		string[] units = _factory.base_class.max_level().get_param<string[]>("_units_produce");
		for (int i = 0; i < units.Length; i++) {
			GameObject new_item = NGUITools.AddChild(items_container.gameObject, cell_prefab);
			
			UnitsDialogItem dialog_item = new_item.GetComponent<UnitsDialogItem>();
			dialog_item.wnd = this;
			dialog_item.init(ObjectBase.class_baseclass_from_name(units[i]), on_buy_unit);
			_items.Add(dialog_item);
			
		}
		items_container.Reposition();
		
		// The focus key is optional and may be null.
		if (param.ContainsKey("focus") && param["focus"] != null)
		{
			_bc_to_focus = param["focus"] as Baseclass;
		}
	}
	
	/// <summary>
	/// Compares the current level's _units_produce list with each cell: a missing unit is locked,
	/// its counter is hidden and it shows the level that first produces it; listed units are
	/// unlocked.
	/// </summary>
	private void refresh_items()
	{
		string[] units = _factory.base_class.get_param<string[]>("_units_produce");
		foreach (UnitsDialogItem v in _items)
		{
			v.refresh();
			
			if (!units.Contains(v.baseclass.item_name))
			{
				v.set_lock(true);
				v.require.text = LanguageManager.get_key("building_info_level_factory_req", 
					get_reguired_level(v.baseclass.item_name).ToString(),
					_factory.base_class.name);
				v.require.gameObject.SetActive(true);
				v.counter.gameObject.SetActive(false);
			}
			else
			{
				v.set_lock(false);
				
			}
		}
	}
	
	/// <summary>
	/// Walks the chain of classes linked by produce, starting from the current class's produce, and
	/// stops at the first one whose _units_produce contains the unit. Example: if level 2 lacks the
	/// unit and the level 2 class's produce names level 3, which lists it, the result is 3.
	/// </summary>
	private int get_reguired_level(string unit)
	{
		Baseclass tmp = ObjectBase.class_baseclass_from_name(_factory.base_class.produce);
		while (tmp != null)
		{
			string[] units = tmp.get_param<string[]>("_units_produce");
			if (units.Contains(unit))
				break;
			tmp = ObjectBase.class_baseclass_from_name(tmp.produce);
		}
		return tmp.level;
	}
	
	public void set_produce_limit(int limit)
	{
		produce_limit = limit;
	}
	
	/// <summary>
	/// First sums the size of every start_produce command still pending in the request queue for
	/// this factory, then adds that to the factory's queue length and the new unit's size. Example:
	/// queue length 8, pending size 2, unit size 3 and limit 12 give 13 &gt; 12, so the error text
	/// shows and nothing is queued.
	/// </summary>
	private void on_buy_unit(Baseclass bc)
	{
		int comands_count = 0;
		int comands_size = 0;
		Config.request_queue.with_commands("start_produce", delegate(RequestData r) 
		{
			if ((int)r.data["object_id"] != _factory.id)
				return;
			Baseclass unit_class = DataListBase<ObjectsList, Baseclass>.get_by_id((int)r.data["item_id"]);
			comands_count++;
			comands_size += unit_class.size;
		});
		
		
		if (_factory.get_total_queue_length() + bc.size +  comands_size > produce_limit)
		{
			Config.gui_manager.spawn_float_text(LanguageManager.get_key("produce_queue_error"), Vector3.zero, Color.red, 20);
			return;
		}
		
		Config.request_queue.add_queued_command("start_produce",
			new Hashtable()
			{
				{ "object_id", _factory.id },
				{ "item_id", bc.class_id },
			});
		
		// Only timers and the end button are updated here; the cell lists are rebuilt by refresh.
		refresh_time();
	}
	
	/// <summary>
	/// index is the queue row position that the progress cell received as i in refresh.
	/// </summary>
	private void on_cancel_unit(int index)
	{
		Config.request_queue.add_queued_command("cancel_produce",
			new Hashtable()
			{
				{ "object_id", _factory.id },
				{ "index", index },
			});
		refresh_time();
	}
	
	/// <summary>
	/// If a finish_produce command for this factory is already queued, the loading indicator is
	/// turned on; refresh turns it off once the factory is no longer producing. The scroll view is
	/// then moved to the end of its horizontal range.
	/// </summary>
	private void on_finish()
	{
		Config.request_queue.with_commands("finish_produce", delegate(RequestData r) 
		{
			if ((int)r.data["object_id"] == _factory.id)
			{
				Config.gui_manager.toggle_loading(true);	
			}
		});
		_factory.finish_produce();

		view.SetDragAmount(1f, 0f, false);
	}
	
	public override void refresh()
	{
		refresh_time();
		
		if (_factory.producing)
		{
			end_label.gameObject.SetActive(true);
			end_btn.gameObject.SetActive(true);
		}
		else
		{
			Config.gui_manager.toggle_loading(false);
			end_label.gameObject.SetActive(false);
			end_btn.gameObject.SetActive(false);	
		}
		
		label_money.text = StringHelper.format_cost(Config.app_user.money);
		label_gold.text = StringHelper.format_cost((int)Config.app_user.gold);
		
		// Each row holds the unit class id at [0] and a second value at [1] that is passed to the
		// progress cell.
		int[][] list = _factory.get_extra_input();
		
		// Remove not needed progress items
		for(int i = 0; i < _process_items.Count; i++)
		{
			if (i >= list.Length || list[i][0] != _process_items[i].baseclass.class_id)
			{
				UnitsDialogProgressItem item = _process_items[i];
				item.gameObject.SetActive(false);
				NGUITools.Destroy(item.gameObject);
				
				_process_items.RemoveAt(i);
				i--;
				continue;
			}
		}
		
		// Add required and update the rest
		GameObject cell_prefab = ResourcesManager.GetPrefab("UIItems/UnitsProgressCell") as GameObject;
		
		// Cells that already exist are reused for the first rows, and new ones are appended for
		// the rest.
		for(int i = 0; i < list.Length; i++)
		{
			if (i < _process_items.Count)
			{
				UnitsDialogProgressItem item_process = _process_items[i];
				item_process.refresh(list[i][1], i);
				// Names count down from list.Length, so with alphabetic sorting row 0 is placed
				// last. Example: 3 rows are named "3","2","1" and sort as row 2, row 1, row 0.
				item_process.transform.name = (list.Length - i).ToString();
			}
			else
			{
				GameObject new_item = NGUITools.AddChild(progress_items_container.gameObject, cell_prefab);
				
				UnitsDialogProgressItem dialog_item = new_item.GetComponent<UnitsDialogProgressItem>();
				dialog_item.wnd = this;
				dialog_item.transform.name = (list.Length - i).ToString();
				dialog_item.init(DataListBase<ObjectsList, Baseclass>.get_by_id(list[i][0]), on_cancel_unit, list[i][1], i);
				_process_items.Add(dialog_item);
			}
		}
		progress_items_container.sorting = UIGrid.Sorting.Alphabetic;
		progress_items_container.repositionNow = true;
		// Only the first cell shows its progress bar; refresh_time updates the timer and the width
		// on that cell alone.
		if (_process_items.Count > 0) _process_items[0].progress_container.gameObject.SetActive(true);
		
		foreach (UnitsDialogItem v in _items)
		{
			v.refresh();
		}
		
		// A positive value means the units exceed capacity. Example: size 55 and capacity 50 give
		// 5, so the total label shows 50 of 50 and the overhead label shows 5. At zero or below,
		// the real size is shown and the overhead label is empty.
		overhead_units = UnitsCapacityManager.get_total_units_size() - capacity;
		
		title.text = LanguageManager.get_key("bld_units_shop_title", _factory.get_total_queue_length(), _factory.base_class.capacity);
		total_capacity.text = LanguageManager.get_key("building_info_dialog_train_total", overhead_units <= 0 ? UnitsCapacityManager.get_total_units_size() : capacity,
			capacity);
		overhead_units_label.text = overhead_units <= 0 ? string.Empty : LanguageManager.get_key("building_info_dialog_overhead_units", overhead_units);
		
		// Runs last so the lock state it sets is what stays on each cell.
		refresh_items();	
	}

	/// <summary>
	/// Disables the buy button and applies tutorial_lock on every unit cell.
	/// </summary>
	public void lock_all_items()
	{
		foreach (UnitsDialogItem v in _items)
		{
			v.buy_btn.enabled = false;
			v.tutorial_lock();
		}
	}


	/// <summary>
	/// True only when the factory can produce the current unit and also allows speeding up.
	/// </summary>
	public bool can_speed_up 
	{
		get
		{
			return _factory.can_produce_current_unit && _factory.CanSpeedUp;	
		}
	}
	
	/// <summary>
	/// While producing, rebinds the end button with a gold cost label when speed-up is allowed,
	/// otherwise with an empty label and a greyed button. The status shows the "full" hint only
	/// when the factory is producing and the unit time left is zero or below.
	/// </summary>
	public void refresh_time()
	{
		if (_factory.producing)
		{
			setup_button(end_btn, "on_finish", 
				can_speed_up ? CostsManager.get_gold_for_seconds_units(_factory.produce_end_time).ToString() : string.Empty,
				"text");

			enable_end_btn(can_speed_up);
		}
		
		bool stopped = _factory.unit_produce_time_left <= 0;
		status_label.text = !_factory.producing || !stopped ? LanguageManager.get_key("building_info_dialog_train_hint") : LanguageManager.get_key("building_info_dialog_train_hint_full");
		time_value.text = stopped ? "-" : StringHelper.seconds_to_time(_factory.total_end_time, 2, false);
			
		// The bar width runs from w1 to w2 with progress. Example: progress 0.5 gives 5 + 174 *
		// 0.5 = 92.
		float w1 = 5f;
		float w2 = 179f;
		if (_process_items.Count > 0)
		{
			_process_items[0].progress_timer.text = stopped ? LanguageManager.get_key("barrack_production_stopped") : 
				StringHelper.seconds_to_time(_factory.unit_produce_time_left, 2, false);
			_process_items[0].progress.width = (Mathf.RoundToInt(w1 + (w2 - w1) * _factory.progress));

		}
	}
	
	/// <summary>
	/// Opens the window of the next production building, then closes this dialog; the button is
	/// only wired when such a building exists.
	/// </summary>
	public void next_building()
	{
		ObjectBase ob = Config.field.get_next_production_building(_factory.base_class, _factory.id) as ObjectBase;
		
		(ob as BuildingBase).show_window();
		
		close();	
	}
	
	public void prev_building()
	{
		ObjectBase ob = Config.field.get_prev_production_building(_factory.base_class, _factory.id) as ObjectBase;
		(ob as BuildingBase).show_window();
		
		close();
	}
	
	/// <summary>
	/// Greys both sprites and disables the collider, so a disabled button cannot be clicked.
	/// </summary>
	public void enable_end_btn(bool enabled)
	{
		end_btn_bg.color   = enabled ? Color.white : Color.grey;
        end_btn_icon.color = enabled ? Color.white : Color.grey;
        end_btn.collider.enabled = enabled;
	}
	
	/// <summary>
	/// True only if the queue, counting pending start_produce commands for this factory, still has
	/// room for unit.size under produce_limit, and alive units plus unit.size stay within the total
	/// unit capacity.
	/// </summary>
	public bool should_order_more(Baseclass unit)
	{
		int comands_size = 0;
		Config.request_queue.with_commands("start_produce", delegate(RequestData r) 
		{
			int obj_id = (int)r.data["object_id"];
			// As in on_buy_unit, only pending commands for this factory are counted here.
			if (obj_id == factory.id)
			{
				Baseclass unit_class = DataListBase<ObjectsList, Baseclass>.get_by_id((int)r.data["item_id"]);
				comands_size += unit_class.size;
			}
		});
		
		int queue_size = _factory.get_total_queue_length() + comands_size;
		return queue_size + unit.size <= produce_limit && 
			UnitsCapacityManager.get_total_alive_units_size()  + unit.size <= UnitsCapacityManager.get_total_units_capacity();
	}
	
	public UnitsFactoryBase factory
	{
		get
		{
			return _factory;
		}
	}
	
	public override bool IsFullScreen
	{
		get 
		{
			return true;
		}
	}
	
	/// <summary>
	/// Returns the first cell whose class tag equals unit_tag, or null if there is none.
	/// </summary>
	public UnitsDialogItem get_unit_cell(string unit_tag)
	{
		return _items.Find(item => item.baseclass.tag == unit_tag);
	}
}
