/*
 * Developer panel whose buttons trigger cheat commands, account reset, the console, gold grants,
 * purchase repair and deliberate crashes, freezes and errors. Each button is bound by name to a
 * method below, and the server-side cheats go through the shared request queue as cheat_action
 * commands with different action names.
 */
using System;
using System.Collections;

public class DevDialog : GenericBaseDialog<DevDialog> {
	
	public UIButtonMessage btn_reset, btn_new_account, btn_console, btn_lvlup;
	public UIButtonMessage btn_add_gold, btn_fix_google_iab, btn_crash_game, btn_make_error;
	public UIButtonMessage btn_freeze_game, btn_crash_next_startup;
	public UIButtonMessage btn_unlock_pve;
	public UIButtonMessage btn_close;
	
	public static string get_prefab_path() {
		return "Dialogs/DevDialog";
	}
	
	public override void init_dialog (Hashtable prms) {
		// The second argument names the handler method, so renaming a method below needs this
		// string changed too.
		setup_button(btn_reset, "on_reset", "Reset");
		setup_button(btn_new_account, "on_reset_account", "New account");
		setup_button(btn_console, "on_console", "Console");
		setup_button(btn_lvlup, "on_lvlup", "Level up");
		setup_button(btn_add_gold, "on_add_gold", "Add gold");
		setup_button (btn_fix_google_iab, "fix_google_iab", "Fix Google Purchases");
		setup_button(btn_crash_game, "crash_game", "Crash Game");
		setup_button(btn_make_error, "make_error", "Make Error");
		setup_button (btn_freeze_game, "freeze_game", "Freeze game");
		setup_button (btn_crash_next_startup, "crash_game_next", "Crash Game next");
		setup_button (btn_unlock_pve, "unlock_pve", "unlock pve");
		setup_button(btn_close, "close");
	}
	
	void on_reset() {
		Hashtable data = new Hashtable();
		data.Add("title", "Reset");
		data.Add("text", "Do you want to reset current user ?");
		// The reset request is only queued after the user confirms in this alert.
		data.Add("on_ok", new SimpleDelegate(on_reset_confirm));
		
		AlertDialog.show_dialog (data);
	}
	
	void on_reset_confirm() {
		Config.request_queue.add_queued_command ("cheat_action", new Hashtable() {
			{"action", "reset"}
		});
		
		Hashtable data = new Hashtable();
		data.Add("title", "Reset");
		data.Add("text", "Please restart game");
		// The follow-up alert asks for a restart and is passed both the no_ok and no_close flags.
		data.Add("no_ok", true);
		data.Add("no_close", true);
		AlertDialog.show_dialog (data);
	}
	
	void on_reset_account() {
		Config.scene.new_account();
	}
	
	void on_console() {
		ConsoleDialog.show_dialog ();
	}
	
	void on_lvlup() {
		Config.request_queue.add_queued_command ("cheat_action", new Hashtable() {
			{"action", "lvlup"}
		});
	}
	
	void on_add_gold() {
		// Gold goes through the urgent path rather than the queued one the cheats use.
		Config.request_queue.add_urgent_command ("add_gold", new Hashtable() {
			{"key", "gold_6"}
		}, null);
	}

	public override bool animate {
		get {
			return true;
		}
	}

	public void fix_google_iab () {
		MonoSingleton<IAPManager>.Instance.fixPurchases();
	}

	/// <summary>
	/// The crash, freeze and error buttons only forward to ErrorManager; what each one does is
	/// decided there.
	/// </summary>
	void crash_game() {
		MonoSingleton<ErrorManager>.Instance.crash_game();
	}

	void crash_game_next() {
		MonoSingleton<ErrorManager>.Instance.crash_next_startup();
	}

	void freeze_game() {
		MonoSingleton<ErrorManager>.Instance.freeze_game();
	}

	void make_error() {
		MonoSingleton<ErrorManager>.Instance.throw_error();
	}
	
	void unlock_pve() {
		Config.request_queue.add_queued_command("cheat_action", new Hashtable {{"action", "unlock_all_pve"}});
	}
}
