/*
 * Daily quest goal that counts won PVP attacks, adding one per win, toward a fixed target read per
 * difficulty.
 */
using UnityEngine;
using System.Collections;

public class QuestGoalPVPWin : DailyQuestGoalBase
{
	public Hashtable wins_number;

	public QuestGoalPVPWin(Hashtable data) : base(data)
	{
		wins_number = data["wins_number"] as Hashtable;
	}
	
	public override int completion_value
	{
		get
		{
			// A missing table or a missing key for this difficulty gives a target of 0.
			if(wins_number != null && wins_number.ContainsKey((difficutly + 1).ToString()))
				return (int)(wins_number[(difficutly + 1).ToString()]);
			
			return 0;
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
		AttackEvent attack = ev as AttackEvent;
		
		// Unlike the other attack goals, this one also checks that the event type matches
		// attack_end.
		if(attack != null && attack.type == event_name && attack.is_pvp && attack.is_win)
		{
			Hashtable data = base.get_quest_inc_data(ev);
			data["inc_type"] = "add";
			data["count"] = 1;
			return data;
		}
		
		return null;
	}
}
