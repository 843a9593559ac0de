/*
 * Walks the player through deploying defensive units as a chain of one-shot handlers. start()
 * points at the human camp, selecting it opens its menu and points at the deploy button, clicking
 * deploy opens the unit panel, and picking a unit marks a target cell. Each "deploy_unit" request
 * is then checked until no HumanShoker items remain, after which the "save_defence" request
 * finishes the task through TutorialManager.task_complete. Each handler unsubscribes itself and
 * subscribes the next, so the steps can only run in this order. In dev builds a skip-button event
 * removes whichever hooks are still attached.
 */
using System.Collections;
using UnityEngine;
using System;


public class Task2 : TutorialTask
{
    /// <summary>
    /// Cached in deploy_clicked; on_finish_units and end_deploy read it, so they depend on that
    /// step having run first.
    /// </summary>
    private DeployRightPanel deploy_panel;
    private ObjectGuiElement tutorial_arrow;
    private CampObjectBase camp;
    private GameObject deploy_target;
    /// <summary>
    /// Set only once the camp is selected, which is why on_skip_Task2 checks it for null.
    /// </summary>
    private ObjectMenu menu;

    public Task2() { }

    public override void start()
    {
        // The regular HUD panels are hidden so only the tutorial prompts remain; nothing in this
        // class turns them back on.
        Config.gui_manager.player_panel.gameObject.SetActive(false);
        Config.gui_manager.attack_top_panel.gameObject.SetActive(false);
        Config.gui_manager.top_panel.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
        Config.gui_manager.chat_panel.gameObject.SetActive(false);

        // The skip listener is added only in dev builds; end_deploy removes it under the same
        // condition, and on_skip_Task2 removes it itself.
        if (Config.is_dev)
        {
            Config.scene.global_dispatcher.addEventListener("bt_skip_tutorials_clicked", on_skip_Task2);
        }
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                     {
                                                                         {"text", LanguageManager.get_key("tutorial_task2_text1")},
                                                                         {"no_lock", true},
                                                                         {"side", UIAnchor.Side.Bottom},
                                                                         {"man", true},
                                                                         {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task2_text1_{0}"},
                                                                         {"animate", true}
                                                                     }
                                                                    );
        // Finds the placed camp by the item name of the HumanCamp class; the cast to
        // CampObjectBase is needed because later steps use its menu.
        camp = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanCamp").item_name) as CampObjectBase;
        // The field is unlocked so the camp can be tapped, while the camera stays locked and is
        // moved to the camp by script.
        Config.field.unlock_field();
        Config.field.lock_cam();
        Config.field_camera.animate_move(new Vector3(115,0.4f, 145), 2);
        // The arrow marks the camp; the move tool then limits selection to the camp and reports
        // selections to on_select_camp.
        TutorialArraowManager.show_arrow_for(camp.gameObject,0,90,-90);
        (Config.field.tool as NMoveTool).lock_selection(camp);
        (Config.field.tool as NMoveTool).on_select += on_select_camp;
        StatisticsManager.track_tutorial_step("Step 12 (deploy_unit_init)");
    }

