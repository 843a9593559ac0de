/*
 * Daily goal counting PvP wins that reach a minimum star count while sending no more unit capacity
 * than a scaled share of the player's total. populate_with_required_data saves the total capacity
 * in the quest data, and min_capacity scales it by the multiplier under key difficutly+1.
 * get_quest_inc_data adds 1 per qualifying win and otherwise may write a failure reason to the
 * active daily quest.
 */
using UnityEngine;

public class QuestGoalGeneral : DailyQuestGoalBase {
    private System.Collections.Hashtable wins_number;
    private int min_stars;
    private System.Collections.Hashtable capacity_multipliers;
    
    public QuestGoalGeneral(System.Collections.Hashtable data) : base(data)
    {
        wins_number = data["wins_number"] as System.Collections.Hashtable;
        min_stars = (int)data["min_stars"];
        capacity_multipliers = data["capacity_multiplier"] as System.Collections.Hashtable;
    }
    
    public override int completion_value {
        get {
            if(wins_number != null && wins_number.ContainsKey((difficutly+1).ToString())) return (int)wins_number[(difficutly+1).ToString()]; else return 0;
        }
    }

    public override string event_name {
        get{ return "attack_end"; }
    }
    
    private int min_capacity {
        get {
            // Capacity 200 with multiplier 0.3 gives ceil(60.0) = 60.
            return Mathf.CeilToInt((int)(quest as DailyQuestBase).data["capacity"] * (float)this.capacity_multipliers[(this.difficutly + 1).ToString()]);
        }
    }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent ev)
    { 
        AttackEvent e = ev as AttackEvent;
        
        var daily_quest = QuestManager.active_daily_quest as DailyQuestBase;
        var units = 0;
        
        if(e != null && e.type == event_name && e.is_pvp && e.is_win && e.stars >= min_stars)
        {
            var attacked_units = MonoSingleton<AttackManager>.Instance.GetAttackedUnits();
            foreach(var u in attacked_units)
            {
                // Only attacked units whose tag starts with "unit" count, weighted by size, so 4
                // units of size 2 add 8.
                if(u.Key.tag.StartsWith("unit")) units += u.Key.size * u.Value;
            }
                
            // Using exactly min_capacity still qualifies, and success clears any earlier failure
            // text.
            if (units <= min_capacity)
            {
                if (daily_quest != null)
                    daily_quest.fail_with = string.Empty;
                
                var data = base.get_quest_inc_data(ev);
                data["inc_type"] = "add";
                data["count"] = 1;
                return data;
            }
        }
        
        // Reasons are written only for attacks that earned stars. units is counted only inside the
        // win check above, so it is still 0 here whenever that check failed.
        if (daily_quest != null && e != null && e.stars > 0)
        {
            if (e.stars < min_stars)
                daily_quest.fail_with = LanguageManager.get_key("general_stars_count_not_enough");
            else if (units >= min_capacity)
                daily_quest.fail_with = LanguageManager.get_key("general_units_count_exceeded");
        }
        
        return null;
    }

    public override void populate_with_required_data(System.Collections.Hashtable data)
    {
        // The total capacity stored here is the base that min_capacity scales.
        data["capacity"] =  UnitsCapacityManager.get_total_units_capacity();
    }
    
    public override System.Collections.Hashtable description_data {
        get {
            System.Collections.Hashtable res = new System.Collections.Hashtable();
        
            res.Add("prefab", _description_data["prefab"]);
            res.Add("part1", LanguageManager.get_key(_description_data["description_part1"] as string));
            // part2 receives the wins needed and the capacity limit.
            res.Add("part2", LanguageManager.get_key(_description_data["description_part2"] as string, this.completion_value, min_capacity));
            res.Add("stars_number", min_stars);
        
            return res;
        }
    }
}
