/*
 * Marks the hero-heal step as seen and closes open dialogs. It then locks the camera, field and
 * home GUI, pans to the first "HumanAltar" object if there is one, and shows a hint. Closing the
 * hint runs end_task, which lifts the locks and finishes the task.
 */
using System.Collections;
using UnityEngine;

public class HeroHealTask : TutorialTask
{
    public HeroHealTask()
    {
    }

    public override void start()
    {
        Config.request_queue.add_queued_command("update_tutorial_flag", new Hashtable() { { "tutorial_flag", "tutorial_heal_hero_flag" } });
        Config.app_user.tutorial_flag |= SharedConfig.tutorial_heal_hero_flag;
        Config.gui_manager.close_all_dialogs();

        TutorialManager.toggle_home_gui(false);
        Config.field.lock_cam();
        Config.field.lock_field();

        ObjectBase altar = Config.field.get_object_buy_item_name("HumanAltar");
        // With no altar the camera stays put, but the locks and the hint still apply.
        if (altar != null)
        {
            Vector3 pos  = altar.object_transform.position;
            pos.y = 0.4f;
            Config.field_camera.animate_move_as_sequence(pos, 2);            
        }

        Hashtable args  = new Hashtable()
        {
            { "text", LanguageManager.get_key("tutorial_heal_hero_text") },
            { "animate" , true},
			{ "side", UIAnchor.Side.Bottom},
            { "on_close", new SimpleDelegate(end_task)},
            { "voice", "dialogs/{0}/other_{0}:hero_heal_task_female_{0}" },
        };
        GenericBaseDialog<NotifyDialog>.show_dialog(args);


    }

    /// <summary>
    /// Reached only through the hint's on_close. It restores the home GUI and unlocks the camera
    /// and field before reporting completion.
    /// </summary>
    private void end_task()
    {
        TutorialManager.toggle_home_gui(true);
        Config.field.unlock_cam();
        Config.field.unlock_field();
        
        TutorialManager.end_single_task(this);
    }
}
