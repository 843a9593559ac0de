/*
 * Daily goal that adds the number of buildings destroyed in each PvP attack.
 * populate_with_required_data stores in the quest data how many destructible buildings the field
 * holds, and completion_value scales that base by a multiplier read under the key difficutly+1.
 */
using UnityEngine;

public class QuestGoalDestroyBuildings : DailyQuestGoalBase {
    private System.Collections.Hashtable buildings_multipliers;
    
    public QuestGoalDestroyBuildings(System.Collections.Hashtable data) : base(data)
    {
        buildings_multipliers = data["buildings_multiplier"] as System.Collections.Hashtable;
    }
    
    public override string event_name {
        get{ return "attack_end"; }
    }
    
    public override int completion_value {
        get { 
            if (quest == null)
                return 0;
            
            var dq = quest as DailyQuestBase;
            if(dq.data == null)
                return 0;
            
            var base_buildings_to_destroy = int.Parse(dq.data["buildings_to_destroy"].ToString());
            // A multiplier of 1.5 under key "2" (difficutly 1) with 7 base buildings gives
            // ceil(10.5) = 11.
            return Mathf.CeilToInt((float)this.buildings_multipliers[(this.difficutly + 1).ToString()] * base_buildings_to_destroy);
        }
    }
    
    public override System.Collections.Hashtable get_quest_inc_data(SimpleEvent e)
    { 
        AttackEvent ae = e as AttackEvent;
        
        // Unlike the other attack goals here, neither a win nor the event type is checked: any PvP
        // attack that destroyed at least one building counts.
        if (ae != null && ae.is_pvp && ae.destroyed_buildings_number > 0)
        {
            var data = base.get_quest_inc_data(ae);
            data["inc_type"] = "add";
            data["count"] = ae.destroyed_buildings_number;
            return data;
        }
        
        return null;
    }
    
    public override void populate_with_required_data(System.Collections.Hashtable data)
    {
        int max_buildings = 0;
        
        foreach (var o in Config.field._id_to_object.Values)
        {
            // Walls, bonus objects and natural objects are left out of the base count.
            if (o.is_building && !o.is_wall && !o.is_bonus && !o.is_natural)
                max_buildings++;
        }

        data["buildings_to_destroy"] = max_buildings;
    }
}
