/*
 * Runs the first tutorial step as a chain of callbacks. start hides most panels, locks the field
 * and shows a notice whose closing calls second_notify, which reveals the shop button and listens
 * for any dialog opening. When the building shop opens, that listener is swapped for a close
 * listener on the shop. Closing the shop points the build tool at a fixed cell and waits for a
 * "create" request event. Each handler removes its own listener only once its check passes, so
 * unrelated dialogs or events leave the chain waiting, and the last step reports the task
 * complete.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// Parameterless callback type, used here to hand second_notify to the first notice as its close
/// action.
/// </summary>
public delegate void SimpleDelegate();

public class Task1: TutorialTask
{

	public override void start()
	{
		Config.gui_manager.player_panel.gameObject.SetActive(false);
		Config.gui_manager.top_panel.gameObject.SetActive(false);
		Config.gui_manager.bottom_right_panel.gameObject.SetActive(false);
		Config.gui_manager.chat_panel.gameObject.SetActive(false);
		Config.gui_manager.quest_panel.gameObject.SetActive(false);
		foreach (int item_id in SharedConfig.tutorial_exludes_unit_ids)
		{
			ItemsManager.AddIgnoredItem(item_id);
		}

			Config.field.lock_field();
			// Only this notice carries an on_close callback, so the player moves on by closing it;
			// the later notices set no_lock and are replaced when game events arrive.
			current_dialog = NotifyDialog.show_dialog(new Hashtable()
					{
					{"text",LanguageManager.get_key("tutorial_task1_text1")},
					{"on_close",new SimpleDelegate(second_notify)},
					{"animate",true},
					{"voice","dialogs/{0}/tutorial_{0}:f_tutorial_task1_text1_{0}"},
					{"side",UIAnchor.Side.Bottom},
					});
		StatisticsManager.track_tutorial_step("Step 7 (base_init_finish)");
	}
	
	private void second_notify()
	{
		Config.field.lock_cam();
		Config.gui_manager.player_panel.btn_tops.gameObject.SetActive(false);
		Config.gui_manager.shop_panel.btn_achievments.gameObject.SetActive(false);
		Config.gui_manager.shop_panel.btn_inventory.gameObject.SetActive(false);
		Config.gui_manager.shop_panel.label_inventory.gameObject.SetActive(false);
		Config.gui_manager.shop_panel.gameObject.SetActive(true);
		Config.gui_manager.resources_panel.gameObject.SetActive(true);
		// The shop button is rebound to the "on_tutorial_shop" action while the other shop panel
		// buttons stay hidden.
		Config.gui_manager.shop_panel.setup_button(Config.gui_manager.shop_panel.btn_shop,"on_tutorial_shop");
		
		// Called before current_dialog is reassigned below, while it still refers to the first
		// notice.
		hide_current_dialog();

		
		current_dialog = NotifyDialog.show_dialog(new Hashtable()
   					 {
				{"text",LanguageManager.get_key("tutorial_task1_text2")},
				{"no_lock",true},
    						{"voice","dialogs/{0}/tutorial_{0}:f_tutorial_task1_text2_{0}"},
					{"side",UIAnchor.Side.Bottom},
   					 });

		TutorialArraowManager.show_arrow_for(Config.gui_manager.shop_panel.btn_shop.gameObject,
		                                     60,
		                                     0,
		                                     180);
		TutorialManager.highlight_object(Config.gui_manager.shop_panel.btn_shop.gameObject, new Rect(0,0,500,400));
	
		// This listener stays attached until on_dialog_opened sees the building shop.
		Config.gui_manager.on_dialog_open += on_dialog_opened;

	
	}


	private void on_dialog_opened(BaseDialog dlg)
	{

		// Any other dialog is ignored and the listener stays attached, so the step waits for the
		// shop.
		if (dlg is BuildingShopDialog)
		{

			Config.gui_manager.shop_panel.gameObject.SetActive(false);

			hide_current_dialog();
			BuildingShopDialog real_dlg = dlg as BuildingShopDialog;
			real_dlg.close_btn.gameObject.SetActive(false);
			BuildingsDialogItem item = real_dlg.get_dialog_item("turret1");
			TutorialArraowManager.show_arrow_for(item.gameObject,
					                                     112,
					                                     0,
					                                     180);
			TutorialManager.highlight_object(item.gameObject, new Rect(0,0,450,500));

			// The global open listener is swapped for a close listener on this shop dialog, so
			// closing it moves the tutorial on.
			Config.gui_manager.on_dialog_open -= on_dialog_opened;
			dlg.on_close+= on_dialog_closed;
			StatisticsManager.track_tutorial_step("Step 8 (shop_init)");
		}
	}


	private void on_dialog_closed(BaseDialog dlg)
	{
		if (dlg is BuildingShopDialog)
		{
			dlg.on_close-= on_dialog_closed;
			// The tool, the 2x2 cell highlight and the build lock all use the same cell (30,25),
			// keeping the guided placement on that spot.
			Config.field.tool.force_move(30,25);
			TutorialManager.hide_hightlight();
			Config.field.unlock_field();
			Config.field.highlight_cell.highlight_cells(30,25, 2, 2);

			Config.field.lock_build_coords(30,25, -1);

			Vector3 to_jump = Config.field.highlight_cell.transform.position;
			// Only the x and z of the highlighted cell are used; the camera target height is fixed
			// at 0.5.
			to_jump.y = 0.5f;

			Config.field_camera.animate_move(to_jump, 1.5f);
			Config.gui_manager.disable_cancel_btn();
			hide_current_dialog();

			current_dialog = NotifyDialog.show_dialog(new Hashtable()
  					 {
				{"text",LanguageManager.get_key("tutorial_task1_text3")},
				{"no_lock",true},
				{"voice","dialogs/{0}/tutorial_{0}:f_tutorial_task1_text3_{0}"},
				{"side",UIAnchor.Side.Bottom},
 					 });
			TutorialArraowManager.show_arrow_for(Config.field.highlight_cell,
					                                     0,
					                                     50,
					                                     -90);
			StatisticsManager.track_tutorial_step("Step 9 (shop_turret_bought)");
			// Every "create" event reaches on_turret_build, which checks for the turret build site
			// itself.
			Config.request_queue.dispatcher.addEventListener("create", on_turret_build);


		}
	}

	private void on_turret_build(SimpleEvent ev)
	{
		ObjectBase bulding;


		bulding = Config.field.get_object_buy_item_name(
			ObjectBase.class_baseclass_from_name("HumanGunTurretBuildsite").item_name);
		// No build site on the field yet, so the listener stays attached for the next "create"
		// event.
		if (bulding == null)
			return;
		
		Config.request_queue.dispatcher.removeEventListener("create", on_turret_build);
		
		StatisticsManager.track_tutorial_step("Step 10 (shop_turret_deployed)");

		hide_current_dialog();
		Config.field.highlight_cell.hide();
		Config.field.unlock_build_coords();
		Config.field.lock_field();
		Config.field.tool.process_click(bulding.x, bulding.y);
		
		ObjectMenu menu = (bulding as BuildingBase).get_menu();
		// If clicking the build site did not open its menu, execute_tool is run and the menu is
		// fetched again.
		if (menu == null)
		{
			bulding.execute_tool();
			menu = (bulding as BuildingBase).get_menu();
		}
		
		TutorialManager.highlight_object(menu.finish_build_btn.gameObject, new Rect(0,0,300,500));
		
		current_dialog = NotifyDialog.show_dialog(new Hashtable()
     							 {
				{"text",LanguageManager.get_key("tutorial_task1_text4")},
				{"voice","dialogs/{0}/tutorial_{0}:f_tutorial_task1_text4_{0}"},
				{"no_lock",true},
     							 });
		TutorialArraowManager.show_arrow_for(menu.finish_build_btn.gameObject,
		                                     0,
		                                     50,
		                                     -90);


		// Both events go to on_turret_end, which checks that a finished turret exists on the field
		// before it moves on.
		Config.request_queue.dispatcher.addEventListener("finish_build",on_turret_end);
		Config.request_queue.dispatcher.addEventListener("try_upgrade",on_turret_end);
	}

	private void on_turret_end(SimpleEvent ev)
	{
		ObjectBase building = Config.field.get_object_buy_item_name(
			ObjectBase.class_baseclass_from_name("HumanGunTurret").item_name);
		if (building == null)
			return;
		
		// Both listeners are removed together so that neither event can run the final step a
		// second time.
		Config.request_queue.dispatcher.removeEventListener("finish_build",on_turret_end);
		Config.request_queue.dispatcher.removeEventListener("try_upgrade",on_turret_end);
		
		StatisticsManager.track_tutorial_step("Step 11 (shop_turret_finished)");
		Config.field.set_tool("none");
		hide_current_dialog();
		TutorialArraowManager.hide_arrow();
		TutorialManager.hide_hightlight();
		// Called last, after the tool, dialog, arrow and highlight have been cleared.
		TutorialManager.task_complete(this);

	}

}
