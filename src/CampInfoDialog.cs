/*
 * Shows an information dialog for a camp building: a slowly rotating 3D model of it, a health bar
 * and, for player users only, grids of the player's units and defence units with two capacity
 * bars. init_dialog stores the building's Baseclass and fills the labels and items. Start then
 * builds the 3D model, and show_model reads that same Baseclass, so init_dialog must already have
 * run. The model's visibility follows the dialog's active, hide and animation events. It is
 * removed from the 3D GUI manager and destroyed when the dialog closes or is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampInfoDialog : GenericBaseDialog<CampInfoDialog>
{
	public UIButtonMessage close_btn;
	public UILabel title;
	public UILabel description_title;
	public UILabel description_label;
	public InfoProgressItem progress_health;
	public InfoProgressItem progress_capacity;
	public InfoProgressItem progress_def_capacity;
	public UIGrid items_container;
	public UIGrid items_container2;
	public UISprite model_panel;

	/// <summary>
	/// Building data passed in as "baseclass"; every label, bar and the model come from it.
	/// </summary>
	protected Baseclass baseclass;
	public UnitInfoScroll scroller;

	private Transform _unit_object;
	private Rotator _unit_rotator;

	public static string get_prefab_path()
	{
		return "Dialogs/CampInfoDialog";
	}

	public override void Start()
	{
		base.Start();
		setup_button(close_btn, "close_all");

		show_model();
	}

	public override void init_dialog(Hashtable param)
	{
		baseclass = param["baseclass"] as Baseclass;

		// Placeholders are ordered name, localized "level" word, then the number: name "Camp",
		// level 3 and key text "Level" give "Camp Level 3".
		title.text = string.Format("{0} {2} {1}", baseclass.name, baseclass.level, LanguageManager.get_key("level"));
		description_title.text = LanguageManager.get_key("building_info_dialog_camp");
		description_label.text = baseclass.description;

		refresh_items();

		// Non-player users get no capacity bar, matching refresh_items, which stops after the
		// health bar for them.
		if (!Config.is_player_user())
			progress_capacity.gameObject.SetActive(false);
	}

	private void show_model()
	{
		// The preview prefab comes from the "_preview_prefab_path" param and falls back to the
		// building's own prefab when that is empty; the same scale is applied on all three axes.
		float scale = baseclass.get_param<float>("_preview_scale");

		string model_path = baseclass.get_param<string>("_preview_prefab_path");
		if (string.IsNullOrEmpty(model_path))
			model_path = baseclass.prefab_path;
		_unit_object = ResourcesManager.GetInstatinatedPrefab(model_path).transform;
		_unit_object.localScale = new Vector3(scale, scale, scale);
		_unit_object.rotation = Quaternion.Euler(0, 125, 0);
		
		_unit_rotator = _unit_object.gameObject.AddComponent<Rotator>();
		_unit_rotator.angle = new Vector3(0, 10, 0);

		Prefab lp = _unit_object.GetComponent<Prefab>();
		// A Prefab component means content may still be loading, so materials are applied in its
		// on_load callback; otherwise they are applied at once.
		if (lp != null)
		{
			lp.on_load = () =>
			{
				MaterialsManager.set_materials_for_transform(_unit_object, 1);
			};
		}
		else
		{
			MaterialsManager.set_materials_for_transform(_unit_object, 1);
		}

		Config.gui_3d_manager.set_cam_center_at(224, -300);
		// The model is placed 140 units below the centre of model_panel.
		Config.gui_3d_manager.add_object_at(_unit_object, model_panel.transform, new Vector2(0, 40 - 180), UIAnchor.Side.Center);

		on_close += remove_unit_object;
		scroller.on_scroll += on_unit_scroll;

		on_active += (dlg) =>
		{
			_unit_object.gameObject.SetActive(true);
		};
		on_hide += (dlg) =>
		{
			_unit_object.gameObject.SetActive(false);
		};
	}

	private void refresh_items()
	{
		progress_health.init(false, LanguageManager.get_key("unit_info_dialog_hitpoints"),
			baseclass.hitpoints, 0, 0, baseclass.hitpoints,
			"icon_hp");

		if (!Config.is_player_user())
			return;

		GameObject prefab = ResourcesManager.GetPrefab("UIItems/CampUnits") as GameObject;

		// show units
		foreach (UserItem item in ItemsManager.all_units())
		{
			// Units with a zero count get no tile; defence units below are not filtered this way.
			if (item.count == 0)
				continue;

			GameObject go = NGUITools.AddChild(items_container.gameObject, prefab);
			CampUnits cu = go.GetComponent<CampUnits>();
			cu.init(item.baseclass, item.count, string.Empty);
			// The shield icon tells the two kinds of tile apart: hidden for army units, shown for
			// defence units.
			cu.icon_shield.gameObject.SetActive(false);
		}

		// show defence units
		foreach (KeyValuePair<Baseclass, int> kvp in DefenceUnitsManager.defence_units())
		{
			GameObject go = NGUITools.AddChild(items_container2.gameObject, prefab);
			CampUnits cu = go.GetComponent<CampUnits>();
			cu.init(kvp.Key, kvp.Value, string.Empty);
			cu.icon_shield.gameObject.SetActive(true);
		}

		setup_grid(items_container);
		setup_grid(items_container2);

		int alive_units_size = UnitsCapacityManager.get_total_alive_units_size();
		progress_capacity.init(false, LanguageManager.get_key("building_info_dialog_army", UnitsCapacityManager.get_total_alive_units_size()),
			UnitsCapacityManager.get_total_units_capacity(), 0, 0, alive_units_size,
			UnitsCapacityManager.get_total_units_capacity(),
			"icon_troops_capacity");

		progress_def_capacity.init(false, LanguageManager.get_key("building_info_dialog_army_defence", DefenceUnitsManager.total_size),
			UnitsCapacityManager.get_total_units_protectors_capacity(), 0, 0, DefenceUnitsManager.total_size,
			UnitsCapacityManager.get_total_units_protectors_capacity(),
			"icon_defender");
	}

	private void setup_grid(UIGrid grid)
	{
		grid.cellWidth = 97;
		grid.cellHeight = 50;
		// Sets the cell size and asks the grid to lay out its children again, which the tiles just
		// added need.
		grid.repositionNow = true;
	}

	private float max_health
	{
		get
		{
			Baseclass bs = baseclass;
			float health = 0;
			while (bs != null)
			{
				health = bs.hitpoints;
				if (!string.IsNullOrEmpty(bs.produce))
					bs = ObjectBase.class_baseclass_from_name(bs.produce);
				else
					bs = null;
			}
			return health;
		}
	}

	private void on_unit_scroll(float delta)
	{
		// Scroll input is damped by four before reaching the rotator: a delta of 8 adds a force of
		// 2.
		_unit_rotator.add_force(delta / 4);
	}

	private void remove_unit_object(BaseDialog dlg)
	{
		Config.gui_3d_manager.remove_object(_unit_object);
		Destroy(_unit_object.gameObject);
	}

	public override void OnCompleteAnim()
	{
		// Shows the model once the dialog's opening animation completes.
		_unit_object.gameObject.SetActive(true);
	}

	void OnDestroy()
	{
		// Cleans up when the dialog is destroyed, if a model was created.
		if (_unit_object != null)
			remove_unit_object(this);
	}

	public override bool IsFullScreen
	{
		get { return true; }
	}
}
