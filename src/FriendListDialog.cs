/*
 * Shows a paged grid of registered friends, leaving out the current user, and hands the friend the
 * player picks to a caller-supplied callback before closing. init_dialog reads its Hashtable:
 * title and text must be present, and filter and friend_btn_label are optional. It then creates
 * one FriendUserItem per kept friend and places it by its slot within a page. show_page hides
 * every item outside the current page, and on_left and on_right change the page only within range.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using socialapi;


/// <summary>
/// Returned by the optional filter for each friend: skip drops the friend, and set_lock locks the
/// item with lock_text. A new instance does neither.
/// </summary>
public class FriendListFilterData
{
    public bool set_lock = false;
    public string lock_text = string.Empty;
    public bool skip = false;
}

public class FriendListDialog : GenericBaseDialog<FriendListDialog>
{
	/// <summary>
	/// Two rows of four items per page.
	/// </summary>
	private const int PER_PAGE = 8;
	private const int PER_LINE = 4;
	public UILabel				title;
	public UILabel				text;
	public UIButtonMessage 		close_btn;
	public UIButtonMessage		left;
	public UIButtonMessage		right;
	public GameObject			items_container;
	
	private List<FriendUserItem>		_friends = null;
	private int							_cur_page = 0;
	private SocApiUserDelegate			_callback;
	private FriendListFilterDelegate	_filter;
	private string[]					_excludes;
	
	public static string get_prefab_path ()
	{
		return "Dialogs/FriendListDialog";
	}
	
	public override void Start ()
	{
		setup_button (close_btn , "close");
		setup_button (left , "on_left");
		setup_button (right , "on_right");	
	}
	
	public override void init_dialog (Hashtable param)
	{
		_friends = new List<FriendUserItem>();
		
		title.text = param["title"].ToString();
		text.text = param["text"].ToString();
		
		_callback = param["callback"] as SocApiUserDelegate;
		if (param.ContainsKey("filter")) {
			_filter = param["filter"] as FriendListFilterDelegate;
		}
		
		GameObject prefab_item = ResourcesManager.GetPrefab ("UIItems/FriendUserItem") as GameObject;
		int index = 0;
		
		string friend_btn_label;
		if (param.ContainsKey ("friend_btn_label")) {
			friend_btn_label = param ["friend_btn_label"].ToString ();
		} else {
			friend_btn_label = "ask_help";
		}
		
		foreach (SocApiUser user in FriendsAppList.getFullFriendsInfo()) {
			if (!user.registed || user.network_id == DORDAVIOSocApi.network_user_id) {
				continue;
			}
			
			FriendListFilterData select_cond = new FriendListFilterData();
			if (_filter != null) {
				select_cond = _filter(user);
			}
			
			if (select_cond.skip) {
				continue;
			}
			
			
			GameObject obj = NGUITools.AddChild(items_container.gameObject, prefab_item);
			// Grid slot comes from the index within its page. Example: index 13 gives slot 5, so
			// column 1 (x = 156) and row 1 (y = -220). Items on different pages share positions,
			// so only show_page's visibility keeps them apart.
			obj.transform.localPosition = new Vector3 (156 * ((index % PER_PAGE) % PER_LINE) , -220 * ((index % PER_PAGE) / PER_LINE) , 0);
			FriendUserItem item = obj.GetComponent<FriendUserItem>();
			
			item.init(user , new SocApiUserDelegate(friend_selected), friend_btn_label);
			if (select_cond.set_lock) {
				item.set_lock(select_cond.lock_text);
			}
			_friends.Add(item);
			// Only kept friends advance the index, so the grid has no gaps.
			index++;
		}
		show_page(_cur_page);
		refresh();
	}
	
	
	/// <summary>
	/// Passed to every item; it runs the callback, if any, and then closes the dialog.
	/// </summary>
	private void friend_selected (SocApiUser friend) {
		if (_callback != null) {
			_callback (friend);
		}
		close();
	}
	
	
	private void on_left () {
		if (_cur_page > 0) {
			_cur_page--;
			show_page(_cur_page);
		}
	}
	
	private void on_right () {
		// Advances only if items exist past this page. With 8 friends, page 0 stays put (8 < 8 is
		// false); with 9, it moves to page 1.
		if ((_cur_page * PER_PAGE + PER_PAGE) < _friends.Count) {
			_cur_page++;
			show_page(_cur_page);
		}
	}
	
	/// <summary>
	/// Activates only the items whose index is in [page*8, page*8+8).
	/// </summary>
	public void show_page (int page) {
		int start = page * PER_PAGE;
		for (int i = 0 ; i < _friends.Count ; i++) {
			_friends[i].gameObject.SetActive ((i >= start) && (i < (start + PER_PAGE)));
		}
	}
	
	public override bool animate {
		get {
			return true;
		}
	}
}
