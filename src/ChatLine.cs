using System.Collections;
using UnityEngine;

/// <summary>
/// One chat post. A clan help request (a post with "capacity") also collects the donations made
/// to it and offers a donate button until it is full or superseded.
/// </summary>
public class ChatLine : BaseGuiElement
{
	public UILabel player_name;
	public UILabel text;
	public UILabel help_label;
	public UIButtonMessage name_btn;
	public UIButtonMessage help_btn;
	public float margin = 30f;

	public string user_id;
	public int clan_id;
	public int post_id;
	public bool is_help;
	// Donor user id -> list of [item_id, level, size].
	public Hashtable donate_data = new Hashtable();

	private int _capacity;
	private int _current_capacity;
	private bool _outdated;

	public float height
	{
		get { return text.height + margin; }
	}

	public int capacity_avaliable
	{
		get
		{
			int donated = 0;
			foreach (DictionaryEntry entry in donate_data)
				foreach (ArrayList d in (ArrayList)entry.Value)
					donated += (int)d[2];
			return _capacity - _current_capacity - donated;
		}
	}

	public bool is_full_or_old
	{
		get { return is_help && (_outdated || capacity_avaliable <= 0); }
	}

	public void from_hash(Hashtable data)
	{
		user_id = data["user_id"].ToString();
		post_id = RtsHash.get_parse_int(data, "post_id", 0);
		clan_id = RtsHash.get_parse_int(data, "clan_id", 0);
		player_name.text = data.get_string("name", user_id);
		is_help = data.ContainsKey("capacity");

		string type = data.get_string("type", string.Empty);
		string message = data.get_string("text", string.Empty);
		if (type == "clan_action" || type == "share_replay")
		{
			Hashtable info = message.hashtableFromJson();
			message = info == null ? string.Empty
				: type == "share_replay" ? info.get_string("title", string.Empty)
				: LanguageManager.get_key("chat_" + info.get_string("type", string.Empty));
		}
		text.text = message;

		setup_button(name_btn, "on_name_click");
		if (is_help)
		{
			_capacity = RtsHash.get_parse_int(data, "capacity", 0);
			_current_capacity = RtsHash.get_parse_int(data, "current_capacity", 0);
			setup_button(help_btn, "on_donate", LanguageManager.get_key("chat_donate"), "text");
		}
		check_help_btn(false);
	}

	/// <summary>
	/// A donation event for this post.
	/// </summary>
	public void add_event(Hashtable data, bool is_old)
	{
		if (!data.ContainsKey("item_id"))
			return;

		string donor = data["user_id"].ToString();
		int item_id = RtsHash.get_parse_int(data, "item_id", 0);
		Baseclass unit = DataListBase<ObjectsList, Baseclass>.get_by_id(item_id);
		ArrayList entry = new ArrayList { item_id, RtsHash.get_parse_int(data, "level", 0),
			RtsHash.get_parse_int(data, "size", unit != null ? unit.size : 1) };

		if (!donate_data.ContainsKey(donor))
			donate_data[donor] = new ArrayList();
		((ArrayList)donate_data[donor]).Add(entry);
		check_help_btn(false);
	}

	public bool can_donate(Baseclass unit_bc)
	{
		if (!is_help || is_full_or_old || user_id == Config.app_user.user_id || capacity_avaliable < unit_bc.size)
			return false;
		ArrayList mine = donate_data[Config.app_user.user_id] as ArrayList;
		return mine == null || mine.Count < SharedConfig.max_donate_cnt;
	}

	/// <summary>
	/// outdated: a newer request of the same user came, or the user left the clan.
	/// </summary>
	public void check_help_btn(bool outdated)
	{
		if (outdated)
			_outdated = true;

		help_btn.gameObject.SetActive(is_help && !is_full_or_old && user_id != Config.app_user.user_id);
		help_label.gameObject.SetActive(is_help);
		if (is_help)
			help_label.text = (_capacity - capacity_avaliable) + "/" + _capacity;
	}

	void on_donate()
	{
		GenericBaseDialog<DonateDialog>.show_dialog(new Hashtable { { "post_id", post_id }, { "chat_line", this } });
	}

	void on_name_click()
	{
		if (user_id == Config.app_user.user_id)
			return;
		// The poster's clan goes with him: the pop-up offers the view of his clan, or the invite.
		User user = new User();
		user.user_id = user_id;
		user.clan_id = clan_id;
		UserPopup popup = UserPopup.show_at(player_name.transform, user);
		if (popup != null)
			popup.add_chat_buttons(this);
	}
}
