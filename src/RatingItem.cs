/*
 * One row of a rating list. It has two entry points: a social API user for the friends list, and a
 * server Hashtable for the top list. Both overloads give positions 1 to 3 a "Top" place sprite and
 * hide it otherwise. They show the clan only when the clan id is positive, set the rank icon and
 * its tooltip, and wire the row click to a user popup.
 */
using System.Collections;

using UnityEngine;

public class RatingItem : UIFastClipItem
{
    public UILabel player_name;
    public UILabel rating_position;
    public UILabel rating;
    public UILabel clan_name;
    public ClanIcon icon;
    public UISprite rangIcon;
    public UISprite placeIcon;
    public UIButtonMessage show_user_popup;
    
    socialapi.SocApiUser _user;
    string _user_id;
    int _clan_id;
    
    public UISprite delta_icon;
    public UILabel delta_label;
    
    public void init(socialapi.SocApiUser user, int position)
    {
        _user = user;
    
        _user_id = user.db_id;
        _clan_id = user.clan_id;
        
        // Friends data carries no rating change, so both delta widgets stay hidden.
        delta_icon.gameObject.SetActive(false);
        delta_label.gameObject.SetActive(false);
        
        if(position < 4)
        {
            placeIcon.spriteName = "Top" + position;
        }
        else
        {
            placeIcon.cachedGameObject.SetActive(false);
        }

        // The player's own row shows the local display name, and other rows show the server name.
        player_name.text = user.db_id == Config.app_user.user_id ? Config.app_user.display_name : user.server_name;
        rating.text = user.rating.ToString();
        rating_position.text = position.ToString();
        
        if(user.clan_id > 0)
        {
            icon.icon = user.clan_icon;
            clan_name.text = user.clan_name;
        }
        else
        {
            icon.gameObject.SetActive(false);
            clan_name.cachedGameObject.SetActive(false);
        }
        
        setup_button(show_user_popup, "show_popup");
        set_rank_icon(_user.level, _user.rating, false);
        
        setup_tooltip(rangIcon, User.rank_title_by_level(_user.level));
    }
    
    public void init(Hashtable user, int position)
    {
        if(position < 4)
        {
            placeIcon.spriteName = "Top" + position;
        }
        else
        {
            placeIcon.cachedGameObject.SetActive(false);
        }

        // Premium state is read from the row's premium_time field, and the name text comes from
        // the premium manager.
        bool premium = PremiumAccountManager.Instance.check_premium(user, "premium_time");
        player_name.text = PremiumAccountManager.Instance.set_premium_name(user, "premium_time");
        this.rating.text = user["rating"].ToString();
        rating_position.text = position.ToString();
        
        delta_label.text = user["delta"].ToString();
        // delta must be integer text. A positive value shows an unrotated green icon, a negative
        // one shows the icon turned 180° in red, and zero hides both the icon and the label.
        int delta = int.Parse(user["delta"].ToString());
        if(delta > 0) {
            delta_icon.cachedTransform.localRotation = Quaternion.Euler(0, 0, 0);
            delta_icon.color = Color.green;
        } else if (delta < 0) {
            delta_icon.cachedTransform.localRotation = Quaternion.Euler(0, 0, 180f);
            delta_icon.color = Color.red;
        } else {
            delta_icon.cachedGameObject.SetActive(false);
            delta_label.cachedGameObject.SetActive(false);
        }
        
        _user_id = user["user_id"].ToString();
        _clan_id = int.Parse(user["clan_id"].ToString());
        
        // The clan is shown only when clan_id is positive and a clan_name key is present; the
        // clan_icon value is then parsed as int.
        if(_clan_id > 0 && user.ContainsKey("clan_name"))
        {
            icon.icon = int.Parse(user["clan_icon"].ToString());
            clan_name.text = user["clan_name"].ToString();
        }
        else
        {
            icon.gameObject.SetActive(false);
            clan_name.cachedGameObject.SetActive(false);
        }

        setup_button(show_user_popup, "show_popup");
        int rating = int.Parse(user["rating"].ToString());
        int level = int.Parse(user["level"].ToString());
        // For other users, premium comes from the row data. For the local player, the live
        // premium_is_active flag is used instead.
        if(_user_id != Config.app_user.user_id) {
            set_rank_icon(level, rating, premium);
        } else {
            set_rank_icon(level, rating, PremiumAccountManager.Instance.premium_is_active);
        }
        

        // This tooltip is set on the sprite with the rank title. set_rank_icon has already set one
        // on its game object with the rang_ key.
        setup_tooltip(rangIcon, User.rank_title_by_level(level));
    }
    
    /// <summary>
    /// Picks the rank sprite by rating and premium and makes it pixel perfect. A premium sprite is
    /// then scaled to 0.8, and any other sprite is scaled relative to a height of 67.
    /// </summary>
    void set_rank_icon(int level, int _rating, bool premium)
    {
        int rang = User.rank_by_level(level);        
        rangIcon.spriteName = User.rank_sprite_by_rating_and_premium(_rating, premium);
        rangIcon.MakePixelPerfect();

        if(premium)
        {
            rangIcon.cachedTransform.localScale *= 0.8f;
        }
        else
        {
            rangIcon.scale_reliative_height(67);
        }

        setup_tooltip(rangIcon.cachedGameObject, LanguageManager.get_key("rang_" + rang + "_human"));
        // This second 0.8 applies in both branches, so a premium icon ends at 0.64 of its native
        // size.
        rangIcon.cachedTransform.localScale = rangIcon.cachedTransform.localScale * 0.8f;
    }
    
    void show_popup()
    {
        // The popup gets a bare User that holds only the user and clan ids.
        User user = new User();
        user.user_id = _user_id;
        user.clan_id = _clan_id;
        
        UserPopup.show_at(this.transform, user, on_user_action);
    }
    
    void on_user_action(string cmd)
    {
        // Viewing a user closes every open dialog.
        if (cmd == "view_user")
        {
            Config.gui_manager.close_all_dialogs();
        }
    }
}
