/*
 * Resource extractor that fills over time and is emptied by picking. Each tick the fill is derived
 * from the elapsed time, read as -calced_end_time, at output_perhour and capped at capacity. Time
 * inside a 24-hour boost, whose end is stored in extra_input, counts extra. Picks go through
 * queued "pick" or "friend_pick" commands; process_local_pick caps the amount to free storage and
 * moves end_time so any unpicked remainder is kept. A collect icon appears after
 * Config.EXTRACTOR_SHOW_ICON_DELAY, and boosting is offered through a gold dialog and handled in
 * process_local_boost.
 */
using UnityEngine;
using System.Collections;

public class ExtractorBase : LootBuilding
{
    /// <summary>
    /// Collect icon, created on the first show and only toggled afterwards.
    /// </summary>
    GameObject _collect_icon;
    /// <summary>
    /// Elapsed time (-calced_end_time) recorded when a full-storage pick hid the icon; the icon
    /// stays hidden until the delay has passed again beyond it.
    /// </summary>
    float hidden_time;
    /// <summary>
    /// Boost visual, spawned while the extractor is boosted.
    /// </summary>
    AutoDestroyEffect _boost_effect;

    protected override void tick()
    {
        base.tick();

        // Output and progress are recomputed from time on every tick rather than accumulated, so
        // both follow calced_end_time.
        output = (PInt)get_current_fill();

        // Progress is the fill fraction of capacity, clamped to 0..1; for example, 150 of 600
        // gives 0.25.
        progress = Mathf.Clamp(((float)(int)output) / base_class.capacity, 0f, 1);
        
        // With hidden_time at 0, the icon shows once elapsed time reaches the delay. After a
        // full-storage pick it waits for the delay beyond the recorded time, and resetting
        // hidden_time restores the plain rule.
        if (-calced_end_time >= (hidden_time + Config.EXTRACTOR_SHOW_ICON_DELAY))
        {
            show_icon();
            hidden_time = 0;
        }
        else
        {
            hide_icon();
        }

        refresh_boost_effect();

        if (_prefab)
        {
            update_prefab(progress, false);
        }
    }

    public override string get_status_text()
    {
        if (boosted)
        {
            // Shows the remaining boost time, since extra_input holds the server time at which the
            // boost ends.
            return StringHelper.seconds_to_time(int.Parse(extra_input) - Config.scene.server_time);
        }

        return string.Empty;
    }

    /// <summary>
    /// Spawns the effect as a child of the object when boosted and none exists, and destroys it
    /// when no longer boosted.
    /// </summary>
    void refresh_boost_effect()
    {
        if (boosted && _boost_effect == null)
        {
            _boost_effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/extractor_buff",0f);
            _boost_effect.cachedTransform.parent = object_transform;
            _boost_effect.cachedTransform.localPosition = Vector3.zero;
        }
        if (_boost_effect && !boosted)
            _boost_effect.destroy();
    }

    override protected void init_friend_effects()
    {
        base.init_friend_effects();
        refresh_boost_effect();
    }

    /// <summary>
    /// Asks for confirmation before boosting. The price shown is the negated gold entry of the
    /// boost drop; for example, a drop of -50 gold shows 50.
    /// </summary>
    public void boost()
    {
        if (can_boost)
        {
            Hashtable drop = Config.reward_manager.get_drop("boost", base_class.costs);
            int cost = -(int)drop["gold"];

            Hashtable ht = new Hashtable();
            ht.Add("title", LanguageManager.get_key("extractor_boost_title"));
            ht.Add("text", LanguageManager.get_key("extractor_boost_text"));
            ht.Add("gold", cost);
            ht.Add("on_ok", new SimpleDelegate(on_boost_confirm));
            ht.Add("on_cancel", null);

            GenericBaseDialog<GoldActionDialog>.show_dialog(ht);
        }
    }

    /// <summary>
    /// can_boost is checked again at confirm time, so a boost or upgrade started while the dialog
    /// was open queues no command.
    /// </summary>
    private void on_boost_confirm()
    {
        if (can_boost)
        {
            Config.request_queue.add_queued_command("boost", new Hashtable
            {
                { "object_id", id }
            });
        }
    }

    public override void deactivate()
    {
        base.deactivate();
        if (_boost_effect)
            _boost_effect.destroy();
    }

    /// <summary>
    /// Visual hook for subclasses that does nothing here; the one-argument override forwards to it
    /// with no animation.
    /// </summary>
    virtual protected void update_prefab(float percents, bool play_animation = false)
    {
    }

    override protected void update_prefab(float percents)
    {

        update_prefab(percents, false);
    }

    public override void hit(HitInfo hit_info)
    {
        base.hit(hit_info);

        // Reports damage as the share of hit points lost; for example, 300 of 1000 left gives 0.7.
        MonoSingleton<AttackManager>.Instance.extractor_damage(this, 1f- attributes.hitpoints / attributes.max_hitpoints.value);
    }

