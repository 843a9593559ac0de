/*
 * A tab dialog for ratings with four tabs: friends, players, clans and leagues, at indexes 0 to 3
 * of tabs_btns and show_tab. init_dialog sets the title, wires close and the tab buttons, and
 * opens the players tab. If param holds "open_leagues", it opens the leagues tab instead, using
 * the "old_league" value from param. Each tab handler initializes its panel where needed, then
 * shows the tab and highlights its button.
 */
using System;
using System.Collections;
using UnityEngine;

public class RatingDialog : TabDialog<RatingDialog>
{
    public RatingFriendsPanel friends_panel;
    public RatingTopPanel players_panel;
    public RatingClansTournament clans_panel;
    public RatingLeaguesPanel leagues_panel;
    public UILabel title;
    
    /// <summary>
    /// The league passed to the leagues panel; it defaults to the current user's league.
    /// </summary>
    private int old_league;
    
    public static string get_prefab_path() {
        return "Dialogs/RatingDialog";
    }

    public override void init_dialog(Hashtable param) {
        title.text = LanguageManager.get_key("rating_dialog_title");
        setup_button(close_btn, "close");
        
        if (param != null && param.Contains("open_leagues")) {
            // The "open_leagues" path requires an "old_league" entry holding a boxed int, because
            // it is unboxed directly.
            old_league = (int)param["old_league"];
            SettupButtons();
            on_leagues_tab();
            return;
        }
        
        old_league = Config.current_user.league;
        SettupPanels();
    }

    void SettupPanels() {
        SettupButtons();
        on_players_tab();
    }

    void SettupButtons() {
        setup_button(tabs_btns[0], "on_friends_tab",
                     LanguageManager.get_key("rating_dialog_friends_tab"),
                     "text");
        setup_button(tabs_btns[1], "on_players_tab",
                     LanguageManager.get_key("rating_dialog_players_tab"),
                     "text");
        setup_button(tabs_btns[2], "on_clans_tab",
                     LanguageManager.get_key("rating_dialog_clans_tab"),
                     "text");
        setup_button(tabs_btns[3], "on_leagues_tab",
                     LanguageManager.get_key("rating_dialog_leagues_tab"),
                     "text");
    }

    public void on_players_tab() {
        // Unlike the other handlers, the players tab calls no panel init here.
        show_tab(1);
        set_active_btn(1);
    }
    
    public void on_clans_tab() {
        clans_panel.init();
        show_tab(2);
        set_active_btn(2);
    }
    
    public void on_friends_tab() {
        friends_panel.init(this);
        show_tab(0);
        set_active_btn(0);
    }
    
    public void on_leagues_tab() {
        leagues_panel.init(old_league);
        show_tab(3);
        set_active_btn(3);
    }
}
