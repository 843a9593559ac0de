/*
 * Lets the player set their display name. The field starts with the current name, or the social
 * network first name when the name is "Noname", and non-ASCII characters are removed on every
 * edit. On save the trimmed name is checked against a list of ignored names and a length range. If
 * it passes, a queued "set_name" command is sent, and the dialog closes without waiting for the
 * reply. A "first" flag marks the first naming: an ignored name is then replaced by the social
 * first name instead of being rejected.
 */
using UnityEngine;
using System.Collections;
using socialapi;

public class ChangeNameDialog : GenericBaseDialog<ChangeNameDialog>
{
	public UIButtonMessage close_btn;
	public UIButtonMessage save_btn;
	public UILabel title;
	public UILabel warning;
	public UILabel input_label;
	public UIInput input;

	private bool _first = false;

	public static string get_prefab_path()
	{
		return "Dialogs/ChangeNameDialog";
	}

	public override void Start()
	{
		setup_button(close_btn, "close");
		setup_button(save_btn, "setName", LanguageManager.get_key("change_name_dialog_save"), "text");

		title.text = LanguageManager.get_key("change_name_dialog_title");
		warning.text = LanguageManager.get_key("change_name_dialog_warning");

		input.characterLimit = Config.MAX_PLAYER_NAME_CHARS;
		input_label.text = LanguageManager.get_key("your_name_label");
		input.value = Config.app_user.name != "Noname" ? Config.app_user.name : DORDAVIOSocApi.socApiUser.first_name;
		input.onChange.Add(new EventDelegate(this, "on_input_change"));
	}

	void on_input_change()
	{
		input.value = StringHelper.stripNonASCII(input.value);
	}

	public override void init_dialog(Hashtable param)
	{
		// The warning stays visible only when "show_warning" is present and parses as true;
		// bool.Parse throws on text other than "true" or "false".
		if (param == null || !param.ContainsKey("show_warning") || !bool.Parse(param["show_warning"].ToString()))
			warning.gameObject.SetActive(false);

		// Only the presence of the "first" key matters, not its value.
		if (param != null && param.ContainsKey("first"))
			_first = true;
	}

	public void setName(GameObject sender)
	{
		string new_name = input.value.Trim();

		// IGNORE FOLLOWING NAMES!!
		foreach (var ban in SharedConfig.ignorednames)
		{
			if (new_name.Equals(ban, System.StringComparison.OrdinalIgnoreCase))
			{
				if (_first)
				{
					// USE THE SOCIAL NETWORK FIRST NAME INSTEAD
					new_name = DORDAVIOSocApi.socApiUser.first_name;
					break;
				}
				else
				{
					// Outside the first naming, an ignored name is dropped silently and the dialog
					// stays open.
					return;
				}

			}
		}

		if (string.IsNullOrEmpty(new_name))
		{
			Hashtable param = new Hashtable();
			param.Add("title", LanguageManager.get_key("error"));
			param.Add("text", LanguageManager.get_key("change_name_dialog_empty_name"));
			GenericBaseDialog<AlertDialog>.show_dialog(param);

			return;
		}
		else if (new_name.Length < Config.MIN_PLAYER_NAME_CHARS || new_name.Length > Config.MAX_PLAYER_NAME_CHARS)
		{
			Hashtable param = new Hashtable();
			param.Add("title", LanguageManager.get_key("error"));
			param.Add("text", LanguageManager.get_key("change_name_length_restriction",
				Config.MIN_PLAYER_NAME_CHARS, Config.MAX_PLAYER_NAME_CHARS)
			);
			GenericBaseDialog<AlertDialog>.show_dialog(param);

			return;
		}


		Config.request_queue.add_queued_command("set_name", new Hashtable
		{
			{ "name", new_name.Substring(0, Mathf.Min(new_name.Length, Config.MAX_PLAYER_NAME_CHARS)) },
			{ "first", _first }
		},
		() =>
		{
			// Runs when the command completes: a player in a clan gets the clan record's name set
			// to the user's current name.
			if (Config.app_user.clan_id != 0 && Config.app_user.ClanUser != null)
				Config.app_user.ClanUser.Name = Config.app_user.name;
		});

		close();
	}

	public override bool animate
	{
		get { return true; }
	}
}
