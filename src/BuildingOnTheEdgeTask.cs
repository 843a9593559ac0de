/*
 * Runs a one-shot tutorial step for a building at the field edge. It records the step's flag,
 * freezes the camera, field, object menu and home GUI, pans the camera to the given object and
 * shows a hint. Closing the hint runs end_task, which undoes each of those changes and hands
 * control back to TutorialManager.
 */
using UnityEngine;
using System.Collections;

public class BuildingOnTheEdgeTask : TutorialTask
{
    private ObjectBase       obj;

    public BuildingOnTheEdgeTask(ObjectBase obj)
    {
        this.obj = obj;
    }

    public override void start()
    {
        // Marks the step as seen twice: once as a queued server command, and once by OR-ing the
        // flag bit into the local user's flags.
        Config.request_queue.add_queued_command("update_tutorial_flag", new Hashtable() { { "tutorial_flag", "tutorial_building_on_the_edge_flag" } });
        Config.app_user.tutorial_flag |= SharedConfig.tutorial_building_on_the_edge_flag;
        TutorialManager.toggle_home_gui(false);
        Config.field.lock_cam();
        Config.field.lock_field();
      
        Config.gui_manager.object_menu_container.gameObject.SetActive(false);

        Vector3 pos  = obj.transform.position;
        // Keeps the object's x and z but pins the camera target height to 0.4.
        pos.y = 0.4f;

        Config.field_camera.animate_move_as_sequence(pos, 2);
        Hashtable args  = new Hashtable()
        {
            { "text", LanguageManager.get_key("tutorial_building_on_the_edge_text") },
            { "animate" , true},
            { "on_close", new SimpleDelegate(end_task)},
			{ "side", UIAnchor.Side.Bottom},
            { "voice", "dialogs/{0}/other_{0}:tutorial_building_on_the_edge_text_{0}"},
        };
        GenericBaseDialog<NotifyDialog>.show_dialog(args);
    }

    /// <summary>
    /// Reached only through the hint's on_close. It turns back on everything start turned off, and
    /// reports completion last.
    /// </summary>
    private void end_task()
    {
        Config.field.unlock_cam();
        Config.field.unlock_field();
        Config.gui_manager.object_menu_container.gameObject.SetActive(true);
        TutorialManager.toggle_home_gui(true);
        TutorialManager.end_single_task(this);
    }
}
