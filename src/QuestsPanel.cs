/*
 * Keeps three reusable quest item slots in an animated grid, and queues any quest that arrives
 * while every slot is busy. add_quest fills a free slot or queues the quest; add_completed_quest
 * frees a slot, queues the quest for a completion message and, 1.5 seconds later,
 * dequeue_quests_to_show refills free slots from the waiting queue. Completion messages appear one
 * at a time: try_show_next_completed_quest_message takes one, and on_message_destroyed starts the
 * next. While a dialog is open or the mode is not builder, it waits for a dialog-close or defence
 * save/revert event instead. UpdateGrid shrinks the grid and side containers when the UI is too
 * short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class QuestsPanel : BaseGuiPanel
{
	public AnimatedGrid grid;

	private const float topLeftContainerHeight = 245f;
	private const float bottomLeftContainerHeight = 240f;

	/// <summary>
	/// Scale factor below which the side containers are shrunk to give the grid more room.
	/// </summary>
	[SerializeField, Range(0.5f, 1.1f)] private float minPanelScale = 0.8f;
	[SerializeField, Range(0.01f, 0.5f)] private float minimizeStep = 0.05f;

	[SerializeField] private Transform topLeftContainer;
	[SerializeField] private Transform bottomLeftContainer;

	/// <summary>
	/// Height reserved above and below the grid; 485 is the sum of the two container heights (245 +
	/// 240), and DownScaleContainers lowers it as the containers shrink.
	/// </summary>
	private int topAndDownPanelHeight = 485;

	List<BranchQuestItem> quest_items;
	Queue<QuestBase> quests_to_show;
	Queue<QuestBase> quests_to_reward;
	QuestBase current_quest_to_reward;
	private GameObject quest_completed_message_prefab;
	private QuestCompleteMessage quest_complete_message;
	bool is_inited = false;

	public QuestsPanel()
	{
		quest_items = new List<BranchQuestItem>();
		quests_to_reward = new Queue<QuestBase>();
		quests_to_show = new Queue<QuestBase>();
	}

	public override void init_panel()
	{
		// Removing before adding keeps a single subscription however many times init_panel runs.
		Config.gui_manager.on_dialog_open -= hide_complete_message;
		Config.gui_manager.on_dialog_open += hide_complete_message;
	}

	// Destroys the quest items and recreates them empty
	public void reset ()
	{
		if (quest_items != null)
		{
			foreach (BranchQuestItem item in quest_items)
				GameObject.Destroy(item.gameObject);
		}

		quest_items.Clear();
		quests_to_reward.Clear();
		quests_to_show.Clear();

		// Exactly three slots are made; each stays inactive until add_quest or
		// dequeue_quests_to_show shows a quest in it.
		for (int i = 0; i < 3; i++)
		{
			GameObject prefab = ResourcesManager.GetPrefab("UIItems/BranchQuestItem") as GameObject;
			BranchQuestItem item = (Instantiate(prefab) as GameObject).GetComponent<BranchQuestItem>();
			quest_items.Add(item);
			item.gameObject.SetActive(false);
		}

		current_quest_to_reward = null;

		if (quest_complete_message != null)
			GameObject.Destroy(quest_complete_message.gameObject);

		grid.clear();

		// Recomputes the grid scale for the current screen height.
		UpdateGrid();
	}

	public override void update_language()
	{
		base.update_language();
		
		if (quest_items != null)
		{
			foreach (BranchQuestItem qi in quest_items)
				qi.update_language();
		}
	}

	/// <summary>
	/// Only full-screen dialogs hide the message; the null check covers the case where no message
	/// has been created yet.
	/// </summary>
	private void hide_complete_message(BaseDialog dlg)
	{
		//THERE FIELD CAN BE NULL
		if (quest_complete_message != null && dlg.IsFullScreen)
		{
			quest_complete_message.hide(0);
		}
	}

	/// <summary>
	/// Matches on base_class.class_id rather than reference, across the slots, the waiting queue,
	/// the reward queue and the message being shown, so one quest is held in only one place.
	/// </summary>
	bool is_quest_registered(QuestBase quest)
	{
		foreach (BranchQuestItem item in quest_items)
			if (item.Quest != null && item.Quest.base_class.class_id == quest.base_class.class_id)
				return true;

		foreach (QuestBase item in quests_to_show)
			if (item.base_class.class_id == quest.base_class.class_id)
				return true;

		foreach (QuestBase item in quests_to_reward)
			if (item.base_class.class_id == quest.base_class.class_id)
				return true;

		if (current_quest_to_reward != null && current_quest_to_reward.base_class.class_id == quest.base_class.class_id)
			return true;

		return false;
	}

	public void add_quest(QuestBase quest, bool new_quest)
	{
		if (is_quest_registered(quest))
			return;

		BranchQuestItem item = free_quest_item;
		if (free_quest_item != null)
		{
			item.init(quest);
			// a quest done before it is shown (at login) is paid in init and its slot freed
			if (item.IsFree) return;
			// The show is animated except during the scene's first request.
			item.show(!Config.scene.is_first_request);
			grid.add_item(item.gameObject);
			grid.reposition();
		}
		else
			quests_to_show.Enqueue(quest);
	}

	/// <summary>
	/// First slot whose IsFree is true, or null when all three are busy.
	/// </summary>
	BranchQuestItem free_quest_item {
		get {
			return quest_items.Find (item => item.IsFree);
		}
	}

	public void refresh()
	{
		foreach (BranchQuestItem item in quest_items)
			item.refresh();
	}

	void dequeue_quests_to_show()
	{
		BranchQuestItem item = null;
		// Stops when the queue is empty or no slot is free; a quest that init pays at once leaves
		// its slot free, so the loop keeps going with the same slot.
		while (quests_to_show.Count > 0 && (item = free_quest_item) != null)
		{
			item.init(quests_to_show.Dequeue());
			// a quest done while it waited is paid in init and its slot freed for the next one
			if (item.IsFree) continue;
			item.show(true);
			grid.add_item(item.gameObject);
		}
		// Repositions once after all slots are filled.
		grid.reposition();
	}

	public bool Inited 
	{
		get { return is_inited;}
	}

	public void add_completed_quest (BranchQuestItem quest)
	{
		quest.hide();
		// The quest is read from the item before free() releases the slot.
		quests_to_reward.Enqueue(quest.Quest);
		quest.free();
		grid.remove_item(quest.gameObject);
		grid.reposition();
		// Starts a message only when none is showing; otherwise on_message_destroyed picks up the
		// queue later.
		if (current_quest_to_reward == null)
			try_show_next_completed_quest_message();

		// Invoke calls the method by name after 1.5 seconds to refill the slots freed here.
		Invoke("dequeue_quests_to_show", 1.5f);
	}

	/// <summary>
	/// True only in builder mode with no dialog open.
	/// </summary>
	bool can_show_complete_message
	{
		get {
			return !Config.gui_manager.is_open_dialog() && Config.mode == StageMode.MODE_BUILDER;
		}
	}

	/// <summary>
	/// Keeps listening until the last dialog closes, then unsubscribes and retries; the retry can
	/// subscribe again if the mode still blocks the message.
	/// </summary>
	void on_dialog_closed(BaseDialog dlg)
	{
		if (!Config.gui_manager.is_open_dialog())
		{
			Config.gui_manager.on_dialog_close -= on_dialog_closed;
			try_show_next_completed_quest_message();
		}
	}

	void on_scene_response(SimpleEvent ev)
	{
		if (Config.mode == StageMode.MODE_BUILDER)
		{
			Config.request_queue.dispatcher.removeEventListener("revert_defence", on_scene_response);
			Config.request_queue.dispatcher.removeEventListener("save_defence", on_scene_response);
			try_show_next_completed_quest_message();
		}
	}

	void wait_for_better_moment_to_show_message()
	{
		if (Config.gui_manager.is_open_dialog())
		{
			Config.gui_manager.on_dialog_close -= on_dialog_closed;
			Config.gui_manager.on_dialog_close += on_dialog_closed;
		}

		// Deploy mode waits for a defence save or revert; any other non-builder mode drops all
		// pending completion messages.
		if (Config.mode != StageMode.MODE_BUILDER)
		{
			if (Config.mode == StageMode.MODE_DEPLOY)
			{
				Config.request_queue.dispatcher.addEventListener("revert_defence", on_scene_response);
				Config.request_queue.dispatcher.addEventListener("save_defence", on_scene_response);
			}
			else
				quests_to_reward.Clear();
		}

	}

	void try_show_next_completed_quest_message()
	{
		if (quests_to_reward.Count == 0)
			return;

		if (!can_show_complete_message)
		{
			wait_for_better_moment_to_show_message();
			return;
		}

		// The prefab is loaded on first use and cached.
		if (quest_completed_message_prefab == null)
			quest_completed_message_prefab = ResourcesManager.GetPrefab("UIItems/QuestCompleteMessage") as GameObject;

		GameObject msg = NGUITools.AddChild (Config.gui_manager.float_text_container.gameObject, quest_completed_message_prefab);

		msg.transform.localScale = Vector3.one;
		// The message is centred horizontally: with a screen width of 1024 and a current_scale of
		// 1, x = 512; y is fixed at 59.
		msg.transform.localPosition = new Vector3(Screen.width * Config.gui_manager.current_scale / 2f, 59f, 1);

		quest_complete_message = msg.GetComponent<QuestCompleteMessage>();
		// Dequeued only after every check passes, so a quest that is waiting for a better moment
		// stays queued.
		current_quest_to_reward = quests_to_reward.Dequeue();
		quest_complete_message.init(current_quest_to_reward);
		quest_complete_message.on_destroy += on_message_destroyed;
	}

	void on_message_destroyed()
	{
		quest_complete_message.on_destroy -= on_message_destroyed;
		current_quest_to_reward = null;
		try_show_next_completed_quest_message();
	}

	/// <summary>
	/// Returns the first slot whose quest group equals branch_name, or null.
	/// </summary>
	public BranchQuestItem GetItemByBranchName(string branch_name)
	{
		foreach (BranchQuestItem item in quest_items)
			if (item.Quest != null && item.Quest.group == branch_name)
				return item;

		return null;
	}

	public bool ItemsEnabled
	{
		set
		{
			grid.gameObject.SetActive(value);
		}
	}

	public void UpdateGrid ()
	{
		// Worked example: activeHeight 768 - 485 = 283; with item_height 100, 283 < 300, so factor
		// = 0.943. Clamp01 keeps the factor in [0,1], so the grid never grows past 1, and a
		// negative h gives 0.
		float h = Config.gui_manager.ui_root.activeHeight - topAndDownPanelHeight;
		if (h < (grid.item_height * 3) || grid.transform.localScale.x < 1)
		{
			float factor = Mathf.Clamp01((float)h / (grid.item_height * 3));

			ScaleUpdate(factor);
			SetRatingContainerCondition(factor);
		}
	}

	private void ScaleUpdate (float scaleFactor)
	{
		grid.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
	}

	private void SetRatingContainerCondition (float scaleFactor)
	{
		if (topLeftContainer == null)
		{
			UnityEngine.Debug.LogError("QuestsPanel->ratingContainer or bottomLeftContainerHeight<-is=null.");
			return;
		}
		// Each pass shrinks both containers and calls UpdateGrid again, which now always enters
		// because the grid scale is below 1. The passes repeat until the factor reaches
		// minPanelScale.
		if (scaleFactor >= minPanelScale)
			return;

		DownScaleContainers(topLeftContainer, topLeftContainerHeight);
		DownScaleContainers(bottomLeftContainer, bottomLeftContainerHeight);

		UpdateGrid();
	}

	private void DownScaleContainers (Transform containerTransform, float containerHeight)
	{
		// containerHeight is always the constant passed in, so each call removes a fixed amount:
		// with minimizeStep 0.05, (int)(245 * 0.95) = 232 frees 13, and 240 gives 228, freeing 12.
		// Each pass therefore lowers the reserve by 25.
		containerTransform.localScale *= 1 - minimizeStep;

		topAndDownPanelHeight -= (int)containerHeight;
		containerHeight *= 1 - minimizeStep;
		topAndDownPanelHeight += (int)containerHeight;
	}
}
