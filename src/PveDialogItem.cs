/*
 * One map node in the attack dialog for a PvE level. UserPve data drives its position, race icon,
 * name button, stars and lock state. When the level is playable but still needs friends, refresh
 * builds friend slots from one of the prebuilt groups f1, f2 or f3 and fills them from the data.
 * Once friends suffice, the slots are destroyed. init must run before refresh, which reads data.
 */
using System.Collections;
using UnityEngine;

public class PveDialogItem : BaseGuiElement
{
	public UIButtonMessage show_btn;
	public UISprite star_1;
	public UISprite star_2;
	public UISprite star_3;
	public UISprite race_icon;
	public UISprite bg;
	public UISprite wings;
	public UserPve data;
	public UILabel name_label;
	public GameObject glow;

	public GameObject f1;
	public GameObject f2;
	public GameObject f3;

	public GameObject ears;

	private int friends_amount;

	private PveClickDelegate _click_delegate;
	private AttackDialog _dialog;

	PveFriendItem[] _friends;

	public void init(UserPve input_data, AttackDialog dialog)
	{
		_dialog = dialog;
		data = input_data;

		glow.SetActive(false);
		setup_button(show_btn, "on_show", data.name, "text");
		transform.localPosition = new Vector3(data.x, data.y, 0);
		race_icon.spriteName = input_data.icon;

		// friends_amount starts at 0, so the first init hides every friend group and the ears.
		// Later inits keep an amount already set.
		if (friends_amount == 0)
			set_friends_amount(0);
	}

	private void on_show()
	{
		if (PveManager.can_start_pve(data) && !PveManager.can_start_friends(data))
		{
			on_invite();
		}
		// The owning dialog is notified on every click, even after the invite dialog opens.
		_dialog.on_pve_click(this);
	}

	void on_invite()
	{

		Hashtable dialog_data = new Hashtable();
		dialog_data.Add("pve_data", data);
		WrapDialog<OpenMapReqeustDialog>.show_dialog(dialog_data);
	}



	public void refresh()
	{
		// Any star unlocks the node. Example: with no stars, a level that can start but lacks
		// friends stays locked.
		set_lock(data.stars == 0 && (!PveManager.can_start_pve(data) || !PveManager.can_start_friends(data)));
		wings.cachedGameObject.SetActive(data.stars >= 1);
		star_1.spriteName = (data.stars < 1) ? "star_small_pasive" : "star_small_active";
		star_2.spriteName = (data.stars < 2) ? "star_small_pasive" : "star_small_active";
		star_3.spriteName = (data.stars < 3) ? "star_small_pasive" : "star_small_active";
		star_1.MakePixelPerfect();
		star_2.MakePixelPerfect();
		star_3.MakePixelPerfect();

		// Slots are built once, only for an unstarred playable level still short of friends.
		if (data.stars == 0 && PveManager.can_start_pve(data) && !PveManager.can_start_friends(data) && _friends == null)
		{
			init_friends_cells();
		}

		if (_friends != null)
			if (PveManager.can_start_friends(data))
				remove_friends_cells();
			else
				refresh_friends_cells();
	}

	void refresh_friends_cells()
	{
		for (int i = 0; i < _friends.Length; i++)
			if (_friends[i] != null)
				_friends[i].init_friend(data.get_friend(i));
	}

	void remove_friends_cells()
	{
		foreach (var friend in _friends)
			if (friend)
				Destroy(friend.gameObject);
		if (ears != null)
			ears.SetActive(false);
		_friends = null;
	}

	void init_friends_cells()
	{
		// set_user_pve replaces this array with the components found in the active group.
		_friends = new PveFriendItem[data.need_friends];
		set_friends_amount(data.need_friends);
		set_user_pve();
	}

	public void set_lock(bool locked)
	{
		Vector3 local_pos = name_label.transform.localPosition;

		if (locked)
		{
			bg.spriteName = "dialog_attack_lvl_locked";
			race_icon.gameObject.SetActive(false);
			star_1.gameObject.SetActive(false);
			star_2.gameObject.SetActive(false);
			star_3.gameObject.SetActive(false);
			local_pos.y = 40;
		}
		else
		{
			bg.spriteName = "dialog_attack_lvl";
			race_icon.gameObject.SetActive(true);
			ears.SetActive(false);
			star_1.gameObject.SetActive(true);
			star_2.gameObject.SetActive(true);
			star_3.gameObject.SetActive(true);
			local_pos.y = 53;
		}

		name_label.transform.localPosition = local_pos;
	}

	void set_friends_amount(int f)
	{
		friends_amount = f;

		// Only the group matching the count is shown. The ears show for any non-zero count.
		if (f1)
			f1.SetActive(f == 1);
		if (f2)
			f2.SetActive(f == 2);
		if (f3)
			f3.SetActive(f == 3);

		if (ears)
			ears.SetActive(f != 0);
	}

	void set_user_pve()
	{
		// Reads the group that set_friends_amount activated just before.
		if (f1.activeInHierarchy)
			_friends = f1.GetComponentsInChildren<PveFriendItem>();
		else if (f2.activeInHierarchy)
			_friends = f2.GetComponentsInChildren<PveFriendItem>();
		else if (f3.activeInHierarchy)
			_friends = f3.GetComponentsInChildren<PveFriendItem>();

		for (int i = 0; i < _friends.Length; i++)
			_friends[i].set_connection(this);
	}

	public void on_invite(PveFriendItem caller)
	{
		Hashtable dialog_data = new Hashtable();
		dialog_data.Add("pve_data", data);
		WrapDialog<OpenMapReqeustDialog>.show_dialog(dialog_data);
	}
}
