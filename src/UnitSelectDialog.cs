/*
 * Lists units as selectable items and passes the chosen one to a callback supplied by the caller.
 * init_dialog builds the items from a production building's _units_produce list, or else from
 * every unit of the player's race, and locks units that cannot be produced yet. refresh and Update
 * mirror the building's production state: the upgrade in progress, the time left and a finish-now
 * button. Start wires the buttons for the neighbouring buildings from _factory, which init_dialog
 * sets. In classic mode a selection also applies a dev upgrade at the level picked with the dev
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitSelectDialog : GenericBaseDialog<UnitSelectDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage next_building_btn;
	public UIButtonMessage prev_building_btn;
	public UIButtonMessage finish_btn;
	public UnityEngine.GameObject upgrade_container;
	public UnityEngine.GameObject info_container;
	public UIGrid items_container;
	public UILabel title;
	public UILabel description;
	public UILabel upgrade_label;
	public UILabel upgrade_value;
	public UILabel end_label;
	public UILabel time_label;
	public UILabel time_value;
	public UILabel gold;
	public UILabel money;
	public IconInstaller upgrade_icon;
	
	
	private List<UnitsDialogItem> _items;
	
	/// <summary>
	/// The caller's callback; items call the private on_select, which decides whether to forward to
	/// it.
	/// </summary>
	private BaseclassCallbackDelegate _on_select;
	
	/// <summary>
	/// The unit to mark with the tutorial arrow; set from the optional focus parameter and read by
	/// focus_item.
	/// </summary>
	private Baseclass _bc_to_focus;
	
	[HideInInspector]
	private UpgradesLaboratoryBase _factory;
	
	public static string get_prefab_path()
	{
		return "Dialogs/UnitSelectDialog";
	}
	
	public override void Start()
	{
		base.Start();
		
		this.upgrade_label.text = LanguageManager.get_key("unit_upgrade_dialog_upgrade_text");
		this.time_label.text = LanguageManager.get_key("bld_units_shop_time");
		this.end_label.text = LanguageManager.get_key("bld_units_shop_finish_now");
		
		this.setup_button(this.close_btn, "close");
		
		// Both navigation buttons are wired only when a building is set and
		// get_next_production_building returns one for it; next_building and prev_building rely on
		// this.
		if (this._factory && Config.field.get_next_production_building(this._factory.base_class, this._factory.id)) {
			
			this.setup_button(this.next_building_btn, "next_building");
			this.setup_button(this.prev_building_btn, "prev_building");
			
		} else {
			this.next_building_btn.gameObject.SetActive(false);
			this.prev_building_btn.gameObject.SetActive(false);
		}
		
		// Invoked with zero delay, so the arrow is shown after Start returns rather than during
		// it.
		this.Invoke("focus_item", 0);
	}
	
	private void focus_item()
	{
		if (_bc_to_focus != null) {
			foreach (var item in _items) {
				if (item.isFocused(_bc_to_focus)) {
					TutorialArraowManager.show_arrow_for(item.gameObject, rot: -90f, duration: 2f);
					break;
				}
			}
		}
	}
	
	public UpgradesLaboratoryBase factory
	{
		get { return _factory; }
	}
	
	protected virtual GameObject get_prefab()
	{
		return null;
	}
	
	public override void init_dialog(System.Collections.Hashtable param)
	{
		// title and description are required, because a missing key yields null and ToString then
		// throws; the other values are read with as, so missing or mistyped ones become null.
		title.text = param["title"].ToString();
		description.text = param["description"].ToString();
		_on_select = param["on_select"] as BaseclassCallbackDelegate;
		_items = new List<UnitsDialogItem>();
		var prefab = param["prefab"] as GameObject;
		_factory = param["object"] as UpgradesLaboratoryBase;
		
		List<string> units_class;

		// With a building, the list is its _units_produce array; without one, every unit of the
		// race is listed and none is locked.
		if (_factory != null) {
			units_class = new List<string>(_factory.base_class.get_param<string[]>("_units_produce"));
		} else {
			units_class = new List<string>();
			foreach (var bcu in ObjectsList.get_units_by_race(Config.app_user.race)) {
				units_class.Add(bcu.item_name);
			}
		}
		
		
		var units = units_class.ConvertAll(ObjectBase.class_baseclass_from_name);

		var production_factory = UnitsCapacityManager.get_available_units();
		
		foreach (var unit in units) {
			var go = (GameObject) NGUITools.AddChild(this.items_container.gameObject, prefab);
			var item = go.GetComponent<UnitsDialogItem>();
			item.wnd = this;
			item.init(unit, on_select);
			
			// A unit missing from the available set is locked, and the first baseclass found whose
			// _units_produce names it supplies the level and name for the lock message.
			if (factory && !production_factory.Contains(unit)) {
				Baseclass required_lab = null;
				
				foreach (var lab in DataListBase<ObjectsList, Baseclass>.id_to_baseclass.Values.Where(bc => !bc.item_name.Contains("Lab"))) {
					if (required_lab != null) {
						break;
					}
					var unitsProduce = lab.get_param<object>("_units_produce", null);
					if (unitsProduce != null) {
						foreach (var ut in (string[]) unitsProduce) {
							if (ut == unit.item_name) {
								required_lab = lab;
								break;
							}
						}
					}
				}
				item.set_lock(true, string.Format(LanguageManager.get_key("building_info_level_factory_req"), required_lab.level, required_lab.name));
			}
			
			this._items.Add(item);
		}
		
		items_container.Reposition();
		
		if (param.ContainsKey("focus") && param["focus"] != null) {
			_bc_to_focus = param["focus"] as Baseclass;
		}
		
		// The dev level buttons appear only if the container is assigned, Config.is_dev is set,
		// the user is the player and the mode is classic.
		if (dev_container && Config.is_dev && Config.is_player_user() && (GameMode.classic == Config.mode)) {
			dev_container.gameObject.SetActive(true);
			init_dev_buttons();
		}
		
		this.refresh();
	}
	
	public override void refresh()
	{
		money.text = StringHelper.format_cost(Config.app_user.money);
		gold.text = StringHelper.format_cost(Config.app_user.gold);
		
		// While producing, the info area is swapped for the upgrade in progress, showing the
		// unit's current level plus one, so level 2 reads as 3.
		if (_factory && _factory.producing) {
			upgrade_container.SetActive(true);
			info_container.SetActive(false);
			var u = factory.get_producing_upgrade();
			var b = ObjectBase.class_baseclass_from_name(u.get_param<string>("_item_class"));
			upgrade_value.text = LanguageManager.get_key("unit_upgrade_dialog_upgrade_value", b.name, UpgradesManager.get_unit_level(b) + 1);
			upgrade_icon.IconPivot = UIWidget.Pivot.Bottom;
			upgrade_icon.PixelPrefect();
			upgrade_icon.depth = 2;
			upgrade_icon.SetupIcon(b.shop_icon, Config.gui_manager.icons_atlas);
		} else {
			upgrade_container.SetActive(false);
			info_container.SetActive(true);
		}
		
		_items.ForEach(item => {
			if (!item.IsLocked) {
				item.refresh();
			}
		});
	}
	
	public void Update()
	{
		
		// Rewritten every frame during production so that the time left and the gold cost stay
		// current.
		if (_factory && _factory.producing) {
			this.time_value.text = StringHelper.seconds_to_time(_factory.calced_end_time, 4, false);
			this.setup_button(this.finish_btn, "finish_produce", this._factory.get_finish_gold_cost().ToString(), "text");
		}
	}
	
	void finish_produce()
	{
		this.factory.finish_produce();
	}
	
	private void on_select(Baseclass bc)
	{
		if (GameMode.classic == Config.mode) {
			var uuu = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(bc.upgrade_id);
			// Applies min(dev_unit_level - 1, max_level - 1) and skips the busy check; dev level
			// 10 with max_level 5 applies 4, and the default of 1 applies 0.
			UpgradesManager.add_upgrade_dev(bc.upgrade_id, Mathf.Min(dev_unit_level - 1, uuu.max_level - 1));
			Config.gui_manager.refresh_gui();
			this._on_select(bc);
			return;
		} 
		// Otherwise a producing building rejects the choice with an error text, and the callback
		// is not called.
		if (_factory && _factory.producing) {
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("unit_upgrade_dialog_busy"));
		} else {
			this._on_select(bc);
		}
	}
	
	public void next_building()
	{
		var next = Config.field.get_next_production_building(_factory.base_class, _factory.id);
		var nextObject = next as BuildingBase;
		// The other building's window opens before this one closes.
		nextObject.show_window(null);
		close();
	}
	
	public void prev_building()
	{
		var prev = Config.field.get_prev_production_building(_factory.base_class, _factory.id);
		var prevObject = prev as BuildingBase;
		prevObject.show_window(null);
		close();
	}
	
	public override bool IsFullScreen { get { return true; } }
	
	//DEV
	public UnityEngine.GameObject dev_container;
	public UIGrid dev_button_grid;
	//Параметры по умолчанию
	private int dev_unit_level = 1;
	
	private void init_dev_buttons()
	{
		var button_prefab = ResourcesManager.GetPrefab("UIItems/button") as GameObject;
		for (int i = 0; i < 10; i++) {
			var go = (GameObject)NGUITools.AddChild(this.dev_button_grid.gameObject, button_prefab);
			go.name = (i + 1).ToString();
			// Each button's name holds its level from 1 to 10, which on_dev_set_level parses back,
			// so renaming these objects breaks level selection.
			setup_button(go.GetComponent<UIButtonMessage>(), "on_dev_set_level", (i + 1).ToString(), "text");
		}

		
		this.dev_button_grid.Reposition();
	}
	
	private void on_dev_set_level(GameObject sender)
	{
		if (GameMode.classic == Config.mode) {
			this.dev_unit_level = Int32.Parse(sender.name);
		}
	}
}
