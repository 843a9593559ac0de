/*
 * Shows progress on the quest whose class is named "IFrameQuest" as a checklist of social steps
 * (inviting friends, joining a group, setting a status and a like), together with a button that
 * claims the reward. init_dialog looks up the quest and labels the reward button with the gold in
 * its completion drop. Start labels the step buttons and calls refresh, which ticks each step from
 * the quest's goal counters. Update asks the social API about group membership every 10 seconds
 * and reports a positive answer to QuestManager.
 */
using System.Collections;

public class SpecialQuestDialog : GenericBaseDialog<SpecialQuestDialog>
{
	// -------------------------------------------------------------------------
	#region Static

	public static string get_prefab_path()
	{
		return "Dialogs/SpecialQuestDialog";
	}

	#endregion

	// -------------------------------------------------------------------------
	#region Fields

	public UILabel title;
	public UILabel description_label;
	public UILabel like_label;
	public UILabel counter_label;
	public UIButtonMessage close_btn;
	public UIButtonMessage complete_btn;
	public UIButtonMessage step1_btn;
	public UIButtonMessage step2_btn;
	public UIButtonMessage step3_btn;
	public UIButtonMessage step4_btn;
	public UISprite[] ckeckers;
	
	private QuestBase quest = null;
	private float _update_timer = 0;

	#endregion

	// -------------------------------------------------------------------------
	#region Methods

	#region Events

	public override void Start()
	{
		// Start reads quest, so init_dialog must have run before it.
		setup_button(close_btn, "close");
		// The first step gets no handler name and is disabled below, so it only shows its text.
		setup_button(step1_btn, string.Empty, LanguageManager.get_key("special_quest_task1"), "text");
		setup_button(step2_btn, "on_invite", LanguageManager.get_key("special_quest_task2"), "text");
		setup_button(step3_btn, "on_group", LanguageManager.get_key("special_quest_task3"), "text");
		setup_button(step4_btn, "on_status", LanguageManager.get_key("special_quest_task4"), "text");
		like_label.text = LanguageManager.get_key("special_quest_task5");
		disable_button(step1_btn);
		title.text = LanguageManager.get_key(quest.base_class.name);
		description_label.text = LanguageManager.get_key(quest.base_class.description);
		refresh();
	}

	public void Update()
	{
		// Polls on the first frame and then every 10 seconds of frame time; the answer arrives
		// later in on_group_result.
		if (_update_timer <= 0)
		{
			socialapi.DORDAVIOSocApi.api.userInGroup(on_group_result, socialapi.DORDAVIOSocApi.network_user_id, SharedConfig.group_id.ToString());
			_update_timer = 10;
		}
		else
			_update_timer -= UnityEngine.Time.deltaTime;
	}

	private void on_group_result(bool result)
	{
		// A reply can arrive after the dialog has closed and is then ignored; a positive reply
		// adds one "od_group" event.
		if (_closed)
			return;
		if (result)
			QuestManager.add_event("od_group", string.Empty, 1, 0, "add");
	}

	#endregion
	
	// -------------------------------------------------------------------------

	private void on_status()
	{
		// The status is the localized text followed by a space and the app link.
		socialapi.DORDAVIOSocApi.api.setStatus(LanguageManager.get_key("od_status_text") + " " + SharedConfig.app_url);
	}

	private void on_invite()
	{
		socialapi.DORDAVIOSocApi.api.showInviteWindow();
	}
	
	private void on_group()
	{
		socialapi.DORDAVIOSocApi.go_group();
	}

	// -------------------------------------------------------------------------
	
	public override void refresh()
	{
		// если квест полностью выполнен
		if (quest.finished == true)
		{
			close();
			return;
		}

		// если друзья отправлены
		if (quest.get_goal_counter_value(1) >= quest.get_goal_counter_completion_value(1)) 
		{
			// Goal counters 1 to 4 map to friends, group, status and like, and ckeckers is indexed
			// by the same numbers.
			disable_button(step2_btn);
			ckeckers[1].enabled = true;
			counter_label.enabled = false;
		}
		else
		{
			counter_label.enabled = true;
			// Until the friend goal is met, progress is shown as value/target, for example "2/5".
			counter_label.text = quest.get_goal_counter_value(1) + "/" + quest.get_goal_counter_completion_value(1);
			ckeckers[1].enabled = false;
		}

		// если вступили в группу
		if (quest.get_goal_counter_value(2) >= quest.get_goal_counter_completion_value(2)) {
			disable_button(step3_btn);
			ckeckers[2].enabled = true;
		}
		else
			ckeckers[2].enabled = false;

		// если статус обновлен
		if (quest.get_goal_counter_value(3) >= quest.get_goal_counter_completion_value(3))
		{
			disable_button(step4_btn);
			ckeckers[3].enabled = true;
		}
		else
			ckeckers[3].enabled = false;

		// если нравится 
		if (quest.get_goal_counter_value(4) >= quest.get_goal_counter_completion_value(4)) 
		{
			// The like step has no button; only its check mark changes.
			ckeckers[4].enabled = true;
		}
		else
			ckeckers[4].enabled = false;;

		// если квест можно закрыть
		if (quest.can_get_reward)
		{
			// The reward button is enabled only while the quest reports that its reward can be
			// claimed.
			enable_button(complete_btn);
		}
		else
		{
			disable_button(complete_btn);
		}
	}

	public override void init_dialog(Hashtable param)
	{;
		// The quest is looked up through the id of its class; the param table is not read.
		quest = QuestManager.get_quest_by_id(DataListBase<QuestsList, QuestBaseclass>.get_by_name("IFrameQuest").class_id);
		Hashtable goods = Config.reward_manager.get_drop("complete", quest.base_class.rewards);
		// The button text includes the "gold" amount from the "complete" drop of the quest's
		// rewards.
		setup_button(complete_btn, "on_get_reward", LanguageManager.get_key("special_quest_get_reward", new object[]{goods["gold"]}), "text");
	}

	#endregion

	// -------------------------------------------------------------------------

	private void on_get_reward()
	{ 
		// All dialogs are closed first, and the reward is claimed only if it can still be taken.
		Config.gui_manager.close_all_dialogs();
		if (quest.can_get_reward)
			quest.get_reward();
	}
	
	// -------------------------------------------------------------------------
}
