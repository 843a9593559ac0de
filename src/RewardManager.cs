/*
 * Turns named reward actions into a drop table of resource and item amounts, checks the negative
 * amounts against the player's data and, if every check passes, writes the drop into that data.
 * process_drop merges the rolls of an action, check_requirments collects shortfalls into an errors
 * table, and apply_drop updates user fields or items. Random rolls go through random_in_interval,
 * which advances the shared seed on each call. get_drop, get_errors and get_random_in_interval
 * restore the seed afterwards, so a preview does not change what a later process_reward rolls.
 */
#region libraries

using System;
using System.Collections;
using UnityEngine;

#endregion

public class RewardManager
{
    #region fields

    /// <summary>
    /// Current position in the random sequence; each random_in_interval call increments it.
    /// </summary>
    public int seed;

    /// <summary>
    /// Keys that apply_drop writes into the user table; any other drop key is treated as an item
    /// class name.
    /// </summary>
    private string[] _resources_fields =
    {
        "exp",
        "money",
        "gold",
        "max_money",
        "max_workers",
        "inventory_size",
        "shield_time",
        "level",
        "hq_level",
        "premium_time"
    };

    #endregion

    #region consts
    #endregion

    #region methods

    public RewardManager()
    {
    }

    public Hashtable process_reward(String action, RewardData reward, Hashtable data, float multiplier = 1,
                                    bool add_drop = true)
    {
        Hashtable errors;
        return process_reward(action, reward, data, out errors, multiplier, add_drop);
    }

    /// <summary>
    /// Validation runs before anything is written, so the data is only changed when the multiplier
    /// is positive, the action exists and every requirement holds. On success, errors is the empty
    /// table from check_requirments.
    /// </summary>
    public Hashtable process_reward(String action, RewardData reward, Hashtable data, out Hashtable errors,
                                    float multiplier = 1, bool add_drop = true)
    {
        var rewards = reward.get_action(action);

        Hashtable drop;
        if (multiplier <= 0)
        {
            errors = new Hashtable();
            errors.Add("error", "Bad multiplier");
            return null;
        }
        if (rewards == null)
        {
            errors = new Hashtable();
            errors.Add("error", "No such action");
            return null;
        }

        // Rolling here advances the seed even when the requirement check then fails.
        drop = (process_drop(rewards, multiplier));
        if (!check_requirments(drop, data, out errors))
            return null;

        if (add_drop)
            apply_drop(drop, data);

        return drop;
    }


    public Hashtable process_reward_drop(Hashtable drop, Hashtable data, out Hashtable errors, bool add_drop = true)
    {
        if (!check_requirments(drop, data, out errors))
            return null;

        if (add_drop)
            apply_drop(drop, data);

        return drop;
    }

    public Hashtable process_reward_drop(Hashtable drop, Hashtable data, bool add_drop = true)
    {
        Hashtable errors;
        return process_reward_drop(drop, data, out errors, add_drop);
    }

    public Hashtable get_errors(string action, RewardData reward, float multiplier = 1)
    {
        // Saved so this preview roll leaves the seed as it was.
        int tmp_seed = seed;

        var reward_action = reward.get_action(action);
        if (reward_action == null)
        {
            var no_action = new Hashtable();
            no_action.Add("error", "No such action");
            return no_action;
        }
        var drop = process_drop(reward_action, multiplier);


        seed = tmp_seed;

        Hashtable errors;
        // Checks against the current scene's data, not a caller-supplied table.
        check_requirments(drop, Config.scene.to_json_data(), out errors);
        return errors;
    }

    public Hashtable get_drop(string action, RewardData reward, float multiplier = 1)
    {
        int tmp_seed = seed;

        var reward_action = reward.get_action(action);

        if (reward_action != null)
        {
            var drop = process_drop(reward_action, multiplier);

            seed = tmp_seed;
            return drop;
        }
        else
            return new Hashtable();
    }

    public bool has_drop(String action, RewardData reward)
    {
        var reward_action = reward.get_action(action);

        return reward_action != null;
    }

    public void process_errors(Hashtable errors, RequestData request = null)
    {
        // A gold shortfall wins over a money shortfall, and other error keys such as level open no
        // dialog.
        if (errors.ContainsKey("gold"))
        {
            GenericBaseDialog<NoGoldDialog>.show_dialog();
            return;
        }
        if (errors.ContainsKey("money"))
        {
            if (request != null)
            {
                bool is_human_wall = false;
                foreach (DictionaryEntry resource in request.data) {
                    // A "HumanWall" value in the request enables the buy-money option; if a
                    // NoMoneyDialog is already current, no second one is opened.
                    if (resource.Value.ToString().Equals("HumanWall"))
                    {
                        is_human_wall = true;
                        if(Config.gui_manager.get_current_dialog() is NoMoneyDialog)
                            return;
                    }

                }

                var data = new Hashtable();
                data.Add("money", errors["money"]);
                data.Add("request", request);
                data.Add("show_buy_money", is_human_wall);
                GenericBaseDialog<NoMoneyDialog>.show_dialog(data);
            }
            else
            {
                var data = new Hashtable();
                data.Add("money", errors["money"]);
                GenericBaseDialog<NoMoneyDialog>.show_dialog(data);
            }
            return;
        }
    }

