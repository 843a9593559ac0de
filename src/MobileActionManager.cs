/*
 * On refresh, shows the mobile action dialog while the action runs and the quest named
 * IntegrationQuest is incomplete. It then waits seven days of server time before the dialog may
 * appear again. The settings flag mobile_action_show, which defaults to true, can suppress the
 * window entirely.
 */
using System.Collections;
using UnityEngine;

public class MobileActionManager : ActionManagerBase
{
    public MobileActionManager()
    {
    }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);
    }

    public override void refresh()
    {
        show_window();
    }

    public override bool action_active
    {
        get
        {
            // Looks up the quest by name on every read, so that name must exist in QuestsList.
            return base.action_active && !QuestManager.is_quest_complited(QuestsList.get_by_name("IntegrationQuest").class_id);
        }
    }

    void show_window()
    {
        if (action_active && need_show_window && !TutorialManager.tutorial_active && !TutorialManager.first_tutorial_started)
        {
            GenericBaseDialog<MobileActionDialog>.show_dialog(null);
            // Stores the next allowed show time. For example, a showing at 100000 with
            // 86400-second days gives 704800.
            SettingsManager.write_int("mobile_action_window_time", Config.scene.server_time + SharedConfig.SECONDS_IN_DAY * 7);
        }
    }

    bool need_show_window
    {
        get
        {
            int time = SettingsManager.read_int("mobile_action_window_time", 0);
            return (Config.scene.server_time >= time && SettingsManager.read_bool("mobile_action_show", true));
        }
    }
}
