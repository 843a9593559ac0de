/*
 * Shows the player's money and gold totals in the HUD, wires the shop, events and bonus-quest
 * buttons, and animates a money progress bar toward the money-to-capacity ratio. refresh reads the
 * user data from Config and sets button visibility. When the bar differs from the new ratio,
 * refresh resets the interpolation endpoints and raises a flag. Update then advances the bar each
 * frame until it matches. Start calls update_language, which calls refresh and then sets the
 * tooltips, so the first display happens at start.
 */
using System;
using System.Collections;
using UnityEngine;
using socialapi;

public class PlayerResourcePanel : BaseGuiElement
{
	public UICounter resource1;
	public UICounter resource2;
	public UILabel max_resource1;
	public UILabel capacity;
	public GameObject capacity_contanier;
	public UIButtonMessage buy_resource2;
	public UIButtonMessage buy_essence;
	public UIButtonMessage skip_tutorials_bt;
	public UIButtonMessage btn_bonus_quest;
	public UIButtonMessage btn_events;
	public UIGrid events_button_grid;

	public UIProgressBar money_progress;
	public UISprite gold_icon;
	private bool _update_money_bar = false;
	/// <summary>
	/// Share of the interpolation covered per second; at 0.5 the Lerp parameter reaches 1 after
	/// about two seconds.
	/// </summary>
	private float anim_speed = 0.5f;
	private float money_value;
	private float lerp_from;
	private float lerp_to;
	private float delta;

	public GameObject screen_panel;
	public GameObject gold_action_container;


	public override void Start() {
		base.Start();

		base.transform.localScale = Vector3.one;

		setup_button(buy_resource2, "show_buy_resource2");
		setup_button(buy_essence, "show_buy_essence_centered");
		setup_button(btn_bonus_quest, "show_bonus_quest");
		setup_button(btn_events, "show_events");
		
		update_language();
	}

	private void show_buy_essence_centered() {
		// The dialog gets an "offset" of 0.87 when a worker can be bought and 1.0 otherwise.
		float offset = WorkerManager.can_buy_worker ? 0.87f : 1.0f;
		Hashtable param = new Hashtable();
		param.Add(
			"offset", offset
		);
		GoldsShopDialog.show_dialog(param);
	}

	private void show_buy_resource2() {
		GoldsShopDialog.show_dialog(null);
	}

	private void show_events() {
		EventsDialog.show_dialog_and_close(null);
	}

	private void show_bonus_quest() {
		// VK and local builds share the VK dialog; for any other platform besides OK the button
		// opens nothing.
		if (DORDAVIOSocApi.isVk() || DORDAVIOSocApi.isLocal()) {
			SpecialQuestDialogVK.show_dialog(null);
		} else if (DORDAVIOSocApi.isOk()) {
            SpecialQuestDialog.show_dialog(null);
        }
	}

	public void refresh() {
		// The bonus is cast to long, so each sum is computed in 64 bits; a negative total is
		// clamped to 0 before display.
		resource1.set_count((long)System.Math.Max((long)Config.app_user.money + (long)Config.app_user.bonus_money, 0), false);
		resource2.set_count((long)System.Math.Max((int)Config.app_user.gold + (long)Config.app_user.bonus_gold, 0), false);

		bool builder_mode = !TutorialManager.tutorial_active && Config.mode == StageMode.MODE_BUILDER;
		bool has_actions = ActionsManager.Instance.is_any_action_active();
		// Always false here, so refresh always hides the bonus-quest button.
		bool has_bonus_quests = false;

		btn_bonus_quest.gameObject.SetActive(has_bonus_quests);
		btn_events.gameObject.SetActive(has_actions);
		events_button_grid.gameObject.SetActive(builder_mode);
		events_button_grid.repositionNow = true;

		max_resource1.text = LanguageManager.get_key("hud_max_resource") + StringHelper.format_cost(Config.app_user.max_money, " ");
		// Money as a fraction of capacity, not clamped above; for example, money 300 plus bonus
		// 200 with max 1000 gives 0.5.
		money_value = ((float)((long)Config.app_user.money + (long)Config.app_user.bonus_money) / (float)Config.app_user.max_money);

		if (ShouldUpdateMoneyBar) {
			reset_values();
			_update_money_bar = true;
		}
	}

	private void reset_values() {
		lerp_from = money_progress.value;
		// A negative ratio targets 0, but no upper limit is applied.
		lerp_to = money_value >= 0 ? money_value : 0;
		delta = 0.0f;
	}

	private void Update() {
		if (!_update_money_bar) {
			return;
		}

		UpdateMoneyBar();
	}

	/// <summary>
	/// Mathf.Lerp clamps its parameter to [0,1], so once delta passes 1 the bar rests at lerp_to.
	/// </summary>
	private void UpdateMoneyBar() {
		if (ShouldUpdateMoneyBar) {
			delta += Time.deltaTime * anim_speed;
			money_progress.value = Mathf.Lerp(lerp_from, lerp_to, delta);
		} else {
			_update_money_bar = false; 
		}
	}

	/// <summary>
	/// Exact float comparison: the animation stops only when the bar value equals money_value.
	/// </summary>
	private bool ShouldUpdateMoneyBar {
		get {
			return money_progress.value != money_value;
		}
	}

	private void on_skip_tutorials() {
			// Queues the completion request and broadcasts the click before ending tutorial tasks
			// and clearing the queue dispatcher.
			Config.request_queue.add_queued_command("tutorial_complite", null, null, null);
			Config.scene.global_dispatcher.dispatchEvent (new SimpleEvent ("bt_skip_tutorials_clicked"));

			TutorialManager.end_all_tasks ();

			Config.request_queue.dispatcher.clear();
	}

	public override void update_language() {
		base.update_language();
		// Refreshed before the tooltips, so the max-money label uses the current language.
		refresh();
		setup_tooltip(resource1.gameObject, LanguageManager.get_key("tooltip_money"), TooltipType.String, true);
		setup_tooltip(resource2.gameObject, LanguageManager.get_key("tooltip_gold"), TooltipType.String, true);
		setup_tooltip(capacity, LanguageManager.get_key("tooltip_capacity"), TooltipType.String, false);
		setup_tooltip(buy_essence.gameObject, LanguageManager.get_key("tooltip_money_buy"), TooltipType.String, false);
		setup_tooltip(buy_resource2.gameObject, LanguageManager.get_key("tooltip_gold_buy"), TooltipType.String, false);
		setup_tooltip(btn_events.gameObject, LanguageManager.get_key("tooltip_events"), TooltipType.String, false);
	}
	
}
