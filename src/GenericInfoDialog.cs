/*
 * Shows a unit's stats in a full-screen dialog. init_dialog reads a Baseclass from the parameter
 * table, works out the player's current, next and highest reachable upgrade level, and fills bars,
 * parameter rows, tooltips and skill cells from values at those levels. It also calls
 * setup_preview_model, which creates a 3D model that follows the dialog's hide, show and close
 * events and spins when the scroller moves. SetupUnitObjectPosition, run from Start, places that
 * model, so init_dialog must already have created it. refresh shows the user's money and gold.
 */
using UnityEngine;
using System.Collections;

public class GenericInfoDialog<T> : GenericBaseDialog<T> where T : BaseDialog {

    public UIButtonMessage    close_btn;
    public UIButtonMessage    back_btn;
    public UIButtonMessage    buy_btn;
    public UnitInfoScroll     scroller;
    public InfoProgressItem   attack_bars;
    public InfoProgressItem   def_bars;
    public InfoProgressItem   health_bars;
    public InfoProgressItem   cost_bars;
    /// <summary>
    /// Each row transform must have children named param_key_1 and param_value_1, which setup_param
    /// fills; pararm7 is hidden in init_dialog.
    /// </summary>
    public Transform    pararm1;
    public Transform    pararm2;
    public Transform    pararm3;
    public Transform    pararm4;
    public Transform    pararm5;
    public Transform    pararm6;
    public Transform    pararm7;
    public UILabel            defence_description;
    public UILabel            time_value;
    public UILabel            attributes_title;
    public UILabel            label_back;
    public UILabel            title;
    public UILabel            skills_hint;
    public UIGrid             skills_list;
    public UISprite           model_panel;

    protected Baseclass baseclass;
    /// <summary>
    /// Starts from the "upgrade" parameter but is forced to false when the unit is already at its
    /// highest level; it decides the title, the time label, the buy button and the skill markers.
    /// </summary>
    private bool                _is_upgrade = false;
    /// <summary>
    /// Optional; on_upgrade starts production only when a factory was passed in.
    /// </summary>
    private UpgradesLaboratoryBase _factory = null;
    /// <summary>
    /// Null until setup_preview_model runs; Start, scrolling, closing and OnDestroy all use it.
    /// </summary>
    protected Transform         _unit_object;
    protected Rotator           _unit_rotator;

    public UILabel            gold;
    public UILabel            money;

    public override void Start() {
        base.Start();

        // The strings are message names that the buttons send: close_btn sends "close_all",
        // back_btn sends "close".
        setup_button(close_btn, "close_all");
        setup_button(back_btn, "close");

        skills_hint.text = LanguageManager.get_key("unit_info_dialog_skills_hint");
        label_back.text = LanguageManager.get_key("back");
        attributes_title.text = LanguageManager.get_key("unit_info_dialog_attributes");

        SetupUnitObjectPosition();
    }

