/*
 * Shows a dialog that sends the player to the iOS or Android game page. The checkbox is stored
 * inverted in the "mobile_action_show" setting: checking it saves false.
 */
using System.Collections;
using UnityEngine;

public class MobileActionDialog : GenericBaseDialog<MobileActionDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage go_ios_btn;
	public UIButtonMessage go_android_btn;
	public UIToggle show_checkbox;
	public UILabel title;
	public UILabel description;
	public UILabel checkbox_text;
	public UILabel reward_text;

	public static string get_prefab_path()
	{
		return "Dialogs/MobileActionDialog";
	}

	public override void init_dialog(Hashtable param)
	{
		base.init_dialog(param);
		setup_button(close_btn, "close");
		title.text							= 	LanguageManager.get_key("mobile_action_dialog_title");
		description.text					= 	LanguageManager.get_key("mobile_action_dialog_description");
		checkbox_text.text					= 	LanguageManager.get_key("mobile_action_dialog_checkbox");
		// The value is set before the change handler is added below, so loading the setting does
		// not write it back.
		show_checkbox.value					= 	!SettingsManager.read_bool("mobile_action_show", true);
		setup_button(go_ios_btn, "go_ios", 		LanguageManager.get_key("mobile_action_dialog_ios_btn_text"), "text");
		setup_button(go_android_btn, "go_android", LanguageManager.get_key("mobile_action_dialog_ios_btn_text"), "text");
		update_button_text(go_ios_btn, 		LanguageManager.get_key("mobile_action_dialog_ios_btn_text2"), "text2");
		update_button_text(go_android_btn, 	LanguageManager.get_key("mobile_action_dialog_android_btn_text2"), "text2");
		
		// show_toggle is bound by method name, so renaming it would stop the checkbox from saving.
		EventDelegate del = new EventDelegate();
		del.target							= 	this;
		del.methodName						= 	"show_toggle";
		EventDelegate.Add(show_checkbox.onChange, del);

	}

	void show_toggle()
	{
		SettingsManager.write_bool("mobile_action_show", !show_checkbox.value);
	}

	void go_ios()
	{
	    // Opens the store page, then closes the dialog.
	    socialapi.DORDAVIOSocApi.go_url(SharedConfig.ios_game_url);
		close();
	}

	void go_android()
	{
	    socialapi.DORDAVIOSocApi.go_url(SharedConfig.android_game_url);
		close();
	}
}
