/*
 * Runs one shared popup of actions for another player, filled by static show_at calls through the
 * instance set in Start. Each show resets the button list and adds buttons in order through
 * init_button; scale_bg then sizes the background and collider to the buttons used, hides the rest
 * and moves the popup to the mouse. The callback strings match the private action methods below,
 * which queue commands or open dialogs, close the popup and report an action name to the optional
 * callback. The popup closes itself on an outside click or when its target goes inactive.
 */
using UnityEngine;
using System.Collections;

public class UserPopup : BaseGuiElement
{

	/// <summary>
	/// Set in Start, and the static show_at methods need it to be set before they are called.
	/// </summary>
	private static UserPopup _instance;
	public UIButtonMessage[] buttons;
	public UISprite bg;

	/// <summary>
	/// Next free slot in buttons, which is also the number of buttons shown; scale_bg sizes the
	/// popup from it.
	/// </summary>
	private int _btn_index;
	private Transform _cur_target;
	private string _user_id;
	private socialapi.SocApiUser _soc_user;
	private UserPopupDelegate _callback;
	private ClanUserBase _clan_user;
	/// <summary>
	/// Set only by add_chat_buttons; the chat actions do nothing while it is empty.
	/// </summary>
	private ChatLine _current_line; // Line for popup

	public override void Start ()
	{
		_instance = this;
		this.cachedGameObject.SetActive (false);
	}

	public void Update ()
	{
		// A destroyed or hidden target closes the popup on the next frame.
		if (_cur_target && _cur_target.gameObject.activeInHierarchy) {
			if (Input.GetMouseButtonDown (0) && isMouseOut ()) {
				close ();
			}
		} else {
			close ();
		}
	}

	private bool isMouseOut ()
	{
		Vector3 m_pos = UICamera.currentCamera.ScreenToWorldPoint (Input.mousePosition);
		BoxCollider c = GetComponent<BoxCollider> ();
		// Only the x and y of the collider's world bounds are tested; depth is ignored.
		if (m_pos.x >= c.bounds.min.x && m_pos.x <= c.bounds.max.x) {
			if (m_pos.y >= c.bounds.min.y && m_pos.y <= c.bounds.max.y) {
				return false;
			}
		}
		return true;
	}

	private bool generic_show (Transform target, string user_id, UserPopupDelegate callback = null)
	{
		// Returns false for the player's own id and leaves the popup hidden with its buttons
		// unchanged.
		if (user_id == Config.viewer_id) {
			return false;
		}
		_cur_target = target;
		_user_id = user_id;
		_callback = callback;
		// Resetting the index restarts filling at the first slot, so visit_friend is always the
		// first button.
		_btn_index = 0;

		init_button("visit_friend", LanguageManager.get_key("friend_popup_view_friend"));
		this.cachedGameObject.SetActive (true);

		return true;
	}

	private void scale_bg ()
	{
		// Example: three buttons give 36 + 3 × 52 = 192 units of height, and the collider center
		// then sits at 192 / 2 − 36 = 60.
		bg.height = 36 + _btn_index * 52;
		BoxCollider c = GetComponent<BoxCollider> ();
		c.size = new Vector3 (bg.width, bg.height, 0);
		Vector3 center = new Vector3 (0,c.size.y / 2 - 36,0);
		c.center = center;
		// Slots left unfilled this time are hidden, clearing buttons from an earlier, longer
		// popup.
		for (int i = _btn_index; i < buttons.Length; i++) {
			buttons [i].gameObject.SetActive (false);
		}
		calc_position ();
	}

	private void calc_position ()
	{
		BoxCollider c = GetComponent<BoxCollider> ();
		Vector3 temp_pos = UICamera.currentCamera.ScreenToWorldPoint (Input.mousePosition);
		Vector3 lPos = UICamera.current.gameObject.transform.InverseTransformPoint (temp_pos);
		lPos.z = - 15;

		Vector3 pos = cachedTransform.localPosition;
		// The check reads the popup's previous position; when that is at or above zero and the
		// target's name contains p_name, the popup moves down by twice the collider center, which
		// is 120 for a 192-tall popup.
		if (pos.y >= 0 && _cur_target.name.Contains ("p_name")) {
			lPos.y -=c.center.y*2;
		}
		cachedTransform.localPosition = lPos;
	}

