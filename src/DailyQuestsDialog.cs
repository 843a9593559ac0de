/*
 * Shows the daily quest chains and keeps one quest slot selected, with its large icon and
 * description, while reacting to quest events. init_dialog builds one chain item per configured
 * chain entry, then walks every slot to hook clicks and pick the starting selection. The three
 * QuestManager listeners added there are removed in OnDestroy. _active_quest is the quest whose
 * expiry Update watches; on expiry it asks QuestManager to refresh daily quests once and clears
 * the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestsDialog : GenericBaseDialog<DailyQuestsDialog> {
	
	public DailyQuestsGrid quests_grid;
	public IconInstaller quest_icon;
	public DailyQuestDescriptionPanel description_panel;
	public UIButtonMessage close;
	public UILabel title;
	
	private DailyQuestItem _selected_item;
	private DailyQuestBase _active_quest;
	
	public override void init_dialog (Hashtable param) {
		title.text = LanguageManager.get_key("daily_quests_dialog_title");
		setup_button (close, "close");
		
		quest_icon.IconScale = new Vector2(912, 426);
		
		GameObject quest_branch = ResourcesManager.GetPrefab(quest_branch_prefab_path) as GameObject;
		
		for (int i = 0; i < SharedConfig.quest_chains_order.Length; i++) {
			Hashtable chain_data = SharedConfig.quest_chains_order[i];
			GameObject branch = Instantiate(quest_branch) as GameObject;
			DailyQuestChainItem chain_item = branch.GetComponent<DailyQuestChainItem>();
			chain_item.init(chain_data);
			
			_chain_items.Add (chain_item);
			
			quests_grid.add_chain_item (chain_item);
		}
		
		quests_grid.build_grid();
		
		for (int i = 0; i < _chain_items.Count; i++) {
			int quests_number = _chain_items[i].quests_number;
			for (int j = 0; j < quests_number; j++) {
				_chain_items [i][j].on_clicked += on_select_quest;
				DailyQuestBase q = _chain_items [i][j].quest;
				if (q != null) {
					// Last match wins: a started, uncompleted quest always takes the selection;
					// otherwise a quest is taken only when none is chosen yet or the chosen one is
					// completed. For slots A completed, B new, C started: A is taken first, B
					// replaces it, then C.
					if ((q.started && !q.complited) || _selected_item == null || _selected_item.quest.complited) {
						_selected_item = _chain_items[i][j];
					}
				}
				// Ends up holding the last non-expired quest in chain order, or stays null if no
				// slot has one.
				if (q!= null && !q.is_expired) {
					_active_quest = q;
				}
			}
		}
		// Null when no slot has a quest; on_select_quest then does nothing.
		on_select_quest(_selected_item);
		
		QuestManager.events.addEventListener("daily_quest_accepted", on_quest_started);
		QuestManager.events.addEventListener("daily_quests_reseted", on_daily_quests_reseted);
		QuestManager.events.addEventListener("daily_quest_replaced", on_quest_replaced);
	}
	
	void on_quest_started(SimpleEvent ev) {
		DailyQuestEvent quest_event = ev as DailyQuestEvent;
		DailyQuestBase q = quest_event.quest;
		
		foreach (DailyQuestChainItem chain_item in _chain_items) {
			if (chain_item.quest_group == q.group) {
				// Every chain of the quest's group gets the new quest, and the returned item is
				// selected; a null return is ignored by on_select_quest.
				on_select_quest(chain_item.add_new_quest(q));
			}
		}
		
		_active_quest = q;
	}
	
	void on_quest_replaced(SimpleEvent ev) {
		DailyQuestEvent quest_event = ev as DailyQuestEvent;
		// The replaced quest's id is read before _active_quest is overwritten; 0 is used when no
		// quest is active.
		int cur_q_id = _active_quest != null ? _active_quest.db_id : 0;
		
		DailyQuestBase new_q = quest_event.quest;
		_active_quest = new_q;
		
		foreach (DailyQuestChainItem chain_item in _chain_items) {
			if (chain_item.quest_group == new_q.group) {
				for (int j = 0; j < chain_item.quests_number; j++) {
					if (chain_item [j] != null && chain_item [j].quest != null && chain_item [j].quest.db_id == cur_q_id) {
						chain_item[j].init(new_q);
						on_select_quest(chain_item[j]);
						// Only the first slot holding the old id is reinitialised; if none
						// matches, only _active_quest changes.
						return;
					}
				}
				
			}
		}
	}
	
	void on_daily_quests_reseted(SimpleEvent ev) {
		reset();
	}
	
	public void reset() {
		for (int i = 0; i < _chain_items.Count; i++) {
			_chain_items [i].reset();
		}
		quests_grid.refresh();
		description_panel.quest = null;
		_selected_item = null;
		_active_quest = null;
	}

	public void OnDestroy () {
		QuestManager.events.removeEventListener("daily_quest_accepted", on_quest_started);
		QuestManager.events.removeEventListener("daily_quests_reseted", on_daily_quests_reseted);
		QuestManager.events.removeEventListener("daily_quest_replaced", on_quest_replaced);
		
	}
	
	void on_select_quest (DailyQuestItem item) {
		if (item == null) {
			return;
		}
		if (_selected_item != null) {
			_selected_item.is_selected = false;
		}
		item.is_selected = true;
		_selected_item = item;
		
		if (item.quest != null) {
			quest_icon.SetupIcon(item.quest.base_class.get_param<string>("_icon_large"));
			description_panel.quest = item.quest;
			quest_icon.gameObject.SetActive(true);
			description_panel.gameObject.SetActive(true);
		} else {
			quest_icon.gameObject.SetActive(false);
			description_panel.gameObject.SetActive(false);
		}
	}
	
	public override void refresh () {
		quests_grid.refresh();
		description_panel.refresh();
	}
	
	public static string get_prefab_path() {
		return "Dialogs/DailyQuestsDialog";
	}
	
	string quest_branch_prefab_path {
		get {
			return "UIItems/DailyQuestChainItem";
		}
	}
	
	List<DailyQuestChainItem> _chain_items = new List<DailyQuestChainItem>();
	
	void Update () {
		if (_active_quest != null && _active_quest.is_expired) {
			QuestManager.refresh_quests_by_type (QuestManager.QuestType.DailyQuest);
			// Cleared so the refresh request is sent once per expiry rather than every frame.
			_active_quest = null;
		}
	}
}
