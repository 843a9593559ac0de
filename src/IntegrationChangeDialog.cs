/*
 * Asks the user to choose between two bases, the current account shown in base1 and another one in
 * base2, then runs the caller's accept or reject callback. init_dialog reads the callbacks, the
 * dialog type and the integration name from the parameters. It builds a Hashtable for each side
 * and picks the button and description text keys by type, then fills both items and wires the
 * buttons.
 */
using UnityEngine;
using System.Collections;

public class IntegrationChangeDialog : GenericBaseDialog<IntegrationChangeDialog>
{
	public enum IntegrationDialogType
	{
		CHANGE_BASE,
		CHANGE_BASE_AND_DELETE,
		CHANGE_AND_START_NEW
	};

	public UILabel              title;
	public UILabel              description_label;

	public UIButtonMessage      accept_btn;
	public UIButtonMessage      reject_btn;

	public IntegrationChangeDialogItem base1;
	public IntegrationChangeDialogItem base2;

	private SimpleDelegate      _on_accept;
	private SimpleDelegate      _on_reject;

	public static string get_prefab_path()
	{
		return "Dialogs/IntegrationChangeDialog";
	}

	public override void Start()
	{
		base.Start();

		title.text = LanguageManager.get_key("integration_change_title");
	}

	public override void init_dialog(Hashtable param)
	{
		base.init_dialog(param);

		if (param.ContainsKey ("on_accept"))
			_on_accept = param["on_accept"] as SimpleDelegate;
		
		if (param.ContainsKey ("on_reject"))
			_on_reject = param["on_reject"] as SimpleDelegate;

		// The type must be stored as a boxed int, because it is unboxed to int before the enum
		// cast.
		IntegrationDialogType dialog_type 	= (IntegrationDialogType) (int) param["type"];
		string				  integration 	= param["integration_type"].ToString();
		string                friend_name   = LanguageManager.get_key("integration_type_"+integration);

		// These locals share names with the base1 and base2 fields, which is why the fields are
		// reached through this further down.
		Hashtable base1   = new Hashtable(){
			{"name", 		Config.app_user.display_name},
			{"level", 		Config.app_user.level},
			{"hq_level", 	Config.app_user.hq_level},
			{"money", 		Config.app_user.money},
			{"gold", 		Config.app_user.gold},
		};

		Hashtable base2   = param.ContainsKey("base2") ? param["base2"] as Hashtable : null;

		// When no base2 is supplied, the other side is built from the social API user's first name
		// with fixed level, money and gold values.
		if (base2 == null)
		{
			base2 = new Hashtable () {
				{ "name", socialapi.DORDAVIOSocApi.socApiUser.first_name},
				{ "level", 1},
				{ "hq_level", 1},
				{ "money", 2000},
				{ "gold", 500},
			};
		}

		string key_accept = string.Empty;
		string key_reject = string.Empty;

		switch (dialog_type) 
		{
			case IntegrationDialogType.CHANGE_BASE:
			key_accept = "integration_change_accept";
			key_reject = "integration_change_reject";
			description_label.text = LanguageManager.get_key("integration_change_simple", friend_name);
			break;
			case IntegrationDialogType.CHANGE_BASE_AND_DELETE:
			key_accept = "integration_change_accept_will_delete";
			key_reject = "integration_change_reject_will_delete";
			// Only this type flags the current base as deleted in the hash that base1 receives.
			base1["deleted"] = true;
			description_label.text = LanguageManager.get_key("integration_change_simple_delete", friend_name);
			break;
			case IntegrationDialogType.CHANGE_AND_START_NEW:
			key_accept = "integration_change_accept_new_game";
			key_reject = "integration_change_reject_new_game";
			description_label.text = LanguageManager.get_key("integration_change_simple_new_game", friend_name);
			break;
		}

		this.base1.from_hash(base1);
		this.base2.from_hash(base2);

		setup_button(accept_btn, "on_accept", 	LanguageManager.get_key(key_accept), 	"text");
		setup_button(reject_btn, "on_reject", 	LanguageManager.get_key(key_reject), 	"text");
	}

	private void on_accept()
	{
		// The dialog closes before the callback runs, and a null callback is skipped.
		close();

		if (_on_accept != null)
			_on_accept();
	}

	private void on_reject()
	{
		close();

		if (_on_reject != null)
			_on_reject();
	}
}
