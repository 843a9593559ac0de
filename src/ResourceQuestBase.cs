/*
 * Quest tied to player resources. check_resource reads money, level, exp or gold (0 for any other
 * name). Once the amount reaches count, it starts the quest if allowed and queues inc_quest for
 * that goal; below count, it stores the current amount in the goal's counter. refresh returns
 * early for completed quests and never calls the base refresh.
 */
using System.Collections;
using UnityEngine;

public class ResourceQuestBase : QuestBase
{
	public override void refresh(bool force = false)
	{
		if (base.complited)
		{
			return;
		}
		for (int i = 0; i < this.goals.Length; i++)
		{
		}
	}

	private void check_resource(string res_name, int counter_index, int count)
	{
		long num = 0L;
		switch (res_name)
		{
		case "money":
			num = (long)Config.app_user.money;
			break;
		case "level":
			num = (long)((int)Config.app_user.level);
			break;
		case "exp":
			num = (long)((int)Config.app_user.exp);
			break;
		case "gold":
			num = (long)((int)Config.app_user.gold);
			break;
		}
		if (num >= (long)count)
		{
			if (base.can_start)
			{
				base.start(false);
			}
			Config.request_queue.add_queued_command("inc_quest", new Hashtable
			{
				{
					"quest_id",
					base.base_class.class_id
				},
				{
					"counter",
					counter_index
				},
				{
					"count",
					count
				}
			}, null, null);
		}
		else
		{
			base.set_counter((long)counter_index, num);
		}
	}
}
