/*
 * Bottom-right HUD with attack, inbox, tournament and daily-quest buttons. on_attack shows a hint
 * dialog instead of the attack dialog for accounts with few troops, disables the attack button and
 * lets CloseIn close the hint after 4 seconds. refresh updates the unread-message badge and plays
 * a sound when the badge first appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RightBottomPanel : BaseGuiElement
{
	public UIButtonMessage btn_attack;
	public UILabel label_attack;
	public UIButtonMessage btn_log;
	public UnityEngine.GameObject messages_count_container;
	public UILabel messages_count_label;
	
	public UIButtonMessage btn_tournament;
	public UILabel label_tournament;

	public DailyQuestsHudButton btn_daily_quests;

	/// <summary>
	/// While this still tests true, on_attack does nothing, so the hint cannot stack.
	/// </summary>
	BaseDialog _notify = null;

	public override void Start()
	{
		setup_button(btn_attack, "on_attack");
		setup_button(btn_log, "on_log");
		setup_button(btn_tournament, "on_tournament");

		update_language();
	}

	public override void update_language()
	{
		label_attack.text = LanguageManager.get_key ("hud_btn_attack");
		label_tournament.text = LanguageManager.get_key ("tooltip_tournament");
		setup_tooltip (btn_log.gameObject, LanguageManager.get_key ("tooltip_messages"));
		setup_tooltip(btn_daily_quests.gameObject, LanguageManager.get_key ("tooltip_daily_quest"));
		btn_daily_quests.update_language();
	}

	public void OnEnable()
	{
		btn_attack.collider.enabled = true;
	}
	
	public void OnDisable()
	{
		// Re-enables the button and closes the hint in case the panel is disabled before CloseIn
		// finishes.
		if (btn_attack)
		{
			btn_attack.collider.enabled = true;
		}
		if (_notify)
			_notify.animate_close();
	}

	/// <summary>
	/// Waits the given seconds, closes the hint if it still exists, and re-enables the attack
	/// button.
	/// </summary>
	IEnumerator CloseIn(int time)
	{
		yield return new WaitForSeconds(time);
		if (_notify)
			_notify.animate_close();
		btn_attack.collider.enabled = true;
	}

	public void on_attack()
	{
		on_attack(0);
	}

	/// <summary>
	/// pve_id is passed to AttackDialog as highlight_pve; the parameterless overload passes 0.
	/// </summary>
	public void on_attack(int pve_id)
	{
		if (_notify)
			return;

		// All three conditions must hold. For example, HQ level 2, PvpBranch50Quest not complete
		// and 15 inventory units gives the hint; with 20 units the attack goes ahead.
		if ((int)Config.app_user.hq_level < 3 && !QuestManager.is_quest_complited(DataListBase<QuestsList, QuestBaseclass>.get_by_name("PvpBranch50Quest").class_id) && UnitsCapacityManager.get_total_inventory_units_size() < 20)
		{
			Hashtable args = new Hashtable();
			args["text"] = LanguageManager.get_key ("dialog_attack_soldiers_hint");
			args["no_lock"] = (bool)true;
			args["side"] = UIAnchor.Side.BottomRight;
			args["man"] = (bool)true;
			args["mirror"] = (bool)true;
			args["animate"] = (bool)true;
			// fmt puts the current language at each {0} in the voice path.
			args["voice"] = "dialogs/{0}/other_{0}:hire_more_troops_male_{0}".fmt(LanguageManager.current_lang);
			_notify = (BaseDialog) (GenericBaseDialog<NotifyDialog>.show_dialog (args));
			StartCoroutine(CloseIn(4));
			btn_attack.collider.enabled = false;
			Config.field.highlight_barraks();
			return;
		}

		// Without attack units, only an error is shown and the barracks are highlighted.
		if (!Config.scene.check_user_attack_units())
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_no_units_to_attack"));
			Config.field.highlight_barraks();
            return;
		}
		Hashtable _args = new Hashtable();
		_args.Add("highlight_pve", pve_id);
		
		GenericBaseDialog<AttackDialog>.show_dialog(_args);
	}

	void on_pve3_attack()
	{
		on_attack(3);
	}

	void on_tutorial_attack()
	{
		// The tutorial entries clear the attack inventory and close all dialogs before opening a
		// fixed PvE mission (1 here, 2 in on_tutorial_attack2).
		Config.gui_manager.attack_units_panel.clear_inventory();
		Config.gui_manager.close_all_dialogs();
		
		Hashtable _args = new Hashtable();
		_args.Add("tutorial", true);
		_args.Add("pve_id", 1);
		
		GenericBaseDialog<AttackDialog>.show_dialog(_args);
	}
	
	void on_tutorial_attack2()
	{
		
		Config.gui_manager.attack_units_panel.clear_inventory();
		Config.gui_manager.close_all_dialogs();
		
		Hashtable _args = new Hashtable();
		_args.Add("tutorial", true);
		_args.Add("pve_id", 2);
		
		GenericBaseDialog<AttackDialog>.show_dialog(_args);
	}
	
	void on_fake_attack()
	{
		Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("fake_attack_clicked"));
	}
	
	/// <summary>
	/// Opens a PvP-only attack dialog with the shield alert and close button turned off.
	/// </summary>
	void on_pvp_task_attack()
	{
		Config.gui_manager.close_all_dialogs();
		Hashtable _args = new Hashtable();
		_args.Add("pvp_only", true);
		_args.Add("disable_shield_alert", true);
		_args.Add("disable_close_button", true);
		
		GenericBaseDialog<AttackDialog>.show_dialog(_args);
	}

	void on_log()
	{
		GenericBaseDialog<InboxDialog>.show_dialog(null);
		// The badge is hidden on opening the inbox; refresh can show it again.
		messages_count_container.SetActive(false);
	}

	void on_tournament()
	{
		GenericBaseDialog<TournamentDialog>.show_dialog(null);
	}
	
	public void refresh ()
	{
		// The unread count adds inbox and admin messages. The sound plays only when the badge goes
		// from hidden to shown, so repeated refreshes with unread messages stay silent.
		int msg_count = InboxManager.massage_count + AdminMessagesManager.new_massage_count;
		var is_container_active = msg_count > 0;
		var is_container_was_active = messages_count_container.activeSelf;
		if (!is_container_was_active) {
			if (is_container_active) {
				MonoSingleton<SoundManager>.Instance.play("message_in");
			}
		}
		
		messages_count_container.SetActive (is_container_active);
		messages_count_label.text = msg_count.ToString();
		
		btn_daily_quests.refresh ();
	}

	public int height
	{
		// The top edge of the daily-quest button in local space: y = 100 with a background height
		// of 60 gives 130. The cast truncates y, and the halving uses integer division.
		get { return (int)btn_daily_quests.cachedTransform.localPosition.y + btn_daily_quests.background.height / 2; }
	}
}
