/*
 * Lets the player pick one skill per unit. init_dialog collects units that have any skill and a
 * positive count, builds one list item per unit and selects the first one. It starts a countdown
 * if param has "lifetime". Selecting a unit fades the skills panel out. After a delay,
 * init_skills_for_item fills skill_items in level order and enables those up to the unit's level.
 * on_accept_skill_changes sends only changed picks in one queued command. Update closes the dialog
 * when the countdown expires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectSkillsDialog : GenericBaseDialog<SelectSkillsDialog>
{
    public static string get_prefab_path() {
        return "Dialogs/SelectSkillsDialog";
    }

    string unit_item_prefab_path {
        get { return "UIItems/SelectSkillDialogItem"; }
    }
    List<SelectSkillDialogItem> items;
    SelectSkillDialogItem selected_unit_item = null;
    /// <summary>
    /// The selected unit's level when its skills were last laid out: upgrade level plus one, or 1
    /// with no upgrade. refresh compares against it.
    /// </summary>
    int unit_level;
    /// <summary>
    /// Whole seconds on the realtimeSinceStartup clock; it stays 0 when there is no "lifetime"
    /// entry.
    /// </summary>
    int close_time = 0;

    public UIGrid grid;
    public SelectSkillDialogSkillItem[] skill_items;
    public UIButtonMessage close_btn;
    public UIButtonMessage accept;
    public UILabel title;
    public UIPanel skills_panel;
    public TweenAlpha skills_fade;
    public float skills_fade_time = 0.5f;

    public ButtonsScroller scroller;

    public UILabel time;
    public TweenColor timer_blinking;
    public UILabel countdown_label;
    public UISprite clock;

    public override void init_dialog(Hashtable param) {
        skills_fade.duration = skills_fade_time;

        List<Baseclass> units = new List<Baseclass>();

        var units_u = ItemsManager.all_units();
        for (var i = 0; i<units_u.Count; i++) {
            UserItem ui = units_u[i];
            if (UpgradesManager.unit_has_any_skill(ui) && (int)ui.count > 0) {
                units.Add(ui.baseclass);
            }
        }

        init_unit_items(units);

        if (param.ContainsKey("lifetime")) {
            // For example, a realtime of 120.7 s and a lifetime of 30 give a close_time of 150.
            close_time = (int)Time.realtimeSinceStartup + (int)param["lifetime"];
            countdown_label.text = LanguageManager.get_key("select_skill_dialog_countdown");
        } else {
            // Hiding time's object also disables the countdown, because is_countdown_active reads
            // time.gameObject.activeSelf.
            time.gameObject.SetActive(false);
            countdown_label.gameObject.SetActive(false);
            clock.gameObject.SetActive(false);
        }
        
        setup_button(close_btn, "close");
        setup_button(accept, "on_accept_skill_changes", LanguageManager.get_key("select_skill_dialog_ready"), "label");
        title.text = LanguageManager.get_key("select_skill_dialog_title");
    }

    void init_unit_items(List<Baseclass> units) {
        items = new List<SelectSkillDialogItem>();
        var item_prefab = ResourcesManager.GetPrefab(unit_item_prefab_path) as GameObject;
        foreach (var uniti in units) {
            var item = NGUITools.AddChild(grid.gameObject, item_prefab) as GameObject;
            // Items are named by "_sort_id", so the Numeric grid sorting orders them by that id.
            item.name = uniti.get_param<int>("_sort_id").ToString();
            var skill_item = item.GetComponent<SelectSkillDialogItem>();
            skill_item.Init(uniti);
            items.Add(skill_item);
            skill_item.on_selected += OnUnitSelected;
        }
        grid.sorting = UIGrid.Sorting.Numeric;
        grid.Reposition();
        if (items.Count > 0) {
            OnUnitSelected(items[0]);
        }
        // The scroller refresh is delayed 0.1 s through Invoke. A later OnUnitSelected calls
        // CancelInvoke with no arguments, which also drops this call if it is still pending.
        Invoke("refresh_scroller", 0.1f);
    }

    void on_accept_skill_changes() {
        var updated_upgrades = new Hashtable();
        foreach (var item in items) {
            if (item.IsSkillIndexChanged) {
                // Keyed by the unit's upgrade id, with the new skill index as the value; each
                // change is also reported to statistics.
                updated_upgrades[item.UnitUpgradeId] = item.SelectedSkillIndex;
                StatisticsManager.track_user_selected_skill(item.UnitBaseclass, item.SelectedSkillIndex);
            }
        }
        // Nothing is queued when no pick changed, but the dialog still closes.
        if (updated_upgrades.Count > 0) {
            Config.request_queue.add_queued_command("update_selected_skills", new Hashtable(){{"upgrades", updated_upgrades}});
        }
        close();
    }

    public override void refresh() {
        foreach (var item in items) {
            item.refresh();
        }
        // Skills are laid out again only when the selected unit's level differs from unit_level,
        // for example after an upgrade moves it from 2 to 3.
        if (selected_unit_item != null && is_selected_unit_level_changed) {
            init_skills_for_item();
        }
    }

    bool is_selected_unit_level_changed {
        get {
            var upg = UpgradesManager.get_upgrade(selected_unit_item.UnitUpgradeId, 0);
            // Both a missing upgrade and upgrade level 0 give level 1.
            var new_level = upg == null ? 1 : (int)upg.level + 1;
            return new_level != unit_level;
        }
    }

    public override bool IsFullScreen { get { return true; } }

    void OnUnitSelected(SelectSkillDialogItem item) {
        if (selected_unit_item != item) {
            if (selected_unit_item != null) {
                selected_unit_item.IsSelected = false;
            }
            selected_unit_item = item;
            selected_unit_item.IsSelected = true;
            skills_fade.PlayReverse();
            CancelInvoke();
            // The delay scales with the panel's current alpha. A fully shown panel (alpha 1) with
            // a fade time of 0.5 waits 0.6 s, and a hidden panel waits 0.1 s. CancelInvoke drops a
            // layout still pending from an earlier selection.
            Invoke("init_skills_for_item", skills_panel.alpha * skills_fade_time + 0.1f);
        }
    }

    void init_skills_for_item() {
        var selected_item = selected_unit_item;
        var baseclass = selected_item.UnitBaseclass;
        var skills = baseclass.get_param<Hashtable>("_skills");

        var sorted_skills = new SortedDictionary<int, string>();

        foreach (DictionaryEntry de in skills) {
            // Each skill is keyed by the number stored as its value, so the SortedDictionary
            // iterates in ascending order. Two skills with the same number keep only the last one.
            sorted_skills[(int)de.Value] = de.Key.ToString();
        }


        var i = 0;
        var upg = UpgradesManager.get_upgrade(baseclass.upgrade_id, 0);
        unit_level = upg == null ? 1 : (int)upg.level + 1;
        foreach (var entry in sorted_skills) {
            // The skill instance gets fake attributes for the unit at unit_level - 1, which is the
            // raw upgrade level.
            var skill_class = DataListBase<SkillsList, Baseclass>.get_by_name(entry.Value).get_new_class_instance() as SkillBase;
            skill_class.set_fake_attributes(baseclass, unit_level-1);
            // skill_items must have at least as many slots as the unit has skills, because i
            // indexes it directly.
            var skill_item = skill_items[i];
            skill_item.init(skill_class, i);
            skill_item.on_selected += on_skill_selected;
            skill_item.IsEnabled = entry.Key <= unit_level;
            // Only an enabled slot can show as selected, even if it matches the stored index.
            skill_item.IsSelected = skill_item.IsEnabled && i == selected_item.SelectedSkillIndex;
            i++;
        }

        skills_fade.PlayForward();
    }

    void refresh_scroller() {
        scroller.refresh();
    }

    void on_skill_selected(int skill_index) {
        if (selected_unit_item.SelectedSkillIndex != skill_index) {
            // SelectedSkillIndex indexes skill_items directly, so it must be within the array
            // bounds.
            skill_items[selected_unit_item.SelectedSkillIndex].IsSelected = false;
            skill_items[skill_index].IsSelected = true;
            selected_unit_item.SelectedSkillIndex = skill_index;
            selected_unit_item.skill_icon.spriteName = skill_items[skill_index].icon.spriteName;
        }
    }
    
    void Update() {
        if (is_countdown_active) {
            // Closes only once close_time is strictly in the past: with a close_time of 150, it
            // closes at whole-second realtime 151.
            if (close_time < (int)Time.realtimeSinceStartup) {
                close();
                return;
            }
            time.text = LanguageManager.get_key("seconds_medium", close_time - (int)Time.realtimeSinceStartup);
            // At 10 seconds or fewer left, the blink tween starts. The enabled check stops it from
            // being restarted every frame while it plays.
            if (close_time - (int)Time.realtimeSinceStartup <= 10 && !timer_blinking.enabled) {
                timer_blinking.PlayForward();    
            }
        }
    }

    bool is_countdown_active {
        get { return time.gameObject.activeSelf; }
    }
}
