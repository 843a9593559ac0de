/*
 * Shows the attack map: it creates one item per visible PvE level from PveManager, draws lines
 * from each level to the levels that require it, and lets the player pick a level to attack or
 * start a PvP search. init_dialog reads options from the param table and builds the items. show
 * either refreshes at once or, when PVE data is not loaded yet, hides the dialog and starts
 * loading, with on_pve_load refreshing afterwards. refresh updates item state, the star total and
 * the selected level, and on loaded refreshes it schedules centring of the scroll view until
 * centring succeeds. Quest state turns on a glowing, arrow-marked hint and chooses between a fake
 * and a real PvP search.
 */
#pragma warning disable 168,219,414

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class AttackDialog : GenericBaseDialog<AttackDialog> {
  public UIButtonMessage close_btn;
  public UIButtonMessage find_user;
  public UIButtonMessage attack;
  public UIButtonMessage attack_by_id;

  public UIInput attack_id;
  public UILabel tip_label;
  public UILabel tip2_label;
  public UILabel rating_label;
  public UILabel rating_value;
  public UILabel title;
  public UISprite m_button_glow;
  public UILabel loot_label;
  public UILabel loot_value;
  public UILabel stars_value;
  public GameObject panel;
  /// <summary>
  /// Maps each level's desc.key to its PveDialogItem. create_pve_items fills it, and it is used to
  /// resolve require keys, add up stars and toggle glows.
  /// </summary>
  private Hashtable key_to_item;
  /// <summary>
  /// Holds items in creation order for get_pve_item_by_number. In tutorial mode, the item that
  /// triggers the break is in key_to_item but not in this list.
  /// </summary>
  private List<PveDialogItem> items = new List<PveDialogItem>();
  /// <summary>
  /// Holds the only level id the tutorial leaves clickable; it is -1 until param pve_id sets it.
  /// </summary>
  private int tutor_pve_id = -1;
  private PveDialogItem selected_pve = null;
  bool is_tutorial = false;
  /// <summary>
  /// Names the level whose item gets a tutorial arrow and that counts toward centring even when it
  /// cannot be started; it is -1 by default.
  /// </summary>
  private int highlight_pve = -1;
  private bool pvp_only = false;
  public SimpleDelegate on_pve_select;
  private bool disable_shield_alert;
  private bool m_usingTutorialArrow = false;
  /// <summary>
  /// Set once the scroll view has been centred, so refresh schedules setupCentered only until then.
  /// </summary>
  bool sentered = false;

  public static string get_prefab_path() {
    return "Dialogs/AttackDialog";
  }

  public override void init_dialog(Hashtable param) {
    // The attack-by-id controls exist only in dev builds; elsewhere both the button and its input
    // are hidden.
    if (Config.is_dev)
      setup_button(attack_by_id, "on_attack_by_id");
    else {
      attack_by_id.gameObject.SetActive(false);
      attack_id.gameObject.SetActive(false);
    }

    // PvpBranch15Quest decides whether the search button glows: only while the quest is started,
    // not completable and not completed.
    QuestBase qb = QuestManager.get_quest_by_id(DataListBase<QuestsList, QuestBaseclass>.get_by_name("PvpBranch15Quest").class_id);

    if (qb.started && !qb.can_complete && !qb.complited) {
      this.m_button_glow.gameObject.SetActive(true);
      TweenParms flash = new TweenParms();
      Color glow_color = this.m_button_glow.color;
      glow_color.a = 0.2f;
      flash.NewProp("color", glow_color);
      // The Yoyo loop fades the glow to alpha 0.2 and back over 1 second each way, repeating
      // Int32.MaxValue times.
      flash.Loops(Int32.MaxValue, LoopType.Yoyo);
      HOTween.To(this.m_button_glow, 1f, flash);

      this.m_usingTutorialArrow = true;
      // Hooking on_pve_load to on_active repeats the arrow and the refresh whenever on_active is
      // raised, not only after a PVE load.
      on_active += delegate {
        on_pve_load();
      };
    } else {
      this.m_usingTutorialArrow = false;
      this.m_button_glow.gameObject.SetActive(false);
    }
    title.text = LanguageManager.get_key("attack_dialog_attack");
    setup_button(find_user, "on_search", LanguageManager.get_key("attack_dialog_find_player"), "text");
    setup_button(close_btn, "close");
    setup_button(attack, "on_attack", LanguageManager.get_key("attack_dialog_attack"), "text");
    // param may be null; all options then keep their defaults.
    if (param != null) {
      is_tutorial = param.ContainsKey("tutorial");
      if (is_tutorial) {
        // A tutorial param needs an int pve_id: a missing key gives null, and unboxing null to int
        // throws.
        tutor_pve_id = (int)param["pve_id"];
        // Only the UIButtonMessage components are disabled, so the search and close buttons stay
        // visible but send no message.
        find_user.enabled = false;
        close_btn.enabled = false;
      }
      if (param.ContainsKey("pvp_only")) {
        pvp_only = true;
      }
      if (param.ContainsKey("disable_shield_alert")) {
        disable_shield_alert = true;
      }
      if (param.ContainsKey("disable_close_button")) {
        this.close_btn.enabled = false;
      }
      if (param.ContainsKey("highlight_pve")) {
        highlight_pve = (int)param["highlight_pve"];
      }
    }
    // The attack button stays hidden until a level is clicked and on_pve_click finds it startable.
    attack.gameObject.SetActive(false);
    tip_label.text = LanguageManager.get_key("attack_dialog_tip");
    loot_label.text = LanguageManager.get_key("attack_dialog_loot");
    rating_label.text = LanguageManager.get_key("attack_dialog_your_rating");
    rating_value.text = Config.app_user.rating.ToString();

    // Items are created once here; later refresh calls only update them.
    create_pve_items();

    loot_value.text = "0";
    realign();
  }
  private void check_pvp_avaliability() {
    // PvP search is offered only after the PVE level with id 3 is completed, and the second tip
    // text matches whichever case applies.
    bool can_start = PveManager.pve_by_id(3).completed; // pve3
    find_user.gameObject.SetActive(can_start);

    if (can_start) {
      tip2_label.text = LanguageManager.get_key("attack_dialog_tip2");
    } else {
      tip2_label.text = LanguageManager.get_key("attack_dialog_tip2_no_pvp");
    }
  }

  /// <summary>
  /// Scrolls the map so the rightmost level that is startable or highlighted sits near the
  /// horizontal centre. For example, with that level at x 1500, a clip width of 800 and a content
  /// width of 3000, minX is 1500 - 400 = 1100 and the drag amount is 1100 / (3000 - 800) = 0.5.
  /// </summary>
  void setupCentered()
  {
    float minX = 0.0f;
    UIPanel panelDialog = panel.GetComponent<UIPanel>();
    UIScrollView scrollView = panel.GetComponent<UIScrollView>();
    // Without a UIScrollView on the panel, centring is skipped and sentered stays false, so every
    // loaded refresh schedules it again.
    if (!scrollView)
      return;
    foreach (UserPve desc in  PveManager.all_pves()) {
      if (PveManager.can_start_pve(desc) || desc.level_id == highlight_pve) {
        minX = Mathf.Max(minX,desc.x);
      }
    }
    {
      UnityEngine.Bounds bounds = scrollView.bounds;
      // Subtracting half the clip width puts the level in the middle, and clamping at 0 keeps
      // levels near the left edge from giving a negative drag.
      minX = Mathf.Max(0, minX - panelDialog.finalClipRegion.z / 2.0f);
      float size = bounds.extents.x * 2 - panelDialog.finalClipRegion.z;
      scrollView.SetDragAmount(minX / size, 0, false);
      sentered = true;
    }
  }

  /// <summary>
  /// Each call adds another hide handler to on_hide and on_close. It also starts a coroutine on the
  /// gui manager rather than on this dialog, which hides the arrow after 4 seconds.
  /// </summary>
  private void show_arrow_for(GameObject obj, float margin_x, float margin_y, float rot) {
    on_hide += delegate { TutorialArraowManager.hide_arrow(); };
    on_close += delegate { TutorialArraowManager.hide_arrow(); };
    TutorialArraowManager.show_arrow_for(obj, margin_x, margin_y, rot);
    Config.gui_manager.StartCoroutine(hide_arrow());
  }

  IEnumerator hide_arrow() {
    yield return new WaitForSeconds(4f);
    TutorialArraowManager.hide_arrow();
  }

  /// <summary>
  /// While PVE data loads, the dialog is deactivated and marked as loading, and on_pve_load later
  /// runs refresh.
  /// </summary>
  public override void show() {
    if (!PveManager.loaded) {
      PveManager.load(on_pve_load);
      gameObject.SetActive(false);
      is_loading = true;
    } else {
      refresh();
    }
  }

  void on_pve_load() {
    if (m_usingTutorialArrow) {
      show_arrow_for(this.m_button_glow.gameObject, -120f, 0f, 0f);
    }
    refresh();
  }

  public override void Start() {
    base.Start();
    realign();
  }

  private void realign() {
  }

  public override void refresh() {
    if (PveManager.loaded) {
      is_loading = false;
      // This reactivates a dialog that show hid, but only while it is still the current dialog, so
      // a dialog replaced during loading stays hidden.
      if (!gameObject.activeSelf && Config.gui_manager.get_current_dialog() is AttackDialog) {
        gameObject.SetActive(true);
      }
    }

    UILabel cost_label = find_user.transform.Find("cost").GetComponent<UILabel>();
    // The search cost is indexed by HQ level minus one, so HQ level 1 reads search_costs[0].
    cost_label.text = SharedConfig.search_costs[(int) Config.app_user.hq_level - 1].ToString();
    update_pve_items();
    // Running the click handler again on the selected item refreshes its glow, attack button and
    // loot after the item data has changed.
    if (selected_pve != null) {
      on_pve_click(selected_pve);
    }
    if (PveManager.loaded) {
      if(!sentered)
        base.Invoke("setupCentered",0);
      check_pvp_avaliability();
    }
  }

  private void on_search() {
    // With an active shield, the player is first warned through AlertDialog. Its OK callback runs
    // random_user, while Cancel only closes the alert.
    if (!disable_shield_alert && Config.app_user.shield_time > 0) {
      Hashtable param = new Hashtable();
      param.Add("title", LanguageManager.get_key("shield_down_dialog_title"));
      param.Add("text", LanguageManager.get_key("shield_down_dialog_text"));
      param.Add("on_ok", new SimpleDelegate(random_user));
      param.Add("ok_label", LanguageManager.get_key("shield_down_dialog_ok"));
      param.Add("cancel_label", LanguageManager.get_key("shield_down_dialog_cancel"));
      GenericBaseDialog<AlertDialog>
      .show_dialog(param);
    } else {
      random_user();
    }
  }

  private void random_user() {

    // While PvpBranch64Quest is started but not yet completable or completed, the search launches
    // a fake PvP match instead of a real random opponent; each path logs its own first-session
    // event.
    QuestBase qb = QuestManager.get_quest_by_id(DataListBase<QuestsList, QuestBaseclass>.get_by_name("PvpBranch64Quest").class_id);

    if (qb.started && !qb.can_complete && !qb.complited) {
      FirstSessionManager.track_event("fake_pvp_init");
      Config.scene.fake_pvp();
    } else {
      FirstSessionManager.track_event("pvp_init");
      Config.scene.random_user();
    }
  }

  private void create_pve_items() {
    key_to_item = new Hashtable();
    var pve_prefab = ResourcesManager.GetPrefab("UIItems/PveDialogItem") as GameObject;

    // Hidden levels get no item, no map entry and no lines.
    foreach (UserPve desc in  PveManager.all_pves()) {
      if (desc.hidden)
        continue;
      GameObject item = NGUITools.AddChild(panel, pve_prefab);
      PveDialogItem controller = item.GetComponent<PveDialogItem>();
      controller.init(desc, this);
      if (highlight_pve == desc.level_id) {
        show_arrow_for(controller.gameObject, 0, 40, 270);
      }
      key_to_item[desc.key] = controller;

      // In tutorial mode, all levels except the tutorial one are shown but not clickable. Creation
      // stops at the first such level with an id above 5, after it has been added to key_to_item
      // but before it is added to items.
      if (is_tutorial && desc.level_id != tutor_pve_id) {
        controller.show_btn.enabled = false;
        if (desc.level_id > 5) break;
      }
      // pvp_only disables each item's collider, so levels cannot be selected.
      if (pvp_only) {
        controller.collider.enabled = false;
      }
      items.Add(controller);
    }

    // draw lines
    var line_prefab = ResourcesManager.GetPrefab("UIItems/PveLineStraight") as GameObject;
    // One straight line is created for each requirement, running from the required level's item to
    // the item that needs it.
    foreach (DictionaryEntry entry in  key_to_item) {
      string[] requires = (entry.Value as PveDialogItem).data.require;
      PveDialogItem to = entry.Value as PveDialogItem;
      foreach (string req_key in requires) {
        PveDialogItem from = key_to_item[req_key] as PveDialogItem;
        GameObject line = NGUITools.AddChild(panel, line_prefab);
        PveLineStraight controller = line.GetComponent<PveLineStraight>();
        controller.set_from_to(from, to);
      }
    }
  }

  private void update_pve_items() {
    int all_stars = 0;

    foreach (DictionaryEntry entry in  key_to_item) {
      PveDialogItem controller = entry.Value as PveDialogItem;
      controller.refresh();
      all_stars += (int)controller.data.stars;
    }

    // Shows the star total against a maximum of 3 per mapped level; for example, 10 stars over 5
    // levels reads 10/15.
    stars_value.text = all_stars.ToString() + "/" + (key_to_item.Count * 3).ToString();
  }

  /// <summary>
  /// Clears the attack units panel and closes the load screen, then waits 1 second before
  /// load_pve_user starts the selected level and closes this dialog.
  /// </summary>
  private void on_attack() {
    Config.gui_manager.attack_units_panel.clear_inventory();
    Config.scene.load_screen.close();
    Invoke("load_pve_user", 1f);
  }
  private void load_pve_user() {
    Config.scene.load_pve_user(selected_pve.data.level_id);
    close();
  }

  /// <summary>
  /// Only the clicked item glows. The attack button shows only if both PveManager.can_start_pve and
  /// can_start_friends accept the level, and the loot label shows its available money. The optional
  /// on_pve_select callback runs last.
  /// </summary>
  public void on_pve_click(PveDialogItem item) {
    foreach (DictionaryEntry entry in key_to_item) {
      PveDialogItem pve_item = entry.Value as PveDialogItem;
      pve_item.glow.SetActive(pve_item == item);
    }

    this.selected_pve = item;
    this.attack.gameObject.SetActive(PveManager.can_start_pve(item.data) && PveManager.can_start_friends(item.data));
    loot_value.text = StringHelper.format_cost((int)item.data.avaliable_money, " ");
    if (on_pve_select != null) {
      on_pve_select();
    }

  }

  public override bool IsFullScreen { get { return true; } }

  /// <summary>
  /// number is a position in items by creation order, not a level id; an index past the end throws.
  /// </summary>
  public PveDialogItem get_pve_item_by_number(int number) {
    return items[number];
  }

  /// <summary>
  /// This dev-only path passes any non-empty id from the input straight to attack_user.
  /// </summary>
  private void on_attack_by_id() {
    string id = this.attack_id.value;
    if (!String.IsNullOrEmpty(id)) {
      Config.scene.attack_user(id);
    }
  }
}
