/*
 * Shows the friend-gift catalogue as a full-screen grid and sends the chosen gift to a friend.
 * Each gift entry from the shared config gets its id, the count left from DailyGiftsManager and a
 * selection callback, and picking an item calls on_ok at once. If the dialog was opened with a
 * friend, the gift goes to that friend and the dialog closes. Otherwise a friend list opens with
 * gifted friends locked, and each pick sends one gift while the dialog stays open.
 */
using System.Collections;
using System.Collections.Generic;
using socialapi;

public class DailyGiftDialog : GridShopDialog<DailyGiftDialog> {
	
	/// <summary>
	/// Null means on_ok must ask for a recipient; otherwise it comes from the opening data, or is
	/// set only for the span of one friend-list pick.
	/// </summary>
	SocApiUser friend;
	DailyGiftDialogItem selected_item;
	
	public override int ItemsVisible {
		get {
			return 4;
		}
	}
	public override bool IsFullScreen {
		get {
			return true;
		}
	}
	public override int item_width {
		get {
			return 240;
		}
	}
	public override int item_height {
		get {
			return 304;
		}
	}
	
	public static string get_prefab_path() {
		return "Dialogs/DailyGiftsDialog";
	}
	
	public override void init_dialog (Hashtable data) {
		if (data != null && data.ContainsKey("friend")) {
			friend = data["friend"] as SocApiUser;
		}
		title.text = LanguageManager.get_key("gift_dialog_title");
		base.init_dialog (get_content_data());
	}
	
	Hashtable get_content_data() {
		List<Hashtable> items = new List<Hashtable>();
		Hashtable data = new Hashtable();
		// The added keys are written into the config's own tables, not copies, and int.Parse
		// throws on any key that is not a whole number.
		foreach (DictionaryEntry pair in SharedConfig.friend_gifts) {
			Hashtable d = pair.Value as Hashtable;
			int gift_id = int.Parse(pair.Key.ToString());
			d["gift_id"] = gift_id;
			d["number"] = Singleton<DailyGiftsManager>.Instance.get_gift_number(gift_id);
			d["on_select"] = new DailyGiftSelected(on_item_selected);
			items.Add(d);
		}
		data["content"] = items.ToArray();
		return data;
	}
	
	protected override UnityEngine.GameObject get_item_prefab () {
		return ResourcesManager.GetPrefab("UIItems/DailyGiftDialogItem") as UnityEngine.GameObject;
	}
	
	void select_friend() {
		Hashtable data = new Hashtable();
		data.Add("title", LanguageManager.get_key("friends_list_dialog_make_gift_title"));
		data.Add("text", LanguageManager.get_key("friend_list_dialog_make_gift_text"));
		data.Add("callback", new SocApiUserDelegate(on_friend_selected));
		data.Add("friend_btn_label", "make_gift");
		data.Add("filter", new FriendListFilterDelegate(friends_filter));
		
		FriendListDialog.show_dialog (data);
	}
	
	FriendListFilterData friends_filter(SocApiUser friend) {
		FriendListFilterData result = new FriendListFilterData();
		
		if (friend.hasFlag(SocialAPIFlags.FlagGifted)) {
			result.set_lock = true;
			result.lock_text = LanguageManager.get_key("friend_list_lock_gifted");
		}
		
		return result;
	}
	
	void on_friend_selected(SocApiUser selected_friend) {
		friend = selected_friend;
		make_gift();
		// Cleared right after the gift, so the next selection asks for a friend again instead of
		// reusing this one.
		friend = null;
	}
	
	public void on_ok () {
		if (selected_item == null) {
			return;
		}
		if (friend == null) {
			select_friend();
		} else {
			make_gift();
			close();
		}
	}
	
	void make_gift () {
		int gift_id = selected_item.gift_id;
		// When use_gift refuses, nothing is flagged, queued or decremented; only a log line is
		// written.
		if (Singleton<DailyGiftsManager>.Instance.use_gift(gift_id)) {
			friend.addFlag(SocialAPIFlags.FlagGifted);
			Hashtable param = new Hashtable();
			param.Add("friend_id", friend.db_id);
			param.Add("gift_id", gift_id);
			Config.request_queue.add_queued_command("make_gift", param);
			StatisticsManager.track_gift_send(selected_item.data["title"].ToString());
			// Lowers the local count without asking the manager again, then refresh redraws every
			// item.
			selected_item.number--;
			refresh();
		} else {
			UnityEngine.Debug.Log("CANT USE GIFT " + gift_id);
		}
	}
	
	void on_item_selected (DailyGiftDialogItem item) {
		selected_item = item;
		on_ok();
	}
	
	public override void refresh () {
		if (_items != null) {
			foreach (ShopDialogItem item in _items) {
				item.refresh();
			}
		}
	}
}
