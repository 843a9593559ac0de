/*
 * Holds one quest or achievement's runtime state and turns player actions into queued server
 * commands. Static data comes from a QuestBaseclass found by the runtime type's name, and goals
 * come from its "_goals" parameter. start, complete, skip and get_reward only queue commands; the
 * process_local_* handlers then return the quest's serialized state with a new "complited" value,
 * and most of them first check the request against the current state and skip it when it does not
 * apply. The completion field goes from 0 (open) to 1 (completed, reward pending) to 2 (finished),
 * and from_json_data loads saved state back.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestBase
{
		private QuestBaseclass _base_class;

		protected QuestGoalBase[] _goals;

		/// <summary>
		/// Server time at which the quest expires; 0 means there is no deadline (see is_expired).
		/// </summary>
		protected int _end_time;

		/// <summary>
		/// 0 means open, 1 means completed with the reward unclaimed, and 2 means finished, either
		/// rewarded or skipped.
		/// </summary>
		protected int _complited;

		protected bool _started;

		public QuestBaseclass base_class
		{
			get
			{
				if (this._base_class == null)
				{
					// Looked up by the concrete subclass name, so each quest class needs a
					// matching QuestsList entry; the result is cached after the first call.
					this._base_class = DataListBase<QuestsList, QuestBaseclass>.get_by_name(base.GetType().Name);
				}
				return this._base_class;
			}
		}

		public virtual void from_json_data(Hashtable data)
		{
			// Counters are read from the keys "c1".."cN" written by to_json_data, so data must
			// hold one key for every goal.
			this._complited = int.Parse(data["complited"].ToString());
			// Any loaded record counts as started.
			this._started = true;
			if (data.ContainsKey("end_time"))
			{
				this._end_time = int.Parse(data["end_time"].ToString());
			}
			for (int i = 0; i < this.goals.Length; i++)
			{
				this.goals[i].counter = (PInt)int.Parse(data["c" + (i + 1)].ToString());
			}
			// Only started, unfinished regular quests (type 1) are added to the quest panel.
			if (this.started && !this.finished && this.IsQuest)
			{
				Config.gui_manager.quest_panel.add_quest(this, true);
			}
		}

		public virtual Hashtable to_json_data()
		{
			Hashtable hashtable = new Hashtable();
			hashtable["id"] = this.base_class.class_id;
			for (int i = 0; i < this.goals.Length; i++)
			{
				hashtable["c" + (i + 1)] = (int)this.goals[i].counter;
			}
			hashtable["complited"] = this._complited;
			hashtable["end_time"] = this._end_time;
			return hashtable;
		}

		public virtual void refresh(bool force = false)
		{
			// Quests other than achievements do not refresh while the tutorial is active.
			if (!this.IsAchievement)
			{
				if (TutorialManager.tutorial_active)
				{
					return;
				}
			}
			// force re-reads goal progress even for quests that are not started or are already
			// completed.
			if ((this.started && !this.complited) || force)
			{
				this.update_quest_requirements();
			}
			// Completion is queued as soon as every goal reports done.
			if (this.can_complete)
			{
				this.complete();
			}
		}

		public virtual void start(bool force = false)
		{
			// With force the quest is marked started locally at once; otherwise _started is left
			// as it is until from_json_data runs.
			if (force)
			{
				this._started = true;
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("quest_id", this.base_class.class_id);
			hashtable.Add("force", force);
			Config.request_queue.add_queued_command("quest_accept", hashtable, null, null);
		}

		public virtual void complete()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("quest_id", this.base_class.class_id);
			Config.request_queue.add_queued_command("quest_complete", hashtable, null, null);
		}

		public virtual void skip()
		{
			// The field is set to finished immediately, before the queued command is processed.
			this._complited = 2;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("quest_id", this.base_class.class_id);
			Config.request_queue.add_queued_command("quest_skip", hashtable, null, null);
		}

		public virtual void get_reward()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("quest_id", this.base_class.class_id);
			Config.request_queue.add_queued_command("quest_reward", hashtable, null, null);
		}

		public QuestGoalBase[] goals
		{
			get
			{
				if (this._goals == null)
				{
					this.init_goals();
				}
				return this._goals;
			}
		}

		public virtual void init_goals()
		{
			if (this._goals == null)
			{
				// Goal objects come from the static data, and each one gets this quest and a
				// 1-based id that matches its "cN" counter key.
				this._goals = this.base_class.get_param<QuestGoalBase[]>("_goals");
				for (int i = 0; i < this._goals.Length; i++)
				{
					this.goals[i].init(this);
					this.goals[i].id = i + 1;
				}
			}
		}

		public QuestGoalBase get_goal(int id)
		{
			// Goal ids are 1-based: id 1 maps to index 0, and ids past the last goal return null.
			id--;
			if (id >= this.goals.Length)
			{
				return null;
			}
			return this.goals[id];
		}

		public long get_goal_counter_value(int index)
		{
			// Once the quest is completed, this reports the goal's target instead of the stored
			// counter; index is 1-based.
			if (this.complited)
			{
				return (long)this.get_goal_counter_completion_value(index);
			}
			return (long)((int)this.goals[index - 1].counter);
		}

		public int get_goal_counter_completion_value(int index)
		{
			index--;
			if (index >= this.goals.Length)
			{
				return 0;
			}
			return this.goals[index].completion_value;
		}

		public int total_goal_count
		{
			get
			{
				int num = 0;
				for (int i = 0; i < this.goals.Length; i++)
				{
					// This is the sum of all goal targets; targets of 5 and 2 give 7.
					num += this.goals[i].completion_value;
				}
				return num;
			}
		}

		public int goal_count
		{
			get
			{
				int num = 0;
				for (int i = 0; i < this.goals.Length; i++)
				{
					// Completed quests count every goal as full: targets 5 and 2 with counters 3
					// and 2 give 5 while open and 7 once completed.
					num += ((!this.complited || i >= this.goals.Length) ? ((int)this.goals[i].counter) : this.goals[i].completion_value);
				}
				return num;
			}
		}

		public void set_counter(long index, long value)
		{
			// index is 1-based, and value is narrowed to int.
			this.goals[index - 1L].counter = (PInt)(int)value;
		}

		public bool started
		{
			get
			{
				return this._started;
			}
		}

		public bool complited
		{
			get
			{
				return this._complited > 0;
			}
		}

		public bool finished
		{
			get
			{
				return this._complited > 1;
			}
		}

		public virtual bool can_finish_at_start
		{
			get
			{
				return this.check_quest_goals_requirements();
			}
		}

		public bool can_get_reward
		{
			get
			{
				return this._complited == 1;
			}
		}

		public bool can_complete
		{
			get
			{
				// Only a started quest that is not yet completed can complete, and only when every
				// goal is done; a quest with no goals passes.
				if (!this.started || this.complited)
				{
					return false;
				}
				for (int i = 0; i < this.goals.Length; i++)
				{
					if (!this.goals[i].is_completed)
					{
						return false;
					}
				}
				return true;
			}
		}

		public virtual bool can_start
		{
			get
			{
				bool flag = !this.started && !this.complited;
				if (flag)
				{
					// Requirements are checked in order, each bound to this quest first, and
					// checking stops at the first one not met.
					RequirementBase[] array = this.base_class.get_param<RequirementBase[]>("_requirements");
					if (array != null)
					{
						int i = 0;
						while (i < array.Length && flag != false)
						{
							array[i].quest = this;
							flag = array[i].is_met;
							i++;
						}
					}
				}
				return flag;
			}
		}

		public virtual Hashtable process_local_quest_accept(Hashtable json, RequestData request_data)
		{
			// force skips the started and can_start checks.
			bool flag = (bool)request_data.data["force"];
			if (!flag)
			{
				if (this.started || !this.can_start)
				{
					request_data.skip();
					return null;
				}
			}
			// The configured start event, if any, fires before the state is returned.
			string text = this.base_class.get_param<string>("_on_start_event");
			if (!string.IsNullOrEmpty(text))
			{
				QuestManager.events.dispatchEvent(new QuestEvent(text, this.base_class));
			}
			return this.to_json_data();
		}

		public virtual Hashtable process_local_reset_quest(Hashtable json, RequestData request_data)
		{
			for (int i = 0; i < this.goals.Length; i++)
			{
				this.goals[i].counter = (PInt)0;
			}
			return this.to_json_data();
		}

		public virtual Hashtable process_local_inc_quest(Hashtable json, RequestData RequestData)
		{
			if (this.complited || !this.started)
			{
				RequestData.skip();
				return null;
			}
			// counter is the 1-based goal id taken from the request.
			QuestGoalBase goal = this.get_goal((int)RequestData.data["counter"]);
			if (goal == null)
			{
				RequestData.skip();
				return null;
			}
			Hashtable hashtable = this.to_json_data();
			// The goal updates the serialized state; if this finishes the quest, a complete
			// command is queued and this increment request is skipped rather than returned.
			hashtable = goal.process_local_inc_quest(hashtable, RequestData);
			if (this.can_complete)
			{
				this.complete();
				RequestData.skip();
				return null;
			}
			return hashtable;
		}

		public virtual Hashtable process_local_quest_complete(Hashtable json, RequestData request_data)
		{
			if (!this.can_complete)
			{
				// A forced completion is accepted only in dev config; otherwise incomplete quests
				// are rejected.
				if (!request_data.data.ContainsKey("force") || !Config.is_dev)
				{
					request_data.skip();
					return null;
				}
			}
			if (this.IsAchievement)
			{
				AchievementPopupController.show((int)request_data.data["quest_id"]);
			}
			Hashtable hashtable = this.to_json_data();
			// The field itself is not changed here; only the returned state carries 1.
			hashtable["complited"] = 1;
			return hashtable;
		}

		public virtual Hashtable process_local_quest_skip(Hashtable json, RequestData request_data)
		{
			Hashtable hashtable = this.to_json_data();
			hashtable["complited"] = 2;
			return hashtable;
		}

		public Hashtable process_local_quest_reward(Hashtable json, RequestData request_data)
		{
			if (!this.can_get_reward)
			{
				request_data.skip();
				return null;
			}
			StatisticsManager.track_quest_completed(this);
			// Rewards are granted through the reward manager, and any gold in the result is
			// tracked as income under Quests or Achievements.
			Hashtable hashtable = Config.reward_manager.process_reward("complete", this.base_class.rewards, json, 1f, true);
			if (hashtable.ContainsKey("gold"))
			{
				float spiceSpendedValue = float.Parse(hashtable["gold"].ToString());
				StatisticsManager.track_spice_income(this.base_class.get_param<string>("_item_name"), (!this.IsAchievement) ? "Quests" : "Achievements", spiceSpendedValue);
			}
			// on_reward_get runs while _complited is still 1; only the returned state sets 2.
			this.on_reward_get();
			Hashtable hashtable2 = this.to_json_data();
			hashtable2["complited"] = 2;
			return hashtable2;
		}

		public string group
		{
			get
			{
				return this.base_class.get_param<string>("_group");
			}
		}

		protected virtual void on_reward_get()
		{
			if (Config.is_mobile)
			{
				return;
			}
			int num = 0;
			// Counts the finished quests in the same group plus this one, which is not yet at 2; a
			// group with two finished members gives 3.
			foreach (QuestBase questBase in QuestManager.get_quests_by_group(this.group))
			{
				if (questBase._complited == 2)
				{
					num++;
				}
				else if (questBase.base_class.class_id == this.base_class.class_id)
				{
					num++;
				}
			}
			// Only achievements post, and only when WallPostManager.AddPost returns true for this
			// count.
			if (this.IsAchievement && WallPostManager.AddPost(PostsList.POST_ACHIEVMENT.name, num.ToString()))
			{
				Hashtable hashtable = new Hashtable();
				hashtable.Add("post", PostsList.POST_ACHIEVMENT);
				hashtable.Add("tag", num);
				hashtable.Add("params", new object[]
				{
					LanguageManager.get_key(this.base_class.name)
				});
				WallPostDialog.init_wall_post(hashtable);
			}
		}

		public bool IsAchievement
		{
			get
			{
				// QuestType 0 is an achievement, 1 a quest and 2 a daily quest.
				return this.base_class.QuestType == 0;
			}
		}

		public bool IsQuest
		{
			get
			{
				return this.base_class.QuestType == 1;
			}
		}

		public bool IsDailyQuest
		{
			get
			{
				return this.base_class.QuestType == 2;
			}
		}

		public QuestManager.QuestType Type
		{
			get
			{
				return (QuestManager.QuestType)this.base_class.QuestType;
			}
		}

		public virtual bool check_quest_goals_requirements()
		{
			bool flag = true;
			foreach (QuestGoalBase questGoalBase in this.goals)
			{
				// && short-circuits, so after the first failing goal the later goals' checks are
				// not called.
				flag = (flag && questGoalBase.check_goal_requirements());
			}
			return flag;
		}

		public void update_quest_requirements()
		{
			foreach (QuestGoalBase questGoalBase in this.goals)
			{
				questGoalBase.update();
			}
		}

		public QuestBase create_new_instance()
		{
			// Creates a new object of the same subclass through its parameterless constructor.
			return Activator.CreateInstance(base.GetType()) as QuestBase;
		}

		public virtual float progress
		{
			get
			{
				if (this.complited)
				{
					return 1f;
				}
				float num = 0f;
				for (int i = 0; i < this.goals.Length; i++)
				{
					// This is the average of goal progress, so goals at 0.5 and 1 give 0.75;
					// completed quests report 1.
					num += this.goals[i].progress / (float)this.goals.Length;
				}
				return num;
			}
		}

		public int end_time
		{
			get
			{
				return this._end_time;
			}
		}

		public bool is_expired
		{
			get
			{
				// 0 means no deadline; otherwise the quest expires once server time reaches
				// end_time.
				return this._end_time > 0 && this._end_time <= Config.scene.server_time;
			}
		}

		public virtual string quest_description
		{
			get
			{
				return LanguageManager.get_key(this.base_class.description);
			}
		}

		public virtual string completion_counter
		{
			get
			{
				// For example, "3/7" is goal_count over total_goal_count.
				return this.goal_count + "/" + this.total_goal_count;
			}
		}

		public const string EVENT_TYPE_ADD = "add";

		public const string EVENT_TYPE_SET = "set";
}
