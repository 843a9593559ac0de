/*
 * Runs the tutorial's first fight and then its first attack. start() spawns three
 * TutorialGallarBerserker units and counts their deaths; the third death brings in a drop ship,
 * and its arrival reveals the attack button. Opening the AttackDialog points at the first PVE
 * item, choosing it points at the attack button, and once the attack units panel fills while
 * Config.is_player_user() is false the player is guided to pick a unit and deploy at a marked
 * cell. A TaskTimer loops spawn effects at the marker until end_attack runs, triggered when
 * TutorialHumanDamastor items run out or a WinDialog opens. The task completes when the load
 * screen opens while is_player_user() is true.
 */
using System.Collections;
using UnityEngine;
using System;

public class Task3 : TutorialTask
{
    private AttackDialog attack_dialog;
    private GameObject attack_target;
    /// <summary>
    /// Lives on a GameObject created in on_unit_select; end_attack destroys that object.
    /// </summary>
    private TaskTimer timer;
    /// <summary>
    /// Counts deaths of the three units spawned in start().
    /// </summary>
    private int _dead_cnt = 0;
    /// <summary>
    /// Kept so on_skip_Task3 can clear its on_arrived delegate.
    /// </summary>
    private Dropship dropship;


    public Task3() { }

    public override void start()
    {
        Config.field.lock_field();
        Config.field.lock_cam();
        if (Config.is_dev)
        {
            // In dev builds the skip button is wired to "on_skip_tutorials" and made visible; this
            // task listens for the resulting event.
            Config.gui_manager.resources_panel.setup_button(Config.gui_manager.resources_panel.skip_tutorials_bt, "on_skip_tutorials");
            Config.gui_manager.resources_panel.skip_tutorials_bt.gameObject.SetActive(true);
            Config.scene.global_dispatcher.addEventListener("bt_skip_tutorials_clicked", on_skip_Task3);
        }
        Config.field_camera.animate_move( new Vector3(155,0.4f, 125), 3);
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                     {
                                                                         {"text", LanguageManager.get_key("tutorial_task3_text1")},
                                                                         {"no_lock", true},
                                                                         {"side", UIAnchor.Side.Bottom},
                                                                         {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task3_text1_{0}"},
                                                                         {"man", true}
                                                                     }
                                                                    );
        // Spawns three units at cells (42, 26), (42, 27) and (42, 28), one per value of i. Each
        // reports its death to on_death, whose threshold of 3 matches this count.
        for (int i = 0; i < 3; i++) {
            UnitBase unit = ObjectBase.class_baseclass_from_name("TutorialGallarBerserker").get_new_instance() as UnitBase;
            unit.player = 0;
            unit.init();
            (unit).set_position(42, 26 + i);
            unit.on_death += on_death;
            Config.field.add_object(unit, AddObjectDlag.CHECH_BUILD_ZONE);
        }
    }

    /// <summary>
    /// Called once per unit death. On the third call the counter reaches 3, and the dialog, camera
    /// move and drop ship follow.
    /// </summary>
    void on_death()
    {
        _dead_cnt++;
        if(_dead_cnt >= 3){
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                         {
                                                                             {"text", LanguageManager.get_key("tutorial_task3_text2")},
                                                                             {"no_lock", true},
                                                                             {"side", UIAnchor.Side.Bottom},
                                                                             {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task3_text2_{0}"},
                                                                             {"man", true}
                                                                         }
                                                                        );
            Config.field_camera.animate_move( new Vector3(145,0.6f, 145), 2);
            // The drop ship prefab is spawned and its Dropship component is watched;
            // on_ship_arrived continues from there.
            GameObject shipGO = ResourcesManager.GetInstatinatedPrefab("Prefubs/Units/Human/drop_ship");
            dropship = shipGO.GetComponent<Dropship>();
            dropship.on_arrived += on_ship_arrived;
            StatisticsManager.track_tutorial_step("Step 16 (battle_finish)");
        }
      
    }

    /// <summary>
    /// Detaches from the ship, clears ignored items in ItemsManager, shows the bottom-right panel
    /// and then waits for any dialog to open.
    /// </summary>
    void on_ship_arrived()
    {
        dropship.on_arrived -= on_ship_arrived;
        ItemsManager.ClearIgnoredItems();
        Config.gui_manager.bottom_right_panel.gameObject.SetActive(true);
        // setup_button rebinds the attack button to the "on_tutorial_attack" handler name, the
        // same call start() uses for the dev skip button.
        Config.gui_manager.bottom_right_panel.setup_button(Config.gui_manager.bottom_right_panel.btn_attack, "on_tutorial_attack");
        TutorialArraowManager.show_arrow_for(Config.gui_manager.bottom_right_panel.btn_attack.gameObject, -57, 0, 0);
        TutorialManager.highlight_object(Config.gui_manager.bottom_right_panel.btn_attack.gameObject, new Rect(0, 0, 300, 300));
        Config.gui_manager.on_dialog_open += on_attack_open;
    }

