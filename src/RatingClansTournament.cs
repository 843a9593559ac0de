/*
 * Clan tournament ranking tab. init runs only once: it hides the player's clan row, marks the
 * parent dialog as loading and requests the data. on_loaded sorts the clans, fills the grid, shows
 * the player's clan row when the player is in a clan, resets the scroll view and clears the
 * loading flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingClansTournament : BaseGuiElement 
{
    public ClanTournamentListItem players_clan;
    public BaseDialog parent_dialog;

    public UIGrid grid;
    public UIScrollView view;

    private bool _inited = false;

    public void init()
    {
        if(!_inited)
        {
            players_clan.gameObject.SetActive(false);
            _inited = true;
            parent_dialog.is_loading = true;
            ClanTournamentManager.load(on_loaded);
        }
    }

    private void on_loaded()
    {
        GameObject prefab = ResourcesManager.GetPrefab("UIItems/ClanTournamentListItem") as GameObject;
        List<TournamentClan> clans = ClanTournamentManager.get_clans();

        // Sorts by Score, highest first. Equal scores compare as 0, and their relative order is
        // not fixed by List.Sort.
        clans.Sort(delegate(TournamentClan x, TournamentClan y){
            if(x.Score > y.Score)
                return -1;
            return x.Score < y.Score ? 1 : 0;
        });

        foreach(TournamentClan clan in clans)
        {
            // The loop stops at the first clan whose Place exceeds clans_top_size, so no later
            // clan in score order is added.
            if(clan.Place > SharedConfig.clans_top_size)
                break;
            GameObject gui_item = NGUITools.AddChild(grid.gameObject, prefab);
            ClanTournamentListItem listItem = gui_item.GetComponent<ClanTournamentListItem>();
            listItem.init(clan);
        }

        grid.Reposition();

        // An Id of 0 or less means the player has no tournament clan, so the pinned row stays
        // hidden.
        if(ClanTournamentManager.player_clan.Id > 0)
        {
            players_clan.gameObject.SetActive(true);
            players_clan.init(ClanTournamentManager.player_clan);
        }
        else
        {
            players_clan.gameObject.SetActive(false);
        }

        view.ResetPosition(true);
        parent_dialog.is_loading = false;
    }
}
