/*
 * Counts tournament score toward a daily quest goal. Each add_user_score event from the tournament
 * dispatcher whose tournament matches tournament_key adds its score, and the target comes from
 * values keyed by difficulty plus one.
 */
using UnityEngine;
using System.Collections;

public class QuestGoalTournamentScore : DailyQuestGoalBase 
{
	private Hashtable values;
	private string tournament_key;
	
	public QuestGoalTournamentScore(Hashtable data):base(data)
	{
		values = data["values"] as Hashtable;
		tournament_key = data["tournament_key"] as string;
	}
	
	public override int completion_value
	{
		get {
			if(quest == null)
				return 0;
			// Difficulty 0 reads key "1"; the target is 0 until the goal is attached to a quest.
			return (int)values[(difficutly+1).ToString()];
		}
	}
	
	public override string event_name { get { return "add_user_score"; } }
	
	public override Hashtable get_quest_inc_data (SimpleEvent ev)
	{
		TournamentEvent te = ev as TournamentEvent;
		
		if(te != null && te.type == event_name && te.data["tournament"] as string == tournament_key)
		{
			Hashtable base_hash = base.get_quest_inc_data(ev);
			base_hash["inc_type"] = "add";
			base_hash["count"] = (int)te.data["score"];
			return base_hash;
		}
		
		return null;
	}
	
	protected override EventDispatcher event_dispatcher {
		get {
			return TournamentManager.events;
		}
	}
}
