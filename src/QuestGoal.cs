/// <summary>
/// Generic quest goal whose type string is both the event name it listens for and the selector for
/// how it is re-checked. Incoming QuestGoalEvents are accepted only when type, target and minimum
/// level match. Their own inc_type and count are then forwarded, so the event decides whether
/// progress is added or set. update turns current game state into synthetic events through the base
/// helpers, while check_goal_requirements tests the same state directly and returns a bool.
/// </summary>
public class QuestGoal : QuestGoalBase {
    public string type;
    public string target;
    public PInt count;
    public PInt level;
   
    public QuestGoal(string i_type, string i_target, int i_count, int i_level)
    {
        type = i_type;
        target = i_target;
        count = (PInt)i_count;
        level = (PInt)i_level;
    }
    
    ~QuestGoal()
    {
        // Detaches on_event from QuestManager.events, the same dispatcher the event_dispatcher
        // override below returns, when the goal is still subscribed.
        if(is_listening)
        {
            QuestManager.events.removeEventListener(event_name, on_event);
        }
    }
    
    /// <summary>
    /// Subscription goes to QuestManager.events instead of the scene global dispatcher that the
    /// base class uses.
    /// </summary>
    protected override EventDispatcher event_dispatcher { get{ return QuestManager.events; } }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent ev)
    {
        QuestGoalEvent e = ev as QuestGoalEvent;
        
        if(e != null && e.type == type)
        {
            // An empty target acts as a wildcard, so a build goal with no target counts events for
            // any building tag.
            if(string.IsNullOrEmpty(target) || e.target == target)
            {
                // The goal's level is a minimum: a goal at level 3 accepts events reporting level
                // 3 or higher.
                if((int)level <= e.level)
                {
                    var data = base.get_quest_inc_data(ev);
                    // inc_type and count come from the event itself, so helpers that send "set"
                    // replace the counter while "add" events accumulate.
                    data["inc_type"] = e.inc_type;
                    data["count"] = e.count;
                    
                    return data;
                }
            }
        }
        
        return null;
    }
    
    public override int completion_value { get{ return (int)count; } }
    public override string event_name { get{ return type; } }

    public override void update()
    {
        // Completed goals skip the scan, since on_event would reject the synthetic events anyway
        // through can_accept_events.
        if(is_completed)
            return;

        switch(type)
        {
            // upgrade and build share the same level-filtered count, so both set the counter to
            // the number of tagged buildings at or above level.
            case "upgrade":
                update_build_requirements(target, (int)level);
            break;
            
            case "build":
                update_build_requirements(target, (int)level);
            break;

            case "hero":
                update_hero_requirements(target);
            break;
            
            case "pve":
                update_pve_requirements(target);
            break;
            
            case "pve_stars":
                update_pve_stars_requirements(target);
            break;

            case "research":
                update_research_unit_requirements(target);
            break;
            
            // Only this case passes level rather than target to its helper.
            case "upgrade_hero":
                update_upgrade_hero_requirements((int)level);
            break;
            
            case "inventory":
                update_inventory_requirements(target);
            break;
            
            case "integration":
                update_integration_requirements(target);
            break;
        }
    }

    public override bool check_goal_requirements()
    {
        switch (type)
        {
            case "hero":
                return check_hero_requirements(target);
            case "inventory":
                return check_inventory_requirements(target, (int)count);
            case "upgrade":
                return check_build_requirements(target, (int)level, (int)count);
            case "build":
                return check_build_requirements(target, (int)level, (int)count);
            case "pve":
                return check_pve_requirements(target);
            case "research":
                return check_research_unit_requirements(target, (int)level);
        }

        // Types without a case here, such as pve_stars, upgrade_hero and integration, and any
        // unknown type report false.
        return false;
    }
}
