/*
 * Daily quest that restores and saves its state through hashtables and sends its accept, complete,
 * skip and reward commands to Config.request_queue. Each command carries base_class.class_id and
 * db_id so the server can tell apart quests of the same class. Goals are cloned per quest in
 * init_goals. start collects extra data from each daily goal before queuing "quest_accept". When
 * the accept is processed locally, the new end time is chained after the last daily quest's end
 * time.
 */
using System.Collections;

public class DailyQuestBase : EventQuestBase
{
    public int db_id;
    public int difficulty;
    public string fail_with;
    public Hashtable data;

    public override void init_goals()
    {
        if (_goals == null)
        {
            // Each goal comes from the base_class template via clone. It gets an id starting at 1,
            // so the first goal has id 1, and init binds it to this quest.
            QuestGoalBase[] original_goals = base_class.get_param<QuestGoalBase[]>("_goals");
            _goals = new QuestGoalBase[original_goals.Length];
            for (int i = 0; i < _goals.Length; ++i)
            {
                _goals[i] = original_goals[i].clone();
                _goals[i].id = i + 1;
                _goals[i].init(this);
            }
        }
    }

    public override void from_json_data(Hashtable data)
    {
        // db_id is optional here, but difficulty, complited and c1 are read without checks. A
        // missing key gives null, and ToString on that throws.
        if (data.ContainsKey("db_id"))
        {
            db_id = int.Parse(data["db_id"].ToString());
        }

        difficulty = int.Parse(data["difficulty"].ToString());
        _complited = int.Parse(data["complited"].ToString());
        // Loading from saved data always marks the quest as started.
        _started = true;
        
        if (data.ContainsKey("end_time"))
        {
			_end_time = int.Parse(data["end_time"].ToString());
        }

        // The extra data travels as a JSON string under "data"; "{}" is passed as the fallback for
        // when it is absent.
        this.data = MiniJsonExtensions.hashtableFromJson(RtsHash.get_string(data, "data", "{}"));
		
		// Only the first goal's counter is restored, so at least one goal must exist.
		goals[0].counter = int.Parse(data["c1"].ToString());
    }

    public override Hashtable to_json_data()
    {
        // Writes data back as a JSON string, the same form from_json_data reads.
        Hashtable res = base.to_json_data();
        res["db_id"] = this.db_id;
        res["difficulty"] = this.difficulty;
        res["data"] = MiniJsonExtensions.toJson(data);
        return res;
    }

    public override Hashtable process_local_quest_accept(Hashtable json, RequestData request_data)
    {
        Hashtable result = base.process_local_quest_accept(json, request_data);

        if (result != null)
        {
            // A value of 0 or int.MaxValue is treated as no previous quest, and server_time is
            // used instead. Example: a last end of 5000 with _duration 3600.0 gives 8600. The
            // float duration is truncated by the cast.
            int end_time = QuestManager.get_last_daily_quest_end_time();
            result["end_time"] = (int)(end_time != int.MaxValue && end_time != 0 ? end_time : Config.scene.server_time) + (int)base_class.get_param<float>("_duration");
        }

        // The event and the start tracking fire even when the base returned null.
        QuestManager.events.dispatchEvent(new DailyQuestEvent("daily_quest_accepted", this));
        StatisticsManager.track_quest_started(this);

        return result;
    }

    public override Hashtable process_local_quest_skip(Hashtable json, RequestData request_data)
    {
        // Skip does not call the base; it marks the current state completed and ending at the
        // current server time.
        Hashtable result = to_json_data();
        result["complited"] = 1;
        result["end_time"] = Config.scene.server_time;
        return result; 
    }

    public override Hashtable process_local_quest_complete(Hashtable json, RequestData request_data)
    {
        // Completion is tracked only when the base accepted the completion.
        json = base.process_local_quest_complete(json, request_data);
        if (json != null)
            StatisticsManager.track_quest_completed(this);

        return json;
    }

    public override void start(bool force = false)
    {
        if (data == null)
        {
            // Created lazily so the goals below have a table to fill.
            data = new Hashtable();
        }
        int i;
        for (i = 0; i < goals.Length; ++i)
        {
            // Goals that are not DailyQuestGoalBase add nothing.
            if (goals[i] as DailyQuestGoalBase != null)
                (goals[i] as DailyQuestGoalBase).populate_with_required_data(data);
        }
        Hashtable command_data = new Hashtable() { { "quest_id", base_class.class_id }, { "db_id", db_id }, { "force", force } };
        // With force, the quest counts as started at once; otherwise _started is left unchanged
        // here.
        if (force)
        {
            _started = true;
        }
        // The data key is sent only when some goal added fields.
        if (data.Count > 0)
        {
            command_data["data"] = MiniJsonExtensions.toJson(data);
        }

        Config.request_queue.add_queued_command("quest_accept", command_data);
    }

    public override void complete()
    {
        Config.request_queue.add_queued_command("quest_complete", new Hashtable() { { "quest_id", base_class.class_id }, { "db_id", db_id } });
    }
	
    public void force_complete()
    {
        // Same as complete but with the force flag set.
        Config.request_queue.add_queued_command("quest_complete", new Hashtable() { { "quest_id", base_class.class_id }, { "db_id", db_id }, { "force", true } });
    }

    public override void skip()
    {
        // Marked completed locally before the server is asked.
        _complited = 1;
        Config.request_queue.add_queued_command("quest_skip", new Hashtable() { { "quest_id", base_class.class_id }, { "db_id", db_id } });
    }

    public override void get_reward()
    {
        Config.request_queue.add_queued_command("quest_reward", new Hashtable() { { "quest_id", base_class.class_id }, { "db_id", db_id } });
    }

    public void disable()
    {
        foreach (QuestGoalBase g in goals)
            g.disable();
    }

    public Hashtable[] description_data
    {
        get
        {
            // Entries for goals that are not DailyQuestGoalBase stay null, so callers must expect
            // gaps.
            Hashtable[] result = new Hashtable[goals.Length];
            for (int i = 0; i < goals.Length; ++i)
            {
                if (goals[i] as DailyQuestGoalBase != null)
                {
                    result[i] = (goals[i] as DailyQuestGoalBase).description_data;
                }
            }
            return result;
        }
    }
}
