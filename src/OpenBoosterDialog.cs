/*
 * Plays a full-screen booster-opening scene. init_dialog instantiates the booster's 3D prefab
 * inactive, starts loading it and registers two event listeners. When loading finishes, a queued
 * fake_command's callback activates the booster and clears is_loading. The open_booster event
 * hides the close button. all_booster_items_opened reveals the scrolls button, which closes all
 * dialogs and hands control to ScrollManager.
 */
using UnityEngine;

public class OpenBoosterDialog : GenericBaseDialog<OpenBoosterDialog>
{
	public UIButtonMessage clost_btn;
	public UIButtonMessage get_scrolls_btn;
	public UILabel title;
	public UILabel scrolls_btn_label;
	private GameObject booster_go;
	
	private Prefab booster_prefab;

	public static string get_prefab_path()
	{
		return "Dialogs/OpenBoosterDialog";
	}

	public override void init_dialog (System.Collections.Hashtable param)
	{
		base.init_dialog(param);
		// baseclass must be a Baseclass. Its _prefab_path parameter names the booster prefab, and
		// its name becomes the title.
		var bc = param["baseclass"] as Baseclass;

		title.text = bc.name;

		is_loading = true;
		string prefab_path = bc.get_param<string>("_prefab_path");
		booster_go = ResourcesManager.GetInstatinatedPrefab(prefab_path);
		booster_prefab = booster_go.GetComponent<Prefab>();
		booster_prefab.on_load += on_booster_loaded;
		// The booster stays inactive while its assets load, until on_ready or the scrolls button
		// activates it.
		booster_go.SetActive(false);
		booster_prefab.load_all();

		var booster_script = booster_go.GetComponent<ScrollsBoosterAnimation>();
		booster_script.init_3d(bc);
		
		setup_button(clost_btn, "close");
		setup_button(get_scrolls_btn, "on_scroll_btn");
		scrolls_btn_label.text = LanguageManager.get_key("booster_button_label");

		Config.request_queue.dispatcher.addEventListener("open_booster", booster_opened);
		Config.scene.global_dispatcher.addEventListener("all_booster_items_opened", show_button);
	}

	void show_button (SimpleEvent ev)
	{
		// Each listener removes itself on its first call. close removes both again in case an
		// event never fired.
		Config.scene.global_dispatcher.removeEventListener("all_booster_items_opened", show_button);
		get_scrolls_btn.gameObject.SetActive(true);
	}

	void on_booster_loaded ()
	{
		// The loaded booster is not shown here. It waits for the queued command's callback.
		Config.request_queue.add_queued_command("fake_command", null, on_ready);
	}
	
	void on_ready ()
	{
		booster_go.SetActive(true);
		is_loading = false;
	}
	
	private void on_scroll_btn()
	{
		booster_go.SetActive(true);

		Singleton<ScrollManager>.Instance.booster_active = false;

		Config.gui_manager.close_all_dialogs();
		Singleton<ScrollManager>.Instance.check_scrolls(true);
	}

	public override void close ()
	{
		if(!_closed) {
			// Prefab cleanup runs only on the first close. Listener removal and base.close run on
			// every call.
			booster_prefab.on_load -= on_booster_loaded;
			if(booster_go != null) {
				Destroy(booster_go);
			}
		}
		Config.request_queue.dispatcher.removeEventListener("open_booster", booster_opened);
		Config.scene.global_dispatcher.removeEventListener("all_booster_items_opened", show_button);
		base.close ();
	}

	void booster_opened (SimpleEvent e)
	{
		Config.request_queue.dispatcher.removeEventListener("open_booster", booster_opened);
		clost_btn.gameObject.SetActive(false);
	}

	public override bool IsFullScreen {
		get {
			return true;
		}
	}
}
