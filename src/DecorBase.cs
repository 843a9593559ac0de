/*
 * Decorative building whose removal is timed. A non-empty extra_input marks a removal in progress,
 * which producing and is_upgrading both report. Removal completes in one of two ways:
 * process_local_tick finishes it once calced_end_time has run out, or process_local_finish_build
 * finishes it early after charging the gold given in the request. Both paths grant the
 * "finish_remove" reward from the building's costs and show texts for each drop entry. Both also
 * stop the worker, add a "collect"/"garbage" quest event and return the object's JSON marked with
 * remove. Selecting the decor opens a menu with only an info button, and hits and local remove
 * requests are ignored.
 */
using System.Collections;

public class DecorBase : BuildingBase
{
    /// <summary>
    /// True while extra_input holds any text. Only emptiness is checked; the string's contents are
    /// never read here.
    /// </summary>
    public bool producing
    {
        get
        {
            return !string.IsNullOrEmpty(extra_input);
        }
    }

    public DecorBase()
        : base()
    {
    }

    public override void on_prefab_loaded()
    {
    }

    /// <summary>
    /// A decor counts as upgrading exactly while it is producing, so base-class checks of
    /// is_upgrading see a removal in progress.
    /// </summary>
    public override bool is_upgrading
    {
        get
        {
            return producing;
        }
    }

    public override bool is_decor
    {
        get
        {
            return true;
        }
    }

    protected override void tick()
    {
        base.tick();
        
    }

    /// <summary>
    /// Opens the object menu, adds an info button and plays the click sound. Returning true reports
    /// the tool as handled.
    /// </summary>
    public override bool execute_tool()
    {
        _current_menu = Config.gui_manager.show_menu_for_object(this);
        _current_menu.add_info_button();
        play_select_sound();
        return true;
    }

    public void start_remove()
    {
    }

    /// <summary>
    /// Removal is not handled locally: the request is skipped and no JSON is returned.
    /// </summary>
    public override Hashtable process_local_remove(Hashtable json, RequestData request)
    {
        request.skip();
        return null;
    }

    void start_removing()
    {
       
    }

    /// <summary>
    /// An early finish is allowed only while a removal is running and time remains (calced_end_time
    /// above zero); otherwise the request is skipped. The gold price comes from the request data
    /// and is checked against the user's current gold before it is deducted from the response
    /// JSON's user node.
    /// </summary>
    public override Hashtable process_local_finish_build(Hashtable json, RequestData RequestData)
    {
        if (string.IsNullOrEmpty(extra_input) || calced_end_time <= 0)
        {
            RequestData.skip();
            return null;
        }

        int gold_amount = (int)RequestData.data["gold"];
        if ((int)Config.app_user.gold < gold_amount)
        {
            // With too little gold, the no-gold dialog is shown and the request is dropped before
            // the JSON is changed.
            GenericBaseDialog<NoGoldDialog>.show_dialog(null);
            RequestData.skip();
            return null;
        }
        (json["user"] as Hashtable)["gold"] = (int)(json["user"] as Hashtable)["gold"] - gold_amount;

        // Each entry of the drop table gets its own floating "+value" text at the object and its
        // own notice line, so a drop with two entries shows two of each.
        Hashtable drop = Config.reward_manager.process_reward("finish_remove", base_class.costs, json, 1f, true);
        foreach (DictionaryEntry entry in drop)
        {
            Config.gui_manager.spawn_float_text_world("+" + entry.Value.ToString(), object_transform.position, Config.c_gold, 20);
            Config.gui_manager.spawn_notice_text(LanguageManager.get_key("notice_message_got_gold", entry.Value.ToString()), UnityEngine.Color.white);
        }

        // The worker is stopped before the object is serialised, and the returned node is marked
        // with remove = true.
        WorkerManager.StopBuilding(this);
            Hashtable node = to_json_data();

        node["remove"] = true;
            
            QuestManager.add_event("collect", "garbage", 1, 0, "add");

            return node;
        
    }

    /// <summary>
    /// Completes a removal on tick once calced_end_time is zero or below, using the same reward,
    /// worker, quest and remove-flag steps as the paid finish. Every other tick is skipped and
    /// returns null.
    /// </summary>
    public override Hashtable process_local_tick(Hashtable json, RequestData RequestData)
    {
        if (producing && calced_end_time <= 0)
        {
            Hashtable drop = Config.reward_manager.process_reward("finish_remove", base_class.costs, json,1f,true);
            foreach (DictionaryEntry entry in drop)
            {
                Config.gui_manager.spawn_float_text_world("+" + entry.Value.ToString(), object_transform.position, Config.c_gold, 20);
                Config.gui_manager.spawn_notice_text(LanguageManager.get_key("notice_message_got_gold", entry.Value.ToString()), UnityEngine.Color.white);
            }

            WorkerManager.StopBuilding(this);
            Hashtable node = to_json_data();
            node["remove"] = true;

            QuestManager.add_event("collect", "garbage", 1, 0, "add");


            return node;
        }
        RequestData.skip();
        return null;
    }

    /// <summary>
    /// Returns an empty mask for every caster.
    /// </summary>
    public override int object_mask(int caster_player)
    {
        return 0;
    }

    /// <summary>
    /// Decor always reports BuildingShadowManager.NONE as its substrate style.
    /// </summary>
    protected override UnityEngine.Vector2 substrate_style
    {
        get
        {
            return BuildingShadowManager.NONE;
        }
    }

    protected override void play_select_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("click", object_transform.position, false);
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("destroy_bonus", object_transform.position, false);
    }

    /// <summary>
    /// Hits are ignored: the override does nothing and does not call the base.
    /// </summary>
    public override void hit(HitInfo hit_info)
    {
    }
}
