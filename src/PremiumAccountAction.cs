/*
 * Offers a one-time premium account reward once at least one whole day has passed since
 * registration. on_start shows the reward dialog and sets premium_account_flag in the user's
 * tutorial flags, which makes the action inactive. Closing the dialog queues the server command.
 * refresh is overridden to do nothing, so the window opens only from on_start or a direct call.
 */
using System.Collections;

public class PremiumAccountAction : ActionManagerBase
{
    public PremiumAccountAction()
    {
    }

    public override void refresh()
    {
    }

    public override void on_start()
    {
        show_window();
    }

    public override bool action_active
    {
        get
        {
            // Integer division: with 86400-second days, 90000 seconds since registration gives 1,
            // while 86399 gives 0 and keeps the action inactive.
            int days = (Config.scene.server_time - Config.app_user.register_time) / SharedConfig.SECONDS_IN_DAY;
            return base.action_active && (Config.app_user.tutorial_flag & SharedConfig.premium_account_flag) == 0 && days > 0;
        }
    }

    public void show_window()
    {
        if (action_active && !TutorialManager.tutorial_active)
        {
            // Set before the dialog opens, so a second call cannot show the dialog again.
            Config.app_user.tutorial_flag |= SharedConfig.premium_account_flag;
            var data = new Hashtable();
            data.Add("text", "premium_account_desc");
            data.Add("title", "premium_account_name");
            data.Add("ok_label", "premium_account_reward_ok");
            data.Add("on_close", new SimpleDelegate(on_close));
            data.Add("icon", RtsHash.get_string(_config, "icon", string.Empty));
            GenericBaseDialog<RewardDialog>.show_dialog(data);
        }
    }

    void on_close()
    {
        Config.request_queue.add_queued_command("premium_account_action");
    }
}
