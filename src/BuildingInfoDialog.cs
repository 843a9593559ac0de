/*
 * Info and upgrade dialog for one building. init_dialog reads the building's class, the placed
 * object and the upgrade flag, then picks an info panel by class tag. That panel fills the dialog
 * through setup_param, setup_bar and refresh_bar, and Update refreshes it every frame.
 * refresh_requirments then hides the buy button or marks it when the HQ level or hero level is too
 * low. Start builds a spinning 3D preview from the class data, so init_dialog must run before
 * Start. Delegates keep the preview's visibility in step with the dialog and remove it on close.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BuildingInfoDialog : GenericBaseDialog<BuildingInfoDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage buy_btn;
	public UIButtonMessage back_btn;
	public UISprite back_btn_bg;
	
	public UISprite hero_rank_icon;
	public UISprite upgrade_btn_bg;
	
	public UnitInfoScroll scroller;

	public Transform pararm1;
	public Transform pararm2;
	public Transform pararm3;

	public UILabel time_label;
	public UILabel time_value;
	public UILabel title;
	public UILabel desc_title;
	public UILabel description_label;
	
	public UILabel hq_level_require;
	public UILabel hero_level_require;

	public UIGrid items_container;
	public UIGrid items_container2;
	public UIGrid progress_container;

	public UIGrid dev_button_grid;
	public UIToggle dev_all_checkobx;
	public GameObject dev_container;
	
	public bool has_upgrade = false;
	
	protected Baseclass baseclass;
	protected UpgradesLaboratoryBase _factory;
	protected BuildingBase _object;
	
	private Transform _unit_object;
	private Rotator _unit_rotator;
	
	private GenericBuildingInfo _info_panel;

	public static string get_prefab_path()
	{
		return "Dialogs/BuildingInfoDialog";
	}
		
	public override void  Start()
	{
		base.Start();
		setup_button(close_btn, "close_all");
		setup_button(buy_btn, "on_upgrade");
		time_label.text = LanguageManager.get_key("building_info_dialog_upgrade_time");
		// A back button makes sense only when another dialog lies beneath this one.
		if (Config.gui_manager.shown_dialog_count > 1)
		{
			setup_button(back_btn, "back");
		}
		else
		{
			back_btn.gameObject.SetActive(false);
			back_btn_bg.gameObject.SetActive(false);
		}
		show_model();
	}
	
	public override void init_dialog(System.Collections.Hashtable param)
	{
		baseclass = param["baseclass"] as Baseclass;
		_object = param["object"] as BuildingBase;
		// The hashtable must hold a boxed bool under "upgrade", or this unboxing throws.
		has_upgrade = (bool)param["upgrade"];
			
		desc_title.text = LanguageManager.get_key("building_info_dialog_description_label");
		
		// Tags not listed here get the generic panel. Only some panels receive the placed object;
		// the rest work from the class alone.
		switch (baseclass.tag)
		{
			case "extractor":
				_info_panel = new ExtractorBuildingInfo(this, baseclass, _object);
				break;
			case "storage":
				_info_panel = new StorageBuildingInfo(this, baseclass, _object);
				break;
			case "stash":
				_info_panel = new StashBuildingInfo(this, baseclass, _object);
				break;
			case "turret1":
			case "turret2":
			case "turret3":
				_info_panel = new GunBuildingInfo(this, baseclass);
				break;
			case "turret4":
			case "turret5":
			case "turret6":
				_info_panel = new GunBuildingInfo(this, baseclass);
				break;
			case "turret7":
				_info_panel = new GunBuildingInfo(this, baseclass);
				break;
			case "turret8":
					_info_panel = new GunBuildingInfo(this, baseclass);
				break;
			case "barraks":
			case "factory":
				_info_panel = new BarrackInfo(this, baseclass);
				break;
			case "hg":
				_info_panel = new HqBuildingInfo(this, baseclass, _object);
				break;
			case "camp":
				_info_panel = new CampBuildingInfo(this, baseclass);
				break;
			case "clan_hall":
				_info_panel = new ClanHallBuildingInfo(this, baseclass);
				break;
			case "trap3":
			case "trap2":
			case "trap1":
				 _info_panel = new TrapInfo(this, baseclass, _object);
				break;
			default:
				_info_panel = new GenericBuildingInfo(this, baseclass);
				break;
		}

		// These run before refresh_requirments, which may hide buy_btn again.
		time_label.gameObject.SetActive(has_upgrade);
		time_value.gameObject.SetActive(has_upgrade);
		buy_btn.gameObject.SetActive(has_upgrade);
		
		refresh_requirments();
		
		_info_panel.show_title();
		_info_panel.set_param();		
		
		// Developer level buttons appear only in dev builds with the container assigned, on the
		// player's own base or in battle mode, and only for an object that is not busy.
		if (dev_container && Config.is_dev && (Config.is_player_user() || Config.mode == GameMode.Battle))
		{
			if (_object && !_object.is_busy)
			{
				dev_container.gameObject.SetActive(true);
				init_dev_buttons();
			}
		}

		// Only the presence of the key counts; its value is ignored.
		if (param.ContainsKey("hide_back"))
		{
			back_btn.gameObject.SetActive(false);
			back_btn_bg.gameObject.SetActive(false);
		}
	}
	
	private void refresh_requirments()
	{
		if (Config.is_player_user() && LimitationManager.current_hg_level < _info_panel.NextLevelUpgradeHqRequire)
		{
			hq_level_require.text = LanguageManager.get_key("building_info_dialog_hq_require", new object[] { _info_panel.NextLevelUpgradeHqRequire });
			hq_level_require.cachedGameObject.SetActive(true);
			UILabel buy_btn_label = buy_btn.GetComponentInChildren<UILabel>();
			if (buy_btn_label)
			{
				buy_btn_label.color = Color.red;
			}			
			buy_btn.gameObject.SetActive(false);
		}
		else
		{
			hq_level_require.cachedGameObject.SetActive(false);
		}
		
		// A null class means there is no next level, so the hero requirement and the buy button
		// are hidden.
		Baseclass level_up_baseclass = ObjectBase.class_level_baseclass(baseclass, _info_panel.CurrentLevel + 1);
		if (level_up_baseclass == null)
		{
			hero_level_require.gameObject.SetActive(false);
			buy_btn.gameObject.SetActive(false);
		}
		else
		{
			Hashtable errors = Config.reward_manager.get_errors("create", level_up_baseclass.costs, 1);
			Hashtable drop = Config.reward_manager.get_drop("create", level_up_baseclass.costs, 1);
			if (errors.ContainsKey("level"))
			{
				// The drop table's level entry is negated to get the level to show: a value of -12
				// gives 12.
				int min_lvl = -int.Parse(drop["level"].ToString());
				upgrade_btn_bg.color = new Color32(180, 125, 90, 255);
				hero_level_require.gameObject.SetActive(true);
				hero_level_require.text = LanguageManager.get_key("not_enough_lvl_to_update", new object[] { min_lvl });
				hero_rank_icon.spriteName = "human_rank_" + User.rank_by_level(min_lvl);
				hero_rank_icon.MakePixelPerfect();
			}
			else
			{
				hero_level_require.gameObject.SetActive(false);
			}
			// The money drop is negated the same way before it is formatted onto the button.
			update_button_text(buy_btn, StringHelper.format_cost(-(int)(drop["money"]), " "), "text");
		}
	}
	
	private void init_dev_buttons()
	{
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/button") as GameObject;
		// Adds one button per level, from 1 to at most 11. It stops when a level has no class, or
		// right after adding the button for a level whose produce is empty.
		for (int i = 0; i < 11; i++)
		{
			Baseclass btns_bc = ObjectBase.class_level_baseclass(_object.base_class, i + 1);
			if (btns_bc == null)
			{
				break;
			}
			GameObject obj = NGUITools.AddChild(dev_button_grid.gameObject, prefab);
			// The button is named after its level because on_dev_set_level parses sender.name.
			obj.name = (i + 1).ToString();
			setup_button(obj.GetComponent<UIButtonMessage>(), "on_dev_set_level", (i + 1).ToString(), "text");
			if (string.IsNullOrEmpty(btns_bc.produce))
			{
				break;
			}
		}
		dev_button_grid.Reposition();
	}
	
	private void on_dev_set_level(GameObject sender)
	{
		if (dev_all_checkobx.value)
		{
			// With the checkbox set, every cached object sharing this tag gets the level, except
			// busy ones. The loop runs over a copied list.
			List<ObjectBase> objects = new List<ObjectBase>(FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, _object.base_class.tag));
			foreach (ObjectBase obj in objects)
			{
				if (!((obj as BuildingBase).is_busy))
					(obj as BuildingBase).dev_set_level(int.Parse(sender.name));
			}
		}
		else
		{
			_object.dev_set_level(int.Parse(sender.name));
		}
		close_all();
	}
		
	void show_model()
	{
		// Example: a _preview_scale of 2 gives a model scale of 2.2.
		float scale = baseclass.get_param<float>("_preview_scale")*1.1f;
		string prefab = baseclass.get_param<string>("_preview_prefab_path");
		// With no preview prefab set, the building's own prefab is used. For an upgrade, the
		// prefab of the class it produces is used instead, when that class exists.
		if (string.IsNullOrEmpty(prefab))
		{
			prefab = baseclass.prefab_path;
			if (has_upgrade)
			{
				Baseclass bc_new = ObjectBase.class_baseclass_from_name(baseclass.produce);
				if (bc_new != null)
				{					
					prefab = bc_new.prefab_path;
				}
			}
		}

		_unit_object = ResourcesManager.GetInstatinatedPrefab(prefab).transform;
		_unit_object.localScale = new Vector3(scale, scale, scale);
		_unit_object.rotation = Quaternion.Euler(0, 125, 0);
		_unit_rotator = _unit_object.gameObject.AddComponent<Rotator>();
		_unit_rotator.angle = new Vector3(0, 10, 0);
		// If the prefab has a Prefab component, material setup waits for its on_load callback.
		// Otherwise it runs at once.
		Prefab comp_prefab = (Prefab)_unit_object.GetComponent<Prefab>();
		if (comp_prefab != null)
		{ 
			comp_prefab.on_load = init_preview;
		}
		else
		{
			init_preview();
		}

		Vector2 pos = new Vector2(0, -160);
		
		Config.gui_3d_manager.set_cam_center_at(284, 110);
		Config.gui_3d_manager.add_object_at(_unit_object, scroller.transform, pos, UIAnchor.Side.Center);

		// The model lives outside the dialog's hierarchy, so these handlers hide, show and remove
		// it along with the dialog.
		on_close += remove_unit_object;

		scroller.on_scroll += on_unit_scroll;
		on_active += (BaseDialog dlg) => {
			_unit_object.gameObject.SetActive(true);
		};

		on_hide += (BaseDialog dlg) => {
			_unit_object.gameObject.SetActive(false);
		};
		
		FlagUV flag_uv = _unit_object.gameObject.GetComponent<FlagUV>();
		if (flag_uv)
		{
			flag_uv.set_flag_uv_from_bc(baseclass);
		}
	}
	
	void init_preview()
	{ 
		if (_object && _object.is_wall)
		{
			WallPreview wall_preview = _unit_object.GetComponent<WallPreview>();
			// An upgrade preview passes 1 so the wall mesh shows the next level.
			wall_preview.init_preview_mesh(_object, has_upgrade ? 1 : 0);
		}
		else
		{
			MaterialsManager.set_materials_for_transform(_unit_object, 1);
		}
	}
	
	void on_unit_scroll(float delta)
	{
		// Scroll input is divided by four, so a delta of 20 adds a force of 5.
		_unit_rotator.add_force(delta / 4f);
	}
	
	void remove_unit_object(BaseDialog dlg)
	{
		Config.gui_3d_manager.remove_object(_unit_object);
		Destroy(_unit_object.gameObject);
	}

	/// <summary>
	/// Runs when BaseDialog.show's content fade finishes.
	/// </summary>
	public override void OnCompleteAnim()
	{
		_unit_object.gameObject.SetActive(true);
	}
	
	public void setup_bar(Transform param_parent, string key, float current_value, float new_value, float min, float max, string icon)
	{
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/InfoProgressItem") as GameObject;
		// Both overloads add the bar to progress_container and then lay the grid out again.
		GameObject obj = NGUITools.AddChild(progress_container.gameObject, prefab);
		InfoProgressItem dialog_item = obj.GetComponent<InfoProgressItem>();
		dialog_item.init(has_upgrade, key, current_value, new_value, min, max, icon);
		progress_container.Reposition();
	}

	/// <summary>
	/// Returns the bar so the panel can update it later through refresh_bar.
	/// </summary>
	public InfoProgressItem setup_bar(Transform param_parent, string key, float current_value, float new_value, float min, float count, float total, string icon)
	{
		GameObject prefab = ResourcesManager.GetPrefab("UIItems/InfoProgressItem") as GameObject;
		GameObject obj = NGUITools.AddChild(progress_container.gameObject, prefab);
		InfoProgressItem dialog_item = obj.GetComponent<InfoProgressItem>();
		dialog_item.init(has_upgrade, key, current_value, new_value, min, count, total, icon);
		progress_container.Reposition();
		return dialog_item;
	}

	public void refresh_bar(InfoProgressItem dialog_item, string key, float current_value, float new_value, float min, float count, float total, string icon)
	{
		dialog_item.init(has_upgrade, key, current_value, new_value, min, count, total, icon);
	}
	
	public void setup_param(Transform param_parent, string key, string value)
	{
		param_parent.gameObject.SetActive(true);

		// The parent must have children named param_key_1 and param_value_1 carrying UILabels.
		UILabel key_1 = param_parent.Find("param_key_1").GetComponent<UILabel>();
		UILabel value_1 = param_parent.Find("param_value_1").GetComponent<UILabel>();

		key_1.text = key;
		value_1.text = value;
	}
	
	protected void on_upgrade()
	{
		if (!_object)
			return;
		Baseclass level_up_baseclass = ObjectBase.class_level_baseclass(baseclass, _info_panel.CurrentLevel + 1);
		// Checks the level requirement again, because refresh_requirments only hid the button.
		Hashtable errors = Config.reward_manager.get_errors("create", level_up_baseclass.costs, 1);
		if (errors.ContainsKey("level"))
		{
			return;
		}
        
        // The worker check is skipped only for walls while premium is active.
        if (!_object.is_wall || !PremiumAccountManager.Instance.premium_is_active)
        {
			if (!Config.app_user.is_worker_awailable)
			{
				// With no free worker, the build is handed to the worker dialog as its callback,
				// and this dialog stays open.
				WorkerManager.NoWorkerDialog(start_building);
				return;
			}
		}
		
		start_building();
		close_all();
	}
	
	private void start_building()
	{
		_object.start_upgrade();
		// Leaves the field with no tool active after the upgrade starts.
		Config.field.set_tool("none");
	}
	
	void OnDestroy()
	{
		// Removes the preview when the dialog is destroyed without going through close().
		if (_unit_object != null)
		{
			remove_unit_object(this);
		}
	}

	public void Update()
	{
		_info_panel.refresh();
	}
	
	public override bool IsFullScreen { get { return true; } }
	
	/// <summary>
	/// The back button closes only this dialog, while close_btn closes all of them.
	/// </summary>
	private void back()
	{
		close();
	}
}
