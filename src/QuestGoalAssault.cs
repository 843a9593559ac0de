/// <summary>
/// Daily goal counting PvP wins against defenders whose HQ is not too far below the player's, won
/// without any ranged units. Each qualifying attack_end event adds 1, and the number of wins needed
/// is read from wins_number under the key difficutly+1. Using a shooter unit stores a localized
/// failure reason on the active daily quest. description_data lists the shooter units of the
/// player's race as a hint.
/// </summary>
public class QuestGoalAssault : DailyQuestGoalBase {
    public System.Collections.Hashtable wins_number;
    public int max_hq_negative_difference;
    
    public QuestGoalAssault(System.Collections.Hashtable data) : base(data)
    {
        wins_number = data["wins_number"] as System.Collections.Hashtable;
        max_hq_negative_difference = (int)data["max_hq_negative_difference"];
    }
    
    public override int completion_value {
        get {
            // Keys are one-based strings: difficutly 0 reads wins_number["1"], and a missing table
            // or key yields 0.
            if(wins_number != null && wins_number.ContainsKey((difficutly+1).ToString())) return (int)wins_number[(difficutly+1).ToString()]; else return 0;
        }
    }
    
    public override string event_name {
        get{ return "attack_end"; }
    }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent ev)
    { 
        AttackEvent e = ev as AttackEvent;
        
        // The HQ check is player minus defender: with max_hq_negative_difference 2, a level 9
        // player counts wins against level 7 defenders but not level 6.
        if(e != null && e.type == event_name && e.is_pvp && e.is_win && (int)Config.app_user.hq_level - e.defender_hq_level <= max_hq_negative_difference)
        {
            var attack_units = MonoSingleton<AttackManager>.Instance.GetAttackedUnits();
            var daily_quest = QuestManager.active_daily_quest as DailyQuestBase;
            
            // Any shooter among the units sent disqualifies the whole attack, and the failure text
            // goes to the daily quest's fail_with.
            foreach (var unit in attack_units.Keys)
            {
                if (unit.is_shooter)
                {
                    if (daily_quest != null)
                        daily_quest.fail_with = LanguageManager.get_key("assault_ranged_unit_used");
                    return null;
                }
            }

            var data = base.get_quest_inc_data(ev);
            data["inc_type"] = "add";
            data["count"] = 1;
            return data;
        }
        
        return null;
    }
    
    public override System.Collections.Hashtable description_data {
        get {
            string shooters = string.Empty;
            
            // Joins the names of every shooter unit of the player's race with ", " for the hint
            // text.
            foreach(var unit in ObjectsList.get_units_by_race(Config.app_user.race)) {
                if(unit.is_shooter) {
                    if(string.IsNullOrEmpty(shooters))
                        shooters += unit.name;
                    else
                        shooters += ", "+unit.name;
                }
            }
            
            System.Collections.Hashtable res = new System.Collections.Hashtable();
            
            res.Add("prefab", _description_data["prefab"]);
            // The description key is localized with the number of wins needed as its argument.
            res.Add("description", LanguageManager.get_key(_description_data["description"] as string, completion_value));
            res.Add("hint", LanguageManager.get_key("quest_shooters_name", shooters));
            
            return res;
        }
    }
}
