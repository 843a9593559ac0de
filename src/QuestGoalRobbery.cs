/*
 * Daily quest goal for essence stolen in PVP attacks. The target scales a per-HQ-level essence
 * amount by a per-difficulty multiplier, using the HQ level that populate_with_required_data
 * stores in the quest data.
 */
using UnityEngine;
using System.Collections;

public class QuestGoalRobbery : DailyQuestGoalBase
{
	private Hashtable essence_multiplier;
	private int[] essence_by_hq_level;

	public QuestGoalRobbery(Hashtable data) : base(data)
	{
		essence_multiplier = data["essence_multiplier"] as Hashtable;
		essence_by_hq_level = data["essence_by_hq_level"] as int[];
	}

	public override string event_name
	{
		get
		{
			return "attack_end";
		}
	}
	
	public override int completion_value
	{
		get
		{		
			if(quest == null)
				return 0;
			
			DailyQuestBase quest_base = quest as DailyQuestBase;
			
			if(quest_base.data == null)
				return 0;
				
			// The HQ level is taken from the quest data, not the live user, so the target does not
			// move after an upgrade.
			int hq_level = int.Parse(quest_base.data["hq_level"].ToString());
								
			// The table is indexed from level 1 at index 0. For example, an HQ level of 3 reads
			// index 2, and with a value of 200 and a multiplier of 1.5 the target is 300.
			return Mathf.CeilToInt((float)essence_multiplier[(difficutly + 1).ToString()] * 
				essence_by_hq_level[hq_level - 1]);
		}
	}
	
	public override Hashtable get_quest_inc_data(SimpleEvent e)
	{
		AttackEvent attack = e as AttackEvent;
		
		// Each qualifying attack adds the amount of essence stolen. Attacks that steal nothing are
		// ignored.
		if(attack != null && attack.is_pvp && attack.essence_stolen > 0)
		{
			Hashtable data = base.get_quest_inc_data(attack);
			data["inc_type"] = "add";
			data["count"] = attack.essence_stolen;
			
			return data;
		}
		
		return null;
	}

	public override void populate_with_required_data (Hashtable data)
	{
		data["hq_level"] =  (int)(Config.app_user.hq_level);
	}
}
