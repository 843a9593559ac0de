/*
 * Runs an action window tied to each user's registration. It opens delay_before_activation seconds
 * after registering and lasts active_time seconds, inside the global end time. refresh, which
 * on_start also runs, queues a server update of the active time when needed. It also shows the
 * events dialog once, tracked by a settings flag. The action ends early once every step listed in
 * config appears in the user's comma-separated counter.
 */
using System.Collections;
using System.Collections.Generic;

public class BlitzkriegManager : ActionManagerBase
{
    public BlitzkriegManager()
    {
    }

    public override bool action_active
    {
        get
        {
            // For example, with a register time of 1000, a delay of 3600 and an active time of
            // 7200, the action is active for server times 4601 through 11799, provided the global
            // end time has not passed.
            return !all_bonuses_taken &&
                    base.action_active &&
                    Config.scene.server_time - Config.app_user.register_time > (int)_config["delay_before_activation"] &&
                    user_action_end_time > Config.scene.server_time;
        }
    }

    public override int time_left { get { return user_action_end_time - Config.scene.server_time; } }

    int user_action_end_time
    {
        get { return Config.app_user.register_time + (int)_config["delay_before_activation"] + (int)_config["active_time"]; }
    }

    public override void on_start()
    {
        refresh();
    }

    public override void refresh()
    {
        if (should_update_active_time)
            Config.request_queue.add_queued_command("update_blitzkrieg_active_time");

        if (should_show_dialog)
            show_dialog();
    }

    protected string settings_dialog_string { get { return _config["settings_dialog_string"] as string; } }

    bool should_update_active_time
    {
        get
        {
            // Also skipped while such a command is already in the queue, so repeated refreshes do
            // not queue duplicates.
            return action_active &&
                    time_left > (int)_config["active_time"] && !(Config.request_queue.get_command_count("update_blitzkrieg_active_time") > 0);
        }
    }

    bool should_show_dialog
    {
        get
        {
            return !TutorialManager.tutorial_active &&
                    Config.mode == StageMode.MODE_BUILDER &&
                    action_active &&
                    SettingsManager.read_int(settings_dialog_string, 0) == 0;
        }
    }

    bool all_bonuses_taken
    {
        get
        {
            // Splitting an empty counter yields a single empty entry, so with no taken steps
            // nothing matches unless a configured step is itself empty.
            var taken_actions = new List<string>(Config.app_user.get_counter<string>(user_counter_name, string.Empty).Split(','));
            string[] actions = _config["steps"] as string[];
            foreach (var action in actions)
                if (!taken_actions.Contains(action))
                    return false;
            return true;
        }
    }

    protected void show_dialog()
    {
        var data = new Hashtable();
        data.Add("selected_action_id", _config["id"]);
        GenericBaseDialog<EventsDialog>.show_dialog(data);
        // Writing 1 under settings_dialog_string keeps should_show_dialog false afterwards, so the
        // dialog appears once.
        SettingsManager.write_int(settings_dialog_string, 1);

        data = new Hashtable();
        data.Add("action_name", "Blitzkrieg");
        StatisticsManager.track_action_showed(data);
    }
}
