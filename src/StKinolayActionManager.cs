/*
 * Shows a gold reward dialog once per object while the action runs and st_nikolay_flag is not set
 * in the user's tutorial flags. The amount comes from the reward manager's drop for the configured
 * reward. Closing the dialog queues the server command. refresh and on_start both try to show the
 * window.
 */
using System.Collections;

public class StKinolayActionManager : ActionManagerBase
{
    bool _window_showed = false;

    public StKinolayActionManager()
    {
    }

    public override void refresh()
    {
        show_window();
    }

    public override void on_start()
    {
        show_window();
    }

    public override bool action_active
    {
        get { return base.action_active && (Config.app_user.tutorial_flag & SharedConfig.st_nikolay_flag) == 0; }
    }

    public void show_window()
    {
        if (action_active && !_window_showed && !TutorialManager.tutorial_active)
        {
            Hashtable drop = Config.reward_manager.get_drop("give_reward", _config["reward"] as RewardData, 1f);
            Hashtable data = new Hashtable();
            data.Add("text", "st_nikolay_reward_text");
            data.Add("title", "st_nikolay_reward_title");
            data.Add("ok_label", "st_nikolay_reward_ok");
            // The drop table must hold a gold entry, which the dialog shows as the count.
            data.Add("count", drop["gold"]);
            data.Add("on_close", new SimpleDelegate(on_close));

            GenericBaseDialog<RewardDialog>.show_dialog(data);
            // This flag lives only on the object, so a new object can show the dialog again until
            // the tutorial flag is set.
            _window_showed = true;
        }
    }

    void on_close()
    {
        Config.request_queue.add_queued_command("reward_st_nikolay_action");
    }
}
