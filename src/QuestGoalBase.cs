/*
 * Shared lifecycle for quest goals. init binds a goal to its quest and subscribes on_event to a
 * dispatcher under event_name; on_event then filters, starts the quest if allowed, and queues an
 * inc_quest command built by get_quest_inc_data. The counter is changed later in
 * process_local_inc_quest, which applies "add" or "set" increments to both the counter and the
 * quest JSON field "c" plus the goal id. Subclasses supply event_name, completion_value and event
 * filtering. The update_* helpers turn current game state into synthetic QuestGoalEvents fed
 * through on_event, and the check_* helpers test the same state directly.
 */
using UnityEngine;

public abstract class QuestGoalBase {
    public QuestBase quest;
    public int id;
    
    protected string _description;
    /// <summary>
    /// True while on_event is registered; it keeps init from subscribing twice and lets disable and
    /// on_event remove the listener at most once.
    /// </summary>
    protected bool is_listening;
    protected PInt _counter;
    
    public QuestGoalBase()
    {
        _description = string.Empty;
    }
    
    public QuestGoalBase(System.Collections.Hashtable data)
    {
        _description = data["description"] as string;
    }
    
    ~QuestGoalBase()
    {
        if(is_listening)
        {
            event_dispatcher.removeEventListener(event_name, on_event);
        }
    }
    
    public void disable()
    {
        if(is_listening)
        {
            event_dispatcher.removeEventListener(event_name, on_event);
            is_listening = false;
        }
    }
    
    public virtual void init(QuestBase quest)
    {
        this.quest = quest;
        // Completed goals never subscribe, and repeated init calls add no second listener.
        if(!is_listening && !is_completed)
        {
            is_listening = true;
            event_dispatcher.addEventListener(event_name, on_event);
        }
    }
    
    public virtual bool is_completed {
        get {
            // Completion needs a started quest; after that, either the counter reaching
            // completion_value or the quest itself being flagged complited counts.
            return quest != null && quest.started && ((int)counter >= completion_value || quest.complited);
        }
    }
    
    public virtual bool can_accept_events {
        // Events are accepted while the quest is running or could be started, provided the goal is
        // unfinished and the quest not expired.
        get{ return (!quest.started && quest.can_start || quest.started) && !is_completed && !quest.is_expired; }
    }
    
    public virtual void on_event(SimpleEvent ev)
    {
        if(!can_accept_events)
            return;

        var data = get_quest_inc_data(ev);
       
        if(data != null)
        {
            // A matching event can start a quest that has not started yet; if starting is not
            // allowed, the event is dropped without any increment.
            if(!quest.started) {
                if(quest.can_start)
                    quest.start(true);
                else
                    return;
            }
            
            inc_quest_goal(data);

            // Unsubscribes if the goal reads as completed at this point, so later events no longer
            // reach this goal.
            if(is_completed && is_listening)
            {
                is_listening = false;
                event_dispatcher.removeEventListener(event_name, on_event);
            }
        }
    }
    
    protected virtual void inc_quest_goal(System.Collections.Hashtable data)
    {
        // The increment is queued as an inc_quest request rather than applied here; the counter
        // itself is updated in process_local_inc_quest.
        Config.request_queue.add_stackable_command("inc_quest", data);
    }
    
    protected virtual EventDispatcher event_dispatcher { get{ return Config.scene.global_dispatcher; } }
    
    public QuestGoalBase clone()
    {
        // MemberwiseClone is shallow, so quest, id and the description key are carried over as
        // they are; only the counter is replaced, so each clone starts its own progress.
        var res = MemberwiseClone() as QuestGoalBase;
        res._counter = new PInt();
        return res;
    }

    /// <summary>
    /// The description key is localized with completion_value as its argument.
    /// </summary>
    public virtual string description { get{ return LanguageManager.get_key(_description, this.completion_value); } }

    public abstract string event_name { get; }
    public abstract int completion_value { get; }

    public virtual void update()
    {
    }
    
    public virtual bool check_goal_requirements()
    {
        return false;
    }

    public virtual System.Collections.Hashtable get_quest_inc_data(SimpleEvent e)
    { 
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        // quest_id and counter identify which goal of which quest class to increment; the
        // "counter" entry holds the goal id, not a count.
        data.Add("quest_id", quest.base_class.class_id);
        data.Add("counter", this.id);
        return data;
    }
    
    public virtual PInt counter { get{return _counter;} set{_counter = value;} }
    /// <summary>
    /// Ratio of counter to completion_value, so 3 of 4 gives 0.75; a completion_value of 0 gives
    /// infinity or NaN from float division rather than an exception.
    /// </summary>
    public virtual float progress { get{return (float)(int)counter/(float)completion_value;} }
    
    public virtual System.Collections.Hashtable process_local_inc_quest(System.Collections.Hashtable json, RequestData RequestData)
    {
        // Completed goals and missing JSON skip the request and return null.
        if(is_completed || json == null)
        {
            RequestData.skip();
            return null;
        }
        
        int count = (int)RequestData.data["count"];
        string type = (string)RequestData.data["inc_type"];
        
        switch(type)
        {
            case "add":
                // add: counter 3 with count 2 becomes 5, both in the JSON field c<id> and in
                // _counter.
                json["c"+id] = (int)json["c"+id] + count;
                _counter = (PInt)((int)_counter + count);
                break;
                
            case "set":
                // set only raises progress: with counter 5, count 3 is skipped and count 7 sets
                // both to 7. Any other inc_type returns json unchanged.
                if((int)_counter >= count) {
                    RequestData.skip();
                    return null;
                }
                _counter = (PInt)count;
                json["c"+id] = count;
            break;
        }
        return json;
    }

