/*
 * Popup of actions on a friend: ask for help, send a gift, visit, and invite to a clan.
 * init_dialog needs a SocApiUser under the user key. The help and gift actions queue server
 * commands and set flags 1 and 2 on the friend, and these flags disable the matching buttons the
 * next time the popup opens. Each action closes the popup.
 */
using System.Collections;
using UnityEngine;
using socialapi;

public class FriendPopUp : BaseDialog
{
    public UIButtonMessage btn_help;
    public UIButtonMessage btn_gift;
    public UIButtonMessage btn_visit;
    public UIButtonMessage btn_invite_to_clan;
    public UISprite background_sprite;
    string id;
    int _clan_id;
    Hashtable _param;
    SocApiUser _friend;

    public override void init_dialog(Hashtable param)
    {
        _param = param;
        _friend = _param["user"] as SocApiUser;
        id = _friend.db_id;
        _clan_id = _friend.clan_id;
        setup_button(btn_help, "ask_help", LanguageManager.get_key("friend_popup_ask_help"), "text");
        setup_button(btn_visit, "visit_friend", LanguageManager.get_key("friend_popup_view_friend"), "text");
        setup_button(btn_gift, "make_gift", LanguageManager.get_key("friend_popup_make_gift"), "text");
        // The invite is offered only when the friend has no clan and the current user is a clan
        // master. Otherwise the button is hidden and the background shrinks by the button's
        // collider height plus 10.
        if (_clan_id == 0 && Config.app_user.ClanUser != null && Config.app_user.ClanUser.PostValue == ClanUserBase.clan_posts.master)
        {
            setup_button(btn_invite_to_clan, "invite_to_clan", LanguageManager.get_key("clan_invite"), "text");
        }
        else
        {
            btn_invite_to_clan.gameObject.SetActive(false); 
            var tmp_scale = background.transform.localScale;
            tmp_scale.y -= (btn_invite_to_clan.GetComponent<BoxCollider>().size.y + 10f);
            background_sprite.transform.localScale = tmp_scale;
        }

        if (_friend.hasFlag(1))
            disable_button(btn_help, "Background");
        
        if (_friend.hasFlag(2))
            disable_button(btn_gift, "Background");

        // Clicks that hit no other collider fall through to this object, so OnClick closes the
        // popup and clears the fall-through target.
        UICamera.fallThrough = gameObject;        
    }

    void OnClick()
    {
        UICamera.fallThrough = null;
        close();
    }

    void ask_help()
    {
        Config.request_queue.add_queued_command("ask_for_help", new Hashtable() { { "second_user_id", id } });
        _friend.addFlag(1);
        close();
    }

    void make_gift()
    {
        Config.request_queue.add_queued_command("make_gift", new Hashtable() { { "second_user_id", id } });
        _friend.addFlag(2);
        close();
    }

    void visit_friend()
    {
        Config.scene.view_user(id.ToString());
        close();
    }

    void invite_to_clan()
    {
        ClanInfoBase.invite_to_clan(id);
        close();
    }
}
