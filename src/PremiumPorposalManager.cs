/*
 * Starts a per-user proposal window once delay_before_activation seconds have passed since
 * registration. Until the user's end time counter exists it reads as int.MaxValue. In that state,
 * refresh (also run from on_start) queues a command to set the counter, and the events dialog
 * opens from that command's callback. After that, activity follows the stored end time.
 */
using System.Collections;
using UnityEngine;

public class PremiumPorposalManager : ActionManagerBase
{
    public PremiumPorposalManager()
    {
    }

    public override bool action_active
    {
        get
        {
            return base.action_active &&
                    Config.scene.server_time - Config.app_user.register_time > (int)_config["delay_before_activation"] &&
                    time_left > 0;
        }
    }

    protected bool can_start_action
    {
        get
        {
            return base.action_active &&
                    Config.scene.server_time - Config.app_user.register_time > (int)_config["delay_before_activation"] &&
                    user_action_end_time == int.MaxValue &&
                    !(Config.request_queue.get_command_count("update_premium_proposal_active_time") > 0);
        }
    }

    /// <summary>
    /// With no counter, time_left is int.MaxValue minus the server time, which is a large positive
    /// value.
    /// </summary>
    public override int time_left { get { return user_action_end_time - Config.scene.server_time; } }

    int user_action_end_time
    {
        get { return Config.app_user.get_counter<int>(user_counter_name, int.MaxValue); }
    }

    public override void on_start()
    {
        refresh();
    }

    public override void refresh()
    {
        if (can_start_action)
            Config.request_queue.add_queued_command("update_premium_proposal_active_time", null, show_dialog);
    }

    protected void show_dialog()
    {
        var data = new Hashtable();
        data.Add("selected_action_id", _config["id"]);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);

        data = new Hashtable();
        data.Add("action_name", "Premium Proposal");
        StatisticsManager.track_action_showed(data);
    }
}
