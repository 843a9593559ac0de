/*
 * Keeps achievement quests grouped by key: each group is sorted by its quests' item names, groups
 * are reported by whether they hold a claimable reward, and quests that can start are started and
 * refreshed in one pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AchievementsSubManager : QuestSubManagerBase {

	public override QuestManager.QuestType QuestsType {
		get { return QuestManager.QuestType.Achievement; }
	}

	public override void sort_groups() {
		string[] keys = new string[_quests_by_group.Keys.Count];
		_quests_by_group.Keys.CopyTo(keys, 0);
		foreach(string key in keys) {
			// Each group's list is sorted in place with a culture-sensitive comparison of
			// item_name.
			_quests_by_group[key].Sort(new Comparison<QuestBase>(sort_comparer));
		}
	}

	private int sort_comparer(QuestBase a, QuestBase b) {
		return string.Compare(a.base_class.item_name, b.base_class.item_name);
	}

	public IEnumerable all_get_reward_achievements(bool completed) {
		foreach(KeyValuePair<string, List<QuestBase>> pair in _quests_by_group) {
			bool can_get_reward_in_group = false;
			bool hidden_quest = false;
			// The loop stops at the first quest that can give a reward, so a hidden quest listed
			// after it does not exclude the group.
			foreach(QuestBase quest in pair.Value) {
				if(quest.base_class.hidden) {
					hidden_quest = true;
				}
				if(quest.can_get_reward) {
					can_get_reward_in_group = true;
					break;
				}
			}
			// With completed true this yields groups holding a claimable reward; with false,
			// groups holding none.
			if(can_get_reward_in_group == completed && !hidden_quest) {
				yield return pair.Key;
			}
		}
	}

	public override void try_start_quests() {
		foreach(QuestBase quest in _quests) {
			if(quest.can_start) {
				quest.start(true);
				quest.refresh(true);
			}
		}
	}

	public override void refresh() {
		foreach(QuestBase quest in _quests) {
			quest.refresh(quest.can_get_reward);
		}
	}
}
