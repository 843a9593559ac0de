/*
 * Shows a localised error message whose only button, like the back action, restores the time scale
 * and reloads the whole game through the social API.
 */
using System.Collections;
using UnityEngine;

public class ErrorDialog : GenericBaseDialog<ErrorDialog> {
	
	public UILabel title;
	public UILabel text;
	public UIButtonMessage refresh_btn;
	
	public static string get_prefab_path() {
		return "Dialogs/ErrorDialog";
	}

	public override void Start () {
		// Places the dialog at z = -20 in place of the base Start behaviour.
		transform.localPosition = new Vector3(0, 0, -20);
	}

	public override void init_dialog (Hashtable param) {
		title.text = LanguageManager.get_key("error_title");
		text.text = LanguageManager.get_key("error_text");
		setup_button(refresh_btn, "on_refresh", LanguageManager.get_key("error_refresh"), "text");
	}
	
	void on_refresh() {
		// the error paused the game (ErrorManager); the reload's preloader runs on scaled time
		Time.timeScale = 1.0f;
		socialapi.DORDAVIOSocApi.reload_game();
	}

	public override void play_open_sound () {
		MonoSingleton<SoundManager>.Instance.play("warning");
	}

	public override void on_back () {
		// Back does not close the dialog; it reloads exactly as the refresh button does.
		Time.timeScale = 1.0f;
		socialapi.DORDAVIOSocApi.reload_game();
	}
}
