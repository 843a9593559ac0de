using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * The class of bottom panel on attack mode. Contains units, heroes and scrolls attack-tab.
 * Attached to **AttackUnitsPanel** game object
 */
public class AttackUnitsPanel : BaseGuiPanel {

    /**
     * End attack button.
     */
    public UIButtonMessage end_battle_btn;
    public UIButtonMessage clear_tool_btn;
    /**
     * The main panel for UI.
     */
    public UIPanel panel;
    /**
     * Scroll panel.
     */
    public UIScrollView view;
    public UIDragScrollView drag_view;
    public Collider drag_collider;
    /**
     * The main grid to keep cells in specific order.
     */
    public UIGrid grid;
    /**
     * buffs grid to keep cells in specific order.
     */
    public UIGrid buff_grid;
    /**
     * Delegate that called when player choose any item for use on battle.
     */
    public SimpleDelegate on_unit_select;
    /**
     * Called when panel is fully initialized (all cells are added to panels)
     */
    public SimpleDelegate on_panel_filled;
    
    public DestructionPanel destruction;
    private List<UnitSelectorItem> _items;
    private List<BuffCell> _buff_items;

    private bool _inited = false;
    /// <summary>
    /// GameObject, that contains Heroes, Units, Gold, Elixir, Trophies and Destruction attack data.
    /// Hidden when watching another user
    /// </summary>
    public GameObject attack_data_panel;
    /// <summary>
    /// Layer, where loot box is placed.
    /// </summary>
    public Transform box_anchor;

    /// <summary>
    /// The lists are created here so the add, remove and clear methods can rely on them being
    /// non-null before init_panel runs.
    /// </summary>
    public AttackUnitsPanel() : base() {
        _items = new List<UnitSelectorItem>();
        _buff_items = new List<BuffCell>();
    }
    
    public override void init_panel() {
        base.init_panel();
        Reposition();
        
        if(clear_tool_btn) {
            setup_button(clear_tool_btn, "on_clear_tool");
        }
    }

    public override void update_language() {
        if(end_battle_btn != null) {
            setup_button(end_battle_btn, "on_end_battle", LanguageManager.get_key("hud_btn_return_home"));
        }
    }

    private void on_clear_tool() {
        Config.field.set_tool("none");
    }

    /**
     * Called after enemy defence upload.
     * If attack mode - shows **End attack** btn.
     * If view mode - shows **Return House** btn.
     * @see UIButtonMessage.refreshPosition()
     */
    public virtual void refresh() {
        if(attack_data_panel) {
            // Loot, trophy and destruction data are hidden while watching another user and shown
            // again for a real attack.
            attack_data_panel.SetActive(!Config.current_user.is_view_user);
        }

        update_inventory();

        if(end_battle_btn != null) {
            if(Config.current_user.attacking) {
                setup_button(end_battle_btn, "on_end_battle", LanguageManager.get_key("hud_btn_end_battle"));
            } else {
                setup_button(end_battle_btn, "on_end_battle", LanguageManager.get_key("hud_btn_return_home"));
            }

            if(Config.current_user.is_view_user) {
                end_battle_btn.SendMessage("refreshPosition", SendMessageOptions.DontRequireReceiver);
            }
        }

        Reposition();
    }

    /// <summary>
    /// Removes the buff.
    /// </summary>
    /// <param name="data">Data.</param>
    public void remove_buff(BuffData data) {
        // Only the first cell matching the buff is removed. The grid is repositioned so the
        // remaining cells close the gap.
        for(int i = 0; i < _buff_items.Count; i++) {
            if(_buff_items[i].is_same_buff(data)) {
                Destroy(_buff_items[i].gameObject);
                _buff_items.RemoveAt(i);
                buff_grid.Reposition();
                return;
            }
        }
    }

    /// <summary>
    /// Adds the buff.
    /// </summary>
    /// <param name="data">Data.</param>
    public void add_buff(BuffData data) {
        // A new cell is added on every call with no check for an existing one, so adding the same
        // buff twice shows two cells.
        var prefub = ResourcesManager.GetPrefab("UIItems/BuffCell") as GameObject;
        GameObject obj = NGUITools.AddChild(buff_grid.gameObject, prefub);
        BuffCell buff = obj.GetComponent<BuffCell>();
        buff.init(data);
        _buff_items.Add(buff);
        buff_grid.Reposition();
    }

    /// <summary>
    /// Remove all items from panel
    /// </summary>
    public void clear_inventory() {
        if(destruction) {
            destruction.reset();
        }

        foreach(var item in _items) {
            Destroy(item.gameObject);
            // Destroy only takes effect later in the frame, so the cell is detached now to keep
            // the grid from laying it out again.
            item.transform.parent = null;
        }
        _items.Clear();
        // Clearing _inited makes the next update_inventory rebuild the hero, scroll and clan
        // cells.
        _inited = false;

        view.SetDragAmount(0, 0, false);
    }

