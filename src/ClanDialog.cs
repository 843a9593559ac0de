/*
 * Drives the clan dialog's three tabs: 0 for creating a clan or showing the player's own clan, 1
 * for search and 2 for a loaded clan's info panel. init_dialog picks the starting tab from a
 * requested clan id or from whether the player has a clan. ShowClanInfoPanel asks ClanInfoManager
 * for a clan and gets it back in ActivateClanInfoPanel. refresh rewires the tab buttons to match
 * the player's clan state.
 */
using System.Collections;
using UnityEngine;

public class ClanDialog : TabDialog<ClanDialog>
{
    public UIButtonMessage back;
    public ClanInfoPanel info_panel;
    public CreateClanPanel create_clan_panel;
    public UILabel title;

    bool _is_from_search = false;

    public static string get_prefab_path()
    {
        return "Dialogs/CreateClanDialog";
    }

    public override void Start()
    {
        base.Start();
        title.text = LanguageManager.get_key("clan_dialog_title");
        setup_button(close_btn, "close");
    }

    public override void init_dialog(Hashtable param)
    {
        // если info-dialog хочет показать инфо о клане
        if (param != null && param.Contains("clan_to_show"))
        {
            this.ShowClanInfoPanel((int)param["clan_to_show"]);
            return;
        }

        // в противном случае отображать в зависимости от того, есть ли у игрока клан
        if (Config.app_user.has_clan)
        {
            create_clan_panel.hide();
            this.ShowClanInfoPanel(Config.app_user.clan_id);
        }
        else 
        {
            this.OnCreateClan();
        }
    }

    /// <summary>
    /// This parameterless entry is used by buttons and fallbacks; it opens an empty creation form
    /// and also ends the loading state.
    /// </summary>
    public void OnCreateClan()
    {
        OnCreateClan(null);

        hide_loading();
    }

    public void OnCreateClan(ClanInfoBase clan)
    {
        show_tab(0);
        set_active_btn(0);

        create_clan_panel.SetClanInfo(clan);
    }

    public void OnSearchClan()
    {
        show_tab(1);
        set_active_btn(1);
    }

    public void ShowClanInfoPanel()
    {
        if (!Config.app_user.has_clan)
        {
            this.hide_loading();

            this.OnCreateClan();
            return;
        }
        ShowClanInfoPanel(Config.app_user.clan_id);
    }

    void hide_loading()
    {
        is_loading = false;
        create_clan_panel.OnEnable();
    }

    /// <summary>
    /// A clan id of 0 falls back to the creation tab. The search flag is kept in a field because
    /// the info panel only receives it later, in the load callback.
    /// </summary>
    public void ShowClanInfoPanel(int clan_id, bool is_from_search = false)
    {
        _is_from_search = is_from_search;
        if (clan_id == 0)
        {
            this.OnCreateClan();
            return;
        }
        
        bool is_app_user_clan = clan_id == Config.app_user.clan_id;
        // Tab 0 is highlighted for the player's own clan, and tab 1 (search) for any other clan.
        set_active_btn(is_app_user_clan ? 0 : 1);

        create_clan_panel.hide();
        
        // Loading is flagged only when the info is missing or out of date; the out-of-date check
        // is also passed to load_clan_info as its third argument.
        if (!ClanInfoManager.contains(clan_id) || ClanInfoManager.is_info_deprecated(clan_id))
        {
            is_loading = true;
        }

        ClanInfoManager.load_clan_info(clan_id, 
            new ClanInfoDelegate(ActivateClanInfoPanel), 
            ClanInfoManager.is_info_deprecated(clan_id));
    }

    /// <summary>
    /// Both the tab highlight and the panel's search flag are set again here, because this method
    /// runs as the load callback.
    /// </summary>
    public void ActivateClanInfoPanel(ClanInfoBase clan)
    {
        show_tab(2);

        bool is_app_user_clan = clan.Clan.Id == Config.app_user.clan_id;
        set_active_btn(is_app_user_clan ? 0 : 1);

        info_panel.clan_info_recieved(clan, _is_from_search);
        return;

    }

    public override void refresh()
    {
        setup_button(tabs_btns[1], "OnSearchClan", LanguageManager.get_key("clan_dialog_tab_search"), "text");

        // Tab 0 points to the info view when the player has a clan, and to the creation form
        // otherwise.
        if (Config.app_user.clan_id != 0)
        {
            setup_button(tabs_btns[0], "ShowClanInfoPanel", LanguageManager.get_key("clan_dialog_tab_info"), "text");
        }
        else
        {
            setup_button(tabs_btns[0], "OnCreateClan", LanguageManager.get_key("clan_dialog_tab_create"), "text");
        }

        if (info_panel.gameObject.activeSelf)
        {
            info_panel.refresh();
            // While the panel already shows the player's own clan, tab 0 is left with no handler
            // name.
            if (info_panel.is_app_user_clan)
            {
                tabs_btns[0].functionName = string.Empty;
            }
        }
    }
}
