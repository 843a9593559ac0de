/*
 * A member row in the clan info list that can be collapsed or expanded. init fills labels and
 * icons from a ClanUserBase, the row's list position and the owning panel. The online indicator
 * appears only for members of the viewing user's own clan. It is colored and captioned by how long
 * ago the member logged in, using thresholds from SharedConfig. The arrow button sends a toggle
 * event through the panel's events, and setting is_opened animates the arrow and changes the row
 * height. Popup commands either reload the clan into the panel or close all dialogs.
 */
using UnityEngine;
 
public class ClanUserItem : UIFastClipItem
{
    public UILabel index;
    public UILabel name_label;
    public UILabel post;
    public UILabel scores;
    public UILabel troops_sended;
    public UILabel troops_recieved;

    public UIButtonMessage shop_user_popup;
    public UIButtonMessage open_info;

    public UISprite league_icon;
    public UISprite place_icon;

    public UISprite arrow;

    public TweenRotation arrow_rotation;

    public UISprite online_icon;
    public UISprite online_separator;
    public UISprite online_indicator_heart;

    ClanInfoPanel _dialog;
    bool _is_opened = false;

    ClanUserBase _item;
        
    public override void Start()
    {
        // The tween is put in manual mode here. is_opened later resets it and pushes it to
        // AnimationsManager.
        base.Start();
        arrow_rotation.is_manual = true;
    }

    public void init(ClanUserBase item, int pos, ClanInfoPanel dialog)
    {
        _item = item;
        _dialog = dialog;

        setup_button(shop_user_popup, "show_popup");
        setup_button(open_info, "toggle_info");

        index.text = pos.ToString();
        name_label.text = item.display_name;
        post.text = LanguageManager.get_key(item.Post);
        scores.text = item.UserRank.ToString();
        troops_sended.text = item.TroopsSent.ToString();
        troops_recieved.text = item.TroopsRecieved.ToString();

        // Pixel-perfect sizing first runs with a free aspect ratio so the sprite takes its native
        // proportions. The ratio is then tied to height, so setting height to 40 scales the icon
        // while keeping that shape.
        league_icon.spriteName = User.rank_sprite_by_rating_and_premium(_item.UserRank,false);
        league_icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        league_icon.MakePixelPerfect();
        league_icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        league_icon.height = 40;

        setup_online_indicator();

        // Positions 1 to 3 show the Top1 to Top3 sprites. For other positions the place icon stays
        // as the prefab set it.
        if (pos <= 3)
        {
            place_icon.gameObject.SetActive(true);
            place_icon.spriteName = "Top" + pos;
        }
    }

    void setup_online_indicator()
    {
        // Members of a clan other than the viewer's get no indicator at all.
        if (_item.ClanId != Config.app_user.clan_id)
        {
            online_icon.gameObject.SetActive(false);
            online_separator.gameObject.SetActive(false);
            online_indicator_heart.gameObject.SetActive(false);
        }
        else
        {
            online_icon.gameObject.SetActive(true);
            online_indicator_heart.gameObject.SetActive(true);

            online_indicator_heart.color = online_indicator_color;

            setup_tooltip(online_icon.gameObject, online_indicator_text, TooltipType.String, true);

        }
    }

    string online_indicator_text
    {
        get
        {
            System.Collections.Hashtable[] colors = SharedConfig.clan_online_indicator_colors;

            // The loop walks the thresholds in order and stops at the first whose
            // time_since_last_login is at least the seconds since the member's last login. The
            // last entry is never tested, so i ends at colors.Length - 1 when none match. Example
            // with thresholds 3600, 86400 and 604800 and a member offline for 5000 s: entry 0
            // fails, entry 1 matches, i is 1 and the text gets 86400 / 86400 = 1.
            int i = 0;
            int time_delta = 0;
            for (; i < colors.Length - 1; ++i)
            {
                time_delta = (int)colors[i]["time_since_last_login"];
                if (time_delta >= Config.scene.server_time - _item.online_time)
                    break;
            }

            // The message argument is the matched threshold, not the actual elapsed time. It is in
            // hours for index 0 and in days otherwise.
            switch (i)
            {
                case 0: return LanguageManager.get_key("last_online_new", time_delta / 3600);
                case 1: return LanguageManager.get_key("last_online_recently", time_delta / 86400);
                case 2: return LanguageManager.get_key("last_online_recently", time_delta / 86400);
                default: return LanguageManager.get_key("last_online_long", time_delta / 86400);
            }
        }
    }

    Color online_indicator_color
    {
        get
        {
            System.Collections.Hashtable[] colors = SharedConfig.clan_online_indicator_colors;

            string indicator_color = string.Empty;
            // This is the same scan as the caption, but it covers every entry, including the last
            // one. If the member is past all thresholds, it falls back to the last entry's color,
            // or to grey A1A1A1 when there are no entries.
            for (int i = 0; string.IsNullOrEmpty(indicator_color) && i < colors.Length; ++i)
            {
                System.Collections.Hashtable cur_indicator = colors[i];
                int time_delta = (int)cur_indicator["time_since_last_login"];
                if (time_delta >= Config.scene.server_time - _item.online_time)
                    indicator_color = cur_indicator["indicator_color"] as string;
            }
            if (string.IsNullOrEmpty(indicator_color))
                indicator_color = (colors.Length > 0) ? (colors[colors.Length - 1]["indicator_color"] as string) : "A1A1A1";

            return ColorExtensions.FromHexColor(indicator_color);
        }
    }

    void show_popup()
    {
        UserPopup.show_at(this.transform, _item, on_user_action);
    }

    /// <summary>
    /// Role and membership commands reload the clan so the panel shows the change. view_user closes
    /// all dialogs.
    /// </summary>
    void on_user_action(string cmd)
    {
        string[] post_commands = { "leave_clan", "set_officer", "reset_officer", "set_clan_leader" };
        if (System.Array.IndexOf(post_commands, cmd) != -1)
            UpdateClan();
        else if (cmd == "view_user")
            Config.gui_manager.close_all_dialogs();
    }

    public void UpdateClan()
    {
        // Marks the panel's dialog as loading, then requests the clan again. OnClanUpdated hands
        // the result to the panel.
        _dialog._dialog.is_loading = true;
        ClanInfoManager.load_clan_info(_item.ClanId, OnClanUpdated, true);
    }

    void OnClanUpdated(ClanInfoBase clan_info)
    {
        _dialog.clan_info_recieved(clan_info);
    }

    public ClanUserBase clan_user
    {
        get { return _item; }
    }

    void toggle_info()
    {
        _dialog.events.dispatchEvent(new GuiEvent("toggle_user_info", this));
    }

    public bool is_opened
    {
        get { return _is_opened; }
        set 
        { 
            // The arrow tween runs only when the value actually changes. It turns from the current
            // rotation to 270 degrees when opening, or to 90 degrees when closing.
            if (_is_opened != value)
            {
                arrow_rotation.from = arrow.cachedTransform.localRotation.eulerAngles;
                arrow_rotation.to = (value == true) ? new Vector3(0.0f, 0.0f, 270.0f) : new Vector3(0.0f, 0.0f, 90.0f);

                arrow_rotation.ResetToBeginning();
                MonoSingleton<AnimationsManager>.Instance.push_animation(arrow_rotation);
            }
            _is_opened = value;
        }
    }

    /// <summary>
    /// Row sizes for the fast clip list: 306 when expanded, 52 when collapsed, and always 920 wide.
    /// </summary>
    public override float height
    {
        get { return is_opened ? 306 : 52; }
    }

    public override float width
    {
        get { return 920; }
    }
}
