/*
 * Works like the ancient hero action, except that init shows the offer at once, so the events
 * dialog can appear as soon as the action is set up. The action stays active until the global end
 * time while the user's counter remains below it. disable_action queues a server command carrying
 * the end time.
 */
using System.Collections;

public class MegaAction : ActionManagerBase
{
    public MegaAction()
    {
    }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);

        show_offer();
    }

    public override bool action_active
    {
        get { return base.action_active && counter < _end_time; }
    }

    int counter { get { return Config.app_user.get_counter<int>(user_counter_name, 0); } }

    public void disable_action()
    {
        Config.request_queue.add_queued_command("update_megaaction_time", new Hashtable() { { "time", _end_time } });
    }

    void show_offer()
    {
        // The persisted flag limits the dialog to one showing. Tutorials or a hidden config skip
        // it without setting the flag, so a later init can still show it.
        if (already_shown || TutorialManager.tutorial_active || TutorialManager.first_tutorial_started || !visible)
            return;

        SettingsManager.write_bool("mega_action_shown", true);
        var data = new Hashtable();
        data.Add("selected_action_id", id);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);

        data = new Hashtable();
        data.Add("action_name", "Mega Action");
        StatisticsManager.track_action_showed(data);
    }

    bool already_shown { get { return SettingsManager.read_bool("mega_action_shown", false); } }
}
