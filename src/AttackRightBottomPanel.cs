/*
 * Drives the bottom-right attack controls: a search button showing the cost for the player's HQ
 * level, and a training-attack button priced in gold. When a user is only being viewed, refresh
 * hands off to view_user_case. Pressing training checks that units are available, then checks the
 * tutorial flag and gold. It then starts a training attack, shows the no-gold dialog, or shows the
 * tutorial notice first.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class AttackRightBottomPanel : BaseGuiElement
{
	public UIButtonMessage next_user_btn;
	public UIButtonMessage training_btn;
	public UILabel training_cost_text;
	public Transform training_btn_text;
	public GameObject cost_container;

	private UILabel _attack_cost;
	/// <summary>
	/// Positive gold price of an extra training; train_btn_setup sets it once, and on_training uses
	/// it for the gold check.
	/// </summary>
	private int extraTrainCost;

	public override void Start ()
	{
		setup_button (next_user_btn, "on_next_user", LanguageManager.get_key ("hud_btn_next_user"), "text");
		train_btn_setup ();
	}

	public override void update_language ()
	{
		update_button_text (next_user_btn, LanguageManager.get_key ("hud_btn_next_user"), "text");
		update_button_text (training_btn, LanguageManager.get_key ("hud_btn_training"), "text");
	}
	
	private void train_btn_setup ()
	{
		RewardData rd = SharedConfig.extra_train_cost ["reward"] as RewardData;
		Hashtable price = Config.reward_manager.get_drop ("buy_extra_training", rd, 1f);
		// Abs turns a signed gold entry into a positive price, so -50 becomes 50; int.Parse throws
		// if the entry is not a whole number.
		extraTrainCost = Math.Abs (int.Parse (price ["gold"].ToString ()));

		setup_button (training_btn, "on_training", LanguageManager.get_key ("hud_btn_training"), "text");
		training_cost_text.text = extraTrainCost.ToString ();
		
		refresh_train_button ();
	}
	
	private void refresh_train_button ()
	{
		if (!Config.app_user.has_free_training)
		{
			training_btn_text.localPosition = Vector3.up * 20f;
			cost_container.SetActive(true);
		}
		else
		{
			training_btn_text.localPosition = Vector3.zero;
			cost_container.SetActive(false);
		}
	}

	private void on_next_user ()
	{
		Config . scene . random_user ();
        Config.field.set_tool("none");
	}

	public void refresh ()
	{

		if (Config.current_user.is_view_user)
		{
			view_user_case();
			return;
		}
		
		next_user_btn . gameObject . SetActive (Config.gui_manager.show_next_user_bt);
		training_btn . gameObject . SetActive (false);
		
		// Unity's overloaded null check also catches a destroyed label, so the lookup of the child
		// named cost runs again in that case.
		if (!_attack_cost)
		{
			_attack_cost = next_user_btn.transform.Find("cost").GetComponent<UILabel>();
		}
		// Costs are indexed from HQ level 1, so level 1 reads entry 0; hq_level must lie between 1
		// and the array length.
		_attack_cost . text = SharedConfig.search_costs [(int)Config.app_user.hq_level - 1] . ToString ();
		
		refresh_train_button();
	}

	private void view_user_case()
	{
		training_btn . gameObject . SetActive (false);
		bool isFriend = socialapi.FriendsAllList.issetFriendByUserDBId(Config.current_user.user_id);
			
		next_user_btn . gameObject . SetActive (false);

		// A friend seen in friend-view mode gets the panel forced active and training shown; a
		// non-friend gets training only against an unfinished attack by a member of the same clan.
		if(isFriend && (Config.mode == StageMode.MODE_FRIEND_VIEW))		
		{
			gameObject.SetActive(true);
			training_btn.gameObject.SetActive(true);
			return;
		}

		if (!isFriend && Config.app_user.has_clan && !Config.current_user.attack_ended)
		{
			training_btn.gameObject.SetActive(Config.app_user.has_clan && Config.app_user.clan_id == Config.current_user.clan_id);
		}
	}


	private void on_training ()
	{
		// Training needs at least one non-support unit or a ready hero: 5 units that are all
		// support, with no hero, gives the error.
		if (ItemsManager.units_count() - ItemsManager.support_units_count <= 0 && !HeroesManager.heroes_ready_to_attack())
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_no_units_to_attack"));
			return;
		}
		
		if ((Config.app_user.tutorial_flag & SharedConfig.training_attack_tutorial_flag) > 0)
		{
			// The gold check is strict, so gold equal to the price (50 against 50) opens the
			// no-gold dialog unless training is free.
			if (Config.app_user.has_free_training || (int)Config.app_user.gold > extraTrainCost)
			{
				AttackManager.Instance.train_attack(Config.current_user.user_id);
			}
			else
			{
				Config.gui_manager.close_all_dialogs();
				NoGoldDialog.show_dialog(null);
			}
		}
		else
		{
			Config.gui_manager.resources_panel.gameObject.SetActive(false);
			// While tutorial_active is set, GuiManager ignores overlay clicks and refresh_mode
			// returns early; the notice's close callback clears it again.
			TutorialManager.tutorial_active = true;
			Hashtable param = new Hashtable();
			param.Add("text", LanguageManager.get_key("tutorial_training_attack"));
			param.Add("side", UIAnchor.Side.Bottom);
			param.Add("man", true);
			param.Add("animate", true);
			param.Add("on_close", new SimpleDelegate(accept_tutorial_training_dialog));
			NotifyDialog.show_dialog(param);
			training_btn.gameObject.SetActive(false);
		}
	}

	private void accept_tutorial_training_dialog()
	{
		// The tutorial bit is set locally and the server command queued only once, so later
		// presses take the normal path in on_training.
		if ((Config.app_user.tutorial_flag & SharedConfig.training_attack_tutorial_flag) == 0)
		{
			Config.app_user.tutorial_flag |= SharedConfig.training_attack_tutorial_flag;

			Config.request_queue.add_queued_command(
				"training_attack_tutorial_flag",
				null,
				null,
				null);
		}
		TutorialManager.tutorial_active = false;
		Config.gui_manager.resources_panel.gameObject.SetActive(true);
		AttackManager.Instance.train_attack(Config.current_user.user_id.ToString());
	}
}
