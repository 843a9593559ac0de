/*
 * Daily quest goal that tracks defending units killed in PVP attacks. The target is a
 * per-difficulty multiplier times the protector capacity that populate_with_required_data stores
 * in the quest data.
 */
using UnityEngine;
using System.Collections;

public class QuestGoalInfiltration : DailyQuestGoalBase
{
	private Hashtable multiplier;

	public QuestGoalInfiltration(Hashtable data) : base(data)
	{
		multiplier = data["multiplier"] as Hashtable;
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
				
			// Capacity comes from the quest data, so the target stays fixed even if the player's
			// real capacity changes later.
			int capacity = int.Parse(quest_base.data["capacity"].ToString());
					
			// The multiplier key is difficutly plus one, as a string. For example, key "2" holding
			// 1.5 with capacity 20 gives CeilToInt(30) = 30.
			return Mathf.CeilToInt((float)multiplier[(difficutly + 1).ToString()] * capacity);
		}
	}
	
	public override Hashtable get_quest_inc_data(SimpleEvent e)
	{
		AttackEvent attack = e as AttackEvent;
		
		// Only PVP attacks with at least one kill count. Each one adds its kill count rather than
		// 1.
		if(attack != null && attack.is_pvp && attack.defending_units_killed > 0)
		{
			Hashtable data = base.get_quest_inc_data(attack);
			data["inc_type"] = "add";
			data["count"] = attack.defending_units_killed;
			
			return data;
		}
		
		return null;
	}

	public override void populate_with_required_data (Hashtable data)
	{
		data["capacity"] =  LimitationManager.get_max_protectors_capacity();
	}
}
