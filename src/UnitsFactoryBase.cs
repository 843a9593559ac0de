/*
 * Runs a unit-training building whose queue is an extra_input string of class id and count pairs,
 * parsed once into int pairs and cached until new JSON data arrives. Player actions such as start,
 * cancel, instant finish and boost are queued as commands, and the matching process_local_*
 * methods apply them to a to_json_data snapshot, returning new end_time, output and extra_input
 * values. tick drives the progress widget and, when the head unit is due and capacity allows,
 * queues a tick command whose handler hands out finished units and starts the next. An active
 * boost window shortens production by crediting overlapping seconds, capped at or scaled to half a
 * unit's length, and timers, gold prices and notifications all use discounted stage lengths.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class UnitsFactoryBase : BuildingBase
{
    /// <summary>
    /// Cache of extra_input as [class id, count] pairs with the head first; null means it must be
    /// reparsed. Queue-editing methods mutate these arrays in place or replace the cache, so the
    /// cache and the JSON string can differ until the next from_json_data.
    /// </summary>
    private int[][] _parsed_extra_input;
    private UnitsShopDialog _dialog;
    /// <summary>
    /// Progress widget shown while the head unit is still in production; tick creates it lazily and
    /// closes it when the unit is due.
    /// </summary>
    private UnitsFactoryProgress _progress_factory;
    /// <summary>
    /// Indicator shown when the head unit is due but unit capacity is full; tick creates it at most
    /// once until it is closed again.
    /// </summary>
    private UnitProduceStoped unit_produce_stoped;
    /// <summary>
    /// Server time at which the head unit started; every boost-overlap calculation measures from
    /// here.
    /// </summary>
    private int produce_start_time;

    private AutoDestroyEffect _boost_effect;

    #region Methods

    /// <summary>
    /// Running sum of discounted stage lengths queued here, used as the delay for the mobile "units
    /// ready" notification; it grows on start, shrinks on cancel and is reset when units are
    /// delivered.
    /// </summary>
    private int _total_lenght;

    /// <summary>
    /// Limits distinct queue entries, not units: queuing a class that is already present only
    /// raises its count.
    /// </summary>
    private static int MAX_QUEUE_COUNT = 10;

    public override bool execute_tool()
    {
        base.execute_tool();

        // The train button is offered only while the building is not upgrading.
        if (_current_menu && !is_upgrading)
        {
            _current_menu.add_train_button();
        }

        refresh_boost_effect();

        return true;
    }

    void refresh_boost_effect()
    {
        // Spawned only once per boost window, parented to the building at double scale and centred
        // on it.
        if (is_boosted && _boost_effect == null)
        {
            _boost_effect = EffectsManager.Instance.spawn_effect("Prefubs/Misc/extractor_buff", 0);
            _boost_effect.cachedTransform.parent = object_transform;
            _boost_effect.cachedTransform.localScale = new Vector3(2f, 2f, 2f);
            _boost_effect.cachedTransform.localPosition = Vector3.zero;
        }

        // Removed as soon as the boost window has passed.
        if (_boost_effect && !is_boosted)
        {
            _boost_effect.destroy();
        }
    }

    public override string get_status_text()
    {
        if (is_boosted)
        {
            // Status text is the remaining boost time; it is empty while not boosted.
            return StringHelper.seconds_to_time(end_boost_time - Config.scene.server_time, 4, false);
        }

        return string.Empty;
    }

    protected override void init_friend_effects()
    {
        base.init_friend_effects();

        // Boost visual is re-synced after the base effects are set up.
        refresh_boost_effect();
    }

    public override bool can_upgrade()
    {
        // Upgrading is allowed only when input is zero and the class has a non-empty produce
        // value.
        return input == 0 && !string.IsNullOrEmpty(base_class.produce);
    }

    public override void show_window(object param = null)
    {
        // An optional param is a unit tag, resolved for the player's race, which the shop dialog
        // focuses on.
        Baseclass focus_on_unit = null;
        if (param != null)
        {
            focus_on_unit = ObjectsList.get_baseclass_by_tag(param.ToString(), Config.app_user.race);
        }

        // The dialog is kept so tick can refresh its timers.
        _dialog = GenericBaseDialog<UnitsShopDialog>.show_dialog(new Hashtable { { "object", this }, { "focus", focus_on_unit } });
    }

    public bool producing
    {
        get
        {
            // An upgrade pauses production even when the queue string is non-empty.
            return !is_upgrading && !string.IsNullOrEmpty(extra_input);
        }
    }

    /// <summary>
    /// Seconds left for the whole queue: the head's remaining calced_end_time plus the discounted
    /// length of every other queued unit, minus half the boost overlap up to the projected finish.
    /// Example without boost: calced_end_time 30, queue of three units of length 60 gives 30 + 60 ×
    /// 2 = 150.
    /// </summary>
    public int total_end_time
    {
        get
        {
            if (!producing)
            {
                return 0;
            }

            int[][] input = get_extra_input();
            int res = Mathf.CeilToInt(calced_end_time);

            int length = PremiumAccountManager.Instance.get_discounted_length(get_producing_unit().stage_length);
            int new_start_time = produce_start_time + length;

            for (var i = 0; i < input.Length; i++)
            {
                Baseclass model = ObjectsList.get_by_id(input[i][0]);
                // The head entry's current unit is already inside calced_end_time, so only its
                // other count - 1 units are added.
                int col = i != 0 ? input[i][1] : input[i][1] - 1;

                length = PremiumAccountManager.Instance.get_discounted_length(model.stage_length);
                res += length * col;
                new_start_time += length * col - length % 2 * col;
            }

            // Half of the boost seconds overlapping the run up to the projected finish are
            // credited.
            new_start_time = calculate_boost_time(new_start_time) / 2;
            return res - new_start_time;
        }
    }

    /// <summary>
    /// Seconds to finish only the units that fit in current unit capacity, each class's length
    /// multiplied by its _length_coef param; finish_produce sends this as the time and prices its
    /// gold from it.
    /// </summary>
    public int produce_end_time
    {
        get
        {
            int[][] input = get_extra_input();
            int coef = get_producing_unit().get_param("_length_coef", 1);
            int res = Mathf.CeilToInt(calced_end_time * coef);

            int total_units_capacity = UnitsCapacityManager.get_total_units_capacity();
            int current_unit_size = UnitsCapacityManager.get_total_alive_units_size();

            int length = PremiumAccountManager.Instance.get_discounted_length(get_producing_unit().stage_length * coef);
            int new_start_time = produce_start_time + length;

            for (int i = 0; i < input.Length; i++)
            {
                Baseclass model = ObjectsList.get_by_id(input[i][0]);
                coef = model.get_param("_length_coef", 1);
                length = PremiumAccountManager.Instance.get_discounted_length(model.stage_length * coef);

                int col = input[i][1];
                // The first entry that does not fit is cut to what still fits and later entries
                // are ignored. Example: capacity 20, used 14, size 2, head count 5: 14 + 10 > 20,
                // so col = 6 / 2 - 1 = 2.
                if (current_unit_size + col * model.size > total_units_capacity)
                {
                    col = Mathf.FloorToInt((total_units_capacity - current_unit_size) / model.size) - (i != 0 ? 0 : 1);
                    res += length * col;
                    new_start_time += length * col + length % 2 * col;
                    break;
                }

                // The head's current unit is already counted in calced_end_time.
                col -= i != 0 ? 0 : 1;
                res += length * col;
                new_start_time += length * col + length % 2 * col;
                // Capacity used so far carries over to the next entry's fit check.
                current_unit_size += col * model.size;
            }

            new_start_time = calculate_boost_time(new_start_time) / 2;
            return res - new_start_time;
        }
    }

    public override void finish_produce()
    {
        MonoSingleton<SoundManager>.Instance.play("unit_ready");

        // Time and gold are both computed from produce_end_time at call time;
        // process_local_finish_produce later charges the gold carried here.
        Config.request_queue.add_queued_command("finish_produce", new Hashtable
        {
            { "object_id", id },
            { "time", produce_end_time },
            { "input", extra_input },
            { "gold", CostsManager.get_gold_for_seconds_units(produce_end_time) }
        });
    }

    protected override void tick()
    {
        base.tick();

        if (producing)
        {
            // The head unit's time, boost credit included, has run out.
            if (unit_produce_time_left <= 0)
            {
                if (_progress_factory != null)
                {
                    MonoSingleton<SoundManager>.Instance.play("unit_ready");

                    _progress_factory.close();
                    _progress_factory = null;
                }

                // Only one tick command per building is kept queued: queued ticks are scanned for
                // this object id before adding another.
                if (can_produce_current_unit)
                {
                    bool has_tick = false;
                    Config.request_queue.with_commands("tick",
                                                       (r) =>
                                                           {
                                                               if ((int) r.data["object_id"] == id)
                                                               {
                                                                   has_tick = true;
                                                               }
                                                           });
                    if (!has_tick)
                    {
                        Config.request_queue.add_queued_command("tick", new Hashtable
                        {
                            { "object_id", id }
                        });
                    }
                }
                else
                {
                    // Capacity is full, so the due unit waits and the stopped indicator is shown
                    // instead.
                    if (unit_produce_stoped == null)
                    {
                        unit_produce_stoped = Config.gui_manager.show_unit_produce_stoped_for_factory(this);
                    }
                }

                if (_dialog)
                {
                    _dialog.refresh_time();
                }

                progress = 1;
            }
            else
            {
                // Created once per run, showing the head unit's shop icon.
                if (_progress_factory == null)
                {
                    _progress_factory = Config.gui_manager.show_progress_for_factory(this);
                    _progress_factory.upgrade_icon(get_producing_unit().shop_icon);
                }

                if (unit_produce_stoped != null)
                {
                    unit_produce_stoped.close();
                    unit_produce_stoped = null;
                }

                int seconds = PremiumAccountManager.Instance.get_discounted_length(get_producing_unit().stage_length);
                // Boost seconds count as elapsed time. Example: length 60, calced_end_time 45,
                // boost_time 15 gives 1 - 30 / 60 = 0.5.
                progress = Mathf.Clamp(1 - ((float)(calced_end_time - boost_time) / (float)seconds), 0, 1);
                _progress_factory.update_progress(progress, StringHelper.seconds_to_time(unit_produce_time_left));

                if (_dialog)
                {
                    _dialog.refresh_time();
                }
            }
        }
        else if (calced_end_time - boost_time <= 0 || is_upgrading)
        {
            // Not producing: widgets close once the end time has passed or an upgrade is running.
            if (_progress_factory != null)
            {
                _progress_factory.close();
                _progress_factory = null;
            }
            if (unit_produce_stoped != null)
            {
                unit_produce_stoped.close();
                unit_produce_stoped = null;
            }
        }
    }

    public Baseclass get_producing_unit()
    {
        int[][] input = get_extra_input();
        // The head entry's class, or null for an empty queue.
        return (input.Length > 0) ? ObjectsList.get_by_id(input[0][0]) : null;
    }

    public override void from_json_data(Hashtable data)
    {
        // Cleared before the base applies new data so the next get_extra_input parses the new
        // queue string.
        _parsed_extra_input = null;
        base.from_json_data(data);

        // When no start time is known, it is back-computed from the head's remaining time: server
        // time 1000, calced_end_time 40, length 60 gives 980.
        if (produce_start_time == 0)
        {
            Baseclass producing_unit = get_producing_unit();
            if (producing_unit != null)
            {
                int length = PremiumAccountManager.Instance.get_discounted_length(producing_unit.stage_length);
                produce_start_time = Config.scene.server_time + calced_end_time - length;
            }
        }
    }

    public static Baseclass[] get_produce_classes_by_baseclass(Baseclass bc)
    {
        // Names from _units_produce are resolved to classes in the same order.
        string[] param = bc.get_param<string[]>("_units_produce");
        Baseclass[] res = new Baseclass[param.Length];

        for (int i = 0; i < param.Length; i++)
        {
            res[i] = class_baseclass_from_name(param[i]);
        }
        return res;
    }

    public Baseclass[] get_produce_classes()
    {
        return get_produce_classes_by_baseclass(base_class);
    }

    protected override void on_building_finish(Baseclass finished_baseclass)
    {
        // On mobile nothing runs here, not even the base handler.
        if(Config.is_mobile) { return; }
        if (finished_baseclass.level <= 1)
        {
            base.on_building_finish(finished_baseclass);
        }
        else
        {
            string[] old = finished_baseclass.get_param<string[]>("_units_produce");
            string[] newu = base_class.get_param<string[]>("_units_produce");

            // Takes the first name in finished_baseclass's list that base_class's list lacks; the
            // loop stops at that name whether or not a post is made, so at most one post is
            // offered per call.
            foreach (string val in old)
            {
                if (newu.Contains(val))
                {
                    continue;
                }

                Baseclass mdl = class_baseclass_from_name(val);

                // The post is offered only for the highest-level factory and only if
                // WallPostManager accepts it.
                if (FieldCacheManager.check_highest_level_factory(finished_baseclass) && WallPostManager.AddPost(PostsList.POST_NEW_UNIT.name, mdl.item_name))
                {
                    WallPostDialog.init_wall_post(new Hashtable
                    {
                        { "post", PostsList.POST_NEW_UNIT },
                        { "tag", mdl.item_name },
                        { "params", new object[] { LanguageManager.get_key(mdl.name) } }
                    });
                }

                break;
            }
        }
    }

    /// <summary>
    /// Capacity footprint of the whole queue: unit size times count per entry.
    /// </summary>
    public int get_total_queue_length()
    {
        int res = 0;
        int[][] input = get_extra_input();
        for (int i = 0; i < input.Length; i++)
        {
            res += ObjectsList.get_by_id(input[i][0]).size * input[i][1];
        }
        return res;
    }

    /// <summary>
    /// Number of queued units across all entries.
    /// </summary>
    public int get_total_queue_count()
    {
        int res = 0;
        int[][] input = get_extra_input();
        for (int i = 0; i < input.Length; i++)
        {
            res += input[i][1];
        }
        return res;
    }

    public int[][] get_extra_input()
    {
        if (_parsed_extra_input != null)
        {
            return _parsed_extra_input;
        }

        if (string.IsNullOrEmpty(extra_input))
        {
            // An empty queue is cached as a zero-length array, so callers never get null.
            _parsed_extra_input = new int[0][];
            return _parsed_extra_input;
        }

        // Entries are comma-separated id:count pairs, so "12:3,15:1" gives [[12,3],[15,1]]; a
        // non-numeric part makes int.Parse throw.
        string[] extra = extra_input.Split(',');
        int[][] input = new int[extra.Length][];
        for (var i = 0; i < extra.Length; i++)
        {
            string[] s = extra[i].Split(':');
            input[i] = new[] { int.Parse(s[0]), int.Parse(s[1]) };
        }

        _parsed_extra_input = input;
        return _parsed_extra_input;
    }

    /// <summary>
    /// Rebuilds the id:count string that get_extra_input parses.
    /// </summary>
    private string extra_input_to_string(int[][] parsed_input)
    {
        string[] res = new string[parsed_input.Length];

        for (int i = 0; i < parsed_input.Length; i++)
        {
            res[i] = parsed_input[i][0].ToString() + ":" + parsed_input[i][1].ToString();
        }

        return string.Join(",", res);
    }

    /// <summary>
    /// Takes one unit from the head entry, drops the entry when its count reaches zero, stores the
    /// result as the cache and returns the class id taken, or 0 for an empty queue.
    /// </summary>
    private int shift_extra_input()
    {
        int[][] input = get_extra_input();
        if (input.Length > 0)
        {
            int tag = input[0][0];
            input[0][1]--;
            if (input[0][1] <= 0)
            {
                input = ArrayHelper.Shift(input);
            }
            _parsed_extra_input = input;
            return tag;
        }

        return 0;
    }

    public bool can_produce_current_unit
    {
        get
        {
            Baseclass bc = get_producing_unit();

            // True only when a head unit exists and it fits within the remaining unit capacity.
            return bc != null && !(UnitsCapacityManager.get_total_alive_units_size() + bc.size > UnitsCapacityManager.get_total_units_capacity());
        }
    }

    /// <summary>
    /// Pays for one unit of the requested class and queues it, starting the timer only if the queue
    /// was empty.
    /// </summary>
    public override Hashtable process_local_start_produce(Hashtable json, RequestData request)
    {
        Baseclass new_unit = ObjectsList.get_by_id((int)request.data["item_id"]);
        Hashtable res = to_json_data();

        int unit_stage_length = PremiumAccountManager.Instance.get_discounted_length(new_unit.stage_length);

        int[][] input = get_extra_input();
        
        // A full queue drops the request before any cost is charged.
        if (input.Length >= MAX_QUEUE_COUNT)
        {
            request.skip();
            return null;
        }

        Hashtable err;

        // The unit's upgrade level minus one selects the reward key and is stored in the request
        // as "l".
        int upgrade_level = UpgradesManager.get_unit_level(new_unit, 0) - 1;

        Hashtable items = Config.reward_manager.process_reward("create_" + upgrade_level,
                                                               new_unit.costs, 
                                                               json, 
                                                               out err, 
                                                               1, 
                                                               true);

        if (items == null)
        {
            // On a failed payment the shortfall is shown with an option to buy money and the
            // request is dropped.
            err["money"] = (long)err["money"];
            GenericBaseDialog<NoMoneyDialog>.show_dialog(new Hashtable { { "money", err["money"] }, { "request", request }, { "show_buy_money", true } });
            request.skip();
            return null;
        }

        StatisticsManager.track_produced_unit(new_unit);
        request.data["l"] = upgrade_level;

        if (input.Length > 0)
        {
            bool found = false;
            for (int i = 0; i < input.Length; i++)
            {
                // A class already anywhere in the queue gets its count raised instead of a new
                // entry, so units of one class stay grouped.
                if (input[i][0] == new_unit.class_id)
                {
                    input[i][1] += 1;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                Array.Resize(ref input, input.Length + 1);
                input[input.Length - 1] = new[] { new_unit.class_id, 1 };
            }
        }
        else
        {
            Array.Resize(ref input, input.Length + 1);
            input[input.Length - 1] = new[] { new_unit.class_id, 1 };

            // First unit: it starts now and ends one discounted stage length later.
            res["end_time"] = Config.scene.server_time + unit_stage_length;
            produce_start_time = Config.scene.server_time;
            res["output"] = 0;
        }

        // The notification delay is the sum of every length queued here.
        _total_lenght += unit_stage_length;

        if (Config.is_mobile)
        {
            NotificationManager.Instance.schedule_local_notification(_total_lenght, LanguageManager.get_key("notification_units_ready"), "units_factory");
        }

        res["extra_input"] = extra_input_to_string(input);

        return res;
    }

    /// <summary>
    /// Hands out every unit whose time has run out, boost included, until capacity is full or the
    /// queue empties, then sets end_time to when the next unit is due.
    /// </summary>
    public override Hashtable process_local_tick(Hashtable json, RequestData request)
    {
        Hashtable res = to_json_data();

        int total_capacity = UnitsCapacityManager.get_total_units_capacity();
        int current_capacity = UnitsCapacityManager.get_total_alive_units_size();
        
        request.data["total_capacity"] = total_capacity;
        request.data["current_size"] = current_capacity;
        
        int booster_time = boost_time;

        // Remaining seconds for the head unit; the loop runs while they do not exceed the unused
        // boost seconds.
        int calced_end_time_modif = (int)res["end_time"] - Config.scene.server_time;
        while (calced_end_time_modif - booster_time <= 0)
        {
            Baseclass cur_bc = get_producing_unit();

            if (cur_bc != null)
            {
                current_capacity += cur_bc.size;
                // Capacity full: output is set to 1 and the unit stays queued, so the building
                // pauses with zero remaining time.
                if (current_capacity > total_capacity)
                {
                    res["output"] = 1;
                    calced_end_time_modif = 0;

                    break;
                }

                int new_unit = shift_extra_input();

                ItemsManager.add_user_item(json, new_unit, 1);

                if (!TutorialManager.tutorial_active)
                {
                    QuestManager.add_event("produce", cur_bc.tag, 1, UpgradesManager.get_unit_level(cur_bc, 0));
                }

                if (TutorialManager.is_after_tutorial_time)
                {
                    StatisticsManager.track_time_event("Produced " + cur_bc.item_name, TutorialManager.after_tutorial_minute, 1);
                }

                // что бы alertbox таймера не вылетал при создании кучи юнитов
                _total_lenght = 0;

                if (_parsed_extra_input.Length > 0)
                {
                    Baseclass next_unit = ObjectsList.get_by_id(_parsed_extra_input[0][0]);

                    // если boost-а не осталось, нужно плавно перетечь с буста в обычное время.
                    // если еще есть boost, то к текущей цели прибавляется время производства следующего юнита
                    // и вычитается минимум между половиной из того, что мы только что произвели или количеством остатков бустера

                    int next_unit_length = PremiumAccountManager.Instance.get_discounted_length(next_unit.stage_length);
                    int cur_unit_length = PremiumAccountManager.Instance.get_discounted_length(cur_bc.stage_length);

                    // If the building had been paused for capacity, the next unit restarts with
                    // its full length and the paused flag is cleared.
                    if ((int)output == 1)
                    {
                        calced_end_time_modif = next_unit_length;
                        res["output"] = 0;
                    }
                    else
                    {
                        if (booster_time > 0)
                        {
                            // Example: boost 20, current length 60, remaining -5, next length 60:
                            // remaining becomes -25, start moves back 20, boost drops to 0, then
                            // remaining becomes 35 and start moves forward 60.
                            calced_end_time_modif -= Mathf.Min(booster_time, cur_unit_length/2);
                            produce_start_time -= Mathf.Min(booster_time, cur_unit_length / 2);
                            booster_time = Mathf.Max(0, booster_time - cur_unit_length / 2);
                        }

                        calced_end_time_modif += next_unit_length;
                        
                        produce_start_time += cur_unit_length;
                    }
                }
            }
            else
            {
                // After the last unit is shifted out, remaining time is still non-positive, so the
                // loop returns here and leaves the building idle.
                res["end_time"] = Config.scene.server_time;
                res["extra_input"] = string.Empty;
                res["output"] = 0;

                return res;
            }
        }

        // Any pause from full capacity also ends here, with end_time set to the current server
        // time.
        res["end_time"] = Config.scene.server_time + calced_end_time_modif;

        if (_parsed_extra_input != null)
        {
            res["extra_input"] = extra_input_to_string(_parsed_extra_input);
        }
        else
        {
            res["extra_input"] = string.Empty;
        }


        return res;
    }

    /// <summary>
    /// Delivers queued units instantly for the gold carried in the request, as many as free
    /// capacity allows, and restarts the timer for whatever is left.
    /// </summary>
    public override Hashtable process_local_finish_produce(Hashtable json, RequestData request)
    {
        if (!producing)
        {
            request.skip();
            return null;
        }

        int gold = (int) request.data["gold"];

        if (gold > Config.app_user.gold)
        {
            GenericBaseDialog<NoGoldDialog>.show_dialog(new Hashtable { { "object", this } });
            request.skip();

            return null;
        }

        int[][] input = get_extra_input();
        int total_time = 0;
        // Free capacity left for instant delivery.
        int new_capacity = UnitsCapacityManager.get_total_units_capacity() - UnitsCapacityManager.get_total_alive_units_size();
        int cur_size = 0;

        _total_lenght = 0;

        request.data.Add("free_count", new_capacity);

        Dictionary<Baseclass, int> track = new Dictionary<Baseclass, int>();

        for (int i = 0; i < input.Length; i++)
        {
            cur_size = 0;
            Baseclass bc = ObjectsList.get_by_id(input[i][0]);
            int col = input[i][1];
            while (input[i][1] > 0 && new_capacity >= bc.size)
            {
                ItemsManager.add_user_item(json, input[i][0], 1);
                input[i][1]--;
                new_capacity -= bc.size;

                int stage_length = PremiumAccountManager.Instance.get_discounted_length(bc.stage_length);
                cur_size += stage_length;
            }

            total_time += cur_size;
            // col becomes the number of units delivered from this entry.
            col -= input[i][1];
            if (col > 0)
            {
                track.Add(bc, cur_size);
            }

            if (!TutorialManager.tutorial_active)
            {
                QuestManager.add_event("produce", bc.tag, col, UpgradesManager.get_unit_level(bc, 0));
            }

            if (TutorialManager.is_after_tutorial_time)
            {
                StatisticsManager.track_time_event("Produced " + bc.item_name, TutorialManager.after_tutorial_minute, col);
            }

            // Stops at the first entry not fully delivered so later entries cannot jump ahead of
            // it.
            if (input[i][1] != 0)
            {
                break;
            }
        }

        // очищаем пустую инфу о входе
        List<int[]> n_input = new List<int[]>();
        // Entries emptied by delivery are dropped from the queue.
        for (int i = 0; i < input.Length; i++)
        {
            if (input[i][1] > 0)
            {
                n_input.Add(input[i]);
            }
        }
        input = n_input.ToArray();

        Hashtable res = to_json_data();

        foreach (KeyValuePair<Baseclass, int> p in track)
        {
            // Gold is split by each class's share of the delivered time: gold 10 over times 60 and
            // 40 gives 6 and 4.
            StatisticsManager.track_use_gold("Finish units:" + base_class.item_name, p.Key.item_name, Mathf.CeilToInt(((float) p.Value / total_time) * gold));    
        }

        // проверяем, остались ли какие юниты в очереди, если да - запускаем ее по новой
        if (input.Length > 0)
        {
            // The new head restarts now with its full length, and output is set to 1.
            int new_length = PremiumAccountManager.Instance.get_discounted_length(ObjectsList.get_by_id(input[0][0]).stage_length);
            res["end_time"] = Config.scene.server_time + new_length;
            res["extra_input"] = extra_input_to_string(input);
            res["output"] = 1;
        }
        else
        {
            NotificationManager.Instance.cancel_local_notification("units_factory");
            res["end_time"] = Config.scene.server_time;
            res["extra_input"] = string.Empty;
            res["output"] = 0;
        }

        TutorialManager.use_boost = true;
        // The gold in the request is deducted only after every check above has passed.
        RtsHash.add_user_gold(json, -gold);

        return res;
    }

    /// <summary>
    /// Removes one unit from the queue entry at index and refunds its cost; an index past the end
    /// drops the request.
    /// </summary>
    public override Hashtable process_local_cancel_produce(Hashtable json, RequestData request)
    {
        int index = (int)request.data["index"];

        int[][] input = get_extra_input();
        
        if (index< input.Length)
        {
            int unit_tag = input[index][0];
            input[index][1]--;

            bool removed = false;

            if (input[index][1] <= 0)
            {
                input = ArrayHelper.RemoveAt(input, index, 1);
                removed = true;
            }

            Baseclass bc = ObjectsList.get_by_id(unit_tag);

            int unit_stage_length = PremiumAccountManager.Instance.get_discounted_length(bc.stage_length);
            // The notification is rescheduled for the shorter total, or cancelled once nothing is
            // left.
            _total_lenght -= unit_stage_length;

            if (Config.is_mobile)
            {
                if (_total_lenght > 0)
                {
                    NotificationManager.Instance.schedule_local_notification(_total_lenght, LanguageManager.get_key("notification_units_ready"), "units_factory");
                }
                else
                {
                    NotificationManager.Instance.cancel_local_notification("units_factory");
                    _total_lenght = 0;
                }
            }

            // Refund uses a "cancel_" key built from the same level offset as at start.
            Config.reward_manager.process_reward("cancel_" + (UpgradesManager.get_unit_level(bc, 0) - 1), bc.costs, json, 1, true);
            request.data["l"] = UpgradesManager.get_unit_level(bc, 0) - 1;

            Hashtable res = to_json_data();

            // end_time changes only when the head entry itself is removed; lowering the head's
            // count leaves its timer as it is.
            if (index == 0)
            {
                if (removed)
                {
                    if (input.Length > 0)
                    {
                        bc = ObjectsList.get_by_id(input[0][0]);
                        unit_stage_length = PremiumAccountManager.Instance.get_discounted_length(bc.stage_length);
                        res["end_time"] = Config.scene.server_time + unit_stage_length;
                    }
                    else
                    {
                        res["end_time"] = Config.scene.server_time;
                    }
                }
            }

            if (_progress_factory)
            {
                _progress_factory.close();
            }

            _parsed_extra_input = input;
            // Start time resets to now on every valid cancel, whichever entry was cancelled.
            produce_start_time = Config.scene.server_time;
            res["extra_input"] = extra_input_to_string(_parsed_extra_input);

            return res;
        }

        request.skip();
        return null;
    }

    /// <summary>
    /// Pays for a boost and opens a new boost window of SharedConfig.barracks_boost_time seconds
    /// from now; requests during an upgrade are dropped.
    /// </summary>
    public override Hashtable process_local_boost(Hashtable json, RequestData request_data)
    {
        if (is_upgrading)
        {
            request_data.skip();
            return null;
        }

        Hashtable err;
        Hashtable items = Config.reward_manager.process_reward("boost", base_class.costs, json, out err, 1, true);

        if (items == null)
        {
            Config.reward_manager.process_errors(err, request_data);
            request_data.skip();
            return null;
        }

        // Reward items report spent gold as a negative amount, so it is negated for tracking.
        int gold_spent = -(int)items["gold"];
        StatisticsManager.track_use_gold("Boost Barracks", base_class.item_name, gold_spent);

        Hashtable res = to_json_data();

        res["end_boost_time"] = SharedConfig.barracks_boost_time + Config.scene.server_time;
        
        int prev_boost = boost_time;
        // Boost seconds already earned under the old window are moved into end_time before the
        // window is replaced: 10 earned seconds turn an end_time of 500 into 490.
        if (prev_boost > 0)
        {
            res["end_time"] = ((int)res["end_time"]) - prev_boost;
        }

        return res;
    }

    #endregion

    protected override void play_select_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("select_military_building", object_transform.position, false);
    }

    /// <summary>
    /// False while this building has a queued start or cancel command, so a speed-up is never
    /// priced against a queue that is about to change.
    /// </summary>
    public bool CanSpeedUp
    {
        get
        {
            bool has_requests = false;
            
            Config.request_queue.with_commands("start_produce", (r) =>
                {
                    int object_id = (int) r.data["object_id"];
                    if (object_id == id)
                    {
                        has_requests = true;
                    }
                });

            if (has_requests)
            {
                return false;
            }

            Config.request_queue.with_commands("cancel_produce", (r) =>
            {
                int object_id = (int)r.data["object_id"];
                if (object_id == id)
                {
                    has_requests = true;
                }
            });

            return !has_requests;
        }
    }

    #region Boost

    /// <summary>
    /// Shows the boost price, read from the "boost" drop, in a confirm dialog; nothing is queued
    /// until the player confirms.
    /// </summary>
    public void boost()
    {
        if (can_boost)
        {
            Hashtable boost_info = Config.reward_manager.get_drop("boost", base_class.costs, 1);
            int cost = -(int)boost_info["gold"];

            GenericBaseDialog<GoldActionDialog>.show_dialog(new Hashtable
                                                                {
                                                                    { "title", LanguageManager.get_key("barracks_boost_title") },
                                                                    { "text", LanguageManager.get_key("barracks_boost_text")},
                                                                    { "gold", cost},
                                                                    { "on_ok", new SimpleDelegate(on_boost_confirm)},
                                                                    { "on_cancel", null},
                                                                });
        }
    }    

    void on_boost_confirm()
    {
        // Checked again because a boost may have been queued or started while the dialog was open.
        if (can_boost)
        {
            Config.request_queue.add_queued_command("boost", new Hashtable
            {
                { "object_id", id }
            });
        }
    }

    private bool is_boosted
    {
        // The window counts as active up to and including its end second.
        get { return (end_boost_time >= Config.scene.server_time); }
    }

    /// <summary>
    /// False while upgrading, already boosted or with a boost command for this building still
    /// queued.
    /// </summary>
    private bool can_boost
    {
        get
        {
            if (is_upgrading || is_boosted)
            {
                return false;
            }

            bool is_boost_requested = false;
            Config.request_queue.with_commands("boost", (r) =>
                                                        {
                                                            if ((int) r.data["object_id"] == id)
                                                            {
                                                                is_boost_requested = true;
                                                            }
                                                        });
            return !is_boost_requested;
        }
    }
    
    /// <summary>
    /// Boost seconds overlapping the current run up to now.
    /// </summary>
    public int boost_time
    {
        get { return calculate_boost_time(Config.scene.server_time); }
    }

    /// <summary>
    /// Seconds left for the head unit, less a boost credit of at most half its length. Example:
    /// length 60, start 100, boost ending at 120, calced_end_time 50 gives 50 - min(30, 20) = 30.
    /// </summary>
    public float unit_produce_time_left
    {
        get
        {
            float boost_time = 0f;
            int end_time = calced_end_time;

            if (producing && produce_start_time < end_boost_time)
            {
                int length = PremiumAccountManager.Instance.get_discounted_length(get_producing_unit().stage_length);
                // Integer division, so a length of 61 gives 30.
                float half_boost = length / 2;

                // время в начале
                boost_time = Mathf.Min(half_boost, end_boost_time - produce_start_time);
            }

            return Mathf.Max(0f, end_time - boost_time);
        }
    }

    /// <summary>
    /// Overlap of the boost window with the span from produce_start_time to current_time. Example:
    /// window length 300 ending at 1000 starts at 700; start 800 and current_time 900 give 900 -
    /// 800 = 100.
    /// </summary>
    private int calculate_boost_time(int current_time)
    {
        if (produce_start_time >= end_boost_time)
        {
            return 0;
        }

        int boost = 0;
        int start_at = end_boost_time - SharedConfig.barracks_boost_time;

        int lower_bound = Mathf.Max(produce_start_time, start_at);
        int upper_bound = Mathf.Min(current_time, end_boost_time);

        boost = Mathf.Max(0, upper_bound - lower_bound);

        return boost;
    }

    #endregion

    protected override bool check_speedup()
    {
        if (!producing)
        {
            return base.check_speedup();
        }
        else
        {
            // Affordability is checked against total_end_time, while finish_produce computes its
            // own time and gold from produce_end_time.
            int price = CostsManager.get_gold_for_seconds_units(total_end_time);

            if (price <= Config.app_user.gold)
            {
                finish_produce();
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public override Hashtable process_local_speedup(Hashtable json, RequestData request_data)
    {
        // Seconds the player's whole gold balance can buy; the notification assumes they are all
        // spent.
        int seconds = CostsManager.get_seconds_for_gold((int) Config.app_user.gold);

        int end_time = calced_end_time - seconds;

        if (Config.is_mobile)
        {
            NotificationManager.Instance.schedule_local_notification(end_time, LanguageManager.get_key("notification_units_ready"), "units_factory");
        }
        return base.process_local_speedup(json, request_data);
    }
}
