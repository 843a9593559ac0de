/*
 * Shows one clan's tournament standing as a list row: name, place, score, member count, its delta
 * value and a grid of medals. The init that takes a TournamentClan fills all of this and wires the
 * popup button. The parameterless init instead hides most of the labels and icons. Pressing the
 * popup loads that clan's info and, unless the clan was deleted, opens the clan dialog on it.
 */
using UnityEngine;

using Hashtable = System.Collections.Hashtable;

public class ClanTournamentListItem : UIFastClipItem
{
    public UILabel clan_name;
    public UILabel delta_number;
    public UILabel place;
    public UILabel score;
    public UILabel clan_capacity;

    public UIGrid medals_grid;

    public ClanIcon clan_icon;

    public UISprite delta_icon;
    public UISprite place_item;
    
    public UIButtonMessage popup;

    TournamentClan clan;

    public void init(TournamentClan clan)
    {
        medals_grid.cellWidth = 70;

        this.clan = clan;
        clan_name.text = clan.Name;

        int delta = clan.Delta;
        delta_number.text = delta.ToString();
        
        // A negative delta turns the arrow upside down and colors it red. Zero hides both the
        // arrow and the number. A positive delta keeps the arrow as the prefab set it.
        if (delta < 0)
        {
            delta_icon.cachedTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            delta_icon.color = Color.red;
        }
        else if(delta == 0)
        {
            this.delta_icon.cachedGameObject.SetActive(false);
            this.delta_number.cachedGameObject.SetActive(false);
        }

        place.text = clan.Place.ToString();
        clan_icon.icon = clan.ClanIcon;
        clan_capacity.text = string.Format("{0}/{1}", clan.Members, clan.MaxMembers);

        setup_button(popup, "on_popup_menu");

        score.text = clan.Score.ToString();

        // Places below 4 get a sprite named Top plus the place, for example Top2 for place 2. From
        // place 4 on, the sprite is hidden.
        if (clan.Place < 4)
        {
            place_item.spriteName = "Top" + clan.Place.ToString();
        }
        else
        {
            place_item.cachedGameObject.SetActive(false);
        }

        if (clan.Medals != null)
        {
            UIAtlas icons_atlas = Config.gui_manager.icons_atlas;

            string item_sprite_prefix = "clan_place_";

            // Each medal is a pair. Index 0 picks the icon sprite and names the element, and index
            // 1 is the count shown on its label.
            foreach (int[] medal in clan.Medals)
            {
                GameObject go = ResourcesManager.GetInstatinatedPrefab("UIItems/medal_grid_element");
                go.transform.parent = medals_grid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                UILabel label = go.GetComponentInChildren<UILabel>();
                label.text = medal[1].ToString();

                UISprite medal_icon = go.GetComponentInChildren<UISprite>();
                medal_icon.atlas = icons_atlas;
                medal_icon.spriteName = item_sprite_prefix + medal[0].ToString();
                medal_icon.depth = label.depth = 3;
                medal_icon.MakePixelPerfect();

                go.name = medal[0].ToString();
            }

            // Numeric sorting on the element names orders the medals by their index 0 value, so
            // medal 1 comes before medal 2.
            medals_grid.sorting = UIGrid.Sorting.Numeric;
            medals_grid.Reposition();
        }
    }

    public void init()
    {
        clan_name.gameObject.SetActive(false);
        place.gameObject.SetActive(false);
        delta_number.gameObject.SetActive(false);
        score.gameObject.SetActive(false);
        delta_icon.gameObject.SetActive(false);
        clan_icon.gameObject.SetActive(false);
    }

    void on_popup_menu()
    {
        ClanInfoManager.load_clan_info(clan.Id, on_clan_loaded, false);
    }

    void on_clan_loaded(ClanInfoBase info)
    {
        // A deleted clan shows a yellow notice instead. Otherwise the dialog opens with the clan's
        // id under clan_to_show.
        if(info.Clan.IsDeleted)
        {
            Config.gui_manager.spawn_notice_text(LanguageManager.get_key("clan_no_with_id"), Color.yellow);
        }
        else
        {
            Hashtable data_dialog = new Hashtable();
            data_dialog.Add("clan_to_show", clan.Id);
            GenericBaseDialog<ClanDialog>.show_dialog(data_dialog);
        }
    }
}