    public override void init_dialog(Hashtable param) {

        // param must hold "baseclass" and a bool under "upgrade"; "factory" and "player" are
        // optional, and player defaults to 0.
        baseclass = param["baseclass"] as Baseclass;
        int chapter = 0;
        if (param.ContainsKey("factory")) {
            _factory = param["factory"] as UpgradesLaboratoryBase;
        }
        // Healer units get other label keys for attack, attack rate and range.
        bool is_healer = baseclass.get_param<string>("_super_class") == "HealerUnitBase";
        _is_upgrade = (bool)param["upgrade"];
        int player = param.ContainsKey("player") ? (int)param["player"] : 0;
        UpgradeBaseclass upgrade_info = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(baseclass.upgrade_id);
        UserUpgrade user_upgrade = UpgradesManager.get_upgrade(baseclass.upgrade_id, player);
        // A player with no upgrade record counts as level 0; levels are zero-based here and shown
        // as one-based.
        int curr_level = user_upgrade == null ? 0 : (int)user_upgrade.level;
        int next_level = curr_level + 1;
        // The highest reachable level is max_level - 1, so max_level 5 gives levels 0 to 4.
        int availible_level = upgrade_info.max_level - 1;
        if (curr_level == availible_level) {
            _is_upgrade = false;
        }
        // Costs come from drop tables keyed "create_" plus the level, for example "create_2", and
        // the money entry is negated to get the cost that is shown.
        Hashtable curr_drop = Config.reward_manager.get_drop("create_" + curr_level, baseclass.costs, 1.0f);
        int curr_cost = -(int)curr_drop["money"];
        // Defaults to the current cost, so at the top level the bar shows no change.
        int next_cost = curr_cost;
        Hashtable next_drop;
        if (curr_level < availible_level) {
            next_drop = Config.reward_manager.get_drop("create_" + next_level, baseclass.costs, 1.0f);
            next_cost = -(int)next_drop["money"];
        } else {
            // At the top level next_level equals curr_level, so every "next" value below repeats
            // the current one.
            next_level = curr_level;
        }
        Hashtable max_drop = Config.reward_manager.get_drop("create_" + availible_level, baseclass.costs, 1.0f);
        int max_cost = -(int)max_drop["money"];
        if (curr_level < availible_level) {
            // Upgrade time is the total stage length of the next level, formatted as time text.
            chapter = upgrade_info.get_total_stage_length(curr_level + 1);
            time_value.text = LanguageManager.get_key("unit_info_dialog_upgrade_time", StringHelper.seconds_to_time(chapter));
        }
        else {
            time_value.text = string.Empty;
        }
        if (_is_upgrade) {
            // Shows the level the upgrade leads to, one-based: curr_level 1 gives next_level 2,
            // and the title shows 3.
            title.text = LanguageManager.get_key("unit_info_dialog_title_upgrade", next_level + 1);
        }
        else {
            // Capitalises the first letter of the short level word, so "lvl" becomes "Lvl" and the
            // title reads name, "Lvl", then curr_level + 1.
            string tmp = LanguageManager.get_key("short_level");
            string first = tmp.Substring(0, 1);
            first = first.ToUpper();
            tmp = tmp.Substring(1, tmp.Length - 1);
            tmp = first + tmp;
            title.text = baseclass.name + " " + tmp + " " + (curr_level + 1);
        }
        time_value.gameObject.SetActive(_is_upgrade);
        buy_btn.gameObject.SetActive(_is_upgrade && curr_level < availible_level);
        // Each bar gets the current value, the next value, a minimum of 0 and the value at the top
        // level as its maximum, so the scale stays the same at every level.
        cost_bars.init(_is_upgrade,
            LanguageManager.get_key("unit_info_dialog_cost"),
            curr_cost,
            next_cost,
            0,
            max_cost,
            "icon_hud_money"
            );
        attack_bars.init(_is_upgrade,
            LanguageManager.get_key(!is_healer ? "unit_info_dialog_attack" : "unit_info_dialog_attack_healer"),
            baseclass.get_total_damage(curr_level),
            baseclass.get_total_damage(next_level),
            0,
            baseclass.get_total_damage(availible_level),
            baseclass.get_param<string>("_attack_icon")
            );
        // Armor bars are given no maximum.
        def_bars.init_armor_bars(_is_upgrade,
            LanguageManager.get_key("unit_info_dialog_deffence"),
            baseclass.get_total_armor(curr_level),
            baseclass.get_total_armor(next_level),
            0,
            "icon_defence"
            );
        health_bars.init(_is_upgrade,
            LanguageManager.get_key("unit_info_dialog_hitpoints"),
            baseclass.get_total_hitpoints(curr_level),
            baseclass.get_total_hitpoints(next_level),
            0,
            baseclass.get_total_hitpoints(availible_level),
            "icon_hp"
            );
        // The tooltip percentage is (1 - armor coefficient) * 100, rounded; a coefficient of 0.75
        // gives 25.
        float provided_damage = ObjectAttributes.get_armor_coef(baseclass.get_total_armor(curr_level));
        int provided_damage_percent = Mathf.RoundToInt((1 - provided_damage) * 100);
        setup_tooltip(attack_bars.gameObject, LanguageManager.get_key("tooltip_attack_speed", baseclass.attack_rate.ToString()));
        setup_tooltip(def_bars.gameObject, LanguageManager.get_key("tooltip_armor", provided_damage_percent));
        setup_tooltip(cost_bars.gameObject, LanguageManager.get_key("tooltip_cost"));
        setup_tooltip(health_bars.gameObject, LanguageManager.get_key("tooltip_health"));

        // The buy price uses upgrade_info.costs at the current level, not the unit's own costs
        // that the cost bar uses.
        if (curr_level != availible_level) {
            Hashtable upgrade_drop = Config.reward_manager.get_drop("create_" + curr_level, upgrade_info.costs, 1.0f);
            setup_button(buy_btn, "on_upgrade", StringHelper.format_cost(-(int)upgrade_drop["money"], " "), "text");
        }

        // Only the first priority is used; -1 maps to "any", and any other value indexes
        // SharedConfig.priorities to build the label key.
        int priority = baseclass.get_param<int[]>("_priorities")[0];
        string prio_desc = priority != -1 ? SharedConfig.priorities[priority] : "any";
        string target_priority = LanguageManager.get_key("unit_info_dialog_primary_target_" + prio_desc);
        // Multipliers above 1 append extra text to the primary-target label.
        if (baseclass.primary_damage_multiplier > 1.0f) {
            target_priority += LanguageManager.get_key("unit_info_dialog_primary_target_mul", baseclass.primary_damage_multiplier);
        }  

        setup_param(pararm1, LanguageManager.get_key("unit_info_dialog_primary_target"), target_priority, "[00E6FE]");
        setup_param(pararm2, LanguageManager.get_key("unit_info_dialog_speed"), baseclass.speed.ToString(), "[00E6FE]");
        setup_param(pararm3, LanguageManager.get_key(!is_healer ? "unit_info_dialog_attack_rate" : "unit_info_dialog_attack_rate_healer"), baseclass.attack_rate.ToString(), "[00E6FE]");
        setup_param(pararm4, LanguageManager.get_key(!is_healer ? "unit_info_dialog_attack_range" : "unit_info_dialog_attack_range_healer"), baseclass.range.ToString(), "[00E6FE]");
        setup_param(pararm5, LanguageManager.get_key("unit_info_dialog_attack_type"), baseclass.attack_aoe > 0 ? LanguageManager.get_key("unit_info_dialog_attack_type_aoe") : LanguageManager.get_key("unit_info_dialog_attack_type_single"), "[00E6FE]");

        // Production time after the premium discount; while premium is active the value uses the
        // premium colour instead of the default.
        chapter = Singleton<PremiumAccountManager>.Instance.get_discounted_length(baseclass.stage_length);
        string time = StringHelper.seconds_to_time(chapter);
        if (Singleton<PremiumAccountManager>.Instance.premium_is_active) {
            setup_param(pararm6, LanguageManager.get_key("unit_info_dialog_time"), time, Singleton<PremiumAccountManager>.Instance.premium_name_color);
        } else {
            setup_param(pararm6, LanguageManager.get_key("unit_info_dialog_time"), time, "[00E6FE]");
        }

        pararm7.gameObject.SetActive(false);
        // The description label is optional and is hidden when the unit has no description key.
        if (defence_description) {
            string def_desc = baseclass.get_param<string>("_defence_description");
            if (!string.IsNullOrEmpty(def_desc)) {
                defence_description.text = LanguageManager.get_key(def_desc);
            } else {
                defence_description.gameObject.SetActive(false);
            }
        }

        setup_preview_model();

        // _skills maps each skill name to the one-based level at which it unlocks; units without
        // it get no skill cells.
        Hashtable skills = baseclass.get_param<Hashtable>("_skills");
        if (skills == null)
            return;
        GameObject skill_cell_prefab = ResourcesManager.GetPrefab("UIItems/SkillCell") as GameObject;
        foreach (DictionaryEntry node in skills) {
            // Each skill is a new instance looked up by name, given the unit's attributes at the
            // current level for display.
            SkillBase skill = DataListBase<SkillsList, Baseclass>.get_by_name(node.Key.ToString()).get_new_class_instance() as SkillBase;
            GameObject skill_item = NGUITools.AddChild(skills_list.gameObject, skill_cell_prefab);
            skill.set_fake_attributes(baseclass, curr_level);
            int skill_level = (int)node.Value;
            skill_item.name = skill_level.ToString();
            SkillCellItem cell = skill_item.GetComponent<SkillCellItem>();
            // The skill unlocked by the offered upgrade gets the plus marker. Otherwise the
            // threshold always works out to curr_level + 1, the level shown: with curr 1 and next
            // 2 it is 2, and at the top level (curr = next = 4) it is 5. Skills at or below the
            // threshold get false, and the rest get true.
            if (_is_upgrade && next_level + 1 == skill_level && next_level != curr_level) {
                cell.plus.SetActive(true);
                cell.init(skill, _unit_object, curr_level, true, baseclass);
            } else if ((curr_level == next_level ? next_level + 1 : next_level) >= skill_level) {
                cell.init(skill, _unit_object, curr_level, false, baseclass);
            } else {
                cell.init(skill, _unit_object, curr_level, true, baseclass);
            }
        }

        // Lays out the cells added above.
        skills_list.Reposition();
    }

