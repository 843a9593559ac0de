/*
 * Runs one scripted tutorial task as a chain of callbacks. It reverts and saves the defence,
 * guides the player to buy and place a storage on a fixed cell and finish building it, then to
 * pick an extractor and buy a worker from the gold shop. Each handler subscribes the next one (a
 * dialog's on_close, gui_manager.on_dialog_open, request_queue or global dispatcher events) and
 * unsubscribes itself, so the order of steps comes from who is listening. current_dialog holds the
 * notify dialog on screen, and most steps hide it before showing the next. The chain ends in
 * end_task, which reports completion to TutorialManager.
 */
using System.Collections;
using UnityEngine;

public class Task4 : TutorialTask {
    /// <summary>
    /// Set by on_worker_dialog_opened or, if that has not run yet, looked up in
    /// on_worker_dialog_inited; later read by on_spice_bought.
    /// </summary>
    GoldsShopDialog golds_shop_dialog;
    /// <summary>
    /// Shop item at index 1 of the gold shop, whose on_buy event moves the task on to
    /// on_spice_bought.
    /// </summary>
    TutorialGoldsDialogItem golds_dialog_item;

    public Task4() {
    }

    /// <summary>
    /// Entry point. It locks the field, starts deploy mode and queues a revert_defence command with
    /// empty units and the current defence string; on_reverted is passed as that command's
    /// callback.
    /// </summary>
    public override void start() {
        // In dev builds a skip button is also listened for; end_task removes that listener under
        // the same check.
        if(Config.is_dev) {
            Config.scene.global_dispatcher.addEventListener("bt_skip_tutorials_clicked", new EventDispatcherDelegate(on_skip_Task4));
        }

        Config.field.lock_field();
        DefenceUnitsManager.start_deploy();
        Config.mode = StageMode.MODE_DEPLOY;

        Config.request_queue.add_queued_command(
            "revert_defence",
            new Hashtable {
                { "units", "" },
                { "defence_units", DefenceUnitsManager.defence_string }
            },
            new SimpleDelegate(on_reverted)
        );
    }

