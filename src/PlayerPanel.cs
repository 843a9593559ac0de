/*
 * Shows the current user's name, rating, level, experience and rank in a panel. It also offers a
 * rename dialog and a rating dialog. refresh re-reads every value from the app user and is run
 * again from update_language.
 */
using System.Collections;

using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PlayerPanel : BaseGuiPanel {
	
	public UILabel exp;
	public UILabel level;
	public UILabel player_name;
	
	public UIButtonMessage btn_change_player_name;
	public UIButtonMessage btn_tops;
	
	public UILabel pvp;
	
	public UIProgressBar level_progress_bar;
	public UISprite rank_icon;
	
	public GameObject new_achievment;
		
	public override void init_panel(){
		setup_button(btn_change_player_name, "changeName");
		setup_button(btn_tops, "on_rating");
		update_language();
	}
	
	private void on_rating() {
		GenericBaseDialog<RatingDialog>.show_dialog();
    }
	
	public override void update_language() {
		this.setup_tooltip(btn_tops.gameObject,LanguageManager.get_key ("tooltip_top"), TooltipType.String, false);
		this.setup_tooltip(pvp.gameObject, LanguageManager.get_key ("tooltip_military_raiting"), GUIBase.TooltipType.String);
        refresh();		
	}
	
	private void on_buy_skidka(){
		GenericBaseDialog<GoldsShopDialog>.show_dialog();
	}
		
	private void changeName(){	
		// The rename dialog opens only while the change-name bit is clear in the user's tutorial
		// flags.
		if ((Config.app_user.tutorial_flag & SharedConfig.change_name_flag) == 0) {
            GenericBaseDialog<ChangeNameDialog>.show_dialog(new Hashtable {{"show_warning", "true"}});
		}	
	}
	
	public void refresh() {
		player_name.text = LanguageManager.get_key("player_name_rang_format", Config.app_user.display_name);
		pvp.text = Config.app_user.rating.ToString();
		level.text = Config.app_user.level.ToString();
        exp.text = User.get_exp_percentage().ToString("0.#") + " %";
        setup_tooltip(exp.cachedGameObject, LanguageManager.get_key("tooltip_needed_xp", User.get_needed_xp(), Config.app_user.level + 1));
        setup_tooltip(rank_icon.cachedGameObject, LanguageManager.get_key("rang_" + Config.app_user.rank + "_" + Config.app_user.race));
        rank_icon.spriteName = User.rank_sprite_by_rating_and_premium(Config.app_user.rating, Config.app_user.premium_active);
        rank_icon.MakePixelPerfect();
        // MakePixelPerfect resets the icon's size first, so the premium icon is then scaled to 0.8
        // of that and the other icon is scaled to a height of 57.
        if (Config.app_user.premium_active) {
            rank_icon.cachedTransform.localScale *= 0.8f;        
        } else {
            rank_icon.scale_reliative_height(57f);   
        }

		// The badge shows when at least one achievement quest can be rewarded.
		int unread_achievments = QuestManager.get_can_reward_quests_count(QuestManager.QuestType.Achievement);
		if(unread_achievments > 0)
		{
			this.new_achievment.SetActive(true);	
		}
		else
		{
			this.new_achievment.SetActive(false);
		}


		// Turns the percentage into the bar's 0 to 1 range.
		float progress_bar_val = User.get_exp_percentage() / 100;
		if(level_progress_bar.value != progress_bar_val) {
			// Stops any tween still running on the bar before starting a new one. The duration is
			// five seconds per full bar, so going from 0.2 to 0.7 takes 2.5 seconds.
			HOTween.Kill(level_progress_bar);
			HOTween.To(level_progress_bar, Mathf.Abs(level_progress_bar.value - progress_bar_val) * 5, "value", progress_bar_val);
		}
	}
}
