/*
 * Fills the panel describing the user being attacked or viewed: name, level, rank icon, rating,
 * clan icon and available loot. GuiManager.refresh_gui calls refresh only when the current user is
 * not the player. Everything is read from Config.current_user, with one branch for PvE opponents
 * and another for real players. Clan icon setup is skipped while the same user id stays current.
 */
using System;
using UnityEngine;

public class AttackPlayerPanel : BaseGuiElement
{	
	public UILabel player_name;
	public UILabel player_level;
	public UILabel player_money;
	public UILabel player_rang;
	
	public UILabel rating;
	public UILabel win_rating;
	public UILabel win_tournament_rating;
	public UILabel money_label;

	public UISprite rank_icon;
	public ClanIcon clan_icon;
	
	public GameObject attack_data_panel;

	public GameObject rating_panel;

	public GameObject possible_tournament_rating;
	public GameObject cur_rating_panel;
	
	/// <summary>
	/// Id whose clan icon was last set up; it starts empty, so the first real id always passes the
	/// check in refreshClanPanel.
	/// </summary>
	private string _current_user = String.Empty;
	
	public override void Start ()
	{
		transform.localScale = Vector3.one;
		update_language ();
	}
	
	public override void update_language ()
	{
		money_label.text = LanguageManager.get_key("hud_enemy_money");
	}

	public void refreshClanPanel(string id)
	{
		// The icon and tooltip come from Config.current_user, and the id serves only as the cache
		// key, so repeated refreshes for the same opponent do not rebuild them.
		if (id == _current_user)
		{
			return;
		}
	
		_current_user = id;
		
		if (!Config.current_user.has_clan)
		{
			clan_icon.gameObject.SetActive(false);
		}
		else
		{
			clan_icon.gameObject.SetActive(true);
			clan_icon.icon = Config.current_user.ClanUser.clan_icon;
			setup_tooltip(clan_icon.gameObject, Config.current_user.ClanUser.ClanName, TooltipType.String, false);
		}
		
	}
	
	public void refresh ()
	{
		if (!Config.is_player_user() && !Config.current_user.is_pve_user)
		{
			refreshClanPanel(Config.current_user.user_id.ToString());
		}

		// View-only visits hide the attack data, and friend training hides it again further down.
		attack_data_panel.SetActive(!Config.current_user.is_view_user);
		if(Singleton<PremiumAccountManager>.Instance.premium_is_active)
		{
			// Premium shows the base loot plus a coloured bonus, each rounded: loot 1000 with a
			// multiplier of 0.5 shows 1000 and a bonus of 500.
			float time = AttackManager.Instance.avaliable_loot * SharedConfig.premium_steal_multiplier;
			player_money.text = StringHelper.format_cost(Mathf.RoundToInt(AttackManager.Instance.avaliable_loot), " ") + " + " + Singleton<PremiumAccountManager>.Instance.add_premium_color(StringHelper.format_cost(Mathf.RoundToInt(time), " "));
		}
		else
		{
			player_money.text = StringHelper.format_cost(Mathf.RoundToInt(AttackManager.Instance.avaliable_loot), " ");
		}

		win_rating.text = Config.current_user.elo_win.ToString();
		if (Config.current_user.is_pve_user)
		{
			rating_panel.SetActive(false);
			possible_tournament_rating.SetActive(false);
			cur_rating_panel.SetActive(false);
			clan_icon . gameObject . SetActive (false);
			player_name.text = PveManager.pve_by_id(Config.current_user.pve_id).name;
			player_level.text = Config.current_user.pve_id.ToString();
			rank_icon.spriteName = "human_rank_" + User.rank_by_level(Config.current_user.pve_id);
			rank_icon.MakePixelPerfect();
			// MakePixelPerfect resets the sprite to its native size first, so the 80% scale does
			// not compound over repeated refreshes.
			rank_icon.cachedTransform.localScale = rank_icon.cachedTransform.localScale * .8f;
		}
		else
		{
			if (Config . mode == StageMode . MODE_FRIEND_TRAINING)
			{
				attack_data_panel.gameObject.SetActive(false);
			}
			else
			{
				rating_panel.SetActive(true);
				cur_rating_panel.SetActive(true);
				possible_tournament_rating.SetActive(TournamentManager.is_active("t_strateg"));
				if (TournamentManager.is_active ("t_strateg"))
				{
					win_tournament_rating . text = TournamentManager.get_points_for_pvp(3).ToString();
				}
			}
			rating.text = Config.current_user.rating.ToString();
			player_name.text = Config.current_user.display_name;
			player_level.text = Config.current_user.level.ToString();
			rank_icon.spriteName = User.rank_sprite_by_rating_and_premium((int) Config.current_user.rating, Config.current_user.premium_active);
			rank_icon.MakePixelPerfect();
			if(Config.current_user.premium_active)
			{
				rank_icon.cachedTransform.localScale*=.8f; }
			else
			{
				// Non-premium icons are sized to a fixed height of 57 instead of taking the 80%
				// scale.
				rank_icon.scale_reliative_height(57f);
			}
		}
		player_rang.text = Config.current_user.rank_title;
	}
}
