/*
 * Runs the drop-box opening sequence. Start finds the DropObjectGui and shows a one-time tutorial
 * if the player has not seen it. It then takes the last dropped scroll and flies the box into the
 * dialog. The open button plays the open animation, an explosion follows 2.2 seconds later, and
 * the dropped item's icon 1.2 seconds after that. The same button is then rewired to close.
 * Closing calls the caller's on_close only while connected.
 */
using System.Collections;
using UnityEngine;

public class OpenBoxDialog : GenericBaseDialog<OpenBoxDialog>
{
	public static string get_prefab_path ()
	{
		return "Dialogs/OpenBoxDialog";
	}
	
	public Transform box_anchor;
	public UIButtonMessage open_btn;
	
	public GameObject explosion;
	public IconInstaller drop_icon;

	private Baseclass _dropped_bc;
	private DropObjectGui _drop_object;
	private SimpleDelegate _on_close;

	private bool tutor_active = false;
	private BaseDialog _notify_dialog;

	public override void init_dialog (System.Collections.Hashtable param)
	{
		setup_button(open_btn, "on_open_box");
		// close invokes this without a null check, so callers must pass a SimpleDelegate under
		// on_close.
		_on_close = param["on_close"] as SimpleDelegate;
	}

	public override void Start ()
	{
		base.Start ();

		Config.gui_manager.attack_units_panel.disable_all_items();
		// The box is looked for under the attack panel's box_anchor first, then anywhere under the
		// GUI manager. If none is found, the dialog closes at once.
		_drop_object = Config.gui_manager.attack_units_panel.box_anchor.GetComponentInChildren<DropObjectGui> ();
		if (_drop_object == null) {
			_drop_object = Config.gui_manager.GetComponentInChildren<DropObjectGui> ();
		}
		if (_drop_object == null) {
			close();
			return;
		}

		// The tutorial bit is set locally in the same step that queues the update, so the tutorial
		// shows only once even before the request completes.
		if ((Config.app_user.tutorial_flag & SharedConfig.tutorial_open_drop_box) == 0) {
			Config.request_queue.add_queued_command ("update_tutorial_flag", 
			                                         new Hashtable { {"tutorial_flag", "tutorial_open_drop_box"}});
			Config.gui_manager.attack_units_panel.cachedGameObject.SetActive(false);

			Config.app_user.tutorial_flag = Config.app_user.tutorial_flag | SharedConfig.tutorial_open_drop_box;
			// The notify dialog has no ok button because of no_lock, so on_open_box closes it
			// itself.
			_notify_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new Hashtable () {
				{"text", LanguageManager.get_key("open_box_tutorial")},
				{"animate", true},
				{"man", true},
				{"voice", "dialogs/{0}/other_{0}:open_box_tutorial_{0}"},
				{"no_lock", true},
				{"side", UIAnchor.Side.Bottom}
			});
			TutorialArraowManager.show_arrow_for(_drop_object.cachedGameObject, 40, 0, 180);
			tutor_active = true;
		}
		
		// With no dropped scroll, the box object and the dialog close and nothing is opened.
		if (Singleton<ScrollManager>.Instance.dropped_scrolls.Count > 0) {
			_dropped_bc = Singleton<ScrollManager>.Instance.dropped_scrolls[Singleton<ScrollManager>.Instance.dropped_scrolls.Count - 1];
		} else {
			_drop_object.close();
			close();
			return;
		}
		
		_drop_object.fly_to_box_dialog(this);
	}

	private void on_open_box()
	{
		if(tutor_active) {
			_notify_dialog.close();
			TutorialArraowManager.hide_arrow();
		}
		open_btn.gameObject.SetActive(false);
		_drop_object.play_open_animation();
		// Invoke looks up explode and show_drop by name, so renaming either method silently breaks
		// the sequence.
		Invoke("explode", 1f + 1.2f);
	}

	private void explode()
	{
		explosion.SetActive(true);
		MonoSingleton<SoundManager>.Instance.play("box_turn");
		Invoke ("show_drop", 1.2f);
	}

	private void show_drop()
	{
		open_btn.gameObject.SetActive(true);
		// The same button now closes the dialog instead of opening the box.
		setup_button(open_btn, "close");
		
		_drop_object.close();
		drop_icon.IconScale = new Vector2(180, 180);
		drop_icon.SetupIcon(_dropped_bc.shop_icon, null);
		if (tutor_active)
		{
			TutorialArraowManager.show_arrow_for(drop_icon.gameObject, -70, 0, 0);
		}
	}

	public override void close ()
	{
		// The _closed check stops on_close from running twice. When offline, on_close is skipped.
		if (!_closed && Config.is_connected)
			_on_close();

		base.close ();
	}
}
