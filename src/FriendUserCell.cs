/*
 * Friend list cell. init fills the name, level, rank icon, an optional clan icon and an avatar
 * that loads asynchronously. It also wires buttons to open the user popup, the clan dialog and the
 * gift dialog. refresh decides whether the gift button shows.
 */
using System.Collections;
using UnityEngine;
using socialapi;

public class FriendUserCell : BaseGuiElement
{
    public UIButtonMessage visit_button;
    public UILabel name_label;
    public UITexture avatar;
    public UISprite rang_icon;
    public UILabel level_label;    
    public ClanIcon clan_icon;
    public UIButtonMessage go_to_clan;
    public UIButtonMessage make_gift;

    SocApiUser _user;    
    ImageLoader _loader;

    public virtual void init(SocApiUser user)
    {                
        _user = user;
        name_label.text = user.first_name;
        if (!string.IsNullOrEmpty(_user.photo))
        {
            _loader = new ImageLoader(_user.photo, true);
            _loader.addEventListener("loaded", on_photo_loaded);
            _loader.load();
        }

        // The rank sprite is chosen from the level, made pixel perfect and then shrunk to 65% of
        // its native size.
        rang_icon.spriteName = "human_rank_" + User.rank_by_level(user.level);
        rang_icon.MakePixelPerfect();
        rang_icon.cachedTransform.localScale = rang_icon.cachedTransform.localScale * .65f;        

        level_label.text = user.level + " " + LanguageManager.get_key("short_level");
        

        // Only clan members get the clan icon, its tooltip and the go-to-clan button; for others
        // the icon is hidden.
        if (user.clan_id > 0)
        {            
            clan_icon.icon = user.clan_icon;            
            setup_tooltip(clan_icon.gameObject, user.clan_name, TooltipType.String);
            setup_button(go_to_clan, "open_clan_window");
        }
        else
            clan_icon.gameObject.SetActive(false);

        setup_button(visit_button, "show_popup");
        setup_button(make_gift, "on_make_gift");
    }    

    void open_clan_window()
    {
        var d = new Hashtable();
        d.Add("clan_to_show", _user.clan_id);
        ClanDialog.show_dialog(d);
    }

    public void OnDisable()
    {
    }

    public virtual void refresh()
    {
        bool gift_send = false;
        // The gift button shows only when a daily gift is available, the friend is not the viewer,
        // the friend is in the app friend list, and the friend lacks flag 2, the flag FriendPopUp
        // sets after sending a gift.
        if (DailyGiftsManager.Instance.is_any_gift_avaliable() && _user.network_id != Config.viewer_id)
        {
            if (FriendsAppList.issetFriendById(_user.network_id))
            {
                gift_send = !FriendsAllList.getFriendById(_user.network_id).hasFlag(2);
            }
        }
        make_gift.gameObject.SetActive(gift_send);        
    }

    void on_photo_loaded(SimpleEvent e)
    {
        // The cell may be destroyed before the photo arrives, so the texture is set only while the
        // avatar still exists.
        if(avatar)
        {
            avatar.mainTexture = _loader.image;
            AvatarHelper.scale_avatar(avatar);
        }
    }

    void show_popup()
    {
        UserPopup.show_at(transform, _user.network_id, null);
    }

    void on_make_gift()
    {
        Hashtable param = new Hashtable();
        param.Add("friend", _user);
        DailyGiftDialog.show_dialog(param);
    }

    void view_user()
    {
        Config.scene.view_user(_user.network_id);
    }

    
}
