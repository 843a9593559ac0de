/*
 * Marks the PVE3 step as seen. If a level-2 turret is found, it hides the battle GUI, pans the
 * camera to the turret and shows a hint whose on_close ends the task. If no turret is found, the
 * task ends at once and logs a warning.
 */
using UnityEngine;
using System.Collections;

public class PVE3StartTask : TutorialTask
{
    public PVE3StartTask()
    {

    }

    public override void start()
    {
        Config.request_queue.add_queued_command("update_tutorial_flag", new Hashtable() { { "tutorial_flag", "tutorial_pve3_flag" } });
        Config.app_user.tutorial_flag |= SharedConfig.tutorial_pve3_flag;

        // Builds the name "HumanGunTurretLevel2" and takes whatever object the field returns for
        // it.
        ObjectBase turret  = Config.field.get_object_buy_item_name("HumanGunTurretLevel" + 2);
        if (turret != null)
        {
            TutorialManager.toggle_battle_gui(false);
            Vector3 pos = turret.object_transform.position;
            // Targets height 0.45 here rather than 0.4, and the pan uses 1 instead of 2.
            pos.y = 0.45f;
            Config.field_camera.animate_move_as_sequence(pos, 1);

            current_dialog =  GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
            {
                { "text", LanguageManager.get_key("tutorial_pve3_text1") },
                { "side", UIAnchor.Side.Bottom },
                { "man" , true},
                { "animate" , true},
                { "on_close", new SimpleDelegate(end_task)},
                { "voice" , "dialogs/{0}/pve_1_{0}:male_3_{0}" },
            }
            );
        }
        else
        {
            // Ends the task before logging. end_task still re-enables the battle GUI, even though
            // this branch never hid it.
            end_task();
            Debug.LogWarning("Turret not found!!! PVE3StartTask");
        }
    }

    private void end_task()
    {
        TutorialManager.toggle_battle_gui(true);
        // On both paths the attack top panel stays hidden after the task.
        Config.gui_manager.attack_top_panel.gameObject.SetActive(false);
        TutorialManager.end_single_task(this);
    }
}