    /// <summary>
    /// Switches to builder mode and shows the first notify, whose closing leads to second_notify,
    /// then saves the defence.
    /// </summary>
    void on_reverted() {
        Config.mode = StageMode.MODE_BUILDER;

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text1")},
            {"on_close", new SimpleDelegate(second_notify)},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text1_{0}"}
        });

        DefenceUnitsManager.save_defence();
    }

    /// <summary>
    /// This notify has no on_close, so the task only advances when the player opens the building
    /// shop from the highlighted shop button.
    /// </summary>
    void second_notify() {
        Config.field.lock_cam();
        hide_current_dialog();

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text2")},
            {"no_lock", true},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text2_{0}"}
        });

        TutorialArraowManager.show_arrow_for(Config.gui_manager.shop_panel.btn_shop.gameObject, 60, 0, 180);
        TutorialManager.highlight_object(Config.gui_manager.shop_panel.btn_shop.gameObject, new Rect(0, 0, 500, 400));
        Config.gui_manager.shop_panel.gameObject.SetActive(true);
        Config.gui_manager.resources_panel.gameObject.SetActive(true);
        // Rebinds the shop button to the tutorial handler name "on_tutorial_shop2" instead of its
        // normal action.
        Config.gui_manager.shop_panel.setup_button(Config.gui_manager.shop_panel.btn_shop, "on_tutorial_shop2", LanguageManager.get_key("hud_btn_shop"), "text");
        Config.gui_manager.on_dialog_open += new OnDialogOpen(on_dialog_opened);
    }

    /// <summary>
    /// Ignores every dialog except BuildingShopDialog. On that one it closes the notify, hides the
    /// shop panel and the dialog's close button, and points at the "storage" item.
    /// </summary>
    void on_dialog_opened(BaseDialog dlg) {
        if(dlg is BuildingShopDialog) {
            current_dialog.close();
            current_dialog = null;

            Config.gui_manager.shop_panel.gameObject.SetActive(false);
            BuildingShopDialog sd = dlg as BuildingShopDialog;
            sd.close_btn.gameObject.SetActive(false);
            BuildingsDialogItem di = sd.get_dialog_item("storage");
            TutorialArraowManager.show_arrow_for(di.gameObject, 112, 0, 180);
            TutorialManager.highlight_object(di.gameObject, new Rect(0, 0, 450, 500));
            Config.gui_manager.on_dialog_open -= new OnDialogOpen(on_dialog_opened);
            dlg.on_close += new BaseDialog.OnCloseDelegate(on_dialog_closed);

            StatisticsManager.track_tutorial_step("Step 20 (shop_storage_init)");
        }
    }

    /// <summary>
    /// Runs when the building shop closes. It moves the tool to cell (28, 21), highlights a 2 by 2
    /// area there and locks building to those coordinates, so the storage can only be placed on
    /// that spot.
    /// </summary>
    void on_dialog_closed(BaseDialog dlg) {
        if(dlg is BuildingShopDialog) {
            dlg.on_close -= new BaseDialog.OnCloseDelegate(on_dialog_closed);

            Config.field.tool.force_move(28, 21);
            TutorialManager.hide_hightlight();
            Config.field.highlight_cell.highlight_cells(28, 21, 2, 2);
            Config.field.lock_build_coords(28, 21, -1);
            TutorialArraowManager.show_arrow_for(Config.field.highlight_cell, 0, 50, -90);
            Vector3 p = Config.field.highlight_cell.transform.position;
            // Only the height of the camera target is replaced; x and z still follow the
            // highlighted cell.
            p.y = 0.5f;
            Config.field_camera.animate_move(p, 1.5f);
            Config.field.unlock_field();
            Config.gui_manager.disable_cancel_btn();
            // Placement is detected through the request queue's "create" event rather than through
            // the tool.
            Config.request_queue.dispatcher.addEventListener("create", new EventDispatcherDelegate(on_storage_build));
        }
    }

    /// <summary>
    /// "create" can fire for other objects, so this returns early, still subscribed, until a
    /// HumanStorageBuildsite object exists on the field.
    /// </summary>
    void on_storage_build(SimpleEvent ev) {
        ObjectBase obj = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanStorageBuildsite").item_name);
        if(obj == null) return;

        StatisticsManager.track_tutorial_step("Step 21 (shop_storage_start)");
        Config.field.unlock_build_coords();
        Config.field.highlight_cell.hide();

        Config.request_queue.dispatcher.removeEventListener("create", new EventDispatcherDelegate(on_storage_build));
        Config.field.lock_field();
        // Simulates a click on the new build site so that its object menu can be opened.
        Config.field.tool.process_click(obj.x, obj.y);

        ObjectMenu menu = (obj as BuildingBase).get_menu();
        // If the click did not open a menu, execute_tool is called on the object and the menu is
        // read again.
        if(menu == null) {
            obj.execute_tool();
            menu = (obj as BuildingBase).get_menu();
        }

        TutorialArraowManager.show_arrow_for(menu.finish_build_btn.gameObject, 0, 50, -90);
        TutorialManager.hide_hightlight();
        TutorialManager.highlight_object(menu.finish_build_btn.gameObject, new Rect(0, 0, 300, 500));

        // Finishing is caught through either "finish_build" or "try_upgrade"; both go to
        // on_storage_end.
        Config.request_queue.dispatcher.addEventListener("finish_build", new EventDispatcherDelegate(on_storage_end));
        Config.request_queue.dispatcher.addEventListener("try_upgrade", new EventDispatcherDelegate(on_storage_end));
    }

    /// <summary>
    /// Returns, still subscribed, until a finished HumanStorage exists on the field. Then it
    /// removes both listeners, so the second event cannot run this step again.
    /// </summary>
    void on_storage_end(SimpleEvent ev) {
        ObjectBase _base = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanStorage").item_name);
        if(_base == null) return;

        StatisticsManager.track_tutorial_step("Step 22 (shop_storage_finish)");
        Config.request_queue.dispatcher.removeEventListener("finish_build", new EventDispatcherDelegate(on_storage_end));
        Config.request_queue.dispatcher.removeEventListener("try_upgrade", new EventDispatcherDelegate(on_storage_end));

        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        hide_current_dialog();

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text3")},
            {"on_close", new SimpleDelegate(on_go_collect_essence)},
            {"animate", true},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text3_{0}"}
        });
    }

    /// <summary>
    /// Enables collecting on every ResourceCollect under game_container, then pans the camera to a
    /// fixed point over 2.0.
    /// </summary>
    void on_go_collect_essence() {
        ResourceCollect[] list = Config.gui_manager.game_container.GetComponentsInChildren<ResourceCollect>();
        foreach(ResourceCollect rc in list) {
            rc.can_collect = true;
        }
        
        Config.field_camera.animate_move(new Vector3(120, 0.4f, 100), 2.0f);
        hide_current_dialog();

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text4")},
            {"no_lock", true},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text4_{0}"}
        });

        ExtractorBase extractor = Config.field.get_object_buy_item_name(ObjectBase.class_baseclass_from_name("HumanExtractor").item_name) as ExtractorBase;
        Config.field.unlock_field();

        (Config.field.tool as NMoveTool).lock_selection(extractor);
        TutorialArraowManager.show_arrow_for(extractor.icon, 0, 50, -90);
        Config.request_queue.dispatcher.addEventListener("pick", new EventDispatcherDelegate(on_pick));

        StatisticsManager.track_tutorial_step("Step 23 (essence_moved)");
    }

    /// <summary>
    /// Stops listening for "pick", lifts the selection restriction and locks the field again.
    /// Closing the text5 notify leads to hire_worker.
    /// </summary>
    void on_pick(SimpleEvent ev) {
        TutorialArraowManager.hide_arrow();
        Config.request_queue.dispatcher.removeEventListener("pick", new EventDispatcherDelegate(on_pick));

        hide_current_dialog();
        GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text5")},
            {"on_close", new SimpleDelegate(hire_worker)},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text5_{0}"}
        });

        (Config.field.tool as NMoveTool).unlock_selection();
        Config.field.lock_field();
    }

    /// <summary>
    /// Shows the top panel with the shield and premium buttons disabled and points at the
    /// buy-worker button, which is rebound to "on_tutorial_shop4".
    /// </summary>
    void hire_worker() {
        Config.field_camera.animate_move(new Vector3(145, 0.7f, 145), 2.0f);
        Config.gui_manager.top_panel.gameObject.SetActive(true);
        Config.gui_manager.top_panel.buy_shield.enabled = false;
        Config.gui_manager.top_panel.buy_premium.enabled = false;

        hide_current_dialog();

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            { "text", LanguageManager.get_key("tutorial_task4_text6") },
            { "no_lock", true },
            { "side", UIAnchor.Side.Bottom},
            { "voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text6_{0}"}
        });

        TutorialArraowManager.show_arrow_for(Config.gui_manager.top_panel.buy_worker.gameObject, 0, -30, 90);
        TutorialManager.highlight_object(Config.gui_manager.top_panel.buy_worker.gameObject, new Rect(0, 0, 500, 400));
        Config.gui_manager.top_panel.setup_button(Config.gui_manager.top_panel.buy_worker, "on_tutorial_shop4");
        // Two listeners are added: one for the gold shop dialog opening and one for its
        // init-complete event; either may run first.
        Config.gui_manager.on_dialog_open += new OnDialogOpen(on_worker_dialog_opened);

        Config.scene.global_dispatcher.addEventListener("gold_shop_dialog_init_complete", new EventDispatcherDelegate(on_worker_dialog_inited));

        StatisticsManager.track_tutorial_step("Step 24 (shop_worker_start)");
    }

    void on_worker_dialog_opened(BaseDialog dlg) {
        if(dlg is GoldsShopDialog) {
            current_dialog.close();
            current_dialog = null;

            golds_shop_dialog = (dlg as GoldsShopDialog);

            Config.gui_manager.on_dialog_open -= new OnDialogOpen(on_worker_dialog_opened);

            TutorialArraowManager.hide_arrow();
            TutorialManager.hide_hightlight();
        }
    }

    /// <summary>
    /// Needs the gold shop to be initialised before its items exist. It uses the dialog captured on
    /// opening, or otherwise the current dialog.
    /// </summary>
    void on_worker_dialog_inited(SimpleEvent e) {
        if(!golds_shop_dialog) golds_shop_dialog = Config.gui_manager.get_current_dialog() as GoldsShopDialog;

        golds_shop_dialog.close_btn.gameObject.SetActive(false);
        golds_dialog_item = golds_shop_dialog.get_shop_item(1) as TutorialGoldsDialogItem;

        // Item 0 is made unclickable so the player first buys item 1; on_spice_bought turns it
        // back on.
        golds_shop_dialog.get_shop_item(0).collider.enabled = false;

        Config.scene.global_dispatcher.removeEventListener("gold_shop_dialog_init_complete", new EventDispatcherDelegate(on_worker_dialog_inited));

        golds_dialog_item.on_buy += new SimpleDelegate(on_spice_bought);

        hide_current_dialog();

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable{
            {"text", LanguageManager.get_key("tutorial_task4_text7")},
            {"no_lock", true},
            {"side", UIAnchor.Side.Bottom},
            {"voice", "dialogs/{0}/tutorial_{0}:f_tutorial_task4_text7_{0}"}
        });

        TutorialArraowManager.show_arrow_for(golds_dialog_item.gameObject, 112, 0, 180);
        TutorialManager.hide_hightlight();
    }

    /// <summary>
    /// Hides the bought item, re-enables item 0 and points at it. It then waits for a confirmation
    /// dialog to open and for the gold shop to close.
    /// </summary>
    void on_spice_bought() {
        golds_dialog_item.gameObject.SetActive(false);
        golds_shop_dialog.get_shop_item(0).collider.enabled = true;

        if(current_dialog != null) {
            current_dialog.close();
            current_dialog = null;
        }

        ShopDialogItem item = golds_shop_dialog.get_shop_item(0);
        TutorialArraowManager.show_arrow_for(item.gameObject, 112, 0, 180);
        TutorialManager.highlight_object(item.gameObject, new Rect(0, 0, 450, 500));

        Config.gui_manager.on_dialog_open += new OnDialogOpen(on_worker_confirm_dialog_opened);
        golds_shop_dialog.on_close += new BaseDialog.OnCloseDelegate(on_worker_dialog_closed);
    }

    /// <summary>
    /// Reacts to the next dialog of any type, removes the highlight once and unsubscribes.
    /// </summary>
    void on_worker_confirm_dialog_opened(BaseDialog dlg) {
        TutorialManager.hide_hightlight();
        Config.gui_manager.on_dialog_open -= new OnDialogOpen(on_worker_confirm_dialog_opened);
    }

    /// <summary>
    /// Only the gold shop closing ends the task. The buy-worker button stays disabled afterwards.
    /// </summary>
    void on_worker_dialog_closed(BaseDialog dlg) {
        if(dlg is GoldsShopDialog) {
            dlg.on_close -= new BaseDialog.OnCloseDelegate(on_worker_dialog_closed);
            Config.gui_manager.top_panel.buy_worker.enabled = false;
            TutorialArraowManager.hide_arrow();

            StatisticsManager.track_tutorial_step("Step 25 (shop_worker_finish)");
            end_task();
        }
    }

    /// <summary>
    /// Hides any notify still open and reports this task as complete.
    /// </summary>
    void end_task() {
        hide_current_dialog();
        TutorialManager.task_complete(this);

        if(Config.is_dev) {
            Config.scene.global_dispatcher.removeEventListener("bt_skip_tutorials_clicked", new EventDispatcherDelegate(on_skip_Task4));
        }
    }

    /// <summary>
    /// Only hides the current notify dialog; it does not remove this task's other listeners.
    /// </summary>
    private void on_skip_Task4(SimpleEvent e) {
        hide_current_dialog();
    }
}
