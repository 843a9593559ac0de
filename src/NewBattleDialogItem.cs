/*
 * Shows one attack from a list: stars, a colored rating change, essence, the destroyed-buildings
 * percent and the attacker's name. Its button opens a user popup for the attacker, built from a
 * new User with only its network and clan ids set.
 */
using UnityEngine;

public class NewBattleDialogItem : BaseGuiElement
{
	public UILabel destroy_percent;
	public UILabel rating;
	public UILabel essence;
	public UILabel clan_name;
	public UILabel attacker_name;
	public UIButtonMessage btn_show_popup;
	public UISprite[] stars;

	public ClanIcon clan_icon;

	AttackListItemBase _attack;


	public void init(AttackListItemBase item)
	{
		_attack = item;

		stars_setup(_attack.Stars);
		// Negative ratings print in red as they are. Others print in green with a plus. Example:
		// 12 gives "+12" and -5 gives "-5".
		string color = _attack.Rating < 0 ? "[ff0000]" : "[00ff00]";
		string rating_str = _attack.Rating < 0 ? _attack.Rating.ToString() : "+" + _attack.Rating.ToString();
		string essence_str = (_attack.Money < 0 ? string.Empty : "-") + StringHelper.format_cost(_attack.Money, " ");
		rating.text = color + rating_str;
		color = "[ff0000]";
		essence.text = color + essence_str;
		destroy_percent.text = item.Buildings + "%";

		attacker_name.text = item.display_name;

		setup_button(btn_show_popup, "on_show_popup");
	}

	void on_show_popup()
	{
		User user = new User();
		user.user_id = _attack.AttackerNetworkId;
		user.clan_id = _attack.AttackerClanId;
		UserPopup.show_at(transform, user, on_user_action);
	}

	/// <summary>
	/// Only the popup's view_user command closes all dialogs. Other commands are ignored here.
	/// </summary>
	void on_user_action(string cmd)
	{
		if (cmd == "view_user")
			Config.gui_manager.close_all_dialogs();
	}

	void stars_setup(int stars_count)
	{
		stars[0].spriteName = (stars_count - 2 == 0 || stars_count <= 0) ? "star_small_pasive" : "star_small_active";
		stars[1].spriteName = (stars_count <= 1) ? "star_small_pasive" : "star_small_active";
		stars[2].spriteName = (stars_count <= 1) ? "star_small_pasive" : "star_small_active";


		stars[0].MakePixelPerfect();
		stars[1].MakePixelPerfect();
		stars[2].MakePixelPerfect();
	}

}