    protected void setup_preview_model() {
        // Scale is 1.2 times _preview_scale; the model falls back to the unit's own prefab path
        // when no preview path is set.
        float size = baseclass.get_param<float>("_preview_scale") * 1.2f;
        string prefab_path = baseclass.get_param<string>("_preview_prefab_path");
        if (string.IsNullOrEmpty(prefab_path)) {
            prefab_path = baseclass.prefab_path;
        }
        _unit_object = ResourcesManager.GetInstatinatedPrefab(prefab_path).transform;
        _unit_object.localScale = new Vector3(size, size, size);
        // Starts turned 125° about the vertical axis; the Rotator is set to a 10° angle about the
        // same axis.
        _unit_object.rotation = Quaternion.Euler(0.0f, 125.0f, 0.0f);
        _unit_rotator = _unit_object.gameObject.AddComponent<Rotator>();
        _unit_rotator.angle = new Vector3(0.0f, 10.0f, 0.0f);

        // With a Prefab component, materials are set in its on_load callback; otherwise they are
        // set at once.
        Prefab prefab = _unit_object.GetComponent<Prefab>();
        if (prefab != null) {
            prefab.on_load = () => {
                MaterialsManager.set_materials_for_transform(_unit_object);
            };
        } else {
            MaterialsManager.set_materials_for_transform(_unit_object);
        }

        // The model is hidden and shown along with the dialog, and removed when the dialog closes.
        on_hide += (u) => {
            _unit_object.gameObject.SetActive(false);
        };
        on_active += (u) => {
            _unit_object.gameObject.SetActive(true);
        };
        on_close += remove_unit_object;

        scroller.on_scroll += on_unit_scroll;
    }

