using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Groups daily quests of one quest group; the expected chain length comes from the config entry
/// for the player's league.
/// </summary>
public class DailyQuestChain
{
    private string _quest_group;
    private Hashtable _chain_data;
    private List<DailyQuestBase> _quests = new List<DailyQuestBase>();

    public DailyQuestChain(string quest_group)
    {
        this.quest_group = quest_group;
    }

    public string quest_group 
    {
        get
        {
            return _quest_group;
        }
        set
        {
            _quest_group = value;
            update_chain_data();
        }
    }

    public Hashtable chain_data
    {
        get
        {
            return _chain_data;
        }
    }


    public Hashtable reward_drop
    {
        get
        {
            RewardData reward_data = chain_data["reward"] as RewardData;

            return Config.reward_manager.get_drop((difficulty + 1).ToString(), reward_data, 1f);
        }
    }


    public bool has_random_reward 
    {
        get
        {
            RewardData reward_data = chain_data["reward"] as RewardData;

            RewardAction action = reward_data.get_action((difficulty + 1).ToString());

            foreach (RewardRoll roll in action.rolls)
            {
                if (roll.is_random)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public static Hashtable get_chain_data(string quest_group)
    {

        foreach (Hashtable chain_data in SharedConfig.quest_chains_order)
        {
            if (chain_data["quest_group"] as string == quest_group)
            {
                return chain_data;
            }
        }
        return null;
    }

    /// <summary>
    /// Chain data is looked up only once: after the first successful lookup, changing quest_group
    /// keeps the old data.
    /// </summary>
    private void update_chain_data()
    {
        if (_chain_data == null && !string.IsNullOrEmpty(_quest_group))
        {
            _chain_data = get_chain_data(_quest_group);
        }
    }

	public void add_quest(DailyQuestBase quest)
	{
		_quests.Add(quest);
	}

    public int max_number_of_quests
    {
        get
        {
            Hashtable quest_count_data = chain_data["number_of_quests_per_league"] as Hashtable;

            // Config keys are one-based league strings, so league 0 reads key "1". The league of
            // the first quest wins over the user's current league, so a chain keeps its size after
            // the user changes league.
            string league = (_quests.Count > 0 ? _quests[0].difficulty + 1 : (Config.app_user.league + 1)).ToString();

            if (quest_count_data.ContainsKey(league))
            {
                return (int)quest_count_data[league];
            }
            // A league with no entry gives 0, which makes is_completed always false.
            return 0;
        }
    }

    public static int get_max_number_of_quests(string quest_group)
    {
        // Throws if no chain matches quest_group, because chain_data is then null.
        Hashtable chain_data = get_chain_data(quest_group);

        Hashtable quest_count_data = chain_data["number_of_quests_per_league"] as Hashtable;

        if (quest_count_data.ContainsKey((Config.app_user.league + 1).ToString()))
        {
            return (int)quest_count_data[(Config.app_user.league + 1).ToString()];
        }
        return 0;
    }

    public int number_of_quests
    {
        get
        {
            return _quests == null ? 0 : _quests.Count;
        }
    }

    public DailyQuestBase get_quest_by_data(Hashtable quest_data)
    {
        int db_id = int.Parse(quest_data["db_id"].ToString());
        int class_id = int.Parse(quest_data["id"].ToString());
        int end_time = int.Parse(quest_data["end_time"].ToString());

        // Matches by database id, or, for quests not yet stored (negative db_id), by class id plus
        // end time.
        return _quests.Find(delegate(DailyQuestBase q) { return (q.db_id == db_id) || (q.db_id < 0 && q.base_class.class_id == class_id && q.end_time == end_time); });
    }
    public DailyQuestBase get_quest_by_class_id(int class_id)
    {
        return _quests.Find(delegate(DailyQuestBase q) { return q.base_class.class_id == class_id; });
    }

    public bool is_completed
    {
        get
        {
            // An empty chain or one still short of its full length is never complete.
            if (_quests.Count == 0 || (_quests.Count != max_number_of_quests))
            {
                return false;
            }
            foreach (DailyQuestBase quest in _quests)
            {
                if (!quest.complited)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool is_rewarded 
    {
        get
        {
            // Unlike is_completed, an empty chain counts as rewarded when the expected length is
            // 0.
            if (_quests.Count != max_number_of_quests)
            {
                return false;
            }
            foreach (DailyQuestBase quest in _quests)
            {
                if (!quest.finished)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool is_failed
    {
        get
        {
            foreach (DailyQuestBase quest in _quests)
            {
                if (!quest.complited && quest.is_expired)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Active while any quest is unexpired; otherwise active only if every quest was completed, the
    /// chain is not full yet, and less than a day has passed since the latest end time.
    /// </summary>
    public bool is_active
    {
        get
        {
            int end_time = 0;
            bool all_completed = true;

            foreach (DailyQuestBase quest in _quests)
            {
                if (!quest.is_expired)
                {
                    return true;
                }
                if (!quest.complited)
                {
                    all_completed = false;
                }
                if (quest.end_time > end_time)
                {
                    end_time = quest.end_time;
                }
            }

            // 86400 seconds is one day; for example, a last end time of 1000 keeps the chain
            // active until server time 87400.
            return (all_completed && _quests.Count != max_number_of_quests && end_time + 86400 > Config.scene.server_time);
        }
    }

    public List<DailyQuestBase> items {
        get 
        {
            return _quests;
        }
    }

    public DailyQuestBase get_quest_by_db_id(int db_id)
    {
        return _quests.Find(delegate(DailyQuestBase q) { return q.db_id == db_id; });
    }

    /// <summary>
    /// Gets the lowest league in which the chain has any quests
    /// </summary>
    /// <returns>The minimum league for chain.</returns>
    /// <param name="chain_name">Chain name.</param>
    public static int get_minimum_league_for_chain(string chain_name)
    {
        Hashtable chain_data = get_chain_data(chain_name);

        Hashtable quest_count_data = chain_data["number_of_quests_per_league"] as Hashtable;

        // Leagues are scanned from the lowest up, and the first one with a configured count is
        // returned as a zero-based league.
        for (int league = 1; league <= SharedConfig.leagues_ratings.Length; ++league)
        {
            if (quest_count_data.ContainsKey(league.ToString()))
            {
                return league - 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// The difficulty of the first quest, or the user's league when the chain is empty; the reward
    /// keys add one to it.
    /// </summary>
    public int difficulty
    {
        get
        {
            return _quests.Count > 0 ? _quests[0].difficulty : Config.app_user.league;
        }
    }
}