    /// <summary>
    /// Dialog-open hook that ignores every dialog except AttackDialog. It hides the close button
    /// and disables the scroll view so the first PVE item cannot scroll away from the arrow, then
    /// listens for on_pve_select.
    /// </summary>
    void on_attack_open(BaseDialog dlg)
    {
        if (dlg is AttackDialog)
        {
            Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
            Config.gui_manager.on_dialog_open -= on_attack_open;
            TutorialArraowManager.hide_arrow();
            attack_dialog = (dlg as AttackDialog);
            attack_dialog.close_btn.gameObject.SetActive(false);
            attack_dialog.on_pve_select += on_map_choose;
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                         {
                                                                             {"text", LanguageManager.get_key("tutorial_task3_text3")},
                                                                             {"no_lock", true},
                                                                             {"side", UIAnchor.Side.Center},
                                                                             {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task3_text3_{0}"}
                                                                         }
                                                                        );
            (attack_dialog.panel.GetComponent<UIScrollView>() as UIScrollView).enabled = false;
            // Item number 0 is the first PVE entry; the arrow and highlight go on it.
            PveDialogItem item = attack_dialog.get_pve_item_by_number(0);
            TutorialArraowManager.show_arrow_for(item.gameObject, 0, 50, -90);
            TutorialManager.highlight_object(item.gameObject, new Rect(0,0,300,300));
            Config.gui_manager.fullScreenBackground.gameObject.SetActive(true);
            StatisticsManager.track_tutorial_step("Step 17 (attack_init)");
        }
    }

    /// <summary>
    /// After a map is chosen, points at the attack button and adds two hooks: on_user_changed for
    /// when the attack units panel fills, and on_load_close for when the load screen closes.
    /// </summary>
    void on_map_choose()
    {
        TutorialArraowManager.show_arrow_for(attack_dialog.attack.gameObject, 0, 60, -90);
        TutorialManager.highlight_object(attack_dialog.attack.gameObject, new Rect(0, 0, 300, 300));
        Config.gui_manager.attack_units_panel.on_panel_filled += on_user_changed;
        Config.scene.load_screen.on_close += on_load_close;
    }

    /// <summary>
    /// Closes whatever tutorial dialog is open when the load screen finishes, then detaches itself.
    /// </summary>
    void on_load_close() {
        Config.scene.load_screen.on_close -= on_load_close;
        if (current_dialog != null) {
            current_dialog.close();
        }
    }

    /// <summary>
    /// May run several times. It stays subscribed and does nothing while Config.is_player_user() is
    /// true, acting only on the first fill where it is false.
    /// </summary>
    void on_user_changed()
    {

        if (!Config.is_player_user())
        {
            Config.gui_manager.attack_units_panel.on_panel_filled -= on_user_changed;
            Config.gui_manager.attack_units_panel.gameObject.SetActive(true);
            Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_bottom_panel.gameObject.SetActive(false);
            UnitSelectorItem unit_cell = Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("unit6");
            Config.gui_manager.attack_top_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_rb_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_units_panel.end_battle_btn.gameObject.SetActive(false);
            Config.gui_manager.attack_units_panel.on_unit_select += on_unit_select;
            // The z value of 23 cells is the same row as the attack marker placed in
            // on_unit_select.
            Config.field_camera.animate_move(new Vector3(100f, 0.5f, 23 * Config.CELL_SIZE), 1f);
            Config.field.lock_cam();
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable()
                                                                         {
                                                                             {"text", LanguageManager.get_key("tutorial_task3_text4")},
                                                                             {"no_lock", true},
                                                                             {"side", UIAnchor.Side.BottomRight},
                                                                             {"mirror",true},
                                                                             {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task3_text4_{0}"},
                                                                             {"man", true}
                                                                         }
                                                                        );

            TutorialArraowManager.show_arrow_for(unit_cell.gameObject, 0, 65, -90);
            TutorialManager.highlight_object(unit_cell.gameObject, new Rect(0, 0, 300, 300));
            StatisticsManager.track_tutorial_step("Step 18 (attack_start)");
        }
    }