	public void show (Transform target, ClanUserBase clan_user, UserPopupDelegate callback = null)
	{
		if (!generic_show (target, clan_user.UserId, callback)) {
			return;
		}
		_clan_user = clan_user;
		_soc_user = null;

		// Management buttons appear only when the viewer shares the target's clan.
		if (Config.app_user.has_clan && Config.app_user.clan_id == clan_user.ClanId) {

			// An officer may act only on plain members, and gets remove and set-officer buttons.
			if (Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.officer && clan_user.PostValue == ClanUserBase.clan_posts.member) {

				init_button ("DeleteUser", LanguageManager.get_key ("clan_remove_user"));
				init_button ("SetOfficer", LanguageManager.get_key ("clan_set_officer_user"));
			}

			// A master always gets remove and leader transfer plus an officer toggle by rank; a
			// master opening an officer sees visit, remove, reset and leader, four buttons in all.
			if (Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.master) {
				init_button ("DeleteUser", LanguageManager.get_key ("clan_remove_user"));
				if (clan_user.PostValue == ClanUserBase.clan_posts.member) {
					init_button ("SetOfficer", LanguageManager.get_key ("clan_set_officer_user"));
				} else {
					init_button ("ResetOfficer", LanguageManager.get_key ("clan_reset_officer_user"));
				}
				init_button ("SetLeader", LanguageManager.get_key ("clan_set_leader"));
			}

		}
		scale_bg ();
	}

	public void show (Transform target, User user, UserPopupDelegate callback = null)
	{
		if (!generic_show (target, user.user_id.ToString (), callback)) {
			return;
		}
		// This bare clan user carries only the clan id, which is what show_clan reads.
		_clan_user = new ClanUserBase ();
		_clan_user.ClanId = user.clan_id;
		_soc_user = socialapi.FriendsAllList.getFriendByDBID (_user_id);
		// The gift button needs a resolved social friend, an available gift and the friend in the
		// app list; a friend whose db id is "0" is dropped entirely, and flag 2 suppresses the
		// button.
		if (_soc_user!=null && Singleton<DailyGiftsManager>.Instance.is_any_gift_avaliable () && 
			socialapi.FriendsAppList.issetFriendById (_soc_user.network_id)) {
			if (_soc_user.db_id == "0") {
				_soc_user = null;
			} else if (!_soc_user.hasFlag (2)) {
				init_button ("make_gift", LanguageManager.get_key ("friend_popup_make_gift"));
			}
		}
		// A target in a clan offers a view of that clan; otherwise a viewer whose clan rank is
		// above member may invite them.
		if (_clan_user.ClanId != 0) {
			init_button ("show_clan", LanguageManager.get_key ("friend_popup_view_clan"));
		} else if (Config.app_user.has_clan && Config.app_user.ClanUser.PostValue != ClanUserBase.clan_posts.member) {
			init_button ("invite_clan", LanguageManager.get_key ("friend_popup_invite_clan"));
		}
		scale_bg ();
	}

	public void add_chat_buttons (ChatLine line)
	{
		// Appends to the current button list and rescales, so the chat buttons follow the ones
		// added by the preceding show call.
		_current_line = line;
		init_button ("chat_hide", LanguageManager.get_key ("chat_hide"));
		init_button ("chat_claim", LanguageManager.get_key ("chat_claim"));
		// Bit 2 of the viewer's role unlocks the ban button.
		if ((Config.app_user.role & 2) > 0) {
			init_button ("chat_ban", LanguageManager.get_key ("friend_popup_ban"));
		}
		scale_bg ();
	}

	private void init_button (string callback, string text)
	{
		// The buttons array must hold at least as many slots as a single popup adds, or this index
		// runs past its end.
		buttons [_btn_index].gameObject.SetActive (true);
		setup_button (buttons [_btn_index], callback, text, "text");
		_btn_index++;
	}

	// ACTIONS

	private void chat_hide ()
	{
		close ();
		Hashtable d = new Hashtable ();
		d.Add ("title", LanguageManager.get_key ("alert_title"));
		d.Add ("text", LanguageManager.get_key ("chat_hide_confirm"));
		// The user is hidden only after the alert's ok callback confirms.
		d.Add ("on_ok", new SimpleDelegate (chat_hide_confirm));
		GenericBaseDialog<AlertDialog>.show_dialog (d);
	}

	private void chat_hide_confirm ()
	{
		MonoSingleton<ChatManager>.Instance.hide_user (_user_id);
	}