    protected void SetupUnitObjectPosition() {
        // Uses a fixed camera centre and places the model 160 units below the centre of
        // model_panel.
        Config.gui_3d_manager.set_cam_center_at(284.0f, 50.0f);
        Config.gui_3d_manager.add_object_at(_unit_object,
            model_panel.transform,
            new Vector2(0.0f, -160.0f),
            UIAnchor.Side.Center
        );
    }

    protected void on_unit_scroll(float delta) {
        // Scroll input is damped by 4: a delta of 40 adds a force of 10.
        _unit_rotator.add_force(delta / 4.0f);
    }

    protected void remove_unit_object(BaseDialog dlg) {
        // Also reached from OnDestroy; the check skips the work once the model is gone.
        if (_unit_object) {
            Config.gui_3d_manager.remove_object(_unit_object);
            Destroy(_unit_object.gameObject);
        }
    }

    protected void setup_param(Transform param_parent, string key, string value, string color = "[00E6FE]") {
        UILabel param_key   = param_parent.Find("param_key_1").GetComponent<UILabel>();
        UILabel param_value = param_parent.Find("param_value_1").GetComponent<UILabel>();
        param_key.text   = key;
        // The colour is an NGUI colour tag put in front of the value, for example "[00E6FE]" +
        // "5".
        param_value.text = color + value;
    }

    /// <summary>
    /// Sent by buy_btn; starts producing this unit through the factory, then closes the dialog.
    /// </summary>
    private void on_upgrade() {
        if (_factory != null) {
            _factory.start_produce(baseclass);
        }
        close();
    }

    /// <summary>
    /// Removes the model when the dialog is destroyed without passing through on_close.
    /// </summary>
    protected void OnDestroy() {
        if (_unit_object != null) {
            remove_unit_object(this);
        }
    }

    public override bool IsFullScreen {
        get {
            return true;
        }
    }

    public override void refresh() {
        // Money is formatted as a long, gold as an int.
        money.text = StringHelper.format_cost((long)Config.app_user.money, " ");
        gold.text = StringHelper.format_cost((int)Config.app_user.gold, " ");
    }
}
