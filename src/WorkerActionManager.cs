/*
 * Runs a worker offer that is active only for users with exactly two max workers while the server
 * time is within fake_duration of their registration. init and refresh recompute the offer's end
 * time and may show the events dialog, and a persisted flag keeps that dialog from appearing more
 * than once.
 */
using System.Collections;
using UnityEngine;

public class WorkerActionManager : ActionManagerBase {
    private int fake_time_left;

    public WorkerActionManager()
        : base() {
    }

    public override void init(Hashtable action_data, Hashtable config) {
        base.init(action_data, config);
        refresh();
    }

    public override void refresh() {
        if (should_activate_action) {
            // End time is register_time plus fake_duration; e.g. registered at 1000 with
            // fake_duration 3600 gives 4600. When the conditions fail, the field keeps its earlier
            // value, which is 0 at first.
            fake_time_left = int.Parse(_config["fake_duration"].ToString()) + Config.app_user.register_time;
        }

        show_offer();
    }

    public override bool action_active {
        get {
            return fake_time_left > Config.scene.server_time && should_activate_action;
        }
    }

    public override int time_left {
        get {
            return fake_time_left - Config.scene.server_time;
        }
    }

    public override bool visible {
        get {
            return action_active;
        }
    }

    private bool should_activate_action {
        get {
            int time_passed = Config.scene.server_time - (int)Config.app_user.register_time;
            return time_passed <= int.Parse(_config["fake_duration"].ToString()) && (int)Config.app_user.max_workers == 2;
        }
    }

    private void show_offer() {
        // The shown flag is written before tracking, so later refreshes skip the dialog.
        if (!already_shown && !TutorialManager.tutorial_active && !TutorialManager.first_tutorial_started && visible) {
            GenericBaseDialog<EventsDialog>.show_dialog_and_close(null);
            SettingsManager.write_bool("worker_action_manager_shown", true);
            Hashtable data = new Hashtable();
            data.Add("action_name", "Worker Action");
            StatisticsManager.track_action_showed(data);
        }
    }

    private bool already_shown {
        get {
            return (bool)SettingsManager.read_bool("worker_action_manager_shown", false);
        }
    }
} // class WorkerActionManager