    /// <summary>
    /// Returns the seconds of the current fill period that fell inside a boost. While the boost is
    /// active, 24 h minus the remaining time is the time since it began. Once it has expired,
    /// passed time minus the time since expiry is the boosted tail. For example, with 10 h passed,
    /// a boost begun 2 h ago gives 7200 s and one that ended 3 h ago gives 25200 s. The result is
    /// clamped to 0..passed, and an empty extra_input gives 0.
    /// </summary>
    private float get_boost_time()
    {
        int boost_until = !string.IsNullOrEmpty(extra_input)? int.Parse(extra_input) : 0; 
        float boost_time = boost_until - Config.scene.server_time;
        float passed_time = -Mathf.Ceil(calced_end_time);

        if (boost_time > 0)
            boost_time = 24 * 3600 - boost_time;
        else
            boost_time = Mathf.Max(0, passed_time + boost_time);

        return Mathf.Max(0, Mathf.Min(boost_time, passed_time));
    }

    public int get_current_fill()
    {
        int max = base_class.capacity;
        int per_hour = base_class.output_perhour;
        float boost_time = get_boost_time();
        float passed_time = -calced_end_time;

        // Each boosted second counts a second time. For example, at 600/h with 2 h passed and 1 h
        // boosted, the fill is 1200 + 600 = 1800, which is then capped at capacity; each part is
        // truncated to int first.
        return Mathf.Min(max, (int)((passed_time / 3600) * per_hour) + (int)((boost_time / 3600) * per_hour));
    }

    void show_icon()
    {
        if (_collect_icon == null)
        {
            _collect_icon = Config.gui_manager.add_collect_for_object(this);
        }
        _collect_icon.SetActive(true);
    }

    void hide_icon()
    {
        if (_collect_icon)
        {
            _collect_icon.SetActive(false);
        }
    }

    public GameObject icon
    {
        get { return _collect_icon; }
    }

    /// <summary>
    /// If the pick would push money past max_money, count is cut to the free room and the icon is
    /// hidden. hidden_time is then set so the icon waits another delay. The object is reselected
    /// when requested, and a storage-full error is shown.
    /// </summary>
    public override Hashtable process_local_pick(Hashtable json, RequestData request_data)
    {
        long count = (int)request_data.data["count"];

        if (count + (long)Config.app_user.money > (long)Config.app_user.max_money)
        {
            count = (long)Config.app_user.max_money - (long)Config.app_user.money;
            hidden_time = -calced_end_time;
            hide_icon();
            if (request_data.data.ContainsKey("select") && (bool)request_data.data["select"])
            {
                base.execute_tool();
            }
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("storages_is_full"));
        }

        // The select flag is removed from the request data after use, and count is stored back as
        // a long.
        if (request_data.data.ContainsKey("select"))
            request_data.data.Remove("select");

        request_data.data["count"] = count;

        MonoSingleton<SoundManager>.Instance.play("extractor_sbor", object_transform.position, false);

        // A pick of zero or less, or of more than the current output, is skipped; the collect
        // sound has already played by then.
        if (count <= 0 || (long)request_data.data["count"] > (int)output)
        {
            request_data.skip();
            return null;
        }

        Hashtable node = to_json_data();
        node["output"] = 0;

        // The remainder becomes a new end_time: leftover units are converted to seconds at the
        // hourly rate, minus a boosted share capped at half the leftover. For example, at 600/h
        // with 1800 output, picking 1200 leaves 600. With no boost share that is 3600 s, so
        // end_time becomes server_time - 3600.
        float out_per_sec = base_class.output_perhour / 3600f;
        float new_out = (int)output - count;
        float old_boost_time = Mathf.Clamp(get_boost_time() * out_per_sec, 0, new_out / 2);
        float new_in_sec = (new_out - old_boost_time)/ out_per_sec;

        node["end_time"] = Config.scene.server_time - (int)new_in_sec;

        update_prefab(0f, true);

        // The reward is processed with count as the amount, and its money entry is floated in pink
        // over the extractor.
        Hashtable drop = Config.reward_manager.process_reward("pick", base_class.costs, json, count);
        QuestManager.add_event("pick", "Extractor", 1, 0, "add");
        Config.gui_manager.spawn_float_text_world("+" + drop["money"].ToString(), object_transform.position, new UnityEngine.Color(1f, 0.4f, 1f, 1f), 20);
        hide_icon();

