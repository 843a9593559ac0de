/*
 * A search row for the clan list. It sets its localized texts, and its button passes the typed
 * text to the panel that was given to init for filtering.
 */
using UnityEngine;


public class ClanSearchItem : BaseGuiElement
{
    public UILabel search_label;
    public UIInput search_input;
    public UIButtonMessage start_search;

    ClanListPanel clan_list_panel;

    /// <summary>
    /// init must run before the button is pressed, because it stores the panel that the search
    /// handler calls.
    /// </summary>
    public void init(ClanListPanel panel)
    {
        setup_button(start_search, "OnStartSearch", LanguageManager.get_key("clan_dialog_button_search"));
        search_label.text = LanguageManager.get_key("clan_dialog_tab_search");
        search_input.label.text = LanguageManager.get_key("clan_dialog_input_search");
        search_input.defaultText = LanguageManager.get_key("clan_dialog_input_search");

        clan_list_panel = panel;
    }

    void OnStartSearch()
    {
        clan_list_panel.FilterClanItems(search_input.value);
    }
}
