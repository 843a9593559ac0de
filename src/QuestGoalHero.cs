/// <summary>
/// PvP win goal that also rejects wins against opponents with too low an HQ and wins below a star
/// minimum, writing a localized reason to the active daily quest in each case. Filtering starts
/// from QuestGoalPVPWin's result, and an attack that passes adds 1.
/// </summary>
public class QuestGoalHero : QuestGoalPVPWin {
    public int min_stars_require;
    private int max_hq_negative_difference;
    
    public QuestGoalHero(System.Collections.Hashtable data) : base(data)
    {
        min_stars_require = (int)data["min_stars_require"];
        max_hq_negative_difference = (int)data["max_hq_negative_difference"];
    }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent ev)
    {
        System.Collections.Hashtable res = base.get_quest_inc_data(ev);
        
        if (res != null)
        {
            AttackEvent e = ev as AttackEvent;
            
            var dailyquest = QuestManager.active_daily_quest as DailyQuestBase;
            // Compares defender minus player: with max_hq_negative_difference -2 and player HQ 10,
            // a level 7 defender (-3) is rejected and a level 8 defender (-2) passes.
            if(e.defender_hq_level - (int)Config.app_user.hq_level < max_hq_negative_difference)
            {
                if(dailyquest != null) dailyquest.fail_with = LanguageManager.get_key("daily_not_enought_hg_oppenent_level");
                return null;
            }
            
            // The star minimum applies only to wins.
            if(e.is_win && e.stars < min_stars_require)
            {
                if(dailyquest != null) dailyquest.fail_with = LanguageManager.get_key("daily_need_full_victory");
                return null;
            }
                
            if(dailyquest != null) dailyquest.fail_with = string.Empty;
            
            res["inc_type"] = "add";
            res["count"] = 1;
            
            return res;
        }
    
        return null;
    }
    
    public override System.Collections.Hashtable description_data{
        get{
            System.Collections.Hashtable res = new System.Collections.Hashtable();
            res.Add("prefab", _description_data["prefab"]);
            
            res.Add("part1", LanguageManager.get_key(_description_data["description_part1"] as string));
            // The second argument is the lowest allowed defender HQ, the player's HQ plus
            // max_hq_negative_difference.
            res.Add("part2", LanguageManager.get_key(_description_data["description_part2"] as string, (int)wins_number[(difficutly+1).ToString()], max_hq_negative_difference + (int)Config.app_user.hq_level));
            res.Add("stars_number", min_stars_require);
            
            return res;
        }
    }
}
