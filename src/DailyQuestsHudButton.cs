using UnityEngine;

/// <summary>
/// HUD button of the daily quests: opens their dialog and shows the active quest's progress, the
/// time left and how many rewards wait.
/// </summary>
public class DailyQuestsHudButton : BaseGuiElement
{
	public UIButtonMessage button;
	public UISprite background;
	public IconInstaller icon;
	public UILabel title;
	public UILabel progress;
	public UILabel timer;
	public GameObject reward_container;
	public UILabel reward_count;

	private QuestBase _quest;

	public override void Start()
	{
		setup_button(button, "on_click");
		refresh();
	}

	public override void update_language()
	{
		title.text = LanguageManager.get_key("daily_quests_hud_title");
	}

	public void show()
	{
		gameObject.SetActive(true);
		refresh();
	}

	/// <summary>
	/// The active quest was replaced: its icon is set up again on refresh.
	/// </summary>
	public void reset()
	{
		_quest = null;
		refresh();
	}

	public void refresh()
	{
		int rewards = QuestManager.get_can_reward_quests_count(QuestManager.QuestType.DailyQuest);
		reward_container.SetActive(rewards > 0);
		reward_count.text = rewards.ToString();

		QuestBase quest = QuestManager.is_daily_quests_active ? QuestManager.active_daily_quest : null;
		progress.gameObject.SetActive(quest != null);
		timer.gameObject.SetActive(quest != null);
		if (quest == null)
			return;

		if (quest != _quest)
		{
			_quest = quest;
			icon.SetupIcon(quest.base_class.get_param<string>("_icon"));
		}
		progress.text = Mathf.FloorToInt(quest.progress * 100) + "%";
		timer.text = StringHelper.seconds_to_time(Mathf.Max(0, QuestManager.get_last_daily_quest_end_time() - Config.scene.server_time));
	}

	void on_click()
	{
		DailyQuestsDialog.show_dialog(null);
	}
}