    /// <summary>
    /// Selection handler that ignores any object except the camp. On the camp it detaches itself,
    /// locks the field again so only menu input matters, and passes control to the menu's deploy
    /// button through deploy_clicked.
    /// </summary>
    void on_select_camp(ObjectBase obj)
    {
        if (obj == camp)
        {
            hide_current_dialog();
            TutorialArraowManager.hide_arrow();
            (Config.field.tool as NMoveTool).on_select -= on_select_camp;
            Config.field.lock_field();
            menu = camp.get_menu();
            TutorialArraowManager.show_arrow_for(menu.deploy_btn.gameObject, 0, 50, -90);
            TutorialManager.highlight_object(menu.deploy_btn.gameObject, new Rect(0, 0, 300, 500));
            menu.on_deploy_clicked += deploy_clicked;
            // The upgrade button is hidden so deploy is the only way forward from the menu.
            menu.upgrade_btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on the first deploy click. It detaches itself from the menu, opens the deploy UI and
    /// points at the cell tagged unit1, while the revert and end-deploy buttons stay hidden until
    /// all units are placed.
    /// </summary>
    void deploy_clicked()
    {
        Config.gui_manager.deploy_conteiner.SetActive(true);
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                     {
                                                                         {"text", LanguageManager.get_key("tutorial_task2_text2")},
                                                                         {"no_lock", true},
                                                                         {"side", UIAnchor.Side.BottomRight},
                                                                         {"man", true},
                                                                         {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task2_text2_{0}"},
                                                                         {"mirror",true},
                                                                         {"animate",true}
                                                                     }
                                                                    );
        Config.field_camera.animate_move(new Vector3(145,0.6f, 145), 2);
        menu.on_deploy_clicked -= deploy_clicked;
        GameObject unit = Config.gui_manager.deploy_units_panel.get_unit_cell_by_tag("unit1").gameObject;
        TutorialArraowManager.show_arrow_for( unit, 0, 90, -90);
        TutorialManager.highlight_object(unit, new Rect(0, 0, 300, 500));
        deploy_panel = Config.gui_manager.deploy_right_panel;
        deploy_panel.revert_deploy.gameObject.SetActive(false);
        deploy_panel.end_deploy.gameObject.SetActive(false);
        // The unit6 cell may be absent, hence the null check; when it exists it is hidden.
        UnitSelectorItem item = Config.gui_manager.deploy_units_panel.get_unit_cell_by_tag("unit6");
        if (item != null)
            item.gameObject.SetActive(false);
        Config.gui_manager.deploy_units_panel.on_unit_select += on_unit_clicked;
        StatisticsManager.track_tutorial_step("Step 13 (deploy_unit_start)");
    }

    /// <summary>
    /// Handles the first pick from the unit panel. It hides the panel, frees the field and camera,
    /// and spawns a marker at cell (31, 26), which is also passed to lock_build_coords with 3 as
    /// the third argument. From here the flow waits for "deploy_unit" requests.
    /// </summary>
    void on_unit_clicked()
    {
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        Config.field.unlock_field();
        Config.field.unlock_cam();
        deploy_target = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/deploy_target");
        // Cell coordinates become world units through CELL_SIZE; for example, a CELL_SIZE of 2
        // would put the marker at (62, 0, 52).
        deploy_target.transform.position = new Vector3(31 * Config.CELL_SIZE, 0, 26 * Config.CELL_SIZE);
        Config.field.lock_build_coords(31, 26, 3);
        Config.gui_manager.deploy_units_panel.on_unit_select -= on_unit_clicked;
        Config.gui_manager.deploy_units_panel.gameObject.SetActive(false);
        Config.gui_manager.deploy_conteiner.SetActive(false);
        hide_current_dialog();
        // Shows the text2 message again, this time with no voice, mirror or animate entries.
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                     {
                                                                         {"text", LanguageManager.get_key("tutorial_task2_text2")},
                                                                         {"no_lock", true},
                                                                         {"side", UIAnchor.Side.BottomRight},
                                                                         {"man", true}
                                                                     }
                                                                    );
        TutorialArraowManager.show_arrow_for(deploy_target, 0, 100, -90);
        Config.request_queue.dispatcher.addEventListener("deploy_unit", on_finish_units);

    }

    /// <summary>
    /// Called for every "deploy_unit" request event. It does nothing while the HumanShoker item
    /// count is non-zero, so the player keeps placing units until none are left.
    /// </summary>
    void on_finish_units(SimpleEvent ev)
    {
        UserItem item = ItemsManager.by_id(ObjectBase.class_baseclass_from_name("HumanShoker").class_id);
        if (item.count == 0)
        {
            Config.gui_manager.deploy_conteiner.SetActive(true);
            Config.field.lock_field();
            // Removing the listener here stops later deploy events from running this setup again.
            Config.request_queue.dispatcher.removeEventListener("deploy_unit", on_finish_units);
            UnityEngine.Object.Destroy(deploy_target);
            // The marker and the build restriction are cleared together before the end-deploy
            // button is shown.
            Config.field.unlock_build_coords();
            TutorialArraowManager.show_arrow_for(deploy_panel.end_deploy.gameObject, 0, 50, -90);
            TutorialManager.highlight_object(deploy_panel.end_deploy.gameObject, new Rect(0, 0, 300, 500));
            deploy_panel.end_deploy.gameObject.SetActive(true);
            // Completion is driven by the "save_defence" request rather than by the button click
            // itself.
            Config.request_queue.dispatcher.addEventListener("save_defence", end_deploy);
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                         {
                                                                           {"text", LanguageManager.get_key("tutorial_task2_text3")},
                                                                           {"no_lock", true},
                                                                           {"side", UIAnchor.Side.Bottom},
                                                                           {"man", true},
                                                                           {"animate",true},
                                                                            {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task2_text3_{0}"}
                                                                         }
                                                                        );
        }
    }

    /// <summary>
    /// Final step: it restores the revert button hidden in deploy_clicked, clears the arrow and
    /// highlight, reports completion to TutorialManager and drops the dev skip listener.
    /// </summary>
    void end_deploy(SimpleEvent ev)
    {
        Config.request_queue.dispatcher.removeEventListener("save_defence", end_deploy);
        hide_current_dialog();
        Config.field.lock_field();
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        Config.gui_manager.deploy_conteiner.SetActive(false);
        deploy_panel.revert_deploy.gameObject.SetActive(true);
        TutorialManager.task_complete(this);
        StatisticsManager.track_tutorial_step("Step 14 (deploy_unit_finish)");
        if (Config.is_dev) {
            Config.scene.global_dispatcher.removeEventListener("bt_skip_tutorials_clicked", on_skip_Task2);
        }
    }

    /// <summary>
    /// Dev skip handler. It can fire at any stage, so it detaches every hook the task may have
    /// installed, whichever step has been reached.
    /// </summary>
    void on_skip_Task2(SimpleEvent e) 
    {
        if (menu != null)
        {
            // Assigning null clears every handler on the menu delegate, not only deploy_clicked;
            // the unit panel's on_unit_select below is cleared the same way.
            menu.on_deploy_clicked = null;
        }
        Config.gui_manager.deploy_units_panel.on_unit_select = null;
        // The field tool may not be an NMoveTool when the skip happens, so the cast result is
        // checked.
        NMoveTool move_tool = Config.field.tool as NMoveTool;
        if (move_tool != null)
            move_tool.on_select -= on_select_camp;
        // Both request listeners are removed whether or not their step was reached.
        Config.request_queue.dispatcher.removeEventListener("deploy_unit", on_finish_units);
        Config.request_queue.dispatcher.removeEventListener("save_defence", end_deploy);
        Config.scene.global_dispatcher.removeEventListener("bt_skip_tutorials_clicked", on_skip_Task2);
        hide_current_dialog();
    }
}
