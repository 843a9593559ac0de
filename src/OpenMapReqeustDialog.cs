/// <summary>
/// Asks the player to unlock a PvE map, either by recruiting friends or by buying a bot with gold.
/// init_dialog lays out one friend cell per needed friend and prices the buy button from the
/// buy_bot drop of the level's reward. refresh closes the dialog once PveManager reports enough
/// friends; otherwise it updates each used cell. Inviting first loads the friend list. Depending on
/// the social network, it then opens the in-game picker with a filter or the network's own request
/// dialog. Each chosen friend gets an ask_open_map command and the requested flag, and the queue is
/// flushed.
/// </summary>
public class OpenMapReqeustDialog : GenericBaseDialog<OpenMapReqeustDialog>
{
	/// <summary>
	/// Bit flags on a social friend. Installed friends are hidden from the picker, and requested
	/// ones are locked.
	/// </summary>
	private const int FRIEND_FLAG_INSTALLED = 1;
	private const int FRIEND_FLAG_REQUESTED = 4;

	public UIButtonMessage close_btn;
	public UILabel title;
	public UILabel text;
	public UIButtonMessage invite_btn;
	public UIButtonMessage buy_btn;
	public OpenMapFriendCell[] friends;

	private UserPve _pve_data;

	public static string get_prefab_path ()
	{
		return "Dialogs/OpenMapReqeustDialog";
	}
	
	public override void Start ()
	{
		setup_button(close_btn, "close");
		
		title.text = LanguageManager.get_key("open_map_dialog_title");
		text.text = LanguageManager.get_key("open_map_dialog_text");
		setup_button(invite_btn, "on_invite", LanguageManager.get_key("open_map_dialog_request_btn"), "text");
	}

	public override void init_dialog (System.Collections.Hashtable param)
	{
		_pve_data = param["pve_data"] as UserPve;

		// The price comes from the buy_bot drop for one unit. The caption shows the drop's gold
		// negated, so -50 is shown as 50.
		var drop = Config.reward_manager.get_drop ("buy_bot", 
		                                           _pve_data.data["reward"] as RewardData, 
		                                           1);


		for(int i = 0; i < friends.Length; ++i) {
			if(i < (int)_pve_data.need_friends) {
				var p = friends[i].cachedTransform.localPosition;
				// Cells are centred on x = 92, 160 apart. For need_friends 3 they land at -68, 92
				// and 252.
				p.x = 92 + 160 * ((i - ((int)_pve_data.need_friends + 1) * 0.5f) + 1);
				friends[i].cachedTransform.localPosition = p;
			} else {
				// Cells beyond need_friends are hidden, and refresh skips them too.
				friends[i].cachedGameObject.SetActive(false);
			}
		}
		
		refresh ();
		setup_button(buy_btn, "on_buy", (-(int)drop["gold"]).ToString(), "text");
	}

	private void on_buy()
	{
		// Buying does not close the dialog. It closes in refresh once can_start_friends holds, or
		// through the close button.
		Config.request_queue.add_queued_command ("buy_map_bot", 
		                                         new System.Collections.Hashtable (){ {"pve_id", _pve_data.level_id}});
	}

	private void on_invite()
	{
		Singleton<FriendListManager>.Instance.load_friends(on_open_invite_dialog);
	}
	
	private void on_open_invite_dialog()
	{
		// VK and local builds use the in-game picker, which selects one friend per callback. Other
		// networks use the network's request dialog, which returns a list.
		if (socialapi.DORDAVIOSocApi.isVk() || socialapi.DORDAVIOSocApi.isLocal())
		{
			GenericBaseDialog<FriendListDialog>.show_dialog (new System.Collections.Hashtable () {
				{"title", LanguageManager.get_key ("friend_list_dialog_title")},
				{"text", LanguageManager.get_key ("open_map_friend_list_text")},
				{"callback", new socialapi.SocApiUserDelegate(on_friend_selected)},
				{"filter", new FriendListFilterDelegate(friend_filter)}
			});
		} else {
			socialapi.DORDAVIOSocApi.api.sendRequest (LanguageManager.get_key("requset_open_map_text"),
			                                     string.Empty,
			                                     new socialapi.SocApiUserListDelegate(on_friends_selected_social));
		}
	}
	
	private FriendListFilterData friend_filter (socialapi.SocApiUser friend)
	{
		var result = new FriendListFilterData();
		// The checks run in order. Installed friends are skipped, friends already in the level's
		// list are locked as used, and friends asked before are locked as waiting.
		if (friend.hasFlag(FRIEND_FLAG_INSTALLED)) {
			result.skip = true;
			return result;
		}
		
		if (System.Array.IndexOf(_pve_data.friends, friend.network_id) != -1) {
			result.set_lock = true;
			result.lock_text = LanguageManager.get_key ("open_map_dialog_friend_used");
			return result;
		}

		if (friend.hasFlag(FRIEND_FLAG_REQUESTED)) {
			result.set_lock = true;
			result.lock_text = LanguageManager.get_key("open_map_dialog_friend_wait");
		}

		return result;
	}
	
	private void on_friend_selected (socialapi.SocApiUser friend)
	{
		Config.request_queue.add_queued_command ("ask_open_map",
		                                         new System.Collections.Hashtable () {
			{"second_user_id", friend.network_id},
			{"pve_id", _pve_data.level_id}
		});

		// The flag is set locally so the filter locks this friend the next time the picker runs.
		friend.addFlag(FRIEND_FLAG_REQUESTED);
		socialapi.DORDAVIOSocApi.api.sendRequest (LanguageManager.get_key ("requset_open_map_text"),
		                                     friend.network_id, null);
		
		Config.request_queue.flush(true);
	}

	private void on_friends_selected_social(System.Collections.Generic.List<socialapi.SocApiUser> friends)
	{
		// A result that arrives after the dialog has closed is ignored.
		if(_closed) {
			return;
		}

		foreach(var friend in friends) {
			Config.request_queue.add_queued_command ("ask_open_map",
		                                         		new System.Collections.Hashtable () {
													{"second_user_id", friend.network_id},
													{"pve_id", _pve_data.level_id}
			});
			friend.addFlag(FRIEND_FLAG_REQUESTED);
		}
		
		Config.request_queue.flush(true);
	}

	public override void refresh ()
	{
		if (PveManager.can_start_friends(_pve_data)) {
			close();
			return;
		}
		
		for(int i = 0; i < friends.Length; ++i) {
			if(i < (int)_pve_data.need_friends) {
				friends[i].refresh(_pve_data.get_friend(i), _pve_data.level_id);
			}
		}
	}

	public override bool animate
	{
		get { return true; }
	}
}
