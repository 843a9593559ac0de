/*
 * Shows a four-tab inbox (messages, defence, attack and training logs) whose content stays hidden
 * until the friend list finishes loading. init_dialog stores the parameters and starts that load,
 * and on_friends_loaded then reveals the content and picks the starting tab from keys in those
 * parameters. Each tab handler refreshes or initialises its panel, then switches the tab and
 * highlights its button by the same index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InboxDialog : TabDialog<InboxDialog>
{
	public UILabel 				title;
	public InboxAttackPanel 	attack_log_panel;
	public InboxDefencePanel 	defence_log_panel;
	public InboxMessagesPanel 	inbox_panel;
	public InboxTrainingPanel 	training_log_panel;

	private List<AttackListItem> _attacks;
	private List<AttackListItem> _training;
	private Hashtable            _data;

	public static string get_prefab_path()
	{
		return "Dialogs/InboxDialog";
	}

	public override void Start()
	{
		base.Start();

		title.text = LanguageManager.get_key("inbox_dialog_title");
		// Button indices here must match the indices the handlers pass to show_tab and
		// set_active_btn.
		setup_button(tabs_btns[0], "on_messages", LanguageManager.get_key("inbox_dialog_title"), "text");
		setup_button(tabs_btns[1], "on_deffence", LanguageManager.get_key("defence_dialog_title"), "text");
		setup_button(tabs_btns[2], "on_attack", 	LanguageManager.get_key("attack_dialog_title"), "text");
		setup_button(tabs_btns[3], "on_training", 	LanguageManager.get_key("training_dialog_title"), "text");

		setup_button(close_btn, "close");
	}

	public override void init_dialog(Hashtable param)
	{
		defence_log_panel.init();

		_data = param;
		content.cachedGameObject.SetActive(false);
		Singleton<FriendListManager>.Instance.load_friends(on_friends_loaded);
	}

	private void on_friends_loaded()
	{
		// The friend list finishes loading later, so the dialog may already be closed by then, and
		// its panels are left untouched.
		if (_closed)
			return;

		inbox_panel.init();
		content.cachedGameObject.SetActive(true);

		bool show_default = true;
		if (_data != null)
		{
			if (_data.ContainsKey("on_messages"))
			{
				on_messages();
				show_default = false;
			}
			if (_data.ContainsKey("on_deffence"))
			{
				on_deffence();
				show_default = false;
			}
			if (_data.ContainsKey("on_attack"))
			{
				on_attack();
				show_default = false;
			}
			if (_data.ContainsKey("on_training"))
			{
				on_training();
				show_default = false;
			}
		}
		if (show_default) on_messages();
	}

	private void on_messages()
	{
		inbox_panel.update_message_counter();
		show_tab(0);
		set_active_btn(0);
	}

	private void on_deffence()
	{
		defence_log_panel.update_message_counter();
		show_tab(1);
		set_active_btn(1);

		UserPopup.Close();
	}

	private void on_attack()
	{
		attack_log_panel.init();
		show_tab(2);
		set_active_btn(2);

		UserPopup.Close();
	}

	private void on_training()
	{
		training_log_panel.init();
		show_tab(3);
		set_active_btn(3);

		UserPopup.Close();
	}

	public void update_inbox()
	{
		inbox_panel.update_inbox();
	}
}