        return node;
    }

    /// <summary>
    /// On the player's own base, a pick of the whole output is queued with the select flag. In
    /// friend view a friend_pick is queued instead, and in any other mode nothing is queued.
    /// </summary>
    public void pick(bool select_after = true)
    {
        if (Config.is_player_user())
        {
            Config.request_queue.add_queued_command("pick", new Hashtable{
                {"object_id", id},
                {"count", (int)output},
                {"select", select_after}
            });
        }
        else if (Config.mode == StageMode.MODE_FRIEND_VIEW)
        {
            Config.request_queue.add_queued_command("friend_pick", new Hashtable {
                {"object_id", id},
                {"count", (int)output}
            });
        }
    }

    /// <summary>
    /// Once the icon delay has passed, clicking collects instead of opening the menu; it returns
    /// true only when output plus money exceeds max_money. Otherwise the base menu gets a collect
    /// button when output is above zero and a boost button when a boost is possible.
    /// </summary>
    public override bool execute_tool()
    {
        if (-calced_end_time >= Config.EXTRACTOR_SHOW_ICON_DELAY)
        {
            pick(true);
            return (int)output + (long)Config.app_user.money > (long)Config.app_user.max_money;
        }

        base.execute_tool();
        if ((int)output > 0)
            _current_menu.add_collect_button();
        if (can_boost)
        {
            Hashtable drop = Config.reward_manager.get_drop("boost", base_class.costs);
            int cost = -(int)drop["gold"];

            _current_menu.add_boost_button(cost);
        }
        return true;
    }

    public bool can_boost
    {
        // A boost is possible only when the extractor is not upgrading, not already boosted and
        // the boost drop exists for these costs.
        get { return !is_upgrading && !boosted && Config.reward_manager.has_drop("boost", base_class.costs); }
    }

    public bool boosted
    {
        // Active while the end time in extra_input is not before the server time; an empty string
        // counts as not boosted.
        get { return !string.IsNullOrEmpty(extra_input) && !(int.Parse(extra_input) < Config.scene.server_time); }
    }

    /// <summary>
    /// In friend view with output, a full storage shows an error and falls through to the base view
    /// tool; otherwise a pick is queued and false is returned.
    /// </summary>
    public override bool execute_view_tool()
    {
        if ((int)output > 0 && Config.mode == StageMode.MODE_FRIEND_VIEW)
        {
            if ((long)Config.app_user.money == (long)Config.app_user.max_money)
            {
                Config.gui_manager.spawn_error_text(LanguageManager.get_key("storages_is_full"));
            }
            else
            {
                pick(true);
                return false;
            }
        }

        return base.execute_view_tool();
    }

    /// <summary>
    /// Charges for the boost through the reward manager; a null drop means it was rejected, so the
    /// errors are reported and the request is skipped. On success the node sets extra_input to 24
    /// hours after the current server time, which boosted and get_boost_time then read.
    /// </summary>
    public override Hashtable process_local_boost(Hashtable json, RequestData request_data)
    {
        if (!can_boost)
        {
            request_data.skip();
            return null;
        }

        Hashtable reject_report;
        Hashtable drop = Config.reward_manager.process_reward("boost", base_class.costs, json, out reject_report);
        if (drop == null)
        {
            Config.reward_manager.process_errors(reject_report, request_data);
            request_data.skip();
            return null;
        }

        int cost = -(int)drop["gold"];
        StatisticsManager.track_use_gold("Boost Extractor", base_class.item_name, cost);

        Hashtable node = to_json_data();
        node["extra_input"] = (Config.scene.server_time + 24 * 3600).ToString();
        return node;
    }

    /// <summary>
    /// Friend picks do not use this extractor's output. The reward comes from
    /// SharedConfig.friend_pick under the user's HQ level key, for example "level5", and only a
    /// full storage blocks the pick.
    /// </summary>
    public virtual Hashtable process_local_friend_pick(Hashtable json, RequestData request_data)
    {
        if ((long)Config.app_user.money >= (long)Config.app_user.max_money)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("storages_is_full"));
            request_data.skip();
            return null;
        }

        var data = (SharedConfig.friend_pick["level" + Config.app_user.hq_level.ToString()] as Hashtable);
        RewardData rd = data["reward"] as RewardData;

        Hashtable drop = Config.reward_manager.process_reward("pick", rd, json);
        Config.gui_manager.spawn_float_text_world("+" + drop["money"].ToString(), object_transform.position, new UnityEngine.Color(1f, 0.4f, 1f, 1f), 20);

        // The quest progress added equals the money received.
        QuestManager.add_event("collect", "friends_essence", int.Parse(drop["money"].ToString()), 0, "add");

        MonoSingleton<SoundManager>.Instance.play("extractor_sbor", object_transform.position, false);
        hide_icon();
        update_prefab(0f, true);

        // current_user's id is stored in the request data as second_user_id.
        request_data.data["second_user_id"] = Config.current_user.user_id;

        Hashtable node = to_json_data();
        node["output"] = 0;
        
        return node;
    }

    /// <summary>
    /// Returns 4 when the caster is the owner and 72 for any other caster.
    /// </summary>
    public override int object_mask(int caster_player)
    {
        return player == caster_player ? 4 : 72;
    }

    /// <summary>
    /// Presents the extractor as full: the prefab is drawn at full, output is set to capacity and
    /// the icon is shown.
    /// </summary>
    public virtual void enable_friend_pick()
    {
        update_prefab(1f, false);
        output = (PInt)base_class.capacity;
        show_icon();
    }
}