    private Hashtable process_drop(RewardAction data, float multiplier = 1)
    {
        var drop = new Hashtable();

        foreach (RewardRoll roll in data.rolls)
        {
            var roll_drop = roll.process_drop();
            foreach (DictionaryEntry item in roll_drop)
            {
                // Each roll's value is scaled and truncated toward zero before it is summed per
                // key; for example, 3 at multiplier 1.5 gives 4, and -3 gives -4.
                if (!drop.ContainsKey(item.Key.ToString()))
                    drop[item.Key.ToString()] = (int) ((int) item.Value*multiplier);
                else
                    drop[item.Key.ToString()] = (int) drop[item.Key.ToString()] + (int) ((int) item.Value*multiplier);
            }
        }

        return drop;
    }

    private bool check_requirments(Hashtable drop, Hashtable data, out Hashtable errors)
    {
        bool is_good = true;

        errors = new Hashtable();

        foreach (DictionaryEntry item in drop)
        {
            // Only negative amounts are checked, and positive amounts never cause an error.
            int q = (int) item.Value;
            if (q < 0)
            {
                string key = item.Key.ToString();
                long have = 0;
                bool is_error = false;
                if (is_resource(key))
                {
                    switch(key)
                    {
                        case "money":
                            have = RtsHash.get_user_money(data);
                            
                            // The recorded error is the shortfall: with 30 money and q = -50, the
                            // error is -(30 - 50) = 20.
                            if(have + q < 0)
                                    is_error = true;
                            
                            break;
                        
                        case "gold":
                            have = RtsHash.get_user_gold(data);
                            
                            if(have + q < 0)
                                    is_error = true;
                            
                            break;
                        
                        case "hq_level":
                            have = RtsHash.get_user_hq_level(data); 
                            
                            // Here a negative q is a minimum level rather than a cost: q = -5 with
                            // level 3 fails, and the error is -(3 - 5) = 2 levels short.
                            if(have < -q)
                                is_error = true;
                            
                            break;
                        
                        case "level": 
                            have = RtsHash.get_user_level(data);
                            
                            if(have < -q)
                                is_error = true;
                            
                            break;
                    }

                }
                if (is_error)
                {

                        if (errors.ContainsKey(key))
                            errors[key] = (int)errors[key] - q;
                        else
                            errors[key] = -(have + q);
                        is_good = false;
                }
            }

        }
        return is_good;
    }
    

    private void apply_drop(Hashtable drop, Hashtable data)
    {
        foreach (DictionaryEntry item in drop)
        {
            var v = (int) item.Value;
            var key = item.Key.ToString();

            if (is_resource(key))
            {
                switch (key)
                {
                    case "level":
                    // Level entries act only as requirements and are never added to the user.
                    case "hq_level": break;

                    // Time is extended from whichever is later, now or the current expiry, so an
                    // expired shield starts again from server time.
                    case "shield_time":
                        (data["user"] as Hashtable)[key] = Mathf.Max(Config.scene.server_time, int.Parse((data["user"] as Hashtable)[key].ToString()))+ v;
                        break;
                    
                    case "premium_time":
                        (data["user"] as Hashtable)[key] = Mathf.Max(Config.scene.server_time, int.Parse((data["user"] as Hashtable)[key].ToString())) + v;
                        break;

                    default:
                        (data["user"] as Hashtable)[key] = long.Parse((data["user"] as Hashtable)[key].ToString())+ v;
                        break;
                }
            }
            else
            {
                // Keys that are not resources are looked up as item classes and added to the
                // user's items.
                var i_baseclass = ObjectBase.class_baseclass_from_name(key);
                ItemsManager.add_user_item(data, i_baseclass.class_id, v);
            }
        }
    }

    #endregion

    #region utils

    public bool is_resource(string item_name)
    {
        return Array.IndexOf(_resources_fields, item_name) != -1;
    }

    public int random_in_interval(int min, int max)
    {
        // The masked value is already non-negative, so the modulo maps it into [min, max]
        // inclusive: with min 2 and max 5, res % 4 + 2.
        var res = Mathf.Abs(((512516 + Config.app_user.id)*seed + 12345) & 251251689);
        seed++;
        return res%(max - min + 1) + min;
    }

    public int get_random_in_interval(int min, int max)
    {
        // Same draw as random_in_interval, but the seed is put back so the sequence does not move.
        int tmp_seed = seed;
        var res = random_in_interval(min, max);
        seed = tmp_seed;
        return res;
    }

    #endregion
}