    /// <summary>
    /// Unsubscribes first, so only the first unit pick continues past this point. The attack_target
    /// check returns early if a marker already exists, so the hooks and timer are not added twice.
    /// </summary>
    void on_unit_select()
    {
        Config.gui_manager.attack_units_panel.on_unit_select -= on_unit_select;
        if (attack_target)
        {
            return;
        }
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        Config.field.unlock_field();
        Config.field.lock_cam();
        // Three ways forward are added here: use_item requests go to on_unit_deployed, a WinDialog
        // opening goes to on_win_dialog, and the load screen starting to open goes to
        // on_return_home.
        Config.request_queue.dispatcher.addEventListener("use_item", on_unit_deployed);
        Config.scene.load_screen.on_open_start += on_return_home;
        Config.gui_manager.on_dialog_open += on_win_dialog;
        attack_target = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/deploy_target");
        attack_target.transform.position = new Vector3(16 * Config.CELL_SIZE, 0, 23 * Config.CELL_SIZE);
        // The marker and the build restriction use the same cell (16, 23); here the third argument
        // is 2.
        Config.field.lock_build_coords(16, 23, 2);
        GameObject go = new GameObject();
        go.name = "WarTask1Timer";
        timer = go.AddComponent<TaskTimer>();
        // restart_play first runs after 1 second and then keeps rescheduling itself.
        timer.call_after(restart_play, 1);
        TutorialArraowManager.show_arrow_for(attack_target, 0, 100, -90);
    }

    /// <summary>
    /// Spawns one deploy effect near the marker. Scaling onUnitSphere by (5, 0, 5) drops the
    /// vertical part and keeps x and z within 5 units; for example, the sphere point (0.6, 0.8, 0)
    /// gives an offset of (3, 0, 0).
    /// </summary>
    void play_deploy_effect()
    {
        AutoDestroyEffect effect = EffectsManager.Instance.spawn_effect("Prefubs/Misc/deploy_effect", 0.6f);
        effect.cachedTransform.position = attack_target.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(5, 0, 5));

    }

    /// <summary>
    /// Each cycle spawns effects at 0, 0.3 and 0.6 seconds and schedules the next cycle 4 seconds
    /// later. The loop has no exit of its own; end_attack destroys the timer's GameObject.
    /// </summary>
    void restart_play()
    {
        timer.call_after(play_deploy_effect, 0);
        timer.call_after(play_deploy_effect, 0.3f);
        timer.call_after(play_deploy_effect, 0.6f);
        timer.call_after(restart_play, 4f);
    }

    /// <summary>
    /// Checked after each use_item request. Once the TutorialHumanDamastor item count is zero or
    /// below, it stops listening and ends the attack.
    /// </summary>
    void on_unit_deployed(SimpleEvent ev)
    {
        UserItem item = ItemsManager.by_id(ObjectBase.class_baseclass_from_name("TutorialHumanDamastor").class_id);
        if (item.count <= 0)
        {
            Config.request_queue.dispatcher.removeEventListener("use_item", on_unit_deployed);
            end_attack();
        }
    }

    /// <summary>
    /// Reacts only to WinDialog and stays subscribed until end_attack removes it.
    /// </summary>
    void on_win_dialog(BaseDialog dlg)
    {
        if (dlg is WinDialog)
        {
            end_attack();
        }
    }

    /// <summary>
    /// Reachable from both on_unit_deployed and on_win_dialog. The attack_target test uses Unity's
    /// overloaded null check, so the cleanup runs only while the marker object still exists.
    /// </summary>
    void end_attack()
    {
        if (attack_target)
        {
            StatisticsManager.track_tutorial_step("Step 19 (attack_finish)");
            if (current_dialog)
            {
                current_dialog.close();
            }
            Config.gui_manager.on_dialog_open -= on_win_dialog;
            TutorialArraowManager.hide_arrow();
            UnityEngine.GameObject.Destroy(timer.gameObject);
            UnityEngine.GameObject.Destroy(attack_target);
            Config.field.unlock_build_coords();
        }
    }

    /// <summary>
    /// Runs each time the load screen starts opening. Only when Config.is_player_user() is true
    /// does it hide the attack units panel, free the camera and complete the task. In dev builds
    /// the skip listener is removed on every call, whether or not the task completed.
    /// </summary>
    void on_return_home()
    {
        if (Config.is_player_user())
        {
            Config.gui_manager.attack_units_panel.gameObject.SetActive(false);
            Config.scene.load_screen.on_open_start -= on_return_home;
            Config.field.unlock_cam();
            hide_current_dialog();
            TutorialManager.task_complete(this);
        }
        if (Config.is_dev) {
            Config.scene.global_dispatcher.removeEventListener("bt_skip_tutorials_clicked", on_skip_Task3);
        }
    }

    /// <summary>
    /// Dev skip handler: it closes the dialog and nulls the panel and drop ship delegates, which
    /// removes every handler on them, not only this task's.
    /// </summary>
    void on_skip_Task3(SimpleEvent e) 
    {
        hide_current_dialog();
        Config.gui_manager.attack_units_panel.on_panel_filled = null;
        Config.gui_manager.attack_units_panel.on_unit_select = null;
        if (dropship != null)
        {
            dropship.on_arrived = null;
        }
    }

}
