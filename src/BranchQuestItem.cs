using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One branch quest slot of the quest panel. A click opens the quest dialog; once the quest is done
/// its reward is claimed and the slot hands itself back to the panel.
/// </summary>
public class BranchQuestItem : BaseGuiElement
{
	public UILabel title;
	public UILabel counter;
	public IconInstaller icon;
	public UIButtonMessage button;

	public Action<GameObject> on_click;

	private QuestBase _quest;

	public QuestBase Quest
	{
		get { return _quest; }
	}

	public bool IsFree
	{
		get { return _quest == null; }
	}

	public void init(QuestBase quest)
	{
		_quest = quest;
		setup_button(button, "on_item_click");
		icon.SetupIcon("{0}" + string.Format(quest.base_class.get_param<string>("_icon"), Config.app_user.race));
		update_language();
		refresh();
	}

	public override void update_language()
	{
		if (_quest != null)
			title.text = LanguageManager.get_key(_quest.base_class.name);
	}

	public void refresh()
	{
		if (_quest == null)
			return;

		counter.text = _quest.get_goal_counter_value(1) + "/" + _quest.get_goal_counter_completion_value(1);

		if (_quest.can_get_reward)
		{
			_quest.get_reward();
			Config.gui_manager.quest_panel.add_completed_quest(this);
		}
	}

	public void show(bool animate)
	{
		gameObject.SetActive(true);
		if (animate)
		{
			TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.5f, 1);
			tween.from = 0f;
		}
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void free()
	{
		_quest = null;
	}

	void on_item_click()
	{
		if (_quest == null)
			return;

		if (on_click != null)
			on_click(gameObject);

		QuestDialog.show_dialog(new Hashtable { { "quest", _quest } });
	}
}
