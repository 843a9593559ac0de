/*
 * Runs the final tutorial task as a chain of event handlers: the player buys and finishes a
 * barracks, trains shockers, wins a first PvE attack with a heal-scroll lesson, returns home,
 * claims a quest reward, picks a name and opens a quest branch. Each handler usually unsubscribes
 * itself from a GUI, request-queue or field event and subscribes the next step, so the steps must
 * run in that order. The handlers share current_dialog for the guiding text, plus fields for the
 * barracks, the unit shop, the deploy marker and a timer. end_task releases the field and camera
 * and reports the task as complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tutorial step, driven by TutorialManager through start and closed by end_task through
/// TutorialManager.task_complete.
/// </summary>
public class Task5 : TutorialTask
{
    /// <summary>
    /// Production queue of the barracks unit shop, taken from units_dialog; its queued count plus
    /// owned shockers decides when training is enough.
    /// </summary>
    private UnitsFactoryBase units_factory;
    private UnitsShopDialog units_dialog;
    private ChangeNameDialog change_name_dialog;
    /// <summary>
    /// Holds the building-site object after a "create" request, then the finished barracks after
    /// "finish_build" or "try_upgrade", and is compared against selections in on_select_barack.
    /// </summary>
    private ObjectBase barraks;
    private AttackDialog attack_dialog;
    /// <summary>
    /// Set by check_damaged_unit when it finds the first wounded player unit, so the heal-scroll
    /// lesson starts at most once per attack.
    /// </summary>
    private bool _heal_tutor_started;
    /// <summary>
    /// Deploy marker placed at cell (19, 24); also serves as a flag: on_unit_select returns early
    /// while it exists, and end_attack acts only while it exists.
    /// </summary>
    private GameObject attack_target;
    /// <summary>
    /// Component on a helper GameObject that runs delayed callbacks during the attack; end_attack
    /// destroys that GameObject.
    /// </summary>
    private TaskTimer timer;
    /// <summary>
    /// Shockers the tutorial wants; both checks compare against this value plus 2, so with 10 they
    /// wait for 12 shockers.
    /// </summary>
    private int _needed_shokers_amount = 10;
    /// <summary>
    /// Gold snapshot taken when the quest list opens; on_quest_accepted goes on only once the live
    /// gold goes above it.
    /// </summary>
    private int _old_gold;
    /// <summary>
    /// Non-building units frozen by stop_all_units, so on_scroll_deployed can turn their AI back
    /// on.
    /// </summary>
    private List<ObjectBase> _current_units = new List<ObjectBase>();

    public Task5()
        : base()
    {
    }

    /// <summary>
    /// Entry point: shows the first hint, leaves only the shop button usable and waits for the
    /// building shop to open.
    /// </summary>
    public override void start()
    {
        // The skip hook is registered only in dev builds, and end_task removes it under the same
        // check.
        if (Config.is_dev)
        {
            Config.scene.global_dispatcher.addEventListener("bt_skip_tutorials_clicked", on_skip_Task5);
        }
        // Locks the field so the player can only act through the highlighted shop button until
        // on_dialog_closed unlocks it.
        Config.field.lock_field();
        current_dialog =
            GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { 
                                {"text", LanguageManager.get_key("tutorial_task5_text1")},
                                {"no_lock", true},
                                {"man", true},
                                {"animate", true},
                                {"mirror", true},
                                {"side", UIAnchor.Side.Bottom},
                                {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task5_text1_{0}"}
                            });
        TutorialArraowManager.show_arrow_for(Config.gui_manager.shop_panel.btn_shop.gameObject, 60, 0, 180);
        TutorialManager.highlight_object(Config.gui_manager.shop_panel.btn_shop.gameObject, new Rect(0, 0, 500, 400));
        Config.gui_manager.shop_panel.gameObject.SetActive(true);
        // Binds the shop button to the "on_tutorial_shop3" handler name, as a tutorial-specific
        // action for this step.
        Config.gui_manager.shop_panel.setup_button(Config.gui_manager.shop_panel.btn_shop, "on_tutorial_shop3");

        Config.gui_manager.on_dialog_open += on_dialog_opened;
    }

    /// <summary>
    /// Reacts to any opened dialog but acts only on the building shop; other dialogs leave the
    /// subscription in place.
    /// </summary>
    private void on_dialog_opened(BaseDialog dlg)
    {
        if (dlg is BuildingShopDialog)
        {
            // The intro hint closes here and is set to null, because the shop now takes over the
            // screen.
            current_dialog.close();
            current_dialog = null;

            var dialog = dlg as BuildingShopDialog;
            // Hides the shop's close button, so the dialog can be left only by picking an item.
            dialog.close_btn.gameObject.SetActive(false);

            var barraks_item = dialog.get_dialog_item("barraks");
            TutorialArraowManager.show_arrow_for(barraks_item.gameObject, 112, 0, 180);
            TutorialManager.highlight_object(barraks_item.gameObject, new Rect(0, 0, 450, 500));

            // Unsubscribes from dialog-open events and listens for this shop's own close instead,
            // which comes after the barracks is picked.
            Config.gui_manager.on_dialog_open -= on_dialog_opened;
            dlg.on_close += on_dialog_closed;
            StatisticsManager.track_tutorial_step("Step 26 (shop_barracks_init)");
        }
    }

    /// <summary>
    /// After the shop closes, forces the build tool onto cell (19, 24), marks a 4 by 4 area there
    /// and points the camera at it, so the barracks can go only in that spot.
    /// </summary>
    private void on_dialog_closed(BaseDialog dlg)
    {
        if (dlg is BuildingShopDialog)
        {
            dlg.on_close -= on_dialog_closed;

            Config.gui_manager.shop_panel.gameObject.SetActive(false);
            TutorialManager.hide_hightlight();

            // Puts the placement tool at grid cell (19, 24); the same coordinates feed the
            // highlight, the build lock and the later deploy marker.
            Config.field.tool.force_move(19, 24);
            Config.field.highlight_cell.highlight_cells(19, 24, 4, 4);
            Config.field.lock_build_coords(19, 24, -1);
            TutorialArraowManager.show_arrow_for(Config.field.highlight_cell, 0, 50, -90);

            Vector3 look_at = Config.field.highlight_cell.transform.position;
            // Keeps the marker's x and z and sets height 0.5, so the camera moves to ground level
            // over the build spot.
            look_at.y = 0.5f;

            Config.field_camera.animate_move(look_at, 1.5f);
            Config.field.unlock_field();
            // Turns off the cancel button so the placement cannot be dropped; from here the step
            // waits for a "create" request.
            Config.gui_manager.disable_cancel_btn();
            Config.request_queue.dispatcher.addEventListener("create", on_barraks_build);
        }
    }

    /// <summary>
    /// Runs on every "create" request but goes on only once a HumanBarraksBuildsite object is on
    /// the field; until then the listener stays.
    /// </summary>
    private void on_barraks_build(SimpleEvent ev)
    {
        barraks = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanBarraksBuildsite").item_name);

        if (barraks == null)
        {
            return;
        }

        StatisticsManager.track_tutorial_step("Step 27 (shop_barracks_start)");
        Config.request_queue.dispatcher.removeEventListener("create", on_barraks_build);

        Config.field.highlight_cell.hide();
        // Releases the build lock from on_dialog_closed and relocks the whole field, leaving only
        // the building menu to use.
        Config.field.unlock_build_coords();
        Config.field.lock_field();
        // Simulates a click on the new site so its menu opens without player input.
        Config.field.tool.process_click(barraks.x, barraks.y);

        ObjectMenu info = (barraks as BuildingBase).get_menu();
        // If the simulated click did not produce a menu, execute_tool is called on the building
        // directly and the menu is fetched again.
        if (info == null)
        {
            barraks.execute_tool();
            info = (barraks as BuildingBase).get_menu();
        }

        TutorialArraowManager.show_arrow_for(info.finish_build_btn.gameObject, 0, 50, -90);
        TutorialManager.highlight_object(info.finish_build_btn.gameObject, new Rect(0, 0, 300, 500));
        // Both finish_build and try_upgrade lead to on_barraks_end, so either way of completing
        // the site moves the tutorial on.
        Config.request_queue.dispatcher.addEventListener("finish_build", on_barraks_end);
        Config.request_queue.dispatcher.addEventListener("try_upgrade", on_barraks_end);

    }

    /// <summary>
    /// Goes on only once the finished HumanBarraks is on the field; until then it returns and keeps
    /// both listeners.
    /// </summary>
    private void on_barraks_end(SimpleEvent ev)
    {
        barraks = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanBarraks").item_name);

        if (barraks == null)
        {
            return;
        }

        Config.request_queue.dispatcher.removeEventListener("finish_build", on_barraks_end);
        Config.request_queue.dispatcher.removeEventListener("try_upgrade", on_barraks_end);

        hide_current_dialog();
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text2") },
                                                    {"side", UIAnchor.Side.Bottom},
                                                    {"animate", true},
                                                    {"man", true},
                                                    {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task5_text2_{0}"},
                                                    {"no_lock", true}
                                                    });

        Config.field.unlock_field();
        // Sets the field tool to "none" after unlocking, so the player can select but not build;
        // the NMoveTool casts below rely on the resulting tool being an NMoveTool.
        Config.field.set_tool("none");

        TutorialArraowManager.show_arrow_for(barraks.gameObject, 0, 100, -90);
        TutorialManager.hide_hightlight();

        (Config.field.tool as NMoveTool).lock_selection(barraks);
        (Config.field.tool as NMoveTool).on_select += on_select_barack;
    }

    /// <summary>
    /// Selection callback from the move tool; selecting anything other than the barracks is ignored
    /// and the callback stays.
    /// </summary>
    private void on_select_barack(ObjectBase obj)
    {
        if (obj == barraks)
        {
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text3") },
                                                            {"side", UIAnchor.Side.Center},
                                                            {"animate", true},
                                                            {"man", true},
                                                            {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task5_text3_{0}"},
                                                            {"no_lock", true},
                                                            {"mirror", "true"}
                                                            });

            Config.field.lock_field();

            // Pans the camera over 2 time units to the fixed point (145, 0.6, 145).
            Config.field_camera.animate_move(new Vector3(145, 0.6f, 145), 2);

            (Config.field.tool as NMoveTool).on_select -= on_select_barack;
            var info = (barraks as BuildingBase).get_menu();
            // Hides the upgrade button so the train button is the only action on offer.
            info.upgrade_btn.gameObject.SetActive(false);


            TutorialArraowManager.show_arrow_for(info.train_btn, 0, 50, -90);
            TutorialManager.highlight_object(info.train_btn.gameObject, new Rect(0, 0, 300, 500));

            Config.gui_manager.on_dialog_open += on_train_opened;
        }
    }

    /// <summary>
    /// Waits for the unit shop opened from the train button; other dialogs pass through.
    /// </summary>
    private void on_train_opened(BaseDialog dlg)
    {
        if (dlg is UnitsShopDialog)
        {
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text3") },
                                                            {"side", UIAnchor.Side.Bottom},
                                                            {"man", true},
                                                            {"no_lock", true},
                                                            {"mirror", "true"}
                                                            });
            // The hint may be null here, so activate is called only on a dialog that was shown.
            if (current_dialog != null)
            {
                current_dialog.activate();
            }

            units_dialog = dlg as UnitsShopDialog;
            units_dialog.close_btn.gameObject.SetActive(false);
            // Sets the shop's production limit to 20, which leaves room above the 12 shockers the
            // next step asks for.
            units_dialog.set_produce_limit(20);
            Config.gui_manager.on_dialog_open -= on_train_opened;

            var unit_item =  units_dialog.get_unit_cell("unit1");
            TutorialArraowManager.show_arrow_for(unit_item.gameObject, 96, 0, 180);
            TutorialManager.highlight_object(unit_item.gameObject, new Rect(0, 0, 400, 400));

            // The factory is kept because on_unit_buy_end counts its queue on each production
            // start.
            units_factory = units_dialog.factory;

            // Each "start_produce" request re-checks the total; a full-screen background also goes
            // up to block input around the dialog.
            Config.request_queue.dispatcher.addEventListener("start_produce", on_unit_buy_end);
            Config.gui_manager.fullScreenBackground.SetActive(true);
        }
    }

    /// <summary>
    /// Counts owned shockers plus queued units. With the default 10, owning 5 and queuing 7 gives
    /// 12 and meets the threshold; 5 owned and 6 queued keeps waiting.
    /// </summary>
    private void on_unit_buy_end(SimpleEvent ev)
    {
        int shockers_count = ItemsManager.count_by_id(ObjectBase.class_baseclass_from_name("HumanShoker").class_id);

        if (shockers_count + units_factory.get_total_queue_count() >= _needed_shokers_amount + 2)
        {
            // Locks every shop item once enough is queued, so the player can only press the end
            // button that is highlighted next.
            units_dialog.lock_all_items();
            Config.request_queue.dispatcher.removeEventListener("start_produce", on_unit_buy_end);
            GameObject tut_target = units_dialog.end_btn.gameObject;

            hide_current_dialog();
            current_dialog =
                GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { 
                                {"text", LanguageManager.get_key("tutorial_task5_text3")},
                                {"side", UIAnchor.Side.Bottom},
                                {"man", true},
                                {"no_lock", true}
                            });
            TutorialArraowManager.show_arrow_for(tut_target, -95, 0, 0);
            TutorialManager.highlight_object(tut_target, new Rect(0, 0, 400, 300));
            Config.gui_manager.fullScreenBackground.gameObject.SetActive(true);

            // Two ways to finish: a "finish_produce" request, or tick noticing 12 owned shockers.
            // on_finish_units removes both listeners, so its work is not repeated.
            Config.request_queue.dispatcher.addEventListener("finish_produce", on_finish_units);
            Config.request_queue.dispatcher.addEventListener("tick", tick);
        }
    }

    /// <summary>
    /// Polls on each "tick" request, counting owned shockers only, as queued units do not count
    /// here; when 12 are owned it ends training.
    /// </summary>
    private void tick(SimpleEvent ev)
    {
        var shockers_count = ItemsManager.count_by_id(ObjectBase.class_baseclass_from_name("HumanShoker").class_id);
        if (shockers_count >= _needed_shokers_amount + 2)
        {
            on_finish_units(ev);
        }
    }

    /// <summary>
    /// Ends the training step, closes the unit shop and shows a hint whose on_close starts
    /// on_go_attack.
    /// </summary>
    private void on_finish_units(SimpleEvent ev)
    {
        units_dialog.lock_all_items();
        StatisticsManager.track_tutorial_step("Step 29 (shop_units_finish)");
        Config.request_queue.dispatcher.removeEventListener("finish_produce", on_finish_units);
        Config.request_queue.dispatcher.removeEventListener("tick", tick);
        units_dialog.close();
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();

        hide_current_dialog();
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text4") },
                                                        {"on_close", new SimpleDelegate(on_go_attack)},
                                                        {"animate", true},
                                                        {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task5_text4_{0}"},
                                                        {"side", UIAnchor.Side.Bottom}
                                                        });
    }


    /// <summary>
    /// Reveals the bottom-right panel, binds its attack button to "on_tutorial_attack2" and waits
    /// for the attack dialog.
    /// </summary>
    private void on_go_attack()
    {
        hide_current_dialog();
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text5") },
                                                        {"no_lock", true},
                                                        {"animate", true},
                                                        {"man", true},
                                                        {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task5_text5_{0}"},
                                                        {"side", UIAnchor.Side.Bottom}
                                                        });
        Config.gui_manager.bottom_right_panel.gameObject.SetActive(true);
        Config.gui_manager.bottom_right_panel.setup_button(Config.gui_manager.bottom_right_panel.btn_attack, "on_tutorial_attack2");

        TutorialArraowManager.show_arrow_for(Config.gui_manager.bottom_right_panel.btn_attack.gameObject, -60, 0, 0);
        TutorialManager.highlight_object(Config.gui_manager.bottom_right_panel.btn_attack.gameObject, new Rect(0, 0, 500, 400));

        Config.gui_manager.on_dialog_open += on_attack_open;
    }

    /// <summary>
    /// Once the attack dialog opens, hides its close button and stops its scroll view, so only the
    /// first PvE entry can be picked.
    /// </summary>
    private void on_attack_open(BaseDialog dlg)
    {
        if (dlg is AttackDialog)
        {
            Config.gui_manager.on_dialog_open -= on_attack_open;
            Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);

            attack_dialog = dlg as AttackDialog;
            attack_dialog.close_btn.gameObject.SetActive(false);
            attack_dialog.panel.GetComponent<UIScrollView>().enabled = false;
            hide_current_dialog();

            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable 
                                                    { {"text", LanguageManager.get_key("tutorial_task5_text6") },
                                                        {"no_lock", true}, 
                                                        {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task5_text6_1_{0}"},
                                                        {"side", UIAnchor.Side.Center}});

            attack_dialog.activate();
            // Points the player at PvE entry number 1; picking it fires on_pve_select, handled by
            // on_map_choose.
            var item = attack_dialog.get_pve_item_by_number(1);
            TutorialArraowManager.show_arrow_for(item.gameObject, 0, 50, -90);
            TutorialManager.highlight_object(item.gameObject, new Rect(0, 0, 200, 200));

            attack_dialog.on_pve_select += on_map_choose;
            Config.gui_manager.fullScreenBackground.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// After a map is picked, points at the attack button and subscribes to the units-panel fill
    /// and load-screen close, which come when the battle loads.
    /// </summary>
    private void on_map_choose()
    {
        TutorialArraowManager.show_arrow_for(attack_dialog.attack.gameObject, 0, 60, -90);
        TutorialManager.highlight_object(attack_dialog.attack.gameObject, new Rect(0, 0, 300, 200));

        Config.gui_manager.attack_units_panel.on_panel_filled += on_user_changed;
        Config.scene.load_screen.on_close += on_load_close;
        StatisticsManager.track_tutorial_step("Step 30 (battle_start)");
    }

    /// <summary>
    /// Drops the map hint once the battle's load screen closes; it runs once, as it unsubscribes
    /// itself.
    /// </summary>
    private void on_load_close()
    {
        hide_current_dialog();
        Config.scene.load_screen.on_close -= on_load_close;
    }

    /// <summary>
    /// Fires each time the attack units panel fills, but acts only once the current user is no
    /// longer the player, which is when the battle scene is shown.
    /// </summary>
    private void on_user_changed()
    {
        if (!Config.is_player_user())
        {
            Config.gui_manager.top_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_units_panel.gameObject.SetActive(true);
            Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_bottom_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_units_panel.on_panel_filled -= on_user_changed;

            UnitSelectorItem sel_item = Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("unit1");
            TutorialArraowManager.show_arrow_for(sel_item.gameObject, 0, 65, -90);
            TutorialManager.highlight_object(sel_item.gameObject, new Rect(0, 0, 300, 300));

            // Every unit cell except "unit1" is disabled, so the first deploy has to use that
            // unit.
            Config.gui_manager.attack_units_panel.disable_all_item_exept(sel_item);
            Config.gui_manager.attack_units_panel.on_unit_select += on_unit_select;
        }
    }

    /// <summary>
    /// Starts the deploy phase. It unsubscribes first, and returns early if a deploy marker exists,
    /// so the setup below runs once.
    /// </summary>
    private void on_unit_select()
    {
        Config.gui_manager.attack_units_panel.on_unit_select -= on_unit_select;
        if (attack_target)
        {
            return;
        }

        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        Config.field.unlock_field();

        // From here each "use_item" request counts as a deploy, the load screen opening means the
        // battle is over, and a WinDialog ends the attack.
        Config.request_queue.dispatcher.addEventListener("use_item", on_unit_deployed);
        Config.scene.load_screen.on_open_start += on_return_home;
        Config.gui_manager.on_dialog_open += on_win_dialog;

        attack_target = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/deploy_target") as GameObject;
        // Places the marker at grid cell (19, 24) by scaling both coordinates by CELL_SIZE,
        // matching the build lock on the next line.
        attack_target.transform.position = new Vector3(1 * 19 * Config.CELL_SIZE, 0, 24 * Config.CELL_SIZE);
        Config.field.lock_build_coords(19, 24, 2);

        // A new GameObject holds the TaskTimer, so end_attack can stop the effect loop by
        // destroying that object.
        var clip_control = new GameObject();
        clip_control.name = "WarTask1Timer";
        timer = clip_control.AddComponent<TaskTimer>();
        timer.call_after(restart_play, 1);
        TutorialArraowManager.show_arrow_for(attack_target, 0, 100, -90);
    }

    /// <summary>
    /// Spawns one deploy effect up to 5 units from the marker in x and z; y of the random sphere
    /// point is zeroed by the scale.
    /// </summary>
    private void play_deploy_effect()
    {
        var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/deploy_effect", 0.6f);
        effect.cachedTransform.position = attack_target.transform.position + Vector3.Scale(UnityEngine.Random.onUnitSphere, new Vector3(5, 0, 5));
    }

    /// <summary>
    /// Schedules five effects 0.3 apart (0 to 1.2) and then itself after 4, a loop that lasts as
    /// long as the timer object does.
    /// </summary>
    private void restart_play()
    {
        timer.call_after(play_deploy_effect, 0);
        timer.call_after(play_deploy_effect, 0.3f);
        timer.call_after(play_deploy_effect, 0.6f);
        timer.call_after(play_deploy_effect, 0.9f);
        timer.call_after(play_deploy_effect, 1.2f);
        timer.call_after(restart_play, 4);
    }

    /// <summary>
    /// Any WinDialog opening ends the attack setup through end_attack.
    /// </summary>
    private void on_win_dialog(BaseDialog dlg)
    {
        if (dlg is WinDialog)
        {
            end_attack();
        }
    }

    /// <summary>
    /// On each deploy, schedules a wounded-unit check 1.5 after it, until the heal lesson starts.
    /// When no HumanShoker item is left it stops listening and ends the attack.
    /// </summary>
    private void on_unit_deployed(SimpleEvent ev)
    {
        UserItem unit = ItemsManager.by_id(ObjectBase.class_baseclass_from_name("HumanShoker").class_id);

        if (!_heal_tutor_started)
        {
            timer.call_after(check_damaged_unit, 1.5f);
        }

        if (unit == null)
        {
            Config.request_queue.dispatcher.removeEventListener("use_item", on_unit_deployed);
            end_attack();
        }
    }

    /// <summary>
    /// Scans every object in the first player layer, with infinite radius from the origin; the
    /// first with hit points below its maximum starts the heal lesson.
    /// </summary>
    private void check_damaged_unit()
    {
        if (_heal_tutor_started)
        {
            return;
        }

        foreach(var unit in ObjectsInRadiusManager.objects_in_radius_physics_mask(Vector3.zero, float.MaxValue, (1 << Config.PLAYER_LAYERS[0])))
        {
            // A unit at full health, where hitpoints equal max_hitpoints.value, does not count;
            // only strictly lower values start the lesson.
            if (unit.attributes.hitpoints < unit.attributes.max_hitpoints.value)
            {
                _heal_tutor_started = true;
                process_damaged_units();
                break;
            }
        }
    }

    /// <summary>
    /// Freezes the battle for the heal lesson: locks the field, clears the tool and stops all units
    /// after 0.5, while the hint asks for the scroll.
    /// </summary>
    private void process_damaged_units()
    {
        Config.field.lock_field();
        Config.field.set_tool("none");

        timer.call_after(stop_all_units, 0.5f);
        hide_current_dialog();
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text7") },
                                                        {"no_lock", true}, 
                                                        {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task5_text6_2_{0}"},
                                                        {"side", UIAnchor.Side.Center}});

        // The next unit-panel selection is taken as picking the scroll and is handled by
        // on_scroll_selected.
        Config.gui_manager.attack_units_panel.on_unit_select += on_scroll_selected;
    }

    /// <summary>
    /// end_attack runs first: it removes the marker, timer and effect loop, and the build lock,
    /// before the scroll cell is highlighted.
    /// </summary>
    private void stop_all_units()
    {
        end_attack();

        UnitSelectorItem sel_item = Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("scroll");
        TutorialArraowManager.show_arrow_for(sel_item.gameObject, 0, 65, -90);
        TutorialManager.highlight_object(sel_item.gameObject, new Rect(0, 0, 300, 300));

        Config.gui_manager.attack_units_panel.disable_all_item_exept(sel_item);

        // Mask -1 takes objects from all layers; every non-building object has AI off, casting and
        // movement stopped and its target cleared, and is recorded for later.
        foreach (var unit in ObjectsInRadiusManager.objects_in_radius_physics_mask(Vector3.zero, float.MaxValue, -1))
        {
            if (!unit.is_building)
            {
                unit.ai.enabled = false;
                unit.stop_cast_animation();
                unit.stop(true);
                unit.ai.current_target = null;
                _current_units.Add(unit);
            }
        }
    }

    /// <summary>
    /// After the scroll is picked, unlocks the field and places a fresh deploy marker at the same
    /// cell (19, 24); no timer is made, so no effects play.
    /// </summary>
    private void on_scroll_selected()
    {
        Config.gui_manager.attack_units_panel.on_unit_select -= on_scroll_selected;
        hide_current_dialog();
        Config.field.unlock_field();
        TutorialManager.hide_hightlight();

        attack_target = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/deploy_target") as GameObject;
        attack_target.transform.position = new Vector3(1 * 19 * Config.CELL_SIZE, 0, 24 * Config.CELL_SIZE);

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text7") },
                                                        {"no_lock", true}, 
                                                        {"side", UIAnchor.Side.BottomRight}});

        TutorialArraowManager.show_arrow_for(attack_target, 0, 100, -90);
        Config.request_queue.dispatcher.addEventListener("use_item", on_scroll_deployed);
    }

    /// <summary>
    /// Handles the first "use_item" after the scroll pick, taken as the scroll being used, then
    /// stops listening.
    /// </summary>
    private void on_scroll_deployed(SimpleEvent ev)
    {
        Config.request_queue.dispatcher.removeEventListener("use_item", on_scroll_deployed);

        foreach (var unit in _current_units)
        {
            // Units destroyed while frozen compare false in Unity, so only surviving ones get
            // their AI back.
            if (unit)
            {
                unit.ai.enabled = true;
            }
        }
        if (current_dialog != null)
        {
            current_dialog.close();
        }
        // Re-enables all unit cells limited by disable_all_item_exept and removes the marker, so
        // the battle carries on normally.
        Config.gui_manager.attack_units_panel.enable_all_items();
        TutorialArraowManager.hide_arrow();

        GameObject.Destroy(attack_target);
        Config.field.unlock_field();
    }

    /// <summary>
    /// Tears down the deploy phase: the win-dialog hook, the arrow, the timer object, the marker
    /// and the build lock. Once the marker has been destroyed, later calls do nothing.
    /// </summary>
    private void end_attack()
    {
        if (attack_target)
        {
            Config.gui_manager.on_dialog_open -= on_win_dialog;

            TutorialArraowManager.hide_arrow();
            if (timer)
            {
                GameObject.Destroy(timer.gameObject);
            }
            GameObject.Destroy(attack_target);
            Config.field.unlock_build_coords();
        }
    }

    /// <summary>
    /// Runs when the load screen starts to open, but acts only when the player's own user is
    /// current again, meaning the player is back home after the battle.
    /// </summary>
    private void on_return_home()
    {
        if (Config.is_player_user())
        {
            Config.gui_manager.attack_rb_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_top_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_player_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_units_panel.gameObject.SetActive(false);
            Config.gui_manager.attack_bottom_panel.gameObject.SetActive(false);

            Config.gui_manager.shop_panel.gameObject.SetActive(true);
            Config.gui_manager.shop_panel.btn_achievments.gameObject.SetActive(true);
            // Shows the home panels but leaves the shop button disabled, so the achievements
            // button is the only way forward.
            Config.gui_manager.shop_panel.btn_shop.enabled = false;
            Config.gui_manager.player_panel.gameObject.SetActive(true);
            Config.gui_manager.top_panel.gameObject.SetActive(true);
            // Queues the "tutorial_complite" command; its callback on_toturial_completed waits for
            // the quest list.
            Config.request_queue.add_queued_command("tutorial_complite", null, on_toturial_completed);

            // For each TutorialHumanDamastor item left, a use_item command is queued with its
            // class id and full count.
            foreach (var item in ItemsManager.all_units())
            {
                if (item.baseclass.item_name == "TutorialHumanDamastor")
                {
                    Config.request_queue.add_queued_command("use_item",
                                                            new Hashtable { { "item_id", item.baseclass.class_id },
                                                                            { "item_count", (int)item.count }});
                }
            }

            StatisticsManager.track_tutorial_step("Step 31 (battle_finished)");

            end_attack();

            // Removes the heal-lesson handlers and this hook, in case the battle ended before
            // those steps ran.
            Config.gui_manager.attack_units_panel.on_unit_select -= on_scroll_selected;
            Config.request_queue.dispatcher.removeEventListener("use_item", on_scroll_deployed);
            Config.scene.load_screen.on_open_start -= on_return_home;

            Config.field.lock_field();
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text8") },
                                                        {"side", UIAnchor.Side.Bottom},
                                                        {"no_lock", true},
                                                        {"man", true},
                                                        {"animate", true},
                                                        {"voice", "dialogs/{0}/tutorial_{0}:tutorial_task5_text7_{0}"},
                                                        {"mirror", true},});

            TutorialManager.highlight_object(Config.gui_manager.shop_panel.btn_achievments.gameObject, new Rect(0, 0, 300, 200));
            TutorialArraowManager.show_arrow_for(Config.gui_manager.shop_panel.btn_achievments.gameObject, 40, 40, 225);
        }
    }

    /// <summary>
    /// Server callback for the completion command; only now does it stop counting deploys and wait
    /// for the quest list to open.
    /// </summary>
    private void on_toturial_completed()
    {
        Config.request_queue.dispatcher.removeEventListener("use_item", on_unit_deployed);
        Config.gui_manager.on_dialog_open += on_quest_opened;
    }

    private void on_quest_opened(BaseDialog dlg)
    {
        if (dlg is QuestListDialog)
        {
            Config.gui_manager.on_dialog_open -= on_quest_opened;
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text8") },
                                                        {"side", UIAnchor.Side.Bottom},
                                                        {"no_lock", true},
                                                        {"man", true}
                                                        });

            // Disables closing, friend challenges, the view component and the scroller, leaving
            // the reward button of the "playboy" quest as the only action.
            var dialog = (dlg as QuestListDialog);
            dialog.close_btn.enabled = false;
            dialog.challenge_friends_btn.enabled = false;
            dialog.view.enabled = false;
            dialog.scroller_container.gameObject.SetActive(false);
            Config.gui_manager.fullScreenBackground.gameObject.SetActive(true);

            var quest_item = dialog.get_quest_item_by_group("playboy");


            TutorialManager.highlight_object(quest_item.get_reward_btn.gameObject, new Rect(0, 0, 610, 330));
            TutorialArraowManager.show_arrow_for(quest_item.get_reward_btn.gameObject, -80, 0, 0);
            // Gold is cast to int both here and in on_quest_accepted, so the two values are
            // compared the same way.
            _old_gold = (int)Config.app_user.gold;
            Config.request_queue.dispatcher.addEventListener("quest_reward", on_quest_accepted);
        }
    }

    /// <summary>
    /// Each "quest_reward" request compares gold with the snapshot; if gold has not gone up, it
    /// keeps listening.
    /// </summary>
    private void on_quest_accepted(SimpleEvent ev)
    {
        if ((int)Config.app_user.gold > _old_gold)
        {
            TutorialManager.hide_hightlight();
            TutorialArraowManager.hide_arrow();
            Config.request_queue.dispatcher.removeEventListener("quest_reward", on_quest_accepted);
            StatisticsManager.track_tutorial_step("Step 32 (achievment_received)");

            on_finishing_tutorial();
        }
    }

    /// <summary>
    /// Waits for a WallPostDialog, disables its close button and points at OK, then waits for it to
    /// close.
    /// </summary>
    private void on_post_send(BaseDialog dlg)
    {
        if (dlg is WallPostDialog)
        {
            Config.gui_manager.on_dialog_open -= on_post_send;
            (dlg as WallPostDialog).close_btn.enabled = false;

            TutorialManager.highlight_object((dlg as WallPostDialog).ok_btn.gameObject, new Rect(0, 0, 500, 500));
            TutorialArraowManager.show_arrow_for((dlg as WallPostDialog).ok_btn.gameObject, 150, 0, 180);
            Config.gui_manager.on_dialog_close += on_post_closed;
        }
    }

    /// <summary>
    /// After the wall post closes, shows a hint whose on_close leads to on_finishing_tutorial.
    /// </summary>
    private void on_post_closed(BaseDialog dlg)
    {
        if (dlg is WallPostDialog)
        {
            Config.gui_manager.on_dialog_close -= on_post_closed;
            TutorialManager.hide_hightlight();
            TutorialArraowManager.hide_arrow();

            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text9") },
                                                        {"on_close", new SimpleDelegate(on_finishing_tutorial)},
                                                        {"side", UIAnchor.Side.Bottom},
                                                        {"man", true}});
        }
    }

    /// <summary>
    /// Acts only while the player's own user is current; it closes all open dialogs and shows a
    /// hint whose on_close leads to the rename step.
    /// </summary>
    private void on_finishing_tutorial()
    {
        if (Config.is_player_user())
        {
            Config.gui_manager.close_all_dialogs();
            hide_current_dialog();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text10") },
                                                            {"on_close", new SimpleDelegate(on_change_name)},
                                                            {"animate", true},
                                                            {"side", UIAnchor.Side.Bottom},
                                                            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task5_text9_{0}"}
                                                        });
        }
    }

    private void on_change_name()
    {
        hide_current_dialog();
        // Opens the rename dialog with "first" set and hides its close button, so the name has to
        // be confirmed to go on.
        current_dialog = GenericBaseDialog<ChangeNameDialog>.show_dialog(new Hashtable
                                                        {
                                                            {"first", true}
                                                        });
        change_name_dialog = current_dialog as ChangeNameDialog;
        change_name_dialog.close_btn.gameObject.SetActive(false);
        Config.gui_manager.on_dialog_close += on_name_changed;
        StatisticsManager.track_tutorial_step("Step 33 Change Name");
    }

    /// <summary>
    /// Reacts only to the rename dialog closing; other dialog closes leave the subscription in
    /// place.
    /// </summary>
    private void on_name_changed(BaseDialog dlg)
    {
        if (!(dlg is ChangeNameDialog))
        {
            return;
        }

        Config.gui_manager.on_dialog_close -= on_name_changed;
        // Starts the notification manager, which may put up an AlertDialog; if one is current, the
        // next step waits for its close, otherwise it runs at once with null.
        MonoSingleton<NotificationManager>.Instance.init();

        var msg = Config.gui_manager.get_current_dialog() as AlertDialog;
        if (msg)
        {
            msg.on_close += on_notification_inited;
        }
        else
        {
            on_notification_inited(null);
        }

    }

    /// <summary>
    /// Shows the last hint, turns on the quest panel and tries to start quests, then points at the
    /// "build_branch" quest item.
    /// </summary>
    private void on_notification_inited(BaseDialog dlg)
    {
        hide_current_dialog();
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable { {"text", LanguageManager.get_key("tutorial_task5_text11") },
                                                            {"animate", true},
                                                            {"side", UIAnchor.Side.Bottom},
                                                            {"no_lock", true},
                                                            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task5_text10_{0}"}
                                                            });

        Config.gui_manager.quest_panel.gameObject.SetActive(true);
        Config.gui_manager.quest_panel.ItemsEnabled = true;
        QuestManager.try_start_quests();

        var item = Config.gui_manager.quest_panel.GetItemByBranchName("build_branch");

        if (item != null)
        {
            Config.gui_manager.on_dialog_open += on_branch_quest_click;
            TutorialArraowManager.show_arrow_for(item.gameObject, 40, 0, 180);
            TutorialManager.highlight_object(item.gameObject, new Rect(0, 0, 120, 120));
        }
        else
        {
            // With no such branch item, the error is logged and the task ends at once, so the
            // tutorial can still finish.
            Debug.LogError("Quest branch not found!!!");
            end_task();
        }
    }

    /// <summary>
    /// Any dialog opening after the branch arrow appears counts as the click and ends the task.
    /// </summary>
    private void on_branch_quest_click(BaseDialog dialog)
    {
        Config.gui_manager.on_dialog_open -= on_branch_quest_click;

        end_task();
    }

    /// <summary>
    /// Final cleanup: removes hints, arrow and highlight, unlocks camera and field, then reports
    /// completion to TutorialManager.
    /// </summary>
    private void end_task()
    {
        hide_current_dialog();
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        Config.field.unlock_cam();
        Config.field.unlock_field();
        TutorialManager.task_complete(this);

        if (Config.is_dev)
        {
            Config.scene.global_dispatcher.removeEventListener("bt_skip_tutorials_clicked", on_skip_Task5);
        }
    }

    /// <summary>
    /// Dev skip handler: closes the current hint and assigns null to three delegates, which drops
    /// all of their subscribers, not only this task's.
    /// </summary>
    private void on_skip_Task5(SimpleEvent e)
    {
        hide_current_dialog();
        (Config.field.tool as NMoveTool).on_select = null;
        Config.gui_manager.attack_units_panel.on_panel_filled = null;
        Config.gui_manager.attack_units_panel.on_unit_select = null;
    }
}
