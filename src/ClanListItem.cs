using UnityEngine;

/// <summary>
/// Row of the clan search list: place, emblem, name, members and score. A click opens the clan.
/// </summary>
public class ClanListItem : BaseGuiElement
{
	public UILabel place;
	public UILabel clan_name;
	public UILabel members;
	public UILabel score;
	public ClanIcon icon;
	public UIButtonMessage click;

	private ClanItemBase _clan;
	private ClanDialog _dialog;

	public void init(ClanItemBase clan, ClanDialog dialog)
	{
		_clan = clan;
		_dialog = dialog;
		place.text = clan.Index.ToString();
		clan_name.text = clan.Name;
		members.text = clan.MembersCnt + "/" + clan.MembersMax;
		score.text = clan.TotalScore.ToString();
		icon.icon = clan.Icon;
		setup_button(click, "on_click");
	}

	void on_click()
	{
		_dialog.ShowClanInfoPanel(_clan.Id, true);
	}
}