	private void chat_ban ()
	{
		close ();
		if (!_current_line) {
			return;
		}
		// The reported message is the chat line's text as it reads now.
		Config.request_queue.add_queued_command ("chat_ban", new Hashtable () {
				{ "second_user_id", _user_id },
				{ "message", _current_line.text.text }
		});

	}

	private void chat_claim ()
	{
		close ();
		if (!_current_line) {
			return;
		}
		Hashtable d = new Hashtable ();
		d.Add ("title", LanguageManager.get_key ("chat_claim_title"));
		d.Add ("text", LanguageManager.get_key ("chat_claim_text", new object[] { _current_line.player_name.text }));
		GenericBaseDialog<AlertDialog>.show_dialog (d);
		Config.request_queue.add_queued_command ("chat_claim", new Hashtable () {
				{ "second_user_id", _user_id },
				{ "message", _current_line.text.text }
		});
	}

	private void ask_help ()
	{
		// Intentionally blank
	}

	private void make_gift ()
	{
		Hashtable data = new Hashtable ();
		data.Add ("friend", _soc_user);
		GenericBaseDialog<DailyGiftDialog>.show_dialog (data);
		close ();
	}

	private void visit_friend ()
	{
		// Uses the social record's database id when one was resolved, and the stored raw id
		// otherwise.
		Config.scene.view_user (_soc_user != null ? _soc_user.db_id : _user_id);
		close ();
		if (_callback != null) {
			_callback ("view_user");
		}
	}

	private void invite_clan ()
	{
		ClanInfoBase.invite_to_clan (_user_id);
		close ();
		if (_callback != null) {
			_callback ("invite_to_clan");
		}
	}

	private void show_clan ()
	{
		Hashtable d = new Hashtable ();
		d.Add ("clan_to_show", _clan_user.ClanId);
		GenericBaseDialog<ClanDialog>.show_dialog (d);
		close ();
		if (_callback != null) {
			_callback ("view_clan");
		}
	}

	private void DeleteUser ()
	{
		Config.request_queue.add_queued_command ("leave_clan", new Hashtable () { 
				{ "deleted_user_id", _user_id }
		});
		close ();
		if (_callback != null) {
			_callback ("leave_clan");
		}
	}

	private void SetOfficer ()
	{
		Config.request_queue.add_queued_command ("set_officer", new Hashtable () { 
				{ "processed_user_id", _user_id }
		});
		close ();
		if (_callback != null) {
			_callback ("set_officer");
		}
	}

	private void ResetOfficer ()
	{
		Config.request_queue.add_queued_command ("reset_officer", new Hashtable () { 
				{ "processed_user_id", _user_id }
		});
		close ();
		if (_callback != null) {
			_callback ("reset_officer");
		}
	}

	private void SetLeader ()
	{
		Config.request_queue.add_queued_command ("set_clan_leader", new Hashtable () { 
				{ "processed_user_id", _user_id }
		});
		close ();
		if (_callback != null) {
			_callback ("set_clan_leader");
		}
	}

	private void close ()
	{
		this.cachedGameObject.SetActive (false);
	}

	public static void Close ()
	{
		if (_instance != null) {
			_instance.close ();
		}
	}

	public static UserPopup show_at (Transform target, User user, UserPopupDelegate callback = null)
	{
		_instance.show (target, user, callback);
		// Returns null when generic_show refused, as it does for the viewer's own id.
		return _instance.gameObject.activeSelf ? _instance : null;
	}

	public static UserPopup show_at (Transform target, string user_id, UserPopupDelegate callback = null)
	{

		// A temporary user is built from the id, taking the clan id from the social friends list
		// when the id is found there.
		User temp_user = new User ();
		temp_user.user_id = user_id;
		socialapi.SocApiUser la_user = socialapi.FriendsAllList.getFriendById (user_id);
		if (la_user != null) {
			temp_user.clan_id = la_user.clan_id;
		}
		_instance.show (target, temp_user, callback);
		// Unlike the User overload, this returns the instance even when nothing was shown.
		return _instance;
	}

	public static UserPopup show_at (Transform target, string user_id)
	{
		return show_at (target, user_id, null);
	}

	public static UserPopup show_at (Transform target, ClanUserBase clan_user, UserPopupDelegate callback = null)
	{
		_instance.show (target, clan_user, callback);
		return _instance;
	}
}
