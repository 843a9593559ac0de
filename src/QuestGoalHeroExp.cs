/// <summary>
/// Daily goal accumulating the hero experience earned in attacks where the player used at least one
/// hero; the target amount is read from values under the key difficutly+1.
/// </summary>
public class QuestGoalHeroExp : DailyQuestGoalBase {
    private System.Collections.Hashtable values;
    
    public QuestGoalHeroExp(System.Collections.Hashtable data) : base(data)
    {
        values = data["values"] as System.Collections.Hashtable;
    }
    
    public override int completion_value {
        get{
            if(quest == null)
                return 0;
                
            return (int)values[(difficutly+1).ToString()] ;
        }
    }

    public override string event_name {
        get{ return "attack_end"; }
    }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent ev) 
    { 
        AttackEvent e = ev as AttackEvent;
        
        if (e != null && e.type == event_name && (MonoSingleton<AttackManager>.Instance.get_heroes_used_by_player(0).Count > 0))
        {
            // Experience comes from the current user's HQ level and the stars earned, and attacks
            // yielding no positive experience add nothing.
            var exp = CostsManager.get_hero_exp_for_pvp((int)Config.current_user.hq_level, e.stars);
            if(exp > 0)
            {
                var data = base.get_quest_inc_data(ev);
                data["inc_type"] = "add";
                data["count"] = exp;
                return data;
            }
        }
        
        return null;
    }
}