    /// <summary>
    /// Update all items in panel.
    /// Creates heroes, scrolls and clan item only while it's not inited.
    /// </summary>
    public virtual void update_inventory() {

        // Hero, scroll and clan cells are built only on the first fill after construction or
        // clear_inventory. Later calls only add and strip unit cells.
        if(_items.Count == 0 && !_inited) {
            if(show_heroes) {
                show_hero_item();
            } 

            if(show_scrolls) {
                create_user_items(ItemsManager.get_scrolls_by_type(ItemsManager.ScrollType.attacking), ResourcesManager.GetPrefab("UIItems/ScrollSelectorItem") as GameObject, true);
            }

            show_clan_item();
        } 

        // add new inventory units
        create_user_items(ItemsManager.all_units(), ResourcesManager.GetPrefab("UIItems/UnitSelectorItem") as GameObject, true);

        // strip off old units
        for(int i = _items.Count, j = 0; j < i; j++) {
            if(!_items[j].refresh()) {
                Destroy(_items[j].gameObject);
                _items.RemoveAt(j);
                i--;
                j--;
            }
        }

        // on_panel_filled fires once per fill cycle, before _inited is set.
        if(!_inited && on_panel_filled != null) {
            on_panel_filled();
        }
        _inited = true;

        grid.repositionNow = true;
    }

    private void show_hero_item() {
        if(show_hero_attack) {
            var prefub = ResourcesManager.GetPrefab("UIItems/HeroSelectorItem") as GameObject;
            int pos = 0;
            foreach(HeroItem uitem in HeroesManager.user_heroes()) {
                if(!uitem.is_resting) {
                    GameObject obj = NGUITools.AddChild(grid.gameObject, prefub);
                    obj.name = pos.ToString();
                    HeroAttackItem unit = obj.GetComponent<HeroAttackItem>();
                    unit.panel = this;
                    unit.init(uitem);
                    _items.Add(unit);
                }
            }
        }
    }

    private void show_clan_item() {
        if(show_clan_attack) {
            var prefub = ResourcesManager.GetPrefab("UIItems/AttackClanItem") as GameObject;
            GameObject obj = NGUITools.AddChild(grid.gameObject, prefub);
            obj.name = "999";
            AttackClanItem unit = obj.GetComponent<AttackClanItem>();
            unit.panel = this;
            unit.init(null);
            _items.Add(unit);
        }
    }

    /**
     * Creates attack cells in units panel from specified units list. A new cell is created for every
     * available unit that has no cell yet.
     * @param items Player unit list
     * @param prefab UI component consists of one cell
     * @param allow_create Not used.
     */
    private void create_user_items(IEnumerable items, GameObject prefab, bool allow_create = true) {
        foreach(UserItem item in items) {
            UnitSelectorItem unit = null;
            foreach(UnitSelectorItem tmp in _items) {
                // Cells are matched by baseclass, so one cell stands for all items of a class.
                // Cells with a null user_item are never matched.
                if(tmp.user_item != null && tmp.user_item.baseclass == item.baseclass) {
                    unit = tmp;
                    break;
                }
            }
            // Cells are created only for counts above zero. An existing cell that reaches zero is
            // left to the strip loop in update_inventory.
            if(!unit && item.count > 0) {
                GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
                // The object name is taken from the class's _sort_id parameter.
                obj.name = item.baseclass.get_param<int>("_sort_id").ToString();
                unit = obj.GetComponent<UnitSelectorItem>();
                unit.panel = this;
                unit.init(item);
                _items.Add(unit);
            }
        }
    }
    
    /**
     * Update all scrolls skill cooldown time
     */
    public void refresh_skill_icons() {
        foreach(UnitSelectorItem item in _items) {
            item.set_skill_icon();
        }
    }

    /// <summary>
    /// Clan units show conditions
    /// </summary>
    protected virtual bool show_clan_attack {
        get {
            // The clan cell needs both a clan and at least one donate_data entry.
            return Config.app_user.has_clan && Config.app_user.ClanUser.donate_data.Count > 0;
        }
    }

    /// <summary>
    /// Show scrolls check
    /// </summary>
    protected virtual bool show_scrolls {
        get {
            return true;
        }
    }

    /// <summary>
    /// Heroes show check
    /// </summary>
    protected virtual bool show_heroes {
        get {
            return true;
        }
    }

    /// <summary>
    /// Show hero in attack panel check
    /// </summary>
    protected virtual bool show_hero_attack {
        get {
            return HeroesManager.heroes_ready_to_attack();
        }
    }

