/*
 * Builds the row of action buttons shown above a selected field object and routes each click to
 * the object, to the server request queue or to a dialog. init stores the object and starts an
 * empty button list. Each add method appends one button, sometimes filling its cost or count label
 * first, and then calls refresh. refresh hides every child button and shows the listed ones in a
 * centred row. Most click handlers end by setting the field tool to "none". Update hides the menu
 * once it has no object, and it drops the heal button when no hero needs healing.
 */
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class ObjectMenu : BaseGuiElement {
	
	public UIButtonMessage reactivate_mines_btn;
	public UIButtonMessage collect_btn;
	public UIButtonMessage collect_bonus_btn;
	public UIButtonMessage upgrade_btn;
	public UIButtonMessage finish_build_btn;
	public UIButtonMessage info_btn;
	public UIButtonMessage train_btn;
	public UIButtonMessage research_btn;
	public UIButtonMessage deploy_btn;
	public UIButtonMessage skill_selection_btn;
	public UIButtonMessage remove_btn;
	public UIButtonMessage cancel_btn;
	public UIButtonMessage clan_btn;
	public UIButtonMessage call_help_btn;
	public UIButtonMessage finish_produce_btn;
	public UIButtonMessage boost_btn;
	public UIButtonMessage charge_btn;
	public UIButtonMessage train_hero_btn;
	public UIButtonMessage heal_hero_btn;
	public UIButtonMessage charge_full_btn;
	public UIButtonMessage boost_barracks_btn;
	public UIButtonMessage use_item_btn;
	
	/// <summary>
	/// The wall-row buttons are listed only by add_highlight_row_walls and add_mass_move_buttons.
	/// </summary>
	public UIButtonMessage highlight_all_row_walls;
	
	public UIButtonMessage upgrade_row_walls;
	public UIButtonMessage rotate_row_walls;
	
	/// <summary>
	/// Optional callback; on_deploy invokes it last, after deploy mode and the deploy tool are set,
	/// and skips it when it is null.
	/// </summary>
	public SimpleDelegate on_deploy_clicked;
	
	/// <summary>
	/// Buttons to show, in left-to-right order. It is created only in init, so init must run before
	/// Start or any add, clear or refresh call.
	/// </summary>
	private List<UIButtonMessage> _buttons;
	
	private float _click_timer;

	protected ObjectBase _object;
	
	public static float MENU_TIMEOUT = 10;
	
	/// <summary>
	/// Gathered with inactive children included, so refresh can switch off every button under the
	/// menu, not just the visible ones.
	/// </summary>
	private UIButtonMessage[] _all_buttons;

    /// <summary>
    /// The item chosen in add_use_item_button, kept for when the use-item button is clicked.
    /// </summary>
    private Baseclass _use_item_bc;

    public void OnEnable() {
		_all_buttons = GetComponentsInChildren<UIButtonMessage> (true);	
	}
	
	/// <summary>
	/// Pairs each button with the name of the handler below that it calls and with its localized
	/// caption.
	/// </summary>
	public override void Start () {	
		setup_button (collect_btn, "on_collect", LanguageManager.get_key ("object_menu_btn_collect"), "text");
		setup_button (collect_bonus_btn, "on_collect_bonus", LanguageManager.get_key ("object_menu_btn_collect"), "text");
		setup_button (info_btn, "on_info", LanguageManager.get_key ("object_menu_btn_info"), "text");
		setup_button (upgrade_btn, "on_upgrade", LanguageManager.get_key ("object_menu_btn_upgrade"), "text");
		setup_button (finish_build_btn, "on_finish_build", LanguageManager.get_key ("object_menu_btn_finish_build"), "text");
		setup_button (train_btn, "on_train", LanguageManager.get_key ("object_menu_btn_train"), "text");
		setup_button (research_btn, "on_research", LanguageManager.get_key ("object_menu_btn_research"), "text");
		setup_button (deploy_btn, "on_deploy", LanguageManager.get_key ("object_menu_btn_deploy"), "text");
		setup_button (skill_selection_btn, "on_select_skills", LanguageManager.get_key ("select_skills"), "text");
		setup_button (remove_btn, "on_remove", LanguageManager.get_key ("object_menu_btn_remove"), "text");
		// The cancel button keeps whatever handler name it already has; add_cancel_button and
		// add_cancel_buy_button overwrite it later.
		setup_button (cancel_btn, cancel_btn.functionName, LanguageManager.get_key ("object_menu_btn_cancel"), "text");
		setup_button (clan_btn, "on_clan", LanguageManager.get_key ("object_menu_btn_clan"), "text");
		setup_button (call_help_btn, "on_call_help", LanguageManager.get_key ("object_menu_btn_call_help"), "text");
		setup_button (finish_produce_btn, "on_finish_produce", LanguageManager.get_key ("object_menu_btn_finish_build"), "text");
		setup_button (boost_btn, "on_boost", LanguageManager.get_key ("object_menu_btn_boost"), "text");
		setup_button (charge_btn, "on_charge", LanguageManager.get_key ("object_menu_btn_charge"), "text");
		setup_button (train_hero_btn, "on_train_hero", LanguageManager.get_key ("object_menu_btn_train_hero"), "text");
		setup_button (heal_hero_btn, "on_heal_hero", LanguageManager.get_key ("object_menu_btn_heal_hero"), "text");
		setup_button (charge_full_btn, "on_charge_full", LanguageManager.get_key ("object_menu_btn_charge_full"), "text");
		setup_button (boost_barracks_btn, "on_boost_barracks", LanguageManager.get_key ("object_menu_btn_boost_barracks"), "text");
        setup_button(use_item_btn, "on_use_item_btn", LanguageManager.get_key("object_menu_btn_use_item"), "text");
        setup_button(reactivate_mines_btn, "on_reactivate_mines_btn", LanguageManager.get_key("object_menu_reactivate_mines"), "text");
        setup_button(highlight_all_row_walls, "on_highlight_all_row_walls", LanguageManager.get_key("object_menu_highlight_all_row_walls"), "text");
        setup_button(upgrade_row_walls, "on_upgrade_row_walls", LanguageManager.get_key("object_menu_upgrade_row_walls"), "text");
        setup_button(rotate_row_walls, "on_rotate_row_walls", LanguageManager.get_key("object_menu_on_rotate_row_walls"), "text");
        refresh (true);
	}
	
	/// <summary>
	/// Uses the same keys as Start, so a button added there needs its line here too.
	/// </summary>
	public override void update_language(){
		update_button_text (collect_btn,  LanguageManager.get_key ("object_menu_btn_collect"), "text");
		update_button_text (collect_bonus_btn,  LanguageManager.get_key ("object_menu_btn_collect"), "text");
		update_button_text (info_btn,  LanguageManager.get_key ("object_menu_btn_info"), "text");
		update_button_text (upgrade_btn,  LanguageManager.get_key ("object_menu_btn_upgrade"), "text");
		update_button_text (finish_build_btn,  LanguageManager.get_key ("object_menu_btn_finish_build"), "text");
		update_button_text (train_btn,  LanguageManager.get_key ("object_menu_btn_train"), "text");
		update_button_text (research_btn,  LanguageManager.get_key ("object_menu_btn_research"), "text");
		update_button_text (deploy_btn,  LanguageManager.get_key ("object_menu_btn_deploy"), "text");
		update_button_text (skill_selection_btn,  LanguageManager.get_key ("select_skills"), "text");
		update_button_text (remove_btn,  LanguageManager.get_key ("object_menu_btn_remove"), "text");
		update_button_text (cancel_btn,  LanguageManager.get_key ("object_menu_btn_cancel"), "text");
		update_button_text (clan_btn,  LanguageManager.get_key ("object_menu_btn_clan"), "text");
		update_button_text (call_help_btn,  LanguageManager.get_key ("object_menu_btn_call_help"), "text");
		update_button_text (finish_produce_btn,  LanguageManager.get_key ("object_menu_btn_finish_build"), "text");
		update_button_text (boost_btn,  LanguageManager.get_key ("object_menu_btn_boost"), "text");
		update_button_text (charge_btn,  LanguageManager.get_key ("object_menu_btn_charge"), "text");
		update_button_text (train_hero_btn,  LanguageManager.get_key ("object_menu_btn_train_hero"), "text");
		update_button_text (heal_hero_btn,  LanguageManager.get_key ("object_menu_btn_heal_hero"), "text");
		update_button_text (charge_full_btn,  LanguageManager.get_key ("object_menu_btn_charge_full"), "text");
		update_button_text (boost_barracks_btn,  LanguageManager.get_key ("object_menu_btn_boost_barracks"), "text");
        update_button_text(use_item_btn, LanguageManager.get_key("object_menu_btn_use_item"), "text");
        update_button_text(reactivate_mines_btn, LanguageManager.get_key("object_menu_reactivate_mines"), "text");
        update_button_text(highlight_all_row_walls, LanguageManager.get_key("object_menu_highlight_all_row_walls"), "text");
        update_button_text(upgrade_row_walls, LanguageManager.get_key("object_menu_upgrade_row_walls"), "text");
        update_button_text(rotate_row_walls, LanguageManager.get_key("object_menu_on_rotate_row_walls"), "text");
	}


	public ObjectBase obj{
		get{
			return _object;
		}
    }
		
	public void add_info_button(){
		_buttons.Add (info_btn);
		refresh(true);
	}

    /// <summary>
    /// Writes the price into the button's "cost" child before listing it, so the label is filled
    /// when refresh shows it.
    /// </summary>
    public void add_reactivate_mines_button(int _price)
    {
        _buttons.Add(reactivate_mines_btn);
        UILabel cost_label = reactivate_mines_btn.transform.Find("cost").GetComponent<UILabel>();
        cost_label.text = StringHelper.format_cost(_price);
        refresh(true);
    }
	
	public void add_collect_button(){
		_buttons.Add (collect_btn);
		refresh (true);
	}
		
	public void add_cancel_button(){
		// The cancel button is shared, and its handler name is swapped so the same widget calls
		// on_cancel here and on_cancel_buy in add_cancel_buy_button.
		cancel_btn.functionName = "on_cancel";
		_buttons.Add (cancel_btn);
		refresh (true);
	}
	
	public void add_cancel_buy_button(){
		cancel_btn.functionName = "on_cancel_buy";
		_buttons.Add (cancel_btn);
		refresh(true);
	}

    void on_cancel_buy() {
        Config.field.set_tool("none");
    }
	
	public void add_upgrade_button(int upgrade_cost){
		UILabel cost_label = upgrade_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (upgrade_cost);
				
		_buttons.Add (upgrade_btn);	
		refresh (true);			
	}
	
	public void add_remove_button(int remove_cost){
		UILabel cost_label = remove_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (remove_cost);

		// A cost of zero or below hides the cost label but still lists the button.
		bool have_reward = remove_cost > 0;
		cost_label.gameObject.SetActive(have_reward);
		
		_buttons.Add (remove_btn);
		refresh (true);
	}
	
	public void add_finish_build_button(int finish_cost){
		update_finish_build_buttom (finish_cost);
				
		_buttons.Add (finish_build_btn);	
		refresh (true);			
	}
	
	/// <summary>
	/// Callable alone to rewrite the shown price without adding the button a second time.
	/// </summary>
	public void update_finish_build_buttom(int finish_cost){
		UILabel cost_label = finish_build_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (finish_cost);
	}
	
	public void add_charge_button(int charge_cost){
		UILabel cost_label = charge_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (charge_cost);
		
		_buttons.Add (charge_btn);
		refresh (true);
	}
	
	public void add_charge_full_button(int charge_cost){
		UILabel cost_label = charge_full_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (charge_cost);
		
		_buttons.Add (charge_full_btn);
		refresh (true);
	}
	
	public void add_boost_button(int boost_cost){
		UILabel cost_label = boost_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (boost_cost);
		
		_buttons.Add (boost_btn);
		refresh (true);
	}
	
	public void add_boost_barracks_button(int boost_cost){
		UILabel cost_label = boost_barracks_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (boost_cost);
		
		_buttons.Add (boost_barracks_btn);
		refresh (true);
	}
	
	public void add_finish_produce_button(int finish_cost){
		update_finish_produce_buttom (finish_cost);
		
		_buttons.Add (finish_produce_btn);	
		refresh (true);			
	}
	
	public void update_finish_produce_buttom(int finish_cost){
		UILabel cost_label = finish_produce_btn.transform.Find ("cost").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost (finish_cost);
	}
	
	public void add_train_button(){
		_buttons.Add (train_btn);
		refresh (true);
	}
	
	public void add_train_hero_button(){
		_buttons.Add (train_hero_btn);
		refresh (true);
	}
	
	public void add_heal_hero_button(){
		_buttons.Add (heal_hero_btn);
		refresh (true);
	}
	
	public void add_research_button(){
		_buttons.Add (research_btn);
		refresh (true);
	}
	
	public void add_deploy_button(){
		_buttons.Add (deploy_btn);
		refresh (true);
	}

    public void add_skill_selection_button() {
        _buttons.Add(skill_selection_btn);
        refresh(true);
    }
	
	public void add_clan_button(){
		_buttons.Add (clan_btn);
		refresh (true);
	}
	
	public void add_call_help_button(){
		_buttons.Add (call_help_btn);
		refresh (true);
	}
	
	/// <summary>
	/// The button is deactivated by hand because refresh only activates the buttons that are still
	/// listed.
	/// </summary>
	public void remove_call_help_button(){
		_buttons.Remove (call_help_btn);
		call_help_btn.gameObject.SetActive (false);
		refresh (true);
	}
	
	/// <summary>
	/// The count is the object's output truncated to int, and exactly one of the two currency icons
	/// is shown.
	/// </summary>
	public void add_collect_bonus_button(bool is_gold){
		_buttons.Add (collect_bonus_btn);
		UILabel cost_label = collect_bonus_btn.transform.Find ("count").GetComponent<UILabel> ();
		cost_label.text = StringHelper.format_cost ((int)_object.output);
		GameObject icon_money = collect_bonus_btn.transform.Find ("icon_money").gameObject;
		GameObject icon_gold = collect_bonus_btn.transform.Find ("icon_gold").gameObject;
		icon_money.SetActive(!is_gold);
		icon_gold.SetActive(is_gold);
		refresh (true);
	}

    /// <summary>
    /// The button is listed only when the user owns at least one of the item. Unlike the other add
    /// methods it does not call refresh, so it appears at the next refresh.
    /// </summary>
    public void add_use_item_button(Baseclass item_bc) {
        _use_item_bc = item_bc;
        UILabel count_label = use_item_btn.transform.Find("count").GetComponent<UILabel>();

        UserItem user_item = ItemsManager.by_id(item_bc.class_id);
        // A missing user item counts as zero, which leaves the button out.
        int item_count = user_item != null ? (int)user_item.count : 0;

        if (item_count > 0) {
            _buttons.Add(use_item_btn);
            count_label.text = "x" + item_count;
            IconInstaller icon_ii = use_item_btn.transform.Find("icon").GetComponent<IconInstaller>();
            icon_ii.depth = 2;
            icon_ii.reliativeWidth = 58;
            icon_ii.SetupIcon(item_bc.shop_icon,Config.gui_manager.icons_atlas);
        }
    }
	
	public void add_highlight_row_walls() {
		_buttons.Add (highlight_all_row_walls);
		refresh (true);
	}
		
	/// <summary>
	/// Fills the cancel button's upper label only while the field tool is an MBuyTool; otherwise
	/// the label gets an empty string. Example: limit 5 and 3 cached objects with the tag pass "2"
	/// as the remaining count.
	/// </summary>
	public void UpdateCancelBuyButton(){
		if(!_object) return;
		int limit = LimitationManager.get_limit(_object.base_class.tag);
		int count = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, _object.base_class.tag);
		setup_button(cancel_btn, cancel_btn.functionName,
        	Config.field.tool is MBuyTool ? LanguageManager.get_key("cancel_button_upper_text",
                (limit - count).ToString(), _object.base_class.name, limit.ToString()) : string.Empty,
            "text_upper");
	}

	/// <summary>
	/// With show_all false, buttons keep their active state and are only moved.
	/// </summary>
	public void refresh(bool show_all = true){
		UpdateCancelBuyButton();
		// Cancels the parent's local x offset and puts the menu 68 units up.
		transform.localPosition = new Vector3(-transform.parent.localPosition.x, 68f, 0f);
				
		if (show_all) {
			for (var i = 0; i < _all_buttons.Length; i++) {
				_all_buttons [i].gameObject.SetActive (false);				
			}	
			finish_produce_btn.gameObject.SetActive(false);	
		}
		
		float delta_x = 106f;
		int counter = 0;
		foreach (UIButtonMessage _btn in _buttons) {
			// Centres the row on x = 0 with 106 units between buttons. Example with 3 buttons:
			// (0-1)*106 = -106, then 0, then 106; with 2 buttons the positions are -53 and 53.
			var pos_x = ((counter - (_buttons.Count - 1) * 0.5f) * delta_x);
			
			if (show_all) {
				_btn.gameObject.SetActive (true);
			}
            _btn.transform.localPosition = new Vector3(pos_x, 0, 0);
            // DontRequireReceiver lets buttons without a refreshPosition handler pass silently.
            _btn.SendMessage("refreshPosition", SendMessageOptions.DontRequireReceiver);
			counter++;
        }
    }
	
	/// <summary>
	/// Replaces the object and starts a new empty list; buttons from an earlier object are dropped.
	/// </summary>
	public void init(ObjectBase obj){
		_object = obj;
		_buttons = new List<UIButtonMessage> ();
	}
	
	public void hide(){
		gameObject.SetActive(false);
	}
	
	public void show(){
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// With an empty list, refresh just hides every button.
	/// </summary>
	public void clear(){
		_buttons.Clear();
		refresh (true);
	}

    public void Update() {
        if (_object == null) {
            this.hide();
            return;
        }

        // While the tutorial runs, the click time and the heal-button check are both skipped.
        if (TutorialManager.tutorial_active) { return; }
        
        if (Input.GetMouseButtonDown(0)) {
            _click_timer = Time.time;
        }

        // Специальный случай для обновления кнопки лечения героев
        if (heal_hero_btn.gameObject.activeSelf && !HeroesManager.heroes_need_heal()) {
            // Removes the heal button from the list as well, so refresh does not show it again.
            heal_hero_btn.gameObject.SetActive(false);
            _buttons.Remove(heal_hero_btn);
            this.refresh();
        }
    }

	/// <summary>
	/// Walls are cancelled with no confirmation step. For other objects, a confirmation dialog is
	/// opened and the request is sent only from its OK callback. The tool is reset either way.
	/// </summary>
	private void on_cancel(){
		if(!obj.is_wall)
			{
				Hashtable data = new Hashtable();
				data.Add("title", LanguageManager.get_key("building_cancel_production_title"));
				data.Add("text", LanguageManager.get_key("building_cancel_production_warning"));
				data.Add("on_ok", new SimpleDelegate(on_confirm_cancel));
				GenericBaseDialog<AlertDialog>.show_dialog(data);
			}
		Config.field.set_tool("none");	
	}
	
	/// <summary>
	/// Sends "upgrade" as 1 when the object's base class level is above 0, else 0.
	/// </summary>
	private void on_confirm_cancel(){
        Config.request_queue.add_queued_command("cancel_construction", new Hashtable() { 
            { "object_id", _object.id },
            { "upgrade", (_object.base_class.level > 0 ? 1 : 0) }
        });
	}
	
	private void on_info(){
		_object.show_info_window();
	}
	
	/// <summary>
	/// Assumes the object is a BuildingBase and opens its info window with true.
	/// </summary>
	private void on_upgrade(){
		(_object as BuildingBase).show_info_window(true);
		Config.field.set_tool("none");
	}
	
	private void on_clan(){
		(_object as BuildingBase).show_window();
		Config.field.set_tool("none");
	}
	
	private void on_finish_produce(){	
		_object.finish_produce();
		Config.field.set_tool("none");
	}
	
	/// <summary>
	/// No request is queued unless calced_end_time is above 0. The gold amount is worked out from
	/// those remaining seconds.
	/// </summary>
	private void on_finish_build() {
	    if (_object.calced_end_time > 0) {
	        Config.request_queue.add_queued_command("finish_build", new Hashtable() { { "object_id", _object.id }, { "gold", CostsManager.get_gold_for_seconds_bld(_object.calced_end_time) } });
		}
		Config.field.set_tool("none");
	}

    /// <summary>
    /// Output is truncated to int, so less than 1 sends nothing.
    /// </summary>
    void on_collect() {
        if ((int)_object.output > 0) {
            Config.request_queue.add_queued_command("pick", new Hashtable() { { "object_id", _object.id }, { "count", (int)_object.output } });
        }
        Config.field.set_tool("none");
    }
	
	private void on_charge(){
		(_object as ChargableTurretBase).TryCharge();
		Config.field.set_tool("none");
	}
	
	private void on_charge_full(){	
		(_object as ChargableTurretBase).TryCharge(true);
		Config.field.set_tool("none");
	}
	
	private void on_boost(){
		(_object as ExtractorBase).boost();
		Config.field.set_tool("none");
	}
	
	private void on_boost_barracks(){
		(_object as UnitsFactoryBase).boost();
		Config.field.set_tool("none");
	}

	private void on_remove(){
		_object.on_remove();
		Config.field.set_tool("none");	
	}
	
	private void on_collect_bonus(){
		(_object as BonusObjectBase).pick();
		Config.field.set_tool("none");
	}
	
	private void on_train(){
		(_object as BuildingBase).show_window();
		Config.field.set_tool("none");
	}
	
	private void on_train_hero(){
		(_object as BuildingBase).show_window();
		Config.field.set_tool("none");
	}
	
	/// <summary>
	/// Picks the user hero with the smallest RestingTime; with strict &lt; the first of equal
	/// heroes wins. With no heroes, no dialog opens.
	/// </summary>
	private void on_heal_hero(){
		HeroItem hero = null;
		float min_heal_time = float.MaxValue;
		foreach(HeroItem hite in HeroesManager.user_heroes()) {
            if (hite.RestingTime < min_heal_time) {
				hero = hite;
                min_heal_time = hite.RestingTime;
			}	
		}
		if(hero != null)
			hero.show_heal_dialog();	
		Config.field.set_tool("none");
	}
	
	/// <summary>
	/// Opens the same building window as on_train.
	/// </summary>
	private void on_research(){
		on_train();
	}
	
	/// <summary>
	/// Unlike most handlers, this one switches to the deploy tool instead of clearing the tool.
	/// </summary>
	private void on_deploy(){
		DefenceUnitsManager.start_deploy();
		Config.mode = StageMode.MODE_DEPLOY;
		Config.field.set_tool("deploy_tool");
		if (on_deploy_clicked != null) {
			on_deploy_clicked ();
		}
	}
	
	/// <summary>
	/// Assumes the object is a ClanHallBuildingBase, and it leaves the current tool unchanged.
	/// </summary>
	private void on_call_help() {
		(_object as ClanHallBuildingBase).call_help();
	}
	
	private void on_use_item_btn() {
        (_object as BuildingBase).use_item(_use_item_bc);
		Config.field.set_tool("none");
	}

    void on_select_skills() {
        Hashtable data = new Hashtable();
        data["units"] = UnitsCapacityManager.get_available_units().ToArray();
        GenericBaseDialog<SelectSkillsDialog>.show_dialog(data);
    }

    #region mines reactivate

    public void on_reactivate_mines_btn()
    {
        Singleton<MinesRechargeManager>.Instance.reactivate_mines();
    }

    #endregion

    #region walls moving

    void on_highlight_all_row_walls() {
        Singleton<WallFieldManager>.Instance.select_row(_object as WallBase);
    }

    /// <summary>
    /// The rotate button is always listed; the upgrade button is added after it only when the total
    /// cost is above 0.
    /// </summary>
    public void add_mass_move_buttons(int total_upgrade_cost) {
        _buttons.Add(rotate_row_walls);
        if (total_upgrade_cost > 0) {
            UILabel cost_label = upgrade_row_walls.transform.Find("cost").GetComponent<UILabel>();
            cost_label.text = StringHelper.format_cost(total_upgrade_cost);
            _buttons.Add(upgrade_row_walls);
        }

        refresh(true);
    }

    void on_upgrade_row_walls() {
        Singleton<WallFieldManager>.Instance.upgrade_selected_walls();
    }

    /// <summary>
    /// Acts only while the current tool is a WallsMoveTool; otherwise it logs a warning and resets
    /// the tool.
    /// </summary>
    void on_rotate_row_walls() {
        if (Config.field.tool is WallsMoveTool) {
            ((WallsMoveTool)Config.field.tool).rotate_walls();
        } else {
            Debug.LogWarning("Something go wrong");
            Config.field.reset_tool();
        }
    }

    #endregion
}
