/*
 * Applies player commands to a state Hashtable (`json`, with user, field and pve sections) and
 * returns the changed table. Each process_local_* handler reads its arguments from
 * request_data.data and changes the matching section. When a command cannot go ahead, the handler
 * usually calls request_data.skip() and returns null. Commands aimed at field objects go through
 * with_object or with_objects, which resolve ids in Config.field._id_to_object, call the object's
 * own handler and append its result to the field's content list. Purchases charge through
 * Config.reward_manager.process_reward, whose null result leads to process_errors and skip.
 * on_turbo_success works on a response rather than a command: it grants level-up rewards and caps
 * money at its maximum.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;


/// <summary>
/// Static members only: the class keeps no state of its own and reads or writes the shared Config,
/// SharedConfig and manager singletons, so handlers see each other's effects only through those
/// globals and the json they are given.
/// </summary>
public class TurboProcessor
{
    /// <summary>
    /// Post-processes a response: it finds how many levels the new exp is worth, grants one reward
    /// per level gained and caps money. Example: app_user at level 4 whose new exp checks out to
    /// level 6 gets the rewards for "6" and "7"? No: the loop covers 5 and 6, the levels above the
    /// old one up to the new one inclusive.
    /// </summary>
    public static Hashtable on_turbo_success(Hashtable response, RequestData request_data)
    {
        // A response with no exp entry counts as exp 0, which cannot raise the level.
        int exp = RtsHash.get_parse_int(RtsHash.user(response), "exp", 0);
        // A throwaway User carries the current level plus the new exp, so check_level_up can move
        // it without touching Config.app_user directly.
        User u = new User();
        u.level = Config.app_user.level;
        u.exp = exp;
        int old_level = (int)u.level;
        u.check_level_up();
        // Only a changed level triggers rewards and the level write-back; equal levels skip the
        // whole block.
        if (old_level != (int)u.level)
        {
            int new_level = (int)u.level;
            Hashtable levels_rewards = SharedConfig.levels_rewards;
            // Starts one above the old level and includes the new one, so every skipped level is
            // rewarded exactly once, even on a multi-level jump.
            for (int level_index = old_level + 1; level_index <= new_level; level_index++)
            {
                // Levels without their own entry in levels_rewards share the "default" reward; the
                // lookup key is the level number as a string.
                string key = levels_rewards.ContainsKey(level_index.ToString()) == false ? "default" : level_index.ToString();
                RewardData reward = (levels_rewards[key] as Hashtable)["reward"] as RewardData;
                // Each reward is merged into the same response table, so rewards for several
                // levels accumulate there.
                Config.reward_manager.process_reward("pick", reward, response);
            }
            // The new level is written into the response's user section, not into Config.app_user.
            RtsHash.user(response)["level"] = new_level;
        }
        // Money is compared after the level rewards have been merged, so money granted by those
        // rewards is capped too.
        if (RtsHash.get_user_money(response) > RtsHash.get_user_max_money(response))
        {
            RtsHash.set_user_money(response, RtsHash.get_user_max_money(response));
        }
        return response;
    }

    /// <summary>
    /// Only the force_buy_money case is handled here; any other request passes through untouched.
    /// The Hashtable returned by process_local_buy_money is discarded, so only its in-place changes
    /// to json and its skip() matter.
    /// </summary>
    public static void prepare_turbo_cmd(Hashtable json, RequestData request_data)
    {
        if (request_data.data.ContainsKey("force_buy_money"))
        {
            process_local_buy_money(json, request_data);
            return;
        }
    }

    /// <summary>
    /// Converts a money amount into its gold price and, if the player can afford it, adds the money
    /// and subtracts the gold in json's user section. When gold is short, it calls skip(), opens
    /// the no-gold dialog and returns null, leaving json unchanged.
    /// </summary>
    public static Hashtable process_local_buy_money(Hashtable json, RequestData request_data)
    {
        // force_buy_money takes precedence over money. Both must hold a boxed long, because
        // unboxing to long throws InvalidCastException on any other boxed type.
        long money = (!request_data.data.ContainsKey("force_buy_money")) ? (long)request_data.data["money"] : (long)request_data.data["force_buy_money"];
        int gold = CostsManager.get_gold_for_money(money);
        // Affordability is checked against Config.app_user.gold, not against the gold value inside
        // json.
        if (gold > Config.app_user.gold)
        {
            request_data.skip();
            GenericBaseDialog<NoGoldDialog>.show_dialog(null);
            return null;
        }
        Hashtable user = RtsHash.user(json);
        // These unboxings need user["money"] to hold a boxed long and user["gold"] a boxed int;
        // any other stored type throws InvalidCastException.
        user["money"] = (long)user["money"] + money;
        user["gold"] = (int)user["gold"] - gold;
        return json;
    }

    /// <summary>
    /// Builds a new object of the class named in request data. It first charges the class costs
    /// with the "create" action, then fires tracking and optional notifications, then lets a
    /// temporary instance produce the object's json.
    /// </summary>
    public static Hashtable process_local_create(Hashtable json, RequestData request_data)
    {
        string item_class = (string)request_data.data["class"];
        // The class is resolved by name. The charge below reads .costs from it, so it must resolve
        // to a Baseclass.
        Baseclass item_class_data = ObjectBase.class_baseclass_from_name(item_class);
        Hashtable reward_data;
        // reward_data receives the details process_errors needs when the charge fails; a null
        // result means the costs could not be paid.
        Hashtable result = Config.reward_manager.process_reward("create", item_class_data.costs, json, out reward_data);
        if (result == null)
        {
            Config.reward_manager.process_errors(reward_data, request_data);
            // On a failed charge, fake objects are cleared from the field before the request is
            // skipped.
            Config.field.clear_fake_objects();
            request_data.skip();
            return null;
        }

        FirstSessionManager.track_event(item_class_data.tag + "_build_start", string.Empty);
        
        Baseclass building_data;
        // A local notification is scheduled only on mobile and only when the class produces
        // another class. The delay is that produced class's stage_length, and its class_id is
        // passed as the notification's identifier string.
        if (Config.is_mobile && !string.IsNullOrEmpty(item_class_data.produce))
        {
            building_data = ObjectBase.class_baseclass_from_name(item_class_data.produce);
            NotificationManager.Instance.schedule_local_notification(building_data.stage_length, LanguageManager.get_key("notification_text_build", LanguageManager.get_key(building_data.name)), building_data.class_id.ToString(), CalendarUnit.Era, 1);
        }

        // The start-building statistic is sent on every platform, keyed by the produced class's
        // item_name.
        if (!String.IsNullOrEmpty(item_class_data.produce))
        {
            StatisticsManager.track_start_building(ObjectBase.class_baseclass_from_name(item_class_data.produce).item_name);
        }

        // The fresh instance exists only long enough to build obj_json. After its own
        // process_local_create runs, its id is set to int.MinValue and suicide() is called on it,
        // and its json is what this method returns.
        ObjectBase new_obj = item_class_data.get_new_instance();
        Hashtable obj_json = new_obj.process_local_create(json, request_data);
        new_obj.id = int.MinValue;
        new_obj.suicide();
        return obj_json;
    }

    /// <summary>
    /// Resolves request_data.data["object_id"] (a boxed int) to a field object, runs func on it and
    /// appends the result to json's field content list. Unknown ids and ids mapped to null both
    /// lead to skip() and null.
    /// </summary>
    protected static Hashtable with_object(Hashtable json, RequestData request_data, TurboObjectDelegate func)
    {
        int obj_id = (int)request_data.data["object_id"];
        if (!Config.field._id_to_object.ContainsKey(obj_id))
        {
            // Only the unknown-id case logs a console warning; a present but null entry is skipped
            // silently below.
            RtsConsole.add_line("Warning ! Object with id " + obj_id + " not found");
            request_data.skip();
            return null;
        }
        ObjectBase obj = Config.field._id_to_object[obj_id];
        if (obj == null)
        {
            request_data.skip();
            return null;
        }
        // func is one of the anonymous delegates below. They close over the same json and
        // request_data, so they can read request arguments and change other parts of json as well.
        Hashtable obj_json = func(obj);
        // A null from func returns null without calling skip() here, so whether the request is
        // skipped is left to the object's handler.
        if (obj_json != null)
        {
            (RtsHash.field(json)["content"] as IList).Add(obj_json);
            return json;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Batch form of with_object for request_data.data["objects_ids"] as an int[]. It resolves
    /// every id first, runs func on each object and then rewrites objects_ids as a comma-separated
    /// string of the objects that were really processed.
    /// </summary>
    public static Hashtable with_objects(Hashtable json, RequestData request_data, TurboObjectDelegate func)
    {
        int[] objects_ids = request_data.data["objects_ids"] as int[];
        List<ObjectBase> objects = new List<ObjectBase>();
        foreach (int obj_id in objects_ids)
        {
            // A single missing or null id aborts the whole batch before any object is processed.
            // This path returns null without calling skip(), unlike the empty-list case below.
            if (!Config.field._id_to_object.ContainsKey(obj_id) || Config.field._id_to_object[obj_id] == null)
            {
                RtsConsole.add_line("Warning ! Object with id " + obj_id + " not found");
                return null;
            }
            objects.Add(Config.field._id_to_object[obj_id]);
        }
        // An empty id array leads to skip(). A batch of two or more sets is_massive while the
        // delegates run, so object handlers can read it from request data.
        if (objects.Count == 0)
        {
            request_data.skip();
            return null;
        }else if (objects.Count > 1)
        {
            request_data.data["is_massive"] = true;
        }
        // Walks backwards, so RemoveAt(i) for a soft-skipped object never shifts an index that has
        // not been visited yet.
        for (int i = objects.Count - 1; i >= 0; i--)
        {
            ObjectBase obj = objects[i];
            Hashtable obj_json = func(obj);
            if (obj_json != null)
            {
                // A result carrying soft_skip drops that object from the batch without failing the
                // request, and its json is not added to the field content.
                if (obj_json.ContainsKey( "soft_skip") )
                {
                    objects.RemoveAt(i);
                }
                else
                {
                    (RtsHash.field(json)["content"] as IList).Add(obj_json);
                }
            }
            else
            {
                // A null result from any object fails the whole batch with skip(), even if earlier
                // objects already appended their json to the field content.
                Debug.LogWarning("Something goes wrong !");
                request_data.skip();
                return null;
            }
        }
        // If every object was soft-skipped, nothing is left to send, so the request is skipped.
        if (objects.Count == 0)
        {
            request_data.skip();
            return null;
        }
        // The remaining ids keep their original order. Example: ids [3, 7, 9] where 7 returns
        // soft_skip gives objects_ids "3,9".
        string[] temp = new string[objects.Count];
        for (int i = 0; i < objects.Count; i++)
		{
			temp[i]=  objects[i].id.ToString();
		}
        request_data.data["objects_ids"] = string.Join(",", temp);
        // is_massive is removed only on this successful path; the earlier returns leave it in
        // request data.
        request_data.data.Remove("is_massive");
        return json;
    }

    /// <summary>
    /// Buys workers by key from SharedConfig.workers, charging that entry's reward with the
    /// "create" action. An unknown key or a failed charge leads to skip() and null.
    /// </summary>
    public static Hashtable process_local_add_workers(Hashtable json, RequestData RequestData)
    {
        string key = RequestData.data["key"].ToString();
        if (SharedConfig.workers.ContainsKey(key) == false)
        {
            Debug.Log("No key");
            RequestData.skip();
            return null;
        }
        Hashtable data = SharedConfig.workers[key] as Hashtable;
        RewardData reward_data = data["reward"] as RewardData;
        Hashtable reward_data_out;
        Hashtable new_json = Config.reward_manager.process_reward("create", reward_data, json, out reward_data_out);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data_out, null);
            RequestData.skip();
            return null;
        }
        // The gold value in the charge result is negated for tracking. Example: a result gold of
        // -50 is logged as 50 spent.
        StatisticsManager.track_use_gold("Buy worker", key, -(int)new_json["gold"]);
        return json;
    }

    /// <summary>
    /// Buys a shield by key from SharedConfig.shields. It charges its reward, tracks the gold,
    /// starts the shield's cooldown and plays the shield sound. Both the failure path and the
    /// success path return null.
    /// </summary>
    public static Hashtable process_local_buy_shield(Hashtable json, RequestData RequestData)
    {
        string key = RequestData.data["key"].ToString();
        if (SharedConfig.shields.ContainsKey(key) == false)
        {
            RequestData.skip();
            return null;
        }
        Hashtable data = SharedConfig.shields[key] as Hashtable;
        RewardData reward_data = data["reward"] as RewardData;

        Hashtable reward_data_out;
        Hashtable new_json = Config.reward_manager.process_reward("create", reward_data, json, out reward_data_out);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data_out, null);
            RequestData.skip();
            return null;
        }
        StatisticsManager.track_use_gold("Buy shield", key, -(int)new_json["gold"]);

        // The id and cooldown come from the config entry through ToString and int.Parse, so either
        // a numeric value or a numeric string works; a non-numeric value throws FormatException.
        ItemsCooldownManager.add_value(int.Parse(data["id"].ToString()), int.Parse(data["cooldown"].ToString()));

        SoundManager.Instance.play("shield");

        return null;
    }

    public static Hashtable process_local_charge(Hashtable json, RequestData RequestData)
    {
        // Pattern shared by the object wrappers below: with_object resolves object_id, and the
        // anonymous delegate forwards json and request_data to the object's method of the same
        // name.
        return with_object(json, RequestData, delegate(ObjectBase obj)
        {
            return obj.process_local_charge(json, RequestData);
        });
    }

    /// <summary>
    /// Opens a booster item. It removes the booster's _reward with the "remove" action, then drops
    /// _relics_count items from that same _reward, feeding each through DropManager and the booster
    /// statistics.
    /// </summary>
    public static Hashtable process_local_open_booster(Hashtable json, RequestData request_data)
    {
        int item_id = (int)request_data.data["item_id"];
        // An unknown item_id yields null here and the request is skipped before anything is
        // charged.
        Baseclass booster = ObjectsList.get_by_id(item_id);
        if (booster == null)
        {
            request_data.skip();
            return null;
        }

        int relics_count = booster.get_param<int>("_relics_count");
        RewardData boost_reward = booster.get_param<RewardData>("_reward");
        // A null result from the "remove" step skips the request, and no drops are produced.
        Hashtable result = Config.reward_manager.process_reward("remove", boost_reward, json);
        if (result == null)
        {
            request_data.skip();
            return null;
        }


        // With _drop_epic_scroll set, one drop uses the "get" action and counts against
        // _relics_count. Example: _relics_count 3 with the flag gives one "get" drop plus two
        // "pick" drops; without it, three "pick" drops.
        if (booster.get_param<bool>("_drop_epic_scroll", false))
        {
            RewardData scroll_reward = booster.get_param<RewardData>("_reward");
            Hashtable drop_item = Config.reward_manager.process_reward("get", scroll_reward, json, 1f, false);
            DropManager.process_drop_item(drop_item, json, true);
            StatisticsManager.track_relics_droped_from_booster(drop_item, booster);
            relics_count--;
        }

        // Each remaining relic is drawn with "pick"; a count of zero or below produces no further
        // drops.
        for (int i = 0; i < relics_count; i++)
        {
            RewardData scroll_reward = booster.get_param<RewardData>("_reward");
            Hashtable drop_item = Config.reward_manager.process_reward("pick", scroll_reward, json, 1f, false);
            DropManager.process_drop_item(drop_item, json, true);
            StatisticsManager.track_relics_droped_from_booster(drop_item, booster);
        }
        return json;
    }

    /// <summary>
    /// Buys item_amount units of an item. The charge action defaults to "create" but is replaced by
    /// the current action's buy_action when ActionsManager reports one. Tracking discounts the free
    /// units granted for every free_scroll_index bought.
    /// </summary>
    public static Hashtable process_local_buy_scroll(Hashtable json, RequestData request_data)
    {
        int item_id = (int)request_data.data["item_id"];
        int item_amount = (int)request_data.data["item_amount"];

        Baseclass item_data = ObjectsList.get_by_id(item_id);

        // The action output is computed before the item null check, so it is fetched even for
        // requests that are skipped just below.
        Hashtable action_output = ActionsManager.Instance.process_get_output(json, request_data);

        if (item_data == null)
        {
            request_data.skip();
            return null;
        }
        RewardData reward = item_data.costs;
        Hashtable reward_data_out;

        string reward_key = action_output.ContainsKey("buy_action") ? action_output["buy_action"] as string : "create";
        // item_amount is passed to process_reward along with the costs, and reward_data_out
        // collects the details process_errors needs on failure.
        Hashtable result = Config.reward_manager.process_reward(reward_key, reward, json, out reward_data_out, item_amount);

        if (result == null)
        {
            Config.reward_manager.process_errors(reward_data_out);
            request_data.skip();
            return null;
        }

        // The result's gold is negated into a positive spend. Both divisions below are integer
        // divisions, so an item_amount or free_scroll_index of zero throws DivideByZeroException.
        int spend_amount = -(int)result["gold"];
        int gold_per_one = spend_amount / item_amount;
        // Example: 10 units, free_scroll_index 5 and 100 gold spent give gold_per_one 10 and
        // bonus_count 2, so 8 units and 80 gold are tracked. With 4 units, bonus_count is 0 and
        // nothing changes.
        int bonus_count = item_amount / SharedConfig.free_scroll_index;
        if (bonus_count >= 1)
        {
            item_amount -= bonus_count;
            spend_amount -= gold_per_one * bonus_count;
        }
        //track
        QuestManager.add_event("buy_relic", item_data.item_name, item_amount, 0, "add");
        StatisticsManager.track_use_gold("Buy inventory", item_data.item_name, spend_amount);
        StatisticsManager.track_item_bought(item_data, item_amount);

        // The action is told the command completed only after the charge succeeded and tracking
        // was sent.
        ActionsManager.Instance.process_command_completed(json, request_data);
        return json;
    }

    public static Hashtable process_local_friend_pick(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // The object is cast with `as`; a field object that is not an ExtractorBase becomes
            // null here, and the call then throws NullReferenceException.
            return (obj as ExtractorBase).process_local_friend_pick(json, request_data);
        });
    }

    public static Hashtable process_local_boost(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Boost, move, pick, upgrade and the production handlers that follow all use the same
            // with_object forwarding, differing only in the object method called.
            return obj.process_local_boost(json, request_data);
        });
    }

    public static Hashtable process_local_move(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_move(json, request_data);
        });
    }

    public static Hashtable process_local_pick(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Whatever the object's pick handler returns is appended to the field content by
            // with_object; a null skips the append.
            return obj.process_local_pick(json, request_data);
        });
    }

    public static Hashtable process_local_upgrade(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_upgrade(json, request_data);
        });
    }

    public static Hashtable process_local_finish_build(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Finishing a build is decided entirely by the object's own handler; this wrapper only
            // resolves the object and appends its result.
            return obj.process_local_finish_build(json, request_data);
        });
    }

    public static Hashtable process_local_start_produce(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_start_produce(json, request_data);
        });
    }
    
    public static Hashtable process_local_tick(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Ticks go through the same lookup, so a tick for an id that is no longer on the field
            // logs the not-found warning and is skipped.
            return obj.process_local_tick(json, request_data);
        });
    }
    
    public static Hashtable process_local_finish_produce(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_finish_produce(json, request_data);
        });
    }

    public static Hashtable process_local_cancel_produce(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Cancelling production and construction, removing, and speeding up all follow the
            // same single-object pattern.
            return obj.process_local_cancel_produce(json, request_data);
        });
    }

    public static Hashtable process_local_cancel_construction(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_cancel_construction(json, request_data);
        });
    }

    public static Hashtable process_local_remove(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // If the removal handler returns json, with_object appends it to the field content
            // just like any other object result.
            return obj.process_local_remove(json, request_data);
        });
    }

    public static Hashtable process_local_try_upgrade(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            // Unlike the other wrappers, try_upgrade also gets the object's current to_json_data()
            // as a third argument.
            return obj.process_local_try_upgrade(json, request_data, obj.to_json_data());
        });
    }

    public static Hashtable process_local_speedup(Hashtable json, RequestData request_data)
    {
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_speedup(json, request_data);
        });
    }

    /// <summary>
    /// Renames the user. The new name is stripped with RemoveSurrogateParis and written back into
    /// request data, so the queued command carries the cleaned name. The change is then applied to
    /// json and the request queue is flushed with true.
    /// </summary>
    public static Hashtable process_local_set_name(Hashtable json, RequestData request_data)
    {
        request_data.data["name"] = StringHelper.RemoveSurrogateParis(request_data.data["name"].ToString());
        // first is optional and counts as false when absent.
        bool first = request_data.data.ContainsKey("first") && (bool)request_data.data["first"];

        // Skips when the cleaned name equals the current one, or when the change_name_flag bit is
        // already set in tutorial_flag. The bit check applies to first renames too.
        if ((RtsHash.user(json)["name"].ToString() == request_data.data["name"].ToString()) ||
             ((Config.app_user.tutorial_flag & SharedConfig.change_name_flag) > 0))
        {
            request_data.skip();
            return null;
        }

        // Only a rename not marked first sets the change_name_flag bit, and from then on every
        // later rename is refused by the check above.
        if (!first)
            Config.app_user.tutorial_flag |= SharedConfig.change_name_flag;
        
        RtsHash.user(json)["name"] = request_data.data["name"].ToString();

        Config.request_queue.flush(true);
        return json;
    }

    /// <summary>
    /// Sets the user's color. Values are compared as strings, so an unchanged color is skipped and
    /// json is left as it was.
    /// </summary>
    public static Hashtable process_local_set_color(Hashtable json, RequestData request_data)
    {
        if (RtsHash.user(json)["color"].ToString() == request_data.data["color"].ToString())
        {
            request_data.skip();
            return null;
        }

        RtsHash.user(json)["color"] = request_data.data["color"].ToString();
        return json;
    }

    /// <summary>
    /// Grants a daily bonus by key when Config.app_user.can_get_bonus allows it. The reward is
    /// taken from SharedConfig.daily_bonuses with the "pick" action.
    /// </summary>
    public static Hashtable process_local_pick_daily_bonus(Hashtable json, RequestData request_data)
    {
        string key = request_data.data["key"].ToString();
        if (!Config.app_user.can_get_bonus(key))
        {
            request_data.skip();
            return null;
        }
        RewardData reward = (RewardData)(SharedConfig.daily_bonuses[key] as Hashtable)["reward"];
        Hashtable reward_data = Config.reward_manager.process_reward("pick", reward, json);
        // Only bonus_1 to bonus_3 reset their matching bonus_time_N counter to 0; any other key
        // grants its reward without resetting a counter.
        switch (key)
        {
            case "bonus_1":
                RtsHash.user(json)["bonus_time_1"] = 0;
                break;

            case "bonus_2":
                RtsHash.user(json)["bonus_time_2"] = 0;
                break;

            case "bonus_3":
                RtsHash.user(json)["bonus_time_3"] = 0;
                break;
        }

        // Gold in the granted reward is tracked as income: its string form is passed as the label
        // and its parsed float as the amount.
        if (reward_data.ContainsKey("gold"))
        {
            StatisticsManager.track_spice_income(reward_data["gold"].ToString(), "Field Gifts", float.Parse(reward_data["gold"].ToString()));
        }

        return json;
    }
        
    /// <summary>
    /// The quest handlers from here to quest_reward forward json and request_data unchanged to
    /// QuestManager's method of the same name and return its result.
    /// </summary>
    public static Hashtable process_local_quest_accept(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_quest_accept(json, request_data);
    }

    public static Hashtable process_local_quest_skip(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_quest_skip(json, request_data);
    }

    public static Hashtable process_local_inc_quest(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_inc_quest(json, request_data);
    }

    public static Hashtable process_local_quest_complete(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_quest_complete(json, request_data);
    }
    
    public static Hashtable process_local_reset_quest(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_reset_quest(json, request_data);
    }
    
    public static Hashtable process_local_quest_reward(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_quest_reward(json, request_data);
    }

    public static Hashtable process_local_create_prop(Hashtable json, RequestData request_data)
    {
        // Prop creation is handled entirely by PropsManager.
        return PropsManager.process_local_create_prop(json, request_data);
    }

    /// <summary>
    /// Uses item_count items (default 1) of item_id. The stock change is made through
    /// ItemsManager.add_user_item, and a false return from it skips the request.
    /// </summary>
    public static Hashtable process_local_use_item(Hashtable json, RequestData request_data)
    {
        int item_id = (int)request_data.data["item_id"];
        int count = !request_data.data.ContainsKey("item_count") ? 1 : (int)request_data.data["item_count"];
        UserItem use_item = ItemsManager.by_id(item_id);
        if (use_item == null)
        {
            // An item the user does not own still gets a temporary UserItem, so its baseclass can
            // be read for the _countless check; the stock change below then decides whether the
            // use is allowed.
            use_item = new UserItem(item_id, 1);
        }
        bool is_countless = use_item.baseclass.get_param<bool>("_countless");
        // A _countless item changes stock by 0, so using it never reduces the count; other items
        // lose count units.
        if (ItemsManager.add_user_item(json, item_id, is_countless == true ? 0 : -count) == true)
        {
            // In friend training mode a successful use still calls skip() but returns json with
            // the change applied.
            if (Config.mode == StageMode.MODE_FRIEND_TRAINING)
            {
                request_data.skip();
            }
            else if (use_item.is_inventory == true)
            {
                // Quest events, statistics and cooldowns are recorded only for inventory items.
                QuestManager.add_event("use_relic");

                StatisticsManager.track_use_item(use_item.baseclass, count);

                // A positive _countdown starts a cooldown keyed by _static_id, so items without
                // one are never put on cooldown.
                if (use_item.baseclass.get_param<float>("_countdown", 0) > 0)
                {
                    ItemsCooldownManager.add_value(use_item.baseclass.get_param<int>("_static_id"), use_item.baseclass.get_param<float>("_countdown"));
                }
            }
        }
        else
        {
            request_data.skip();
            return null;
        }
        return json;
    }

    public static Hashtable process_local_use_item_on_object(Hashtable json, RequestData request_data)
    {
        // Using an item on a field object is decided by that object's handler through the usual
        // with_object lookup.
        return with_object(json, request_data, delegate(ObjectBase obj)
        {
            return obj.process_local_use_item_on_object(json, request_data);
        });
    }

    /// <summary>
    /// Removes surplus items listed in request data as a JSON object mapping class names to counts.
    /// Each count is subtracted through add_user_item, then the user's last_drop is cleared to an
    /// empty string.
    /// </summary>
    public static Hashtable process_local_remove_extra_items(Hashtable json, RequestData request_data)
    {
        Hashtable items = MiniJsonExtensions.hashtableFromJson(request_data.data["items"].ToString());
        foreach (DictionaryEntry item in items)
        {
            Baseclass item_data = ObjectBase.class_baseclass_from_name(item.Key.ToString());
            // Each count is negated, so an entry of 3 removes three of that item; the class name
            // must resolve, because class_id is read from the result.
            ItemsManager.add_user_item(json, item_data.class_id, -(int)item.Value);
        }
        RtsHash.user(json)["last_drop"] = string.Empty;
        return json;
    }

    /// <summary>
    /// Returns json unchanged; the request is not skipped.
    /// </summary>
    public static Hashtable process_local_attack_backup(Hashtable json, RequestData rq)
    {
        return json;
    }

    /// <summary>
    /// Buys inventory slots for the current size: size 24 gives key "inventory_24". After the
    /// "create" charge succeeds, the same reward is applied again with the "bonus" action and a
    /// slot count.
    /// </summary>
    public static Hashtable process_local_buy_inventory_slots(Hashtable json, RequestData request_data)
    {
        string key = "inventory_" + Config.app_user.inventory_size;
        if (SharedConfig.inventory_slots.ContainsKey(key) == false)
        {
            request_data.skip();
            return null;
        }
        RewardData reward = (SharedConfig.inventory_slots[key] as Hashtable)["reward"] as RewardData;
        Hashtable data;
        Hashtable new_json = Config.reward_manager.process_reward("create", reward, json, out data);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(data);
            request_data.skip();
            return null;
        }

        // itemscount from the request wins when it is non-null; otherwise the count is 12 minus
        // the number of extra items. Example: 5 extra items give 7.
        int slotsToOpen = (int)(request_data.data["itemscount"] ?? (12 - ItemsManager.detect_extra_items().Count));
        Config.reward_manager.process_reward("bonus", reward, json, slotsToOpen);

        // The tracked spend is the negated gold from the "create" charge, not from the "bonus"
        // step.
        int gold = -(int)new_json["gold"];

        StatisticsManager.track_use_gold("Buy inventory", key, gold);

        return json;
    }

    /// <summary>
    /// Notifies WorkerManager and flushes the request queue with true; json is returned unchanged.
    /// </summary>
    public static Hashtable process_local_start_training_attack(Hashtable json, RequestData request_data)
    {
        WorkerManager.OnAttack();
        Config.request_queue.flush(true);
        return json;
    }

    /// <summary>
    /// Enters PvP battle. It notifies WorkerManager, switches the sound mode and Config.mode,
    /// resets drops and tracks the start before flushing the queue. The flush comes last, after the
    /// mode change.
    /// </summary>
    public static Hashtable process_local_start_attack(Hashtable json, RequestData request_data)
    {
        WorkerManager.OnAttack();
        SoundManager.Instance.set_mode(3);
        Config.mode = StageMode.MODE_PVP_BATTLE;
        DropManager.reset_drop();
        FirstSessionManager.track_event("pvp_start");
        Config.request_queue.flush(true);
        return json;
    }

    /// <summary>
    /// Flushes the queue with true and changes nothing else.
    /// </summary>
    public static Hashtable process_local_start_attack_time(Hashtable json, RequestData request_data)
    {
        Config.request_queue.flush(true);
        return json;
    }

    /// <summary>
    /// Enters PvE battle. attack_time is set to int.MaxValue, the mode switches, drops reset and
    /// the request is skipped, while json is still returned.
    /// </summary>
    public static Hashtable process_local_start_pve_attack(Hashtable json, RequestData request_data)
    {
        StatisticsManager.track_start_pve(Config.current_user.pve_id);
        Config.current_user.attack_time = int.MaxValue;
        Config.mode = StageMode.MODE_PVE_BATTLE;
        DropManager.reset_drop();
        request_data.skip();
        FirstSessionManager.track_event("pve_" + Config.current_user.pve_id + "_start");
        return json;
    }

    /// <summary>
    /// Ends a PvP attack. bonus_money is reset, and the win only feeds tracking: 50 or more
    /// destroyed, or hq == 1, counts as a win. Returns null.
    /// </summary>
    public static Hashtable process_local_end_attack(Hashtable json, RequestData request_data)
    {
        Config.app_user.bonus_money = 0;

        int destroyed = (int)request_data.data["destroyed"];
        int hq = (int)request_data.data["hq"];

        bool win = (destroyed >= 50 || hq == 1);
        FirstSessionManager.track_event("pvp_finish", win ? "win" : "lose");

        return null;
    }

    /// <summary>
    /// Settles a PvE attack. Stolen money is added to the user and removed from the level's money
    /// (floored at 0), stars are recalculated, and the updated level record is appended to json's
    /// pve list. One of two result dialogs is then shown.
    /// </summary>
    public static Hashtable process_local_end_attack_pve(Hashtable json, RequestData request_data)
    {
        Config.app_user.bonus_money = 0;
        int stolen = (int)request_data.data["stolen"];
        int percents = (int)request_data.data["percents"];
        int pve_id = (int)request_data.data["level_id"];
        int hq = (int)request_data.data["hq"];

        RtsHash.add_user_money(json, stolen);
        // The level record comes from PveManager as a table; pve_id must exist there, or
        // .to_json_data() throws NullReferenceException.
        Hashtable pve_data = PveManager.pve_by_id(pve_id).to_json_data();
        pve_data["money"] = Mathf.Max(0, (int)pve_data["money"] - stolen);

        bool win = (percents >= 50 || hq == 1);
        // completed is read before it is updated below, so the "pve" quest event fires only for
        // levels that were already completed before this attack.
        if ((int)pve_data["completed"] == 1)
        {
            QuestManager.add_event("pve", pve_data["level_id"].ToString());
        }
        // Stars: one for a win (50% or hq == 1), one more for 50% with hq == 1, one more for 100%.
        // Examples: 60% without hq gives 1, 60% with hq 2, 100% with hq 3, 30% with hq 1.
        int stars = (win == true ? 1 : 0);
        if (percents >= 50 && hq == 1) { stars += 1; }
        if (percents >= 100) { stars += 1; }
        // Stars are only ever raised. A new best of exactly 3 also runs a drop attempt on the same
        // json and request.
        if (stars > (int)pve_data["stars"])
        {
            pve_data["stars"] = stars;
            QuestManager.add_event("collect", "star", stars);
            if (stars == 3)
            {
                DropManager.process_local_try_drop(json, request_data);
            }
        }
        // The completion flag is written only while the level is still incomplete, so a later loss
        // never clears an earlier completion.
        if ((int)pve_data["completed"] != 1)
        {
            pve_data["completed"] = (win == true ? 1 : 0);
            StatisticsManager.track_pve_end(pve_id);
        }

        FirstSessionManager.track_event("pve_" + Config.current_user.pve_id + "_pve_finish", win ? "win" : "lose");

        RtsHash.pve(json).Add(pve_data);
        // During the tutorial the win dialog is shown; otherwise the open-box dialog is shown.
        if (TutorialManager.tutorial_active)
        {
            Config.scene.show_win_dialog();
        }
        else
        {
            Config.scene.show_open_box();
        }

        return json;
    }

    /// <summary>
    /// Places a defence unit. skip() is called before anything else, so every path, including
    /// success, has called it. The placement is appended to the defence_units string as
    /// item_id:x:y.
    /// </summary>
    public static Hashtable process_local_deploy_unit(Hashtable json, RequestData request_data)
    {
        request_data.skip();

        int item_id = (int)request_data.data["item_id"];
        UserItem item = ItemsManager.by_id(item_id);
        // Only unit items that can be taken from stock (one at a time) are placed; otherwise json
        // is returned unchanged.
        if (item.is_unit == true && ItemsManager.add_user_item(json, item_id, -1) == true)
        {
            string defence_data = Config.app_user.defence_units;
            // Entries are comma-separated. Example: "" becomes "12:3:4", and "12:3:4" becomes
            // "12:3:4,15:1:2".
            if (defence_data != string.Empty) 
                defence_data += ",";
            defence_data += item_id + ":" + request_data.data["x"] + ":" + request_data.data["y"];
            RtsHash.user(json)["defence_units"] = defence_data;
            // The same string is stored both in json and on Config.app_user, so the two stay in
            // step.
            Config.app_user.defence_units = defence_data;
        }
        return json;
    }

    /// <summary>
    /// Takes back one deployed unit. It searches the defence_data list sent in the request, not
    /// app_user's, for the first entry with the same item_id whose stored coordinates lie within
    /// DEPLOY_UNIT_RADIUS of x and y on each axis.
    /// </summary>
    public static Hashtable process_local_revert_unit(Hashtable json, RequestData request_data)
    {
        request_data.skip();
        string defence_units = request_data.data["defence_data"] as string;
        // With an empty list there is nothing to take back; the request is already skipped and
        // json is returned unchanged.
        if (string.IsNullOrEmpty(defence_units))
        {
            return json;
        }
        int item_id = int.Parse(request_data.data["item_id"].ToString());
        float x = float.Parse(request_data.data["x"].ToString());
        float y = float.Parse(request_data.data["y"].ToString());

        string[] units = defence_units.Split(',');
        bool found = false;
        for (int i = 0; i < units.Length; i++)
        {
            string unit = units[i];
            int item_id_check = int.Parse(unit.Split(':')[0]);
            if (item_id != item_id_check)
                continue;
            // Stored coordinates are parsed as int, while the request's x and y are floats.
            // Example: entry "12:3:4" matches a request at x 3.4, y 4 if DEPLOY_UNIT_RADIUS is at
            // least 0.4.
            int x_check = int.Parse(unit.Split(':')[1]);
            int y_check = int.Parse(unit.Split(':')[2]);
            if (Mathf.Abs(x - x_check) > Config.DEPLOY_UNIT_RADIUS)
                continue;
            if (Mathf.Abs(y - y_check) > Config.DEPLOY_UNIT_RADIUS)
                continue;
            // The matched unit goes back to stock. Its entry is removed from the array and the
            // loop ends, so at most one unit is returned per request.
            ItemsManager.add_user_item(json, item_id_check, 1);

            units = units.RemoveAt(i);
            i--;
            found = true;
            break;
        }
        // When no entry matched, neither app_user nor json is changed.
        if (found)
        {
            Config.app_user.defence_units = string.Join(",", units);

            RtsHash.user(json)["defence_units"] = Config.app_user.defence_units;
        }
        return json;
    }

    /// <summary>
    /// Takes back every deployed unit in the request's defence_units list. Each entry returns one
    /// item of its id to stock, then the deploy panel's inventory is cleared and the stored defence
    /// string is emptied.
    /// </summary>
    public static Hashtable process_local_revert_defence(Hashtable json, RequestData RequestData)
    {
        RequestData.skip();
        string defence_units = RequestData.data["defence_units"] as string;

        if (string.IsNullOrEmpty(defence_units))
        {
            return json;
        }

        string[] units = defence_units.Split(',');
        foreach (string unit in units)
        {
            // Only the id part of each item_id:x:y entry is used here; the coordinates are
            // ignored.
            int item_id = int.Parse(unit.Split(':')[0]);
            ItemsManager.add_user_item(json, item_id, 1);
        }

        Config.gui_manager.deploy_units_panel.clear_inventory();

        RtsHash.user(json)["defence_units"] = string.Empty;
        Config.app_user.defence_units = string.Empty;
        return json;
    }

    public static Hashtable process_local_save_defence(Hashtable json, RequestData request_data)
    {
        // Copies the units string from request data into json's user section without parsing it;
        // app_user is not updated here.
        RtsHash.user(json)["defence_units"] = RtsHash.get_string(request_data.data, "units");
        return json;
    }

    /// <summary>
    /// Buys a goods entry by key from SharedConfig.goods with the "create" action. Unlike the
    /// worker and shield purchases, it sends no gold statistic.
    /// </summary>
    public static Hashtable process_local_add_gold(Hashtable json, RequestData RequestData)
    {
        string key = RequestData.data["key"].ToString();
        if (SharedConfig.goods.ContainsKey(key) == false)
        {
            Debug.Log("No key");
            RequestData.skip();
            return null;
        }
        Hashtable data = SharedConfig.goods[key] as Hashtable;
        RewardData reward_data = data["reward"] as RewardData;
        Hashtable reward_data_out;
        Hashtable new_json = Config.reward_manager.process_reward("create", reward_data, json, out reward_data_out);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data_out, null);
            RequestData.skip();
            return null;
        }
        return json;
    }

    /// <summary>
    /// Buys a percentage of the money cap with gold. The request itself is always skipped; on
    /// success, a separate buy_money command is queued to do the actual purchase.
    /// </summary>
    public static Hashtable process_local_buy_resource(Hashtable json, RequestData RequestData)
    {
        string key = RequestData.data["key"].ToString();
        if (SharedConfig.resource.ContainsKey(key) == false)
        {
            RequestData.skip();
            return null;
        }
        RequestData.skip();
        int per = (int)(SharedConfig.resource[key] as Hashtable)["percent"];
        // Example: max_money 10000 and percent 25 give 2500. If the user already holds 9000, the
        // amount is capped below at the 1000 of free space.
        int max_money = Mathf.RoundToInt((float)(long)Config.app_user.max_money * per * 0.01f);
        if (max_money > (long)Config.app_user.max_money - (long)Config.app_user.money)
        {
            max_money = (int)((long)Config.app_user.max_money - (long)Config.app_user.money);
        }
        int gold = CostsManager.get_gold_for_money(max_money);
        // Affordability uses app_user.gold; if it falls short, the no-gold dialog opens and
        // nothing is queued.
        if (gold > Config.app_user.gold)
        {
            GenericBaseDialog<NoGoldDialog>.show_dialog(null);
            return null;
        }
        StatisticsManager.track_use_gold("Buy money", key, gold);

        if (max_money > (long)Config.app_user.max_money - (long)Config.app_user.money)
        {
            max_money = (int)((long)Config.app_user.max_money - (long)Config.app_user.money);
        }
       
        // The amount is boxed as a long, the type process_local_buy_money unboxes from its money
        // key.
        Config.request_queue.add_queued_command("buy_money", new Hashtable() { { "money", (long)max_money } });
        return null;
    }

    public static Hashtable process_local_accept_inbox(Hashtable json, RequestData request_data)
    {
        return InboxManager.process_local_accept_inbox(json, request_data);
    }

    public static Hashtable process_local_reject_inbox(Hashtable json, RequestData request_data)
    {
        return InboxManager.process_local_reject_inbox(json, request_data);
    }

    /// <summary>
    /// Buys a bot helper for a PvE level. It is refused when PveManager.can_start_friends already
    /// holds for the level. The "buy_bot" reward is charged, then "0" is appended to the level's
    /// friends list and the record is added to json's pve list.
    /// </summary>
    public static Hashtable process_local_buy_map_bot(Hashtable json, RequestData request_data)
    {
        int pve_id = (int)request_data.data["pve_id"];
        UserPve pve_data = PveManager.pve_by_id(pve_id);
        if (PveManager.can_start_friends(pve_data))
        {
            request_data.skip();
            return null;
        }
        Hashtable pve_json_data = pve_data.to_json_data();
        RewardData reward = pve_data.data["reward"] as RewardData;
        Hashtable reward_data;
        Hashtable new_json = Config.reward_manager.process_reward("buy_bot", reward, json, out reward_data);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data);
            request_data.skip();
            return null;
        }
        StatisticsManager.track_use_gold("Buy map bot", "Level"+pve_id, -(int)new_json["gold"]);
        string[] friends = pve_data.friends;
        // The friends array is copied into one a slot longer. Example: ["5", "8"] becomes "5,8,0"
        // once joined.
        string[] new_friends = new string[friends.Length + 1];
        for (int i = 0; i < friends.Length; i++)
        {
            new_friends[i] = friends[i];
        }
        new_friends[new_friends.Length - 1] = "0";
        pve_json_data["friends"] = string.Join(",", new_friends);
        RtsHash.pve(json).Add(pve_json_data);
        return json;
    }

    /// <summary>
    /// Donates one unit of item_id. If it cannot be taken from stock, the request is skipped.
    /// Otherwise a quest event fires, and when the user's clan info is available, the clan's own
    /// donate handler is run on json.
    /// </summary>
    public static Hashtable process_local_donate_unit(Hashtable json, RequestData request_data)
    {
        int item_id = (int)request_data.data["item_id"];
        if (ItemsManager.add_user_item(json, item_id, -1) == false)
        {
            request_data.skip();
            return null; // donate failed - no units
        }

        QuestManager.add_event("donate");

        if (ClanInfoManager.contains(Config.app_user.clan_id))
        {
            // The callback reassigns the captured json. If load_clan_info runs it later rather
            // than during this call, the value returned below is json as it stood before the clan
            // handler ran.
            ClanInfoManager.load_clan_info(Config.app_user.clan_id, delegate(ClanInfoBase info)
            {
                json = info.process_local_donate_unit(json, request_data);
            });
        }
        return json;
    }

    /// <summary>
    /// Charges the clan creation price with the "create" action. Both the success path and the
    /// failure path return null, and only failure calls skip().
    /// </summary>
    public static Hashtable process_local_create_clan(Hashtable json, RequestData request_data)
    {
        Hashtable reward_data;
        Hashtable new_json = Config.reward_manager.process_reward("create", SharedConfig.create_clan_price["reward"] as RewardData, json, out reward_data);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data, request_data);
            request_data.skip();
            return null; // not enough spice
        }
        return null;
    }

    /// <summary>
    /// In friend training mode the request is skipped and a fake attack is marked as used;
    /// otherwise the clan user's donations are cleared. json is returned in both cases.
    /// </summary>
    public static Hashtable process_local_use_clan_attack(Hashtable json, RequestData request_data)
    {
        if (Config.mode == StageMode.MODE_FRIEND_TRAINING)
        {
            request_data.skip();
            Config.app_user.ClanUser.fake_attack_used = true;
        }
        else
        {
            Config.app_user.ClanUser.clear_donate();
        }
        return json;
    }

    /// <summary>
    /// Returns json unchanged without skipping the request.
    /// </summary>
    public static Hashtable process_local_set_disable_shield(Hashtable json, RequestData request_data)
    {
        return json;
    }

    /// <summary>
    /// Drop attempts are handled entirely by DropManager.
    /// </summary>
    public static Hashtable process_local_try_drop(Hashtable json, RequestData request_data)
    {
        return DropManager.process_local_try_drop(json, request_data);
    }

    /// <summary>
    /// Hires a hero by hero_id. A hero the user already owns is refused; otherwise the class costs
    /// are charged with "create". Success tracks the hire, adds a "produce" quest event and returns
    /// null.
    /// </summary>
    public static Hashtable process_local_create_hero(Hashtable json, RequestData request)
    {
        int hero_id = (int)request.data["hero_id"];

        Baseclass hero_data = ObjectsList.get_by_id(hero_id);
        HeroItem hero = HeroesManager.user_hero_by_id(hero_id);
        if (hero != null)
        {
            request.skip();
            return null;
        }

        Hashtable data;
        Hashtable new_json = Config.reward_manager.process_reward("create", hero_data.costs, json, out data);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(data, request);
            request.skip();
            return null;
        }

        StatisticsManager.track_create_hero(hero_data);
        QuestManager.add_object_event("produce", hero_data, 1);
        return null;
    }

    public static Hashtable process_local_heal_hero(Hashtable json, RequestData request)
    {
        // Healing, upgrading, powering up and levelling heroes are all forwarded unchanged to
        // HeroesManager.
        return HeroesManager.process_local_heal_hero(json, request);
    }

    public static Hashtable process_local_upgrade_hero(Hashtable json, RequestData request)
    {
        return HeroesManager.process_local_upgrade_hero(json, request);
    }

    public static Hashtable process_local_powerup_hero(Hashtable json, RequestData request)
    {
        return HeroesManager.process_local_powerup_hero(json, request);
    }

    public static Hashtable process_local_lvlup_hero(Hashtable json, RequestData request)
    {
        return HeroesManager.process_local_lvlup_hero(json, request);
    }

    public static Hashtable process_local_track_session_event(Hashtable json, RequestData request)
    {
        // Session event tracking is forwarded to FirstSessionManager.
        return FirstSessionManager.process_local_track_session_event(json, request);
    }

    /// <summary>
    /// Dispatches by the action string. Only set_object_level is handled, through with_object; any
    /// other action returns null without calling skip().
    /// </summary>
    public static Hashtable process_local_cheat_action(Hashtable json, RequestData request_data)
    {
        string action = request_data.data["action"].ToString();
        switch (action)
        {
            case "set_object_level":
                {
                    return with_object(json, request_data, delegate(ObjectBase obj)
                    {
                        return obj.process_local_set_object_level(json, request_data);
                    });
                }
        }
        return null;
    }

    /// <summary>
    /// Applies skill choices given as a table of upgrade id strings to skill indexes. Ids with no
    /// upgrade are ignored. The table is then replaced in request data by its JSON string, the
    /// skill icons are refreshed, and null is returned.
    /// </summary>
    public static Hashtable process_local_update_selected_skills(Hashtable data, RequestData request)
    {
        Hashtable skills = request.data["upgrades"] as Hashtable;
        foreach (DictionaryEntry e in skills)
        {
            UserUpgrade upgrade = UpgradesManager.get_upgrade(int.Parse(e.Key.ToString()));
            if (upgrade != null)
            {
                // Each value must be a boxed int; any other boxed type throws InvalidCastException
                // when unboxed.
                upgrade.skill_index = (int)e.Value;
            }
        }

        request.data["upgrades"] = skills.toJson();
        GuiManager.Instance.attack_units_panel.refresh_skill_icons();
        return null;
    }

    /// <summary>
    /// A training attack is free while has_free_training holds. Otherwise
    /// SharedConfig.extra_train_cost is charged with "buy_extra_training", and a failed charge
    /// skips the request. Returns null on every path.
    /// </summary>
    public static Hashtable process_local_training_attack(Hashtable data, RequestData request)
    {
        if (Config.app_user.has_free_training == false)
        {
            Hashtable data_out;
            Hashtable new_data = Config.reward_manager.process_reward("buy_extra_training", SharedConfig.extra_train_cost["reward"] as RewardData, data, out data_out);
            if (new_data == null)
            {
                Config.reward_manager.process_errors(data_out, request);
                request.skip();
                return null;
            }

            // Math.Abs turns the charge's gold delta into a positive spend whatever its sign; the
            // free case tracks 0.
            int spiceSpent = Mathf.Abs((int)new_data["gold"]);

            StatisticsManager.track_use_gold("Training Attack", string.Empty, spiceSpent);
            StatisticsManager.track_training_attack(spiceSpent);
        }
        else
        {
            StatisticsManager.track_training_attack(0);
        }

        return null;
    }

    public static Hashtable process_local_ask_open_map(Hashtable data, RequestData request)
    {
        // Returns data unchanged without skipping the request.
        return data;
    }

    /// <summary>
    /// Stores the token in the user section. A token equal to the current one calls skip() but is
    /// still written and returned.
    /// </summary>
    public static Hashtable process_local_user_mob_token(Hashtable data, RequestData request)
    {
        string new_token = request.data["token"].ToString();
        if (new_token == Config.app_user.token)
        {
            request.skip();
        }
        RtsHash.user(data)["token"] = new_token;
        return data;
    }

    public static Hashtable process_local_remove_scroll_cooldown(Hashtable json, RequestData request_data)
    {
        // Removing a scroll cooldown is handled by ItemsCooldownManager.
        return ItemsCooldownManager.process_local_remove_scroll_cooldown(json, request_data);
    }

    /// <summary>
    /// Starts the treasure pyramid timer: its end time is server_time plus the action's
    /// active_time. Without that action in SharedConfig.actions, the request is skipped.
    /// </summary>
    public static Hashtable process_local_update_treasure_pyramid_active_time(Hashtable json, RequestData request_data)
    {
        if (!SharedConfig.actions.ContainsKey("treasure_pyramid_action"))
        {
            request_data.skip();
            return null;
        }

        Hashtable user = json["user"] as Hashtable;
        // User counters are held as a JSON string, so they are parsed, changed and serialised
        // back; writing into the parsed table alone would not change json.
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);

        Hashtable config = SharedConfig.actions["treasure_pyramid_action"] as Hashtable;

        // Example: server_time 1000 and active_time 3600 give an end time of 4600.
        user_counters["treasure_pyramid_end_time"] = Config.scene.server_time + (int)config["active_time"];

        user["counters"] = user_counters.toJson();
        return json;
    }

    /// <summary>
    /// Same pattern as the treasure pyramid: the counter name comes from the PremiumPorposalManager
    /// instance, and active_time from its config.
    /// </summary>
    public static Hashtable process_local_update_premium_proposal_active_time(Hashtable json, RequestData request_data)
    {
        if (!SharedConfig.actions.ContainsKey("premium_proposal_action"))
        {
            request_data.skip();
            return null;
        }

        PremiumPorposalManager action = ActionsManager.Instance.get_manager("premium_proposal_action") as PremiumPorposalManager;

        Hashtable user = json["user"] as Hashtable;
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);

        user_counters[action.user_counter_name] = Config.scene.server_time + (int)action.config["active_time"];

        user["counters"] = user_counters.toJson();
        return json;
    }

    /// <summary>
    /// Stores the mega action's time counter from request data, skipping the request when the
    /// stored value already equals it.
    /// </summary>
    public static Hashtable process_local_update_megaaction_time(Hashtable json, RequestData request_data)
    {
        MegaAction action = ActionsManager.Instance.get_manager("mega_action") as MegaAction;

        Hashtable user = json["user"] as Hashtable;
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);


        // The static Equals compares the boxed values with their own Equals, so a stored int and
        // an incoming long with the same number count as different and the write goes ahead.
        if (user_counters.ContainsKey(action.user_counter_name) &&
            Equals(user_counters[action.user_counter_name], request_data.data["time"]))
        {
            Debug.Log("skip");
            request_data.skip();
            return null;
        }

        user_counters[action.user_counter_name] = request_data.data["time"];

        user["counters"] = user_counters.toJson();
        return json;
    }

    /// <summary>
    /// Starts the blitzkrieg timer as server_time plus its active_time and also sets json's
    /// check_inventory flag to true.
    /// </summary>
    public static Hashtable process_local_update_blitzkrieg_active_time(Hashtable json, RequestData request_data)
    {
        if (!SharedConfig.actions.ContainsKey("blitzkrieg_action"))
        {
            request_data.skip();
            return null;
        }

        Hashtable user = json["user"] as Hashtable;
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);

        Hashtable config = SharedConfig.actions["blitzkrieg_action"] as Hashtable;

        user_counters["blitzkrieg_end_time"] = Config.scene.server_time + (int)config["active_time"];

        user["counters"] = user_counters.toJson();
        json["check_inventory"] = true;
        return json;
    }

    /// <summary>
    /// Claims one blitzkrieg reward. Claimed rewards are kept as a comma-separated list in the
    /// manager's user counter, and a reward already in that list is refused. The reward string is
    /// used as the process_reward action.
    /// </summary>
    public static Hashtable process_local_reward_blitzkrieg_action(Hashtable json, RequestData request_data)
    {
        // The GUI refresh happens first, before any of the checks below can skip the request.
        Config.gui_manager.refresh_gui();

        string reward = (string)request_data.data["reward"];

        BlitzkriegManager blitzkreig_manager = (ActionsManager.Instance.get_manager("blitzkrieg_action") as BlitzkriegManager);

        string blitzkrieg_achieved_rewards = RtsHash.get_user_counter<string>(json, blitzkreig_manager.user_counter_name);

        List<string> rewards_list = new List<string>();

        if (!string.IsNullOrEmpty(blitzkrieg_achieved_rewards))
        {
            rewards_list = new List<string>(blitzkrieg_achieved_rewards.Split(','));
            if (rewards_list.Contains(reward))
            {
                request_data.skip();
                return null;
            }
        }

        RewardData reward_data = ((SharedConfig.actions["blitzkrieg_action"] as Hashtable)["reward"]) as RewardData;

        Hashtable reward_data_check = Config.reward_manager.process_reward(reward, reward_data, json);
        if (reward_data_check == null)
        {
            request_data.skip();
            return null;
        }

        // check_drop runs after process_reward has already been applied to json; the reward is
        // recorded as claimed only when both pass.
        if (!ItemsManager.check_drop(reward_data_check))
        {
            request_data.skip();
            return null;
        }

        // Example: a counter "r1" plus reward "r2" is stored as "r1,r2".
        rewards_list.Add(reward);
        RtsHash.set_user_counter(json, blitzkreig_manager.user_counter_name, string.Join(",", rewards_list.ToArray()));

        // The required HQ for the statistic is the negated hq_level from the reward result.
        int requiredHQ = -(int)reward_data_check["hq_level"];

        StatisticsManager.track_action_used(new Hashtable() {
            { "action_name", "Blitzkrieg" },
            { "action_stage", "Required HQ " + requiredHQ },
            { "is_payer", Config.app_user.last_payment_time > 0 }
        });

        return json;
    }

    /// <summary>
    /// Sets the hot discounts counter to 0. The counter name is read from the action's config, and
    /// the counters JSON string is round-tripped as in the timer handlers.
    /// </summary>
    public static Hashtable process_local_stop_hot_discounts_action(Hashtable data, RequestData request)
    {
        if (!SharedConfig.actions.ContainsKey("hot_discounts"))
        {
            request.skip();
            return null;
        }

        Hashtable user = data["user"] as Hashtable;
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);

        Hashtable config = SharedConfig.actions["hot_discounts"] as Hashtable;

        user_counters[RtsHash.get_string(config, "user_counter_name")] = 0;

        user["counters"] = user_counters.toJson();
        return data;
    }

    /// <summary>
    /// Buys a premium account by key. The charge action is "create" unless action_key is given. A
    /// failed charge shows the no-gold dialog after process_errors and skip().
    /// </summary>
    public static Hashtable process_local_buy_premium_account(Hashtable data, RequestData request)
    {
        string key = request.data["key"].ToString();
        if (SharedConfig.premium_accounts.ContainsKey(key) == false)
        {
            Debug.Log("Premium key not found : " + key);
            request.skip();
            return null;
        }

        string action_type = "create";
        if (request.data.ContainsKey("action_key"))
        {
            action_type = RtsHash.get_string(request.data, "action_key");
        }


        RewardData reward_data = (SharedConfig.premium_accounts[key] as Hashtable)["reward"] as RewardData;

        Hashtable reward_data_out;
        Hashtable new_json = Config.reward_manager.process_reward(action_type, reward_data, data, out reward_data_out);
        if (new_json == null)
        {
            Config.reward_manager.process_errors(reward_data_out);
            request.skip();
            GenericBaseDialog<NoGoldDialog>.show_dialog(null);
            return null;
        }


        // When the purchase came through an action_key, open dialogs are closed, a confirmation
        // alert is shown, the premium proposal counter is reset to 0, and the gold spent is
        // tracked if the result has a gold entry.
        if (request.data.ContainsKey("action_key"))
        {
            Config.gui_manager.close_all_dialogs();

            var hashtable = new Hashtable() {
                { "title", LanguageManager.get_key("premium_bought_title") },
                { "text", LanguageManager.get_key("premium_bought_text") }
            };
            GenericBaseDialog<AlertDialog>.show_dialog(hashtable);
            PremiumPorposalManager action = ActionsManager.Instance.get_manager("premium_proposal_action") as PremiumPorposalManager;
            RtsHash.set_user_counter(data, action.user_counter_name, 0);

            if (new_json.ContainsKey("gold"))
            {
                StatisticsManager.track_action_used(new Hashtable() {
                    { "action_name", "Premium Proposal" },
                    { "action_stage", key },
                    { "gold_spent", -(int)new_json["gold"] }
                });
            }
        }

        if (new_json.ContainsKey("premium_time") && new_json.ContainsKey("gold"))
        {
            // premium_time is divided by 86400 seconds: 604800 gives "7 days". Integer division
            // drops any partial day.
            int day_count = (int)new_json["premium_time"] / (24 * 3600);
            int spiceSpent = (int)new_json["gold"];
            StatisticsManager.track_use_gold("Buy Premium Account", day_count + " days", -spiceSpent);
        }

        return data;
    }

    /// <summary>
    /// Grants the premium_account action reward with "give_reward"; a missing action or a failed
    /// grant skips the request.
    /// </summary>
    public static Hashtable process_local_premium_account_action(Hashtable data, RequestData request)
    {
        if (!SharedConfig.actions.ContainsKey("premium_account"))
        {
            Debug.Log("premium_account action not found");
            request.skip();
            return null;
        }

        Hashtable action = SharedConfig.actions["premium_account"] as Hashtable;
        RewardData reward = action["reward"] as RewardData;

        Hashtable reward_data;
        Hashtable new_json = Config.reward_manager.process_reward("give_reward", reward, data, out reward_data);
        if (new_json == null)
        {
            Debug.Log("premium_account action not found");
            Config.reward_manager.process_errors(reward_data);
            request.skip();
            return null;
        }

        return data;
    }

    public static Hashtable process_local_tutorial_complite(Hashtable json, RequestData request)
    {
        Hashtable user = json["user"] as Hashtable;
        // Writes the fixed value 2 into tutorial_flag, replacing the previous value rather than
        // setting a bit.
        user["tutorial_flag"] = 2;

        return json;
    }

    public static Hashtable process_local_share_replay(Hashtable json, RequestData request)
    {
        // Returns json unchanged without skipping the request.
        return json;
    }

    /// <summary>
    /// Grants the ancient hero action reward with "give_reward". The result must also pass
    /// check_drop, and success tracks the gold spent and disables the action.
    /// </summary>
    public static Hashtable process_local_reward_ancient_hero_action(Hashtable data, RequestData request)
    {
        if (!SharedConfig.actions.ContainsKey("ancient_hero_action"))
        {
            Debug.Log("ancient_hero_action action not found");
            request.skip();
            return null;
        }

        Hashtable action = SharedConfig.actions["ancient_hero_action"] as Hashtable;
        RewardData reward = action["reward"] as RewardData;

        Hashtable reward_data;
        Hashtable new_json = Config.reward_manager.process_reward("give_reward", reward, data, out reward_data);
        if (new_json == null)
        {
            Debug.Log("ancient_hero_action action not found");
            Config.reward_manager.process_errors(reward_data);
            request.skip();
            return null;
        }

        // check_drop runs on the already applied result, so a failure here skips the request after
        // json was changed.
        if (!ItemsManager.check_drop(new_json))
        {
            request.skip();
            return null;
        }

        StatisticsManager.track_action_used(new Hashtable() {
            { "action_name", "Ancient Hero" },
            { "gold_spent", -(int)new_json["gold"] }
        });
        (ActionsManager.Instance.get_manager("ancient_hero_action") as AncientHeroAction).disable_action();

        return data;
    }

    /// <summary>
    /// Stores the ancient hero time counter from request data. There is no ContainsKey check: a
    /// missing counter reads as null, which differs from any non-null time, so it gets written.
    /// </summary>
    public static Hashtable process_local_update_ancient_hero_action_time(Hashtable data, RequestData request)
    {
        AncientHeroAction action = ActionsManager.Instance.get_manager("ancient_hero_action") as AncientHeroAction;

        Hashtable user = data["user"] as Hashtable;
        Hashtable user_counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);


        if (Equals(user_counters[action.user_counter_name], request.data["time"]))
        {
            Debug.Log("skip");
            request.skip();
            return null;
        }

        user_counters[action.user_counter_name] = request.data["time"];

        user["counters"] = user_counters.toJson();
        return data;
    }

    public static Hashtable process_local_mass_upgrade_walls(Hashtable data, RequestData request)
    {
        // Mass wall upgrades are handled by WallFieldManager.
        return WallFieldManager.Instance.process_local_mass_upgrade_walls(data, request);
    }

    public static Hashtable process_local_claim_quest_chain_reward(Hashtable json, RequestData request_data)
    {
        // Quest chain rewards and quest replacement are forwarded to QuestManager.
        return QuestManager.process_local_claim_quest_chain_reward(json, request_data);
    }

    public static Hashtable process_local_replace_quest(Hashtable json, RequestData request_data)
    {
        return QuestManager.process_local_replace_quest(json, request_data);
    }

    /// <summary>
    /// Sets the language, falling back to SharedConfig.default_language when the request has none.
    /// The value is passed through fix_lang and skipped when it equals the current language;
    /// otherwise the fixed value goes into both request data and json.
    /// </summary>
    public static Hashtable process_local_set_lang(Hashtable json, RequestData request)
    {
        string new_lang = LanguageManager.fix_lang(RtsHash.get_string(request.data, "lang", SharedConfig.default_language));
        if (new_lang == RtsHash.get_string(RtsHash.user(json), "lang"))
        {
            request.skip();
        }
        else
        {
            request.data["lang"] = new_lang;
            RtsHash.user(json)["lang"] = new_lang;
        }
        return json;
    }

    public static Hashtable process_local_reset_msg_count(Hashtable json, RequestData request)
    {
        // Resets msg_count to 0 in json's user section without checking its current value.
        RtsHash.user(json)["msg_count"] = 0;
        return json;
    }

    /// <summary>
    /// Calls skip() and returns json unchanged.
    /// </summary>
    public static Hashtable process_local_fake_command(Hashtable json, RequestData request)
    {
        request.skip();
        return json;
    }
}