    protected void update_hero_requirements(string hero_tag)
    {
        // Sends one add of 1 for every owned hero whose tag matches.
        foreach (var hero in HeroesManager.user_heroes())
            if (hero.BaseClass.tag == hero_tag)
                on_event(new QuestGoalEvent(event_name, hero_tag, 1, 1, "add"));
    }

    protected void update_build_requirements(string building_tag, int level)
    {
        var buildings = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, building_tag);
        
        if(buildings != null) {
            // Counts tagged buildings at or above level and sends that total as a set; buildings
            // at levels 2, 4 and 5 with level 4 give set 2, and zero matches send nothing.
            int count = 0;
            buildings.ForEach(obj => {
                if (obj.base_class.level >= level)
                    count++;
            });
            
            if(count > 0)
                on_event(new QuestGoalEvent(event_name, building_tag, count, level, "set"));
        }
    }

    protected void update_upgrade_requirements(string building_tag, int level)
    {
        var buildings = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, building_tag);
        
        if (buildings == null)
            return;

        // Sends a single add of 1 for the first building at or above level, reporting that
        // building's actual level.
        foreach (var obj in buildings)
        {
            if (obj.base_class.level >= level)
            {
                on_event(new QuestGoalEvent(event_name, building_tag, 1, obj.base_class.level, "add"));
                break;
            }
        }
    }

    protected void update_pve_requirements(string pve_id)
    {
        // pve_id must parse as an int, since int.Parse throws otherwise.
        if (PveManager.loaded && PveManager.pve_by_id(int.Parse(pve_id)).completed)
        {
            on_event(new QuestGoalEvent(event_name, pve_id, 1, 0, "set"));
        }
    }
    
    protected void update_pve_stars_requirements(string number_of_stars)
    {
        if (PveManager.loaded)
        {
            // The whole current star total is sent as a set, with the goal's target passed through
            // as the event target.
            on_event(new QuestGoalEvent(event_name, number_of_stars, PveManager.current_stars, 0, "set"));
        }
    }

    protected void update_research_unit_requirements(string unit_tag)
    {
        // Takes the highest upgrade level among matching units of the player's race, and an empty
        // unit_tag matches all of them. Levels 1, 3 and 2 send set 3 with level 3; if every level
        // is 0, nothing is sent.
        int level_max = 0;

        foreach (var unit in ObjectsList.get_units_by_race(Config.app_user.race))
        {
            if (string.IsNullOrEmpty(unit_tag) || unit.tag == unit_tag)
            {
                int level = UpgradesManager.get_unit_level(unit, 0);
                level_max = Mathf.Max(level, level_max);
            }
        }
                
        if (level_max != 0)
        {
            on_event(new QuestGoalEvent(event_name, unit_tag, level_max, level_max, "set"));
        }
    }
    
    protected void update_upgrade_hero_requirements(int required_hero_lvl)
    {
        // Each hero at or above the required level sends its own add, whose count equals
        // required_hero_lvl.
        foreach (var hero in HeroesManager.user_heroes())
        {
            if (required_hero_lvl <= hero.Level)
            {
                on_event(new QuestGoalEvent(event_name, string.Empty, required_hero_lvl, required_hero_lvl, "add"));
            }
        }
    }
    
    protected void update_inventory_requirements(string unit_tag)
    {
        // Sends the owned count of each inventory unit with the matching tag as a set.
        foreach (var u in ItemsManager.all_units())
            if (u.baseclass.tag == unit_tag)
                on_event(new QuestGoalEvent(event_name, unit_tag, (int)u.count, 1, "set"));
    }
    
    protected void update_integration_requirements(string integration_type)
    {
        // Sends an add of 1 when the given integration type is fully integrated.
        if (Singleton<IntegrationManager>.Instance.is_full_integrated(integration_type))
            on_event(new QuestGoalEvent(event_name, integration_type, 1, 0, "add"));
    }

    protected bool check_hero_requirements(string unit_tag)
    {
        foreach (var hero in HeroesManager.user_heroes())
            if (hero.BaseClass.tag == unit_tag)
                return true;
        return false;
    }
    
    /// <summary>
    /// True when at least count tagged buildings are at or above required_level; with no cache
    /// entry the result is false.
    /// </summary>
    protected bool check_build_requirements(string tag, int required_level, int count)
    {
        var buildings = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, tag);
        
        if(buildings != null) {
            int number_of_buildings = 0;
            buildings.ForEach(obj => {
                if (obj.base_class.level >= required_level)
                    number_of_buildings++;
            });
            
            if(number_of_buildings >= count)
                return true;
        }
        
        return false;
    }
    
    protected bool check_pve_requirements(string pve_id)
    {
        if (PveManager.loaded && PveManager.pve_by_id(int.Parse(pve_id)).completed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Succeeds as soon as any matching unit, or any unit when unit_tag is empty, has reached
    /// level.
    /// </summary>
    protected bool check_research_unit_requirements(string unit_tag, int level)
    {
        foreach (var unit in ObjectsList.get_units_by_race(Config.app_user.race))
        {
            if (string.IsNullOrEmpty(unit_tag) || unit.tag == unit_tag)
            {
                int unit_level = UpgradesManager.get_unit_level(unit, 0);
                if (level <= unit_level)
                    return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// A single inventory entry with the tag must hold at least count units on its own.
    /// </summary>
    protected bool check_inventory_requirements(string unit_tag, int count)
    {
        foreach (var u in ItemsManager.all_units())
            if (u.baseclass.tag == unit_tag && count <= (int)u.count)
                return true;
        return false;
    }
}
