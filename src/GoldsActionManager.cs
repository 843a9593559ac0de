/*
 * Drives the gold sale on the resources panel. While the sale runs, each refresh shows its
 * container, updates the countdown and opens the shop dialog once. When it stops, the container is
 * hidden. init must run before refresh, since it finds the label that refresh writes.
 */
using System.Collections;
using UnityEngine;

public class GoldsActionManager : TimedActionManager<GoldsActionManager>
{
    // Properties
    protected override int end_time { get { return SharedConfig.golds_action_end_time; } }

    public override bool action_enabled
    {
        get
        {
            // The sale counts as running while time remains and the start time has passed on the
            // server clock.
            return (seconds_left > 0 && SharedConfig.golds_action_start_time <= Config.scene.server_time);
        }
    }

    // Fields
    private UILabel timer;
    private bool _enabled;

    private bool _is_dialog_shown;

    // Methods

    protected override void on_action_end()
    {
        Config.gui_manager.refresh_gui();
        Config.gui_manager.resources_panel.gold_action_container.SetActive(false);
    }

    public void show_dialog()
    {
        if (action_enabled == true)
        {
            GenericBaseDialog<GoldsShopDialog>.show_dialog((Hashtable)null);
        }
    }

    public override void init()
    {
        // Takes the first UILabel under the container, inactive ones included, because the
        // container may be switched off at this point.
        timer = Config.gui_manager.resources_panel.gold_action_container.GetComponentsInChildren<UILabel>(true)[0];
    }

    public override void refresh()
    {
        if (action_enabled)
        {
            if (!_enabled)
            {
                _enabled = true;
                Config.gui_manager.resources_panel.gold_action_container.SetActive(true);
                Config.gui_manager.refresh_gui();
            }

            timer.text = StringHelper.seconds_to_timer(seconds_left);

            if (!_is_dialog_shown)
            {
                GoldsActionManager.Instance.show_dialog();
                // This flag is never reset, so the dialog opens at most once per instance.
                _is_dialog_shown = true;
            }

            return;
        }
        else if (_enabled)
        {
            // Only a change from enabled to disabled ends the action, so on_action_end runs once
            // per stop rather than on every refresh.
            _enabled = false;
            on_action_end();
        }
    }
}
