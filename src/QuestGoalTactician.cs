/*
 * Tracks a daily quest goal that counts PvP attack wins made with one chosen unit type, each win
 * using a different selected skill of that unit. populate_with_required_data picks the unit and
 * the required unit count and stores them in the quest data. The counter, the attack check and the
 * description later read those values back. Progress is kept as a bitmask in _counter with one bit
 * per skill index, and completion_value is the number of distinct skills required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestGoalTactician : DailyQuestGoalBase 
{
	public Hashtable multiplier;
	public Hashtable unit_multiplier;
	public int needed_skills_number;
	
	public QuestGoalTactician(Hashtable data):base(data)
	{
		multiplier = data["multiplier"] as Hashtable;
		needed_skills_number = (int)data["needed_skills_number"];
		unit_multiplier = data["unit_multiplier"] as Hashtable;
	}
	
	public override int completion_value { get { return needed_skills_number; } }
	
	/// <summary>
	/// Counts the set bits among the lowest needed_skills_number bits of the mask, taking that
	/// number from the quest data; a mask of 5 with three skills needed gives 2. Returns 0 when the
	/// quest has no data.
	/// </summary>
	public override PInt counter {
		get {
			int result = 0;
			Hashtable data = (quest as DailyQuestBase).data;
			if (data == null)
				return 0;
			int num_skills = int.Parse(data["needed_skills_number"].ToString());
			for (int i = 0; i < num_skills; i++)
			{
				if ((_counter & (1 << i)) > 0)
					result ++;
			}
			return result;
		}
		set {
			_counter = value;
		}
	}
		
	public override string event_name { get { return "attack_end"; }}
	
	/// <summary>
	/// Only won PvP attack_end events qualify. The attack must include at least the stored capacity
	/// of the quest unit and must use a skill whose bit is not yet set; otherwise fail_with gets a
	/// localized reason and null is returned.
	/// </summary>
	public override Hashtable get_quest_inc_data(SimpleEvent ev)
	{
		AttackEvent ae = ev as AttackEvent;
		if(ae != null && ae.type == event_name && ae.is_pvp && ae.is_win)
		{
			string unit_name = (quest as DailyQuestBase).data["unit"] as string;
			Baseclass baseclass = ObjectBase.class_baseclass_from_name(unit_name);
			
			DailyQuestBase dqb = QuestManager.active_daily_quest as DailyQuestBase;
			Dictionary<Baseclass, int> attacked_units = AttackManager.Instance.GetAttackedUnits();
			
			int attached_skill = UpgradesManager.get_selected_skill_index(baseclass.upgrade_id);
			
			// When no attacked-unit table is available, both checks are skipped and the win
			// counts.
			if(attacked_units != null)
			{				
				if(!attacked_units.ContainsKey(baseclass) || units_in_battle_number_required > attacked_units[baseclass])
				{
					if(dqb != null)
						dqb.fail_with = LanguageManager.get_key("tactic_not_enought_units", baseclass.name);
					return null;
				}
				
				if((_counter & (1 << attached_skill)) > 0)
				{
					if(dqb != null)
						dqb.fail_with = LanguageManager.get_key("tactic_skill_already_used");
					return null;
				}
			}
			if(dqb != null)
				dqb.fail_with = string.Empty;
			
			// Reports the whole new mask with "set" rather than an increment, so a mask of 5 with
			// skill 1 selected becomes 7.
			Hashtable baseHash = base.get_quest_inc_data(ev); 
			baseHash["inc_type"] = "set";
			baseHash["count"] = _counter | (1 << attached_skill);
			return baseHash;
		}
		return null;
	}
	
	private string random_unit_name
	{
		get {
			List<Baseclass> available_units = UnitsCapacityManager.get_available_units();
			List<Baseclass> units = new List<Baseclass>();
			foreach(Baseclass b in available_units)
				if(UpgradesManager.get_unit_opened_skills_number(b) >= needed_skills_number)
					units.Add(b);
			return units[Random.Range(0, units.Count)].item_name;
		}
	}
	
	public override void populate_with_required_data(Hashtable data)
	{
		string unit = random_unit_name;
		data["unit"] = unit;
		
		Baseclass uni = ObjectBase.class_baseclass_from_name(unit);
		// Scales the unit's share of maximum capacity by the difficulty multiplier, keyed by
		// difficulty plus one, and by the per-tag factor, then rounds up; a share of 25 with
		// factors 1.5 and 1.0 gives 38.
		int capacity = Mathf.CeilToInt((LimitationManager.get_max_capacity()/uni.size)*(float)multiplier[(difficutly+1).ToString()]*(float)unit_multiplier[uni.tag]);
		data["capacity"] = capacity;
		
		data["needed_skills_number"] = needed_skills_number;
	}
	
	private int units_in_battle_number_required {
		get {
			Hashtable data = (quest as DailyQuestBase).data;
			return data == null ? 0 : int.Parse(data["capacity"].ToString());
		}
	}
	
	public  string selected_unit_name
	{
		get {
			Hashtable data = (quest as DailyQuestBase).data;
			if(data == null)
				return string.Empty;
			
			string unit_name = data["unit"] as string;
			Baseclass baseclass = ObjectBase.class_baseclass_from_name(unit_name);
			return LanguageManager.get_key(baseclass.name);
		}
	}
	
	public override Hashtable description_data
	{
		get {
			Hashtable result = new Hashtable();
			result.Add("prefab", _description_data["prefab"]);
			result.Add("description", LanguageManager.get_key(_description_data["description"] as string, needed_skills_number, units_in_battle_number_required, selected_unit_name));
			return result;
		}
	}
}
