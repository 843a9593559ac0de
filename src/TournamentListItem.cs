  /*
   * Fills one tournament leaderboard row from a TournamentUser: name, place, score, change in
   * place, clan, rank badge and the active tournament's resource icon. Widgets that have nothing
   * to show are hidden rather than blanked. init stores the user so that the row's menu button can
   * later open a user popup for that player.
   */
  using System;
  using UnityEngine;
  
  public class TournamentListItem : BaseGuiElement
  {
      // PUBLIC
      public UISprite place_icon;
      public UISprite delta_icon;
      public UISprite resource_icon;
      
      public ClanIcon clan_icon;
      public UILabel user_name;
      public UILabel clan_name;
      public UILabel place_label;
      public UILabel delta_label;
      public UILabel value_label;
      
      public UIButtonMessage user_menu_btn;
      public UISprite rangIcon;
      
      private TournamentUser _user;
      
      public void init(TournamentUser user)
      {
          _user = user;
          user_name.text = user.diplsay_name;
          delta_label.text = user.delta.ToString();
  
          value_label.text = StringHelper.format_cost(user.value, " ");
          place_label.text = user.place.ToString();
          // Only the first-place label is nudged two units to the left.
          if (user.place == 1)
              place_label.cachedTransform.localPosition += Vector3.left * 2;
  
          // Places 1 to 3 pick sprites "Top1" to "Top3". The check is only an upper bound, so a
          // place of 0 would ask for "Top0".
          if (user.place <= 3)
              place_icon.spriteName = "Top" + user.place.ToString();
          else
              place_icon.cachedGameObject.SetActive(false);
          
          // A positive delta keeps the arrow unrotated and tints it green. A negative delta flips
          // it 180 degrees and tints it red, so -3 shows "-3" with a red flipped arrow. Zero hides
          // both the arrow and its label.
          if (user.delta > 0)
          {
              delta_icon.cachedTransform.localRotation = Quaternion.Euler(0, 0, 0);
              delta_icon.color = Color.green;
          }
          else if (user.delta < 0)
          {
              delta_icon.cachedTransform.localRotation = Quaternion.Euler(0, 0, 180);
              delta_icon.color = Color.red;
          }
          else
          {
              delta_icon.cachedGameObject.SetActive(false);
              delta_label.cachedGameObject.SetActive(false);
          }
              
          // A clan_id of zero or less counts as having no clan, so the clan name and icon are
          // hidden.
          if (user.clan_id > 0)
          {
              clan_name.text = user.clan_name;
              clan_icon.icon = user.clan_icon;
          }
          else
          {
              clan_name.cachedGameObject.SetActive(false);
              clan_icon.gameObject.SetActive(false);
          }
              
          setup_button(user_menu_btn, "on_user_menu");
  
          // The rank number comes from level and only picks the tooltip text, while the badge
          // sprite is chosen from rating.
          int user_rang = User.rank_by_level(user.level);
          // For the local player, premium status is read live from PremiumAccountManager instead
          // of from the tournament data.
          bool _is_premium_user = (user.user_id == Config.app_user.user_id)? PremiumAccountManager.Instance.premium_is_active: user.premium_active;
          rangIcon.spriteName = User.rank_sprite_by_rating_and_premium(user.rating, _is_premium_user);
          // Premium badges are scaled against a width of 87 and others against a height of 50,
          // before the whole badge is scaled to 0.8.
          if(_is_premium_user)
              rangIcon.scale_reliative_width(87);
          else
              rangIcon.scale_reliative_height(50);
          setup_tooltip(rangIcon.cachedGameObject, LanguageManager.get_key("rang_" + user_rang + "_human"), TooltipType.String);
          rangIcon.cachedTransform.localScale = Vector3.one * 0.8f;
          setup_tooltip(rangIcon, LanguageManager.get_key("rang_" + user_rang + "_human"), TooltipType.String);
          
          resource_icon.spriteName = TournamentManager.active_tournament["icon"].ToString();
          resource_icon.MakePixelPerfect();
      }
      
      // HANDLERS
      void on_user_menu()
      {
          // The popup receives a bare User carrying only the player and clan ids.
          User user = new User();
          user.user_id = _user.user_id;
          user.clan_id = _user.clan_id;
          UserPopup.show_at(base.transform, user, on_user_action);
      }
   
      void on_user_action(string cmd)
      {
          // Of the popup's commands, only "view_user" is handled; it closes every open dialog.
          if (cmd == "view_user")
              Config.gui_manager.close_all_dialogs();
      }
  }
