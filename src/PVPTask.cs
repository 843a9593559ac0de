/*
 * Walks the player through training HumanShoker units at a barracks and then starting a PVP
 * attack, with each step waiting on a GUI or request-queue event before moving on. start either
 * points at the first barracks that is not upgrading, or goes straight to the attack step when
 * there is no room for another HumanShoker. The barracks menu leads to the units shop, then
 * production events, then closing the shop, then the attack dialog, a battle and a return home.
 * unit_dialog and current_dialog are shared across the callbacks, and each step closes the
 * previous notify dialog before showing its own. Every exit path reaches on_end_task, which
 * reports the task finished to TutorialManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class PVPTask : TutorialTask
{
    /// <summary>
    /// Captured in on_train_opened and read by every later shop step; it stays null until a
    /// UnitsShopDialog has opened.
    /// </summary>
    private UnitsShopDialog unit_dialog;
    private DeployRightPanel deploy_panel;

    public PVPTask()
        : base()
    {
       
    }


    /// <summary>
    /// Resets the GUI and the tool, then picks either the training path or the attack path.
    /// </summary>
    public override void start()
    {
        Config.gui_manager.close_all_dialogs();
        TutorialManager.toggle_home_gui(false);
        Config.field.set_tool("none");
        int unitsCapacity = UnitsCapacityManager.get_total_units_capacity();
        // Capacity is rounded down to a multiple of the HumanShoker size, so training is offered
        // only if another HumanShoker fits; e.g. capacity 20, size 3 gives 18, so 15 alive units
        // train and 18 go to attack.
        if (UnitsCapacityManager.get_total_alive_units_size() < unitsCapacity - unitsCapacity % ObjectBase.class_baseclass_from_name("HumanShoker").size)
        {
            List<ObjectBase> list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
            ObjectBase barraks = null;
            // Without a cached barracks list nothing can be trained, so the task ends at once.
            if (list == null)
            {
                on_end_task();
                return;
            }
            // Takes the first barracks that is not upgrading; if every one is upgrading, barraks
            // stays null and the task ends below.
            foreach (ObjectBase building in list)
            {
                if (!(building as BuildingBase).is_upgrading)
                {
                    barraks = building;
                    break;
                }
            }
            if (barraks == null)
            {
                on_end_task();
                return;
            }
            // The camera and the selection are locked so the player can only select this barracks,
            // which is what on_select_barracks waits for.
            Config.field.lock_cam();
            NMoveTool move_tool = Config.field.tool as NMoveTool;
            move_tool.lock_selection(barraks);
            move_tool.on_select += on_select_barracks;
            Vector3 pos = barraks.transform.position;
            // The camera target keeps the building's x and z but uses a fixed height of 0.45.
            pos.y = 0.45f;
            Config.field_camera.animate_move(pos, 2f);
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                    { "text", LanguageManager.get_key("tutorial_pvp_task_text1") },
                    { "animate", true },
                    { "man", true },
                    { "side", UIAnchor.Side.Bottom },
                    { "no_lock", true },
                    { "mirror", true },
                    { "voice", "dialogs/{0}/pvp_task_{0}:male_1_{0}" } });
            TutorialArraowManager.show_arrow_for(barraks.gameObject, 0, 100.0F, -90.0F);
        }
        else 
        {
            // With no room to train, the shop steps are skipped entirely.
            start_attacking(null);
        }
    }

    /// <summary>
    /// Ignores selections that are null or not tagged barraks, so the tutorial waits until the
    /// right building is chosen.
    /// </summary>
    private void on_select_barracks(ObjectBase obj)
    {
        if (obj != null && obj.base_class.tag == "barraks")
        {
            ObjectMenu menu = (obj as BuildingBase).get_menu();
            if(current_dialog != null)
                current_dialog.close();
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                    { "text", LanguageManager.get_key("tutorial_pvp_task_text1") },
                    { "man", true },
                    { "side", UIAnchor.Side.Center },
                    { "no_lock", true },
                    { "mirror", true } });
            // Hiding info, upgrade and boost leaves the train button as the only way forward, and
            // the arrow points at it.
            menu.info_btn.gameObject.SetActive(false);
            menu.upgrade_btn.gameObject.SetActive(false);
            menu.boost_barracks_btn.gameObject.SetActive(false);
            menu.refresh(false);
            TutorialArraowManager.show_arrow_for(menu.train_btn.gameObject, 0, 90.0F, -90.0F);
            Config.field.lock_field();
            // From here every dialog opening goes to on_train_opened until that handler
            // unsubscribes itself.
            Config.gui_manager.on_dialog_open += on_train_opened;
        }
    }

    public void on_train_opened(BaseDialog dlg)
    {
        // Opening the gold shop also raises on_dialog_open, and it must not be taken for the units
        // shop.
        if (Config.gui_manager.get_current_dialog() is GoldsShopDialog)
            return;
        if (dlg is UnitsShopDialog)
        {
            unit_dialog  = dlg as UnitsShopDialog;
            // Each handler is removed before it is added, so re-entering through on_active does
            // not subscribe it twice.
            unit_dialog.on_hide -= on_not_enough_money;
            unit_dialog.on_hide += on_not_enough_money;
            unit_dialog.on_close -= on_units_dialog_closed;
            unit_dialog.on_close += on_units_dialog_closed;
            unit_dialog.next_building_btn.gameObject.SetActive(false);
            unit_dialog.prev_building_btn.gameObject.SetActive(false);
            // If no more HumanShokers are needed, on_unit_buy_end goes straight to the speed-up or
            // finish step.
            if (!unit_dialog.should_order_more(ObjectBase.class_baseclass_from_name("HumanShoker")))
            {
                 TutorialArraowManager.hide_arrow();
                if (current_dialog != null)
                    current_dialog.close();
                on_unit_buy_end(null);
            }
            else
            {
                unit_dialog.close_btn.gameObject.SetActive(false);
                // Stops listening for dialog openings once the shop is found; on_not_enough_money
                // can still bring the flow back here through on_active.
                Config.gui_manager.on_dialog_open -= on_train_opened;
                UnitsShopDialog shop = dlg as  UnitsShopDialog;
                UnitsDialogItem button = shop.get_unit_cell("unit1");
                // Without the unit1 cell there is nothing to point at, so the shop handlers are
                // detached, the home state is restored and the task ends.
                if (button == null)
                {
                    unit_dialog.on_close -= on_units_dialog_closed;
                    unit_dialog.on_hide -= on_not_enough_money;
                    unit_dialog.on_active -= on_train_opened;
                    _on_close(dlg);
                    on_end_task();
                    return;
                }
                
                Config.request_queue.dispatcher.removeEventListener("start_produce", on_unit_buy_end);
                Config.request_queue.dispatcher.addEventListener("start_produce", on_unit_buy_end);
                if (current_dialog != null)
                    current_dialog.close();
                current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                        { "text", LanguageManager.get_key("tutorial_pvp_task_text1") },
                        { "man", true },
                        { "side", UIAnchor.Side.Bottom },
                        { "no_lock", true },
                        { "mirror", true } });
                TutorialArraowManager.show_arrow_for(button.gameObject, 96.0F, 0, 180.0F);
                Config.gui_manager.fullScreenBackground.SetActive(true);
                // Checks the order state at once, since the shop may already hold enough units
                // before any start_produce event arrives.
                on_unit_buy_end(null);
            }
        }
    }

    /// <summary>
    /// Undoes everything the training steps set up: listeners, the hidden home GUI, the tool, and
    /// the field, camera and selection locks.
    /// </summary>
    private void _on_close(BaseDialog dlg)
    {
        Config.request_queue.dispatcher.removeEventListener("start_produce", on_unit_buy_end);
        Config.gui_manager.on_dialog_open -= on_train_opened;
        unit_dialog.show();
        current_dialog.hide();
        Config.gui_manager.close_all_dialogs();
        TutorialManager.toggle_home_gui(true);
        TutorialArraowManager.hide_arrow();
        Config.field.set_tool("nmove");
        Config.field.unlock_field();
        Config.field.unlock_cam();
        (Config.field.tool as NMoveTool).unlock_selection();
    }

    /// <summary>
    /// Runs when the units shop is hidden. It drops the close and hide handlers and re-arms
    /// on_active, so when the shop comes back, on_train_opened attaches them again.
    /// </summary>
    private void on_not_enough_money(BaseDialog dlg)
    {
        if (unit_dialog != null)
            unit_dialog.on_close -= on_units_dialog_closed;
        unit_dialog.on_hide -= on_not_enough_money;
        unit_dialog.on_active -= on_train_opened;
        unit_dialog.on_active += on_train_opened;
        TutorialArraowManager.hide_arrow();
    }

    /// <summary>
    /// Called with null directly and on every start_produce event. While should_order_more is still
    /// true it does nothing and waits for the next production start.
    /// </summary>
    private void on_unit_buy_end(SimpleEvent ev)
    {
        // A null unit_dialog skips the speed-up step and goes straight to on_units_dialog_closed.
        if (unit_dialog == null)
        {
            Config.request_queue.dispatcher.removeEventListener("start_produce", on_unit_buy_end);
            TutorialArraowManager.hide_arrow();
            on_units_dialog_closed(unit_dialog);
            return;
        }
        if (!unit_dialog.should_order_more(ObjectBase.class_baseclass_from_name("HumanShoker")))
        {
            // When production can be sped up, the items are locked and the arrow moves to end_btn,
            // so the player must finish the queue before going on.
            if (unit_dialog.can_speed_up)
            {
                Config.request_queue.dispatcher.removeEventListener("start_produce", on_unit_buy_end);
                unit_dialog.lock_all_items();
                Config.request_queue.dispatcher.addEventListener("finish_produce", on_finish_units);
                // tick is also routed to on_finish_units, so the finish condition is re-checked
                // every tick as well as on finish_produce.
                Config.request_queue.dispatcher.addEventListener("tick", on_finish_units);
                if(current_dialog != null)
                    current_dialog.close();
                current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                        { "text", LanguageManager.get_key("tutorial_pvp_task_text1") },
                        { "man", true },
                        { "side", UIAnchor.Side.Bottom },
                        { "no_lock", true } });
                if (unit_dialog.end_btn != null)
                {
                    TutorialArraowManager.show_arrow_for(unit_dialog.end_btn.gameObject, -95.0F, 0, 0);
                }
                if (Config.gui_manager.fullScreenBackground != null)
                {
                    Config.gui_manager.fullScreenBackground.gameObject.SetActive(true);
                }
            }
            else 
            {
                // With nothing to speed up, the finish step runs immediately.
                on_finish_units(null);
            }
        }
    }

    private void on_finish_units(SimpleEvent ev)
    {
        // Finishes once the factory stops producing or speed-up is no longer possible; otherwise
        // it keeps waiting on the next tick or finish_produce.
        if (!unit_dialog.factory.producing || !unit_dialog.can_speed_up)
        {
            Config.request_queue.dispatcher.removeEventListener("finish_produce", on_finish_units);
            Config.request_queue.dispatcher.removeEventListener("tick", on_finish_units);
            TutorialArraowManager.hide_arrow();
            if (current_dialog != null)
                current_dialog.close();
            // on_units_dialog_closed is subscribed to this dialog's on_close, which leads from
            // here to the attack step.
            unit_dialog.close();
        }
    }

    /// <summary>
    /// Restores the home state, detaches itself and then starts the attack step.
    /// </summary>
    private void on_units_dialog_closed(BaseDialog dlg)
    {
        _on_close(dlg);
        if (unit_dialog != null)
            unit_dialog.on_close -= on_units_dialog_closed;
        start_attacking(null);
    }

    /// <summary>
    /// Shows only the attack button on the bottom-right panel and routes its press to
    /// on_pvp_task_attack while the tutorial is running.
    /// </summary>
    private void start_attacking(SimpleEvent ev)
    {
        TutorialManager.toggle_home_gui(false);
        Config.field.lock_field();
        Config.request_queue.dispatcher.removeEventListener("start_attack", start_attacking);
        Config.gui_manager.bottom_right_panel.gameObject.SetActive(true);
        Config.gui_manager.bottom_right_panel.btn_attack.gameObject.SetActive(true);
        Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.btn_daily_quests.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.label_tournament.gameObject.SetActive(false);
        Config.gui_manager.bottom_right_panel.setup_button(Config.gui_manager.bottom_right_panel.btn_attack, "on_pvp_task_attack");
        // on_attack_dialog_opened ignores every dialog except AttackDialog.
        Config.gui_manager.on_dialog_open += on_attack_dialog_opened;

        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                { "text", LanguageManager.get_key("tutorial_pvp_task_text3") },
                { "animate", true },
                { "man", true },
                { "side", UIAnchor.Side.Bottom },
                { "no_lock", true },
                { "voice", "dialogs/{0}/pvp_task_{0}:male_2_{0}" } });

        TutorialArraowManager.show_arrow_for(Config.gui_manager.bottom_right_panel.btn_attack.gameObject, -57.0F, 0.0F,  0.0F);
    }

    /// <summary>
    /// Once the attack dialog opens, the hidden panel buttons come back and the attack button goes
    /// back to on_attack, so later presses behave normally.
    /// </summary>
    private void on_attack_dialog_opened(BaseDialog dlg)
    {
        if (dlg is AttackDialog)
        {
            Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive(true);
            Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive(true);
            Config.gui_manager.bottom_right_panel.label_tournament.gameObject.SetActive(true);
            Config.gui_manager.bottom_right_panel.btn_daily_quests.show();
            Config.gui_manager.on_dialog_open -= on_attack_dialog_opened;
            Config.gui_manager.bottom_right_panel.setup_button(Config.gui_manager.bottom_right_panel.btn_attack, "on_attack");
            AttackDialog attackDlg =dlg as AttackDialog;
            // With no close button, the only way on is the find-user control the arrow points at.
            attackDlg.close_btn.gameObject.SetActive(false);
            TutorialArraowManager.show_arrow_for(attackDlg.find_user.gameObject, -150.0F, 0, 0);
            // Both the random-user and the fake-user request lead to the same battle step.
            Config.request_queue.dispatcher.addEventListener("get_random_user", on_start_pvp);
            Config.request_queue.dispatcher.addEventListener("get_fake_pvp_user", on_start_pvp);

        }
    }

    /// <summary>
    /// Acts only when Config.is_player_user() is false; events that arrive while it is true leave
    /// the listeners in place.
    /// </summary>
    private void on_start_pvp(SimpleEvent ev)
    {
        if (!Config.is_player_user())
        {
            Config.request_queue.dispatcher.removeEventListener("get_random_user", on_start_pvp);
            Config.request_queue.dispatcher.removeEventListener("get_fake_pvp_user", on_start_pvp);
            TutorialArraowManager.hide_arrow();
            Config.gui_manager.close_all_dialogs();
            TutorialManager.toggle_home_gui(false);
            TutorialManager.toggle_battle_gui(true);
            
            Config.field.unlock_cam();
            Config.field.unlock_field();

            if(current_dialog !=null)
                current_dialog.close();
            Config.request_queue.dispatcher.addEventListener("return_home", on_return_home);
            
            // Calls the base Unlock before the battle; on_return_home calls Lock again.
            Unlock();
        }
    }

    /// <summary>
    /// Acts on return_home only when Config.is_player_user() is true, then leaves the final message
    /// on screen.
    /// </summary>
    private void on_return_home(SimpleEvent ev)
    {
        if (Config.is_player_user())
        {
            Lock();
            Config.request_queue.dispatcher.removeEventListener("return_home", on_return_home);
            TutorialManager.toggle_battle_gui(false);
            // Closing this last notify dialog calls on_end_task, which finishes the task.
            current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable() { 
                    { "text", LanguageManager.get_key("tutorial_pvp_task_text4") },
                    { "animate", true },
                    { "man", true },
                    { "side", UIAnchor.Side.Bottom },
                    { "on_close", new SimpleDelegate(on_end_task) },
                    { "voice", "dialogs/{0}/pvp_task_{0}:male_3_{0}" } });
        }
    }

    /// <summary>
    /// The common exit for both the early aborts and the normal end: it restores the home GUI,
    /// closes any open notify dialog and reports this task as ended.
    /// </summary>
    private void on_end_task()
    {
        TutorialManager.toggle_home_gui(true);
        if (current_dialog != null)
            current_dialog.close();
        TutorialManager.end_single_task(this);
    }
}
