/*
 * Base class for timed in-game actions. init stores the action's server data and config tables and
 * reads the end time, and the properties compare that end time with the scene's server time.
 * Subclasses override activity, visibility, refresh and the request hooks. The defaults here
 * refuse every command and output request and return an empty output table. tick refreshes the GUI
 * once when time runs out.
 */
using System.Collections;
using UnityEngine;

public class ActionManagerBase
{
    protected Hashtable _data = null;
    protected Hashtable _config = null;

    protected int _end_time = 0;
    protected bool event_finished = false;

    public ActionManagerBase()
    {
    }

    public virtual void init(Hashtable action_data, Hashtable config)
    {
        _data = action_data;
        _config = config;

        // end_time must be present in action_data. Its text form is parsed, so a missing key or a
        // non-integer value throws here.
        _end_time = int.Parse(action_data["end_time"].ToString());
    }

    public virtual bool action_active
    {
        get { return _end_time > Config.scene.server_time; }
    }

    public virtual bool visible
    {
        // A missing hidden key counts as visible. Only a hidden flag set to true hides the action.
        get { return !_config.ContainsKey("hidden") || !((bool)_config["hidden"]); }
    }

    public virtual void refresh()
    {
    }

    public int id { get { return (int)_config["id"]; } }
    public Hashtable config { get { return _config; } }
    public virtual int time_left { get { return _end_time - Config.scene.server_time; } }

    public virtual void on_tutorial_end()
    {
    }

    public virtual void on_start()
    {
    }

    public virtual Hashtable process_action_output(Hashtable json, RequestData data)
    {
        return new Hashtable();
    }

    public virtual void process_action_completed(Hashtable json, RequestData data)
    {
    }

    public virtual void tick()
    {
        if (event_finished)
            return;

        // event_finished stays set, so the GUI refresh runs only at the first tick where time_left
        // reaches zero or below.
        if (time_left <= 0)
        {
            Config.gui_manager.refresh_gui();
            event_finished = true;
        }
    }

    public int priority
    {
        // Actions without a priority entry rank as 0.
        get { return !_config.ContainsKey("priority") ? 0 : (int)_config["priority"]; }
    }

    public virtual bool can_process_command(Hashtable json, RequestData data)
    {
        return false;
    }

    public virtual bool can_process_action_output(Hashtable json, RequestData data)
    {
        return false;
    }

    public string user_counter_name
    {
        get
        {
            return !_config.ContainsKey("user_counter_name") ? string.Empty : _config["user_counter_name"] as string;
        }
    }
}
