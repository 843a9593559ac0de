/*
 * Daily goal that counts consecutive PvP wins at or above a star threshold. For each "attack_end"
 * event: a loss queues a reset of the goal and sets the active daily quest's failure text; a
 * qualifying win adds one and clears that text; a win with too few stars leaves the counter
 * unchanged.
 */
using System.Collections;

public class QuestGoalWinningStreak : DailyQuestGoalBase
{
		public int wins_number;

		public int min_stars;

		public QuestGoalWinningStreak(Hashtable data) : base(data)
		{
			// Both keys must be present in data as boxed ints.
			this.min_stars = (int)data["min_stars_require"];
			this.wins_number = (int)data["wins_number"];
		}

		public override int completion_value
		{
			get
			{
				return this.wins_number;
			}
		}

		public override Hashtable description_data
		{
			get
			{
				Hashtable hashtable = new Hashtable();
				hashtable.Add("prefab", this._description_data["prefab"]);
				hashtable.Add("part1", LanguageManager.get_key(this._description_data["description_part1"] as string));
				// The second part is formatted with the required number of wins.
				hashtable.Add("part2", LanguageManager.get_key(this._description_data["description_part2"] as string, new object[]
				{
					this.wins_number.ToString()
				}));
				hashtable.Add("stars_number", this.min_stars);
				return hashtable;
			}
		}

		public override string event_name
		{
			get
			{
				return "attack_end";
			}
		}

		public override Hashtable get_quest_inc_data(SimpleEvent ev)
		{
			AttackEvent attackEvent = ev as AttackEvent;
			if (attackEvent == null)
			{
				return null;
			}
			if (!attackEvent.is_win)
			{
				// The reset is sent as a stackable command built from the base increment data, and
				// null is returned so no increment follows.
				Hashtable hashtable = base.get_quest_inc_data(attackEvent);
				this.reset_quest_goal(hashtable);
				DailyQuestBase dailyQuestBase = QuestManager.active_daily_quest as DailyQuestBase;
				if (dailyQuestBase != null)
				{
					dailyQuestBase.fail_with = LanguageManager.get_key("winning_streak_break");
				}
				return null;
			}
			// Only PvP wins of this event type with enough stars count toward the streak.
			if (attackEvent != null && attackEvent.type == this.event_name && attackEvent.is_pvp && attackEvent.is_win && attackEvent.stars >= this.min_stars)
			{
				DailyQuestBase dailyQuestBase2 = QuestManager.active_daily_quest as DailyQuestBase;
				if (dailyQuestBase2 != null)
				{
					dailyQuestBase2.fail_with = string.Empty;
				}
				Hashtable hashtable2 = base.get_quest_inc_data(ev);
				hashtable2["inc_type"] = "add";
				hashtable2["count"] = 1;
				return hashtable2;
			}
			// With min_stars 3, a 2-star win sets the full-victory message, while a 0-star win
			// returns null without one.
			if (attackEvent.stars < this.min_stars && attackEvent.stars > 0)
			{
				DailyQuestBase dailyQuestBase3 = QuestManager.active_daily_quest as DailyQuestBase;
				if (dailyQuestBase3 != null)
				{
					dailyQuestBase3.fail_with = LanguageManager.get_key("daily_need_full_victory");
				}
			}
			return null;
		}

		protected virtual void reset_quest_goal(Hashtable data)
		{
			Config.request_queue.add_stackable_command("reset_quest", data);
		}
}
