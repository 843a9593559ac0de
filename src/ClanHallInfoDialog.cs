/*
 * Shows a full-screen info dialog for a clan hall: a rotating 3D preview, a health bar and, when
 * players view their own base, a capacity bar plus a grid of donated units grouped by item and
 * level. init_dialog stores the baseclass and fills the texts and items; Start then builds the
 * preview in show_model, which reads that baseclass. The preview object is shown, hidden and
 * destroyed through the dialog's on_active, on_hide and on_close events, and scroll input is
 * turned into rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanHallInfoDialog : GenericBaseDialog<ClanHallInfoDialog>
{
    public UIButtonMessage close_btn;
    public UILabel title;
    public UILabel description_title;
    public UILabel description_label;
    public UIGrid  units_grid;
    public InfoProgressItem progress_health;
    public InfoProgressItem progress_capacity;

    public UISprite model_panel;

    protected Baseclass baseclass;
    public UnitInfoScroll scroller;

    private Transform _unit_object = null;
    private Rotator _unit_rotator;
   
    public static string get_prefab_path()
    {
        return "Dialogs/ClanHallInfoDialog";
    }
 
    public override void Start()
    {
        base.Start();
        setup_button(close_btn, "close_all");

        show_model();
    }

    public override void init_dialog(Hashtable param)
    {
        this.baseclass = param["baseclass"] as Baseclass;
        this.title.text = baseclass.name + " " + LanguageManager.get_key("level") + " " + baseclass.level;
        this.description_title.text = LanguageManager.get_key("clan_hall_info_dialog_desc_title");
        this.description_label.text = LanguageManager.get_key("clan_hall_info_dialog_desc");

        this.refresh_items();

        // Viewing another user's base hides the capacity bar; refresh_items returns early in that
        // case, so the bar is not initialised.
        if (Config.app_user.user_id != Config.current_user.user_id)
        {
            progress_capacity.gameObject.SetActive(false);
        }
        return;
    }

    void show_model()
    {
        // The uniform scale is the baseclass's preview scale times 0.6, so a preview scale of 2
        // gives 1.2 on every axis; when no preview path is set, the regular prefab path is used.
        float _unit_scale = baseclass.get_param<float>("_preview_scale");
        string _unit_prefab_path = baseclass.get_param<string>("_preview_prefab_path");
        if (string.IsNullOrEmpty(_unit_prefab_path))
            _unit_prefab_path = baseclass.prefab_path;
       
        _unit_object = ResourcesManager.GetInstatinatedPrefab(_unit_prefab_path).transform;
        _unit_object.localScale = new Vector3(_unit_scale, _unit_scale, _unit_scale)* 0.6f;
        _unit_object.rotation = Quaternion.Euler(0f, 125f, 0f);

        _unit_rotator = _unit_object.gameObject.AddComponent<Rotator>();
        _unit_rotator.angle = new Vector3(0f, 10f, 0f);

        // With a Prefab component, the materials are applied from its on_load callback; otherwise
        // they are applied straight away.
        Prefab pref = _unit_object.GetComponent<Prefab>();
        if (pref != null)
        {
            pref.on_load = delegate() {
                MaterialsManager.set_materials_for_transform(_unit_object);
            };
        }
        else
        {
            MaterialsManager.set_materials_for_transform(_unit_object);
        }

        Config.gui_3d_manager.set_cam_center_at(284, -215);
        Vector2 offset = new Vector2(0, -150);
        Config.gui_3d_manager.add_object_at(
            _unit_object,
            model_panel.transform,
            offset,
            UIAnchor.Side.Center
        ); 
        // On close, the preview is removed from the 3D GUI manager and destroyed, and activating
        // or hiding the dialog toggles the preview's visibility.
        on_close += remove_unit_object;
        scroller.on_scroll += on_unit_scroll;
        on_active += delegate(BaseDialog dlg)
        {
            _unit_object.gameObject.SetActive(true);
        };
        on_hide += delegate(BaseDialog dlg)
        {
            _unit_object.gameObject.SetActive(false);
        };     

        // Health is shown as full, with the baseclass's hitpoints as both the current and the top
        // value.
        progress_health.init(
            false,
            LanguageManager.get_key("unit_info_dialog_hitpoints"),
            baseclass.hitpoints, 0, 0, baseclass.hitpoints,
            "icon_hp"
        );
    }

    void refresh_items()
    {
        if (Config.app_user.user_id != Config.current_user.user_id)
            return;

        // Without a clan, the capacity shown is 0 and the unit grid stays empty.
        int max_capacity = Config.app_user.clan_id == 0 ? 0 : Config.app_user.ClanUser.current_capacity;

        GameObject item_prefab = ResourcesManager.GetPrefab("UIItems/ClanUnitItem") as GameObject;
        if (Config.app_user.clan_id != 0)
        {
            List<DonateData> except_data = new List<DonateData>(Config.app_user.ClanUser.donate_data);
            List<DonateData> donate_data = new List<DonateData>();

            // Donations are grouped by item_id and level. The first entry of each group counts
            // every match and nulls them out in except_data, so later duplicates find nothing and
            // are skipped. For A1, B1, A1 this gives A1 with count 2 and B1 with count 1, and each
            // group keeps the sender of its first entry.
            int count = 0, index = 0;
            foreach (DonateData dd in Config.app_user.ClanUser.donate_data)
            {
                count = index = 0;
                // by index: setting an element while a foreach runs over the list throws on this runtime
                for (int k = 0; k < except_data.Count; k++)
                {
                    DonateData dd_ex = except_data[k];
                    if (dd_ex != null && dd.item_id == dd_ex.item_id && dd.level == dd_ex.level)
                    {
                        count++;
                        except_data[index] = null;
                    }
                    index++;
                }

                if (count > 0)
                {
                    donate_data.Add(new DonateData(dd.item_id, dd.level, count, dd.sender));
                }
            }       

            foreach (DonateData dd in donate_data)
            {
                GameObject item = NGUITools.AddChild(units_grid.gameObject, item_prefab);
                ClanUnitItem cui = item.GetComponent<ClanUnitItem>();
                cui.init(dd);
            }
        }

        // The grid is repositioned after the children are added so that it lays them out.
        units_grid.repositionNow = true;

        progress_capacity.init(
            false, LanguageManager.get_key("building_info_dialog_hall_capcity", max_capacity),
            baseclass.capacity, 0, 0, max_capacity, baseclass.capacity,
            "icon_troops_capacity"
        );
    }
    
    private float max_health
    {
        get
        {
            Baseclass curr_base = baseclass;
            float last_hitpoints = 0;
            while (curr_base != null)
            {
                last_hitpoints = curr_base.hitpoints;
                if (!string.IsNullOrEmpty(curr_base.produce))
                {
                    curr_base = ObjectBase.class_baseclass_from_name(curr_base.produce);
                }
                else
                {
                    curr_base = null;
                }
            }
            return last_hitpoints;
        }
    }

    /// <summary>
    /// The scroll delta is divided by 4 before it becomes rotation force, so a delta of 8 adds 2.
    /// </summary>
    void on_unit_scroll(float delta)
    {
        _unit_rotator.add_force(delta / 4f);
    }

    void remove_unit_object(BaseDialog dlg)
    {
        Config.gui_3d_manager.remove_object(_unit_object);
        Destroy(_unit_object.gameObject);
    }

    public override void OnCompleteAnim()
    {
        _unit_object.gameObject.SetActive(true);
    }

    /// <summary>
    /// _unit_object is only assigned in show_model, so the null check covers destruction before the
    /// preview exists.
    /// </summary>
    void OnDestroy()
    {
        if (_unit_object != null)
        {
            remove_unit_object(this);
        }
    }

    public override bool IsFullScreen { get { return true; } }
}
