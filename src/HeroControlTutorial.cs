/*
 * Guides the player through taking control of the hero. A first hint and an arrow on the hero's
 * unit cell wait for "hero_start_controll", which UnitTool.init dispatches. That event swaps in a
 * second hint, and the task then ends on "hero_command", which UnitTool.process_click dispatches.
 * The hero dying, or any dialog other than a NotifyDialog opening, ends the task early. end_task
 * removes every hook that start and on_start_control add, so it can close the task from any of
 * these paths.
 */
using System.Collections;
using UnityEngine;

public class HeroControlTutorial : TutorialTask
{
    public HeroControlTutorial()
    {
    }

    public override void start()
    {
        // For a player user the task finishes at once, before any flag is set or dialog shown.
        if (Config.is_player_user())
        {
            TutorialManager.end_single_task(this);
            return;
        }
        
        Config.request_queue.add_queued_command("update_tutorial_flag", new Hashtable() {{"tutorial_flag", "tutorial_hero_control_flag"}});
        Config.app_user.tutorial_flag |= SharedConfig.tutorial_hero_control_flag;
        Config.gui_manager.close_all_dialogs();
        // Kept in the inherited current_dialog so that on_start_control and end_task can close it.
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                {
                                                                    { "text", LanguageManager.get_key("tutorial_hero_control_text1") },
                                                                    { "side", UIAnchor.Side.Bottom },
                                                                    { "animate" , true},
                                                                    { "no_lock" , true},
                                                                    { "voice" , "dialogs/{0}/hero_control_task_{0}:female_1_{0}" },
                                                                }
        );

        Config.scene.global_dispatcher.addEventListener("hero_start_controll", on_start_control);
        Config.scene.global_dispatcher.addEventListener("hero_died", on_hero_die);
        // Every dialog opening is checked from here on, including the task's own hints.
        Config.gui_manager.on_dialog_open += check_open_dialog;
        
        UnitSelectorItem unit_cell = Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("hero");
        TutorialArraowManager.show_arrow_for(unit_cell.gameObject, 0,  65, -90);
    }

    private void check_open_dialog(BaseDialog dlg)
    {
        // The tutorial's hints are NotifyDialogs and pass this check. Any other dialog type aborts
        // the tutorial.
        if ( ! (dlg is NotifyDialog))
        {
            end_task(null);
        }
    }

    private void on_hero_die(SimpleEvent e)
    {
        end_task(null);
    }

    private void on_start_control(SimpleEvent e)
    {
        // Closes the first hint, if it still exists, before the second one replaces it in
        // current_dialog.
        if (current_dialog)
        {
            current_dialog.close();
        }

        // Removed at once because UnitTool.init dispatches this event on every selection. Without
        // this, each later selection would replace the hint again.
        Config.scene.global_dispatcher.removeEventListener("hero_start_controll", on_start_control);
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                {
                                                                    { "text", LanguageManager.get_key("tutorial_hero_control_text2") },
                                                                    { "side", UIAnchor.Side.Bottom },
                                                                    { "animate" , true},
                                                                    { "no_lock" , true},
                                                                    { "voice" , "dialogs/{0}/hero_control_task_{0}:female_2_{0}" },
                                                                }
        );

        // From here, the first hero_command ends the task. UnitTool sends one after each click
        // that passes its tap check while a unit is selected.
        Config.scene.global_dispatcher.addEventListener("hero_command", end_task);
        TutorialArraowManager.hide_arrow();
    }

    /// <summary>
    /// Shared by the hero_command listener, on_hero_die and check_open_dialog, which pass null. The
    /// event argument is never read.
    /// </summary>
    private void end_task(SimpleEvent e)
    {
        if (current_dialog)
        {
            current_dialog.close();
        }

        // Unhooks the dialog handler and all three dispatcher listeners whichever path led here.
        // hero_start_controll may already be removed after on_start_control.
        Config.gui_manager.on_dialog_open -= check_open_dialog;
        Config.scene.global_dispatcher.removeEventListener("hero_command", end_task);
        Config.scene.global_dispatcher.removeEventListener("hero_start_controll", on_start_control);
        Config.scene.global_dispatcher.removeEventListener("hero_died", on_hero_die);
        
        TutorialArraowManager.hide_arrow();
        TutorialManager.end_single_task(this);
    }

}
