/*
 * Closes the action early once the user's counter reaches the end time. Its events dialog is shown
 * at most once, tracked by a persisted settings flag. disable_action asks the server, through the
 * request queue, to record the end time for this action.
 */
using System.Collections;

public class AncientHeroAction : ActionManagerBase
{
    public AncientHeroAction()
    {
    }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);
    }

    public override bool action_active
    {
        // Active only while the counter stored under user_counter_name is below _end_time. With no
        // counter it reads 0.
        get { return base.action_active && counter < _end_time; }
    }

    int counter { get { return Config.app_user.get_counter<int>(user_counter_name, 0); } }
    void show_offer()
    {
        // The persisted flag limits the offer to one showing. Tutorials or a hidden config skip it
        // without setting the flag.
        if (already_shown || TutorialManager.tutorial_active || !visible)
            return;

        SettingsManager.write_bool("ancient_hero_action_shown", true);
        var data = new Hashtable();
        data.Add("selected_action_id", id);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);

        data = new Hashtable();
        data.Add("action_name", "Ancient Hero");
        StatisticsManager.track_action_showed(data);
    }

    bool already_shown { get { return SettingsManager.read_bool("ancient_hero_action_shown", false); } }
    public void disable_action()
    {
        Config.request_queue.add_queued_command("update_ancient_hero_action_time", new Hashtable() { { "time", _end_time } });
    }
}
