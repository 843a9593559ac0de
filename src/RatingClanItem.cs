/*
 * Row in the clan rating list. init fills the clan icon, name, rating, member count and position
 * from a Hashtable, parsing the numeric fields as integers. Positions 1 to 3 also get a "Top"
 * badge sprite. A click loads the clan's info and then either shows a notice or opens the clan
 * dialog.
 */
using UnityEngine;
using System.Collections;

public class RatingClanItem : BaseGuiElement {

    public UILabel clan_name;
    public UILabel rating_position;
    public UILabel rating;
    public UILabel capacity;

    public UIButtonMessage click;

    public ClanIcon icon;

    int clan_id;

    public void init(Hashtable info)
    {
        icon.icon = int.Parse(info["icon"].ToString());
        clan_name.text = info["name"].ToString();
        rating.text = info["rating"].ToString();
        clan_id = int.Parse(info["clan_id"].ToString());
        capacity.text = string.Format("{0}/{1}", info["users_count"].ToString(), info["max_members"].ToString());
        var p = info["position"].ToString();
        rating_position.text = p;
        setup_button(click, "on_click");
        // A position below 4 adds a sprite named "Top" plus the position, for example Top2. It is
        // placed at a fixed X, and the position label moves down 5 units.
        if (int.Parse(p) < 4)
        {
            string name = "Top" + p;
            UISprite s = NGUITools.AddSprite(gameObject, Config.gui_manager.icons_atlas, name);
            s.cachedTransform.localPosition = new Vector3(-347.5f, 0.0f, 0.0f);

            s.MakePixelPerfect();
            rating_position.cachedTransform.localPosition += Vector3.down * 5;
        }
    }

    void on_click()
    {
        ClanInfoManager.load_clan_info(clan_id, on_clan_loaded);
    }

    void on_clan_loaded(ClanInfoBase info)
    {
        // If the clan is deleted, a yellow notice is spawned; otherwise ClanDialog opens with the
        // stored clan_id under clan_to_show.
        if (info.Clan.IsDeleted == true)
        {
            Config.gui_manager.spawn_notice_text(LanguageManager.get_key("clan_no_with_id"), Color.yellow);
        }
        else
        {
            Hashtable data = new Hashtable();
            data.Add("clan_to_show", clan_id);
            ClanDialog.show_dialog(data);
        }

    }
}