    /**
     * Set specified unit as active tool on the field.
     * @param uitem UserItem cell, that contains specified unit.
     */
    protected virtual void set_tool(UserItem uitem) {
        
        if(uitem.is_unit) {
            // Units get the attack tool. Every other item clears the tool but still passes its
            // baseclass and user_item to the field.
            Config.field.set_tool("attack_tool", uitem.baseclass, new Hashtable() { { "user_item", uitem } });
        } else {
            Config.field.set_tool("none", uitem.baseclass, new Hashtable() { { "user_item", uitem } });
        }
    }

    /**
     * Called when you click on unit unit-tab cell and the unit is usable.
     * @param uitem The unit player has clicked.
     */
    public void on_use(UserItem uitem) {
        // Cells get releasePress before the tool changes, and all cells are deselected at the end,
        // even when uitem is null.
        gameObject.BroadcastMessage("releasePress", SendMessageOptions.DontRequireReceiver);
        if(uitem != null) {
            set_tool(uitem);
        }

        if(on_unit_select != null) {
            on_unit_select.Invoke();
        }

        foreach(var item in _items) {
            item.selected = false;
        }
    }
    
    /**
     * Called when you click on unit unit-tab cell and if unit is not usable on battlefield.
     * @param uitem The unit player has clicked.
     */
    public void on_unuse(UserItem uitem) {
        on_clear_tool();
    }

    private void on_end_battle() {
        restore_end_btn_position();

        // Outside a real, ongoing attack the player goes home at once. Otherwise a confirmation
        // dialog is shown, and its OK runs end_battle.
        if(!Config.current_user.attacking || !AttackManager.Instance.is_real_attack) {
            Config.scene.return_home();
        } else {
            Hashtable data = new Hashtable();
            data.Add("title", LanguageManager.get_key("attack_alert_finish_battle_title"));
            data.Add("text", LanguageManager.get_key("attack_alert_finish_battle_text"));
            data.Add("on_ok", new SimpleDelegate(end_battle));
            data.Add("ok_label", LanguageManager.get_key("ok"));
            data.Add("cancel_label", LanguageManager.get_key("cancel"));
		    
		    AlertDialog.show_dialog(data);
        }

        // Registered on every press. The handler removes itself after the first return_home event.
        Config.request_queue.dispatcher.addEventListener("return_home", clear_unneeded_assets);
    }

    /// <summary>
    /// Called after return home. Automatically unloads unneeded assets.
    /// </summary>
    /// <param name="ev"></param>
    private void clear_unneeded_assets(SimpleEvent ev) {
        ResourcesManager.unload_unused_assets();
        Config.request_queue.dispatcher.removeEventListener("return_home", clear_unneeded_assets);
    }

    /// <summary>
    /// Called if player did not attcked, just watched battle records
    /// </summary>
    public void view_user_mode() {        
        
    }

    /// <summary>
    /// Set end battle btn to default position
    /// </summary>
    public void restore_end_btn_position() {
        
    }

    private void end_battle() {
        AttackManager.Instance.manual_end = true;
        // -1 keeps AttackTopPanel.refresh from redrawing the attack timer, because it only handles
        // positive times.
        Config.app_user.attack_time = -1;
        Config.scene.end_attack_user();
    }

    public void Reposition() {
        float width = Config.gui_manager.screen_virtual_width;
        // btn next -150
        if(Config.gui_manager.show_next_user_bt) {
            width = width - 150;
        }
        // The clip region is centred on the usable width. For example, a virtual width of 1024
        // with the next button shown gives 874, so the centre is x 437 and the size is 874 by 200.
        panel.baseClipRegion = new Vector4(width / 2, 50, width, 200);
    }

    /// <summary>
    /// Returns the first cell whose item has the tag, or null when none does.
    /// </summary>
    public UnitSelectorItem get_unit_cell_by_tag(string tag) {
        foreach(UnitSelectorItem unit in _items) {
            if(unit.item != null && unit.item.baseclass.tag == tag) {
                return unit;    
            }
        }
        return null;
    }
    
    public List<UserItem> get_all_user_items_by_tag(string tag) {
        List<UserItem> res = new List<UserItem>();
        foreach(UnitSelectorItem unit in _items) {
            if(unit.item != null && unit.item.baseclass.tag == tag) {
                res.Add(unit.item);
            }
        }
        return res;
    }

    /// <summary>
    /// item must be non-null. It ends up as the only enabled cell.
    /// </summary>
    public void disable_all_item_exept(UnitSelectorItem item) {
        foreach(UnitSelectorItem el in _items)
            el.disabled = true;
        item.disabled = false;
    }
    
    public void disable_all_items() {
        foreach(UnitSelectorItem el in _items)
            el.disabled = true;
    }
    
    public void enable_all_items() {
        foreach(UnitSelectorItem el in _items)
            el.disabled = false;
    }       
}
