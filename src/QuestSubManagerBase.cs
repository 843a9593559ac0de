/*
 * Base class holding the quests of one type in three views: a list in insertion order, lists per
 * group, and a map keyed by class id. add_quest fills all three and reset clears them; derived
 * classes can override sorting, starting, refreshing and the request handlers. The request
 * handlers find the quest by "quest_id", run a delegate on it and append any non-null result to
 * json["quests"].
 */
using System.Collections;
using System.Collections.Generic;

public abstract class QuestSubManagerBase
{
	public abstract QuestManager.QuestType QuestsType
	{
		get;
	}

	protected List<QuestBase> _quests = new List<QuestBase>();
	protected Dictionary<string, List<QuestBase>> _quests_by_group = new Dictionary<string, List<QuestBase>>();
	protected Dictionary<int, QuestBase> _quests_by_id = new Dictionary<int, QuestBase>();

	protected QuestSubManagerBase()
	{
	}

	public int compelted_quests_count
	{
		get
		{
			int count = 0;

			foreach (QuestBase quest in _quests)
			{
				if (quest.complited)
				{
					count++;
				}
			}

			return count;
		}
	}

	/// <summary>
	/// A repeated class id replaces the map entry, but the list and the group keep both quests.
	/// </summary>
	public virtual void add_quest(QuestBase quest)
	{
		this._quests.Add(quest);

		if (this._quests_by_group.ContainsKey(quest.group))
		{
			this._quests_by_group[quest.group].Add(quest);
		} else {
			this._quests_by_group[quest.group] = new List<QuestBase> { quest };
		}

		this._quests_by_id[quest.base_class.class_id] = quest;
	}

	public virtual void sort_groups()
	{
	}

	public virtual void reset()
	{
		this._quests.Clear();
		this._quests_by_group.Clear();
		this._quests_by_id.Clear();
	}

	public QuestBase get_quest_by_id(int id)
	{
		// Returns null for an unknown id.
		return !this._quests_by_id.ContainsKey(id) ? null : this._quests_by_id[id];
	}

	public bool contains_quest(int id)
	{
		return this._quests_by_id.ContainsKey(id);
	}

	public bool contains_group(string group)
	{
		return this._quests_by_group.ContainsKey(group);
	}

	public QuestBase[] get_quests_by_group(string group)
	{
		return !this._quests_by_group.ContainsKey(group) ? null : this._quests_by_group[group].ToArray();
	}

	/// <summary>
	/// Names follow the key order of _quests_by_group. The array is sized from Count, so every
	/// MoveNext succeeds.
	/// </summary>
	public string[] get_quests_group_names()
	{
		string[] names = new string[this._quests_by_group.Count];
		IEnumerator enumerator = this._quests_by_group.Keys.GetEnumerator();

		for (int i = 0; i < names.Length; i++)
		{
			enumerator.MoveNext();

			names[i] = enumerator.Current as string;
		}

		return names;
	}

	public virtual void try_start_quests()
	{
	}

	/// <summary>
	/// Reading this has a side effect: each finished, non-hidden quest is reported to
	/// IntegrationManager on every read.
	/// </summary>
	public int can_get_reward_quests_count
	{
		get
		{
			int count = 0;

			foreach (QuestBase quest in _quests)
			{
				if (!quest.base_class.hidden)
				{
					if (quest.can_get_reward)
					{
						count++;
					}

					if (quest.finished)
					{
						Singleton<IntegrationManager>.Instance.add_achievement_progress(quest);
					}
				}
			}

			return count;
		}
	}

	public virtual void refresh()
	{
		foreach (QuestBase quest in _quests)
		{
			quest.refresh(false);
		}
	}

	public virtual int QuestsCount
	{
		get
		{
			return _quests.Count;
		}
	}

	/// <summary>
	/// Expects the id to be registered; QuestManager.load_quest_quests checks this before calling.
	/// </summary>
	public virtual void load_quest_data(Hashtable quest_data)
	{
		int id = int.Parse(quest_data["id"].ToString());
		QuestBase local_quest = get_quest_by_id(id);

		local_quest.from_json_data(quest_data);
	}

	/// <summary>
	/// The default skips the request; a sub-manager that supports chain rewards overrides this.
	/// </summary>
	public virtual Hashtable process_local_claim_quest_chain_reward(Hashtable json, RequestData request_data)
	{
		request_data.skip();

		return null;
	}

	// Server communication emulation
	public virtual Hashtable with_quest(Hashtable json, RequestData RequestData, TurboQuestDelegate func)
	{
		// json["quests"] must be an IList. A null result returns null and leaves json unchanged,
		// while an unknown id also calls skip.
		int quest_id = (int) RequestData.data["quest_id"];
		QuestBase quest = get_quest_by_id(quest_id);

		if (quest == null)
		{
			RequestData.skip();

			return null;
		}

		Hashtable result = func(quest);

		if (result != null)
		{
			(json["quests"] as IList).Add(result);

			return json;
		}

		return null;
	}

	/// <summary>
	/// Virtual so a sub-manager can add its own steps around the quest's handler.
	/// </summary>
	public virtual Hashtable process_local_quest_complete(Hashtable json, RequestData RequestData)
	{
		return with_quest(json, RequestData, delegate(QuestBase quest)
		{
			return quest.process_local_quest_complete(json, RequestData);
		});
	}

	public virtual Hashtable process_local_quest_skip(Hashtable json, RequestData RequestData)
	{
		return with_quest(json, RequestData, delegate(QuestBase quest)
		{
			return quest.process_local_quest_skip(json, RequestData);
		});
	}
}
