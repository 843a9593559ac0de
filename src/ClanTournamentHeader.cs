/*
 * Fills a clan tournament header from shared config: prize labels for places 1 to 4, a title with
 * a countdown, and a description listing the contribution percent for each rank range. Update
 * polls the remaining seconds every frame and uses the switched flag so the title and finished
 * text change only when the running or finished state flips. The info button moves the header into
 * a description view: it greys the background sprites, hides the table, and enables the header
 * collider. A later click on the header then calls on_info_hide, which reverses each of these
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClanTournamentHeader : BaseGuiElement {
    public UIButtonMessage info_btn;
    public UIButtonMessage header_btn;
    public UILabel title;
    public UILabel time;
    public UILabel prize_title;
    public UILabel description;

    // top table
    public UILabel place1;
    public UILabel place2;
    public UILabel place3;
    public UILabel place4;
    public UILabel prize1;
    public UILabel prize2;
    public UILabel prize3;
    public UILabel prize4;

    public UISprite background;
    public GameObject right_rect;
    public GameObject left_rect;
    public UISprite highlight_title;
    public UISprite highlight_prize;
    public UISprite line_top;
    public UISprite line_bottom;
    public UISprite logo;
    public UISprite spice;

    public UISprite place1_icon;
    public UISprite place2_icon;
    public UISprite place3_icon;

    // true — "Clan Tournament Finished " text is diplayed, false — "Time Until End of Clan Tournament " is displayed.
    private bool switched = false;

    public override void Start() {
        // The active tournament key from config picks which reward table get_reward_for_place
        // reads for each of the four places.
        string active = SharedConfig.clan_tournaments["active"] as string;

        prize1.text = ClanTournamentManager.get_reward_for_place(active, 1).ToString();
        prize2.text = ClanTournamentManager.get_reward_for_place(active, 2).ToString();
        prize3.text = ClanTournamentManager.get_reward_for_place(active, 3).ToString();
        prize4.text = ClanTournamentManager.get_reward_for_place(active, 4).ToString();

        int seconds = ClanTournamentManager.seconds_left;
        // Zero or a negative number means the tournament is over. Then the finished text goes in
        // the title and the time label stays empty.
        if (seconds > 0) {
            title.text = LanguageManager.get_key("clan_tournament_header_title");
            time.text = LanguageManager.get_key("tournament_dialog_end_time_text", StringHelper.seconds_to_time(seconds, 2, false));
            switched = false;
        }
        else {
            title.text = LanguageManager.get_key("tournament_dialog_end_text");
            time.text = string.Empty;
            switched = true;
        }

        prize_title.text = LanguageManager.get_key("tournament_dialog_prize");
        setup_button(info_btn, "on_info_show");
        setup_button(header_btn, "on_info_hide");
        // Only the info button takes clicks at first. The header collider is turned on by
        // on_info_show so that a click anywhere on the header closes the description.
        header_btn.collider.enabled = false;

        description.text = LanguageManager.get_key("clan_tournament_header_information");

        // Formula keys are the upper rank of each range, held as numeric strings, and the values
        // are fractions. A Hashtable has no order, so the entries are copied to a list and sorted.
        Hashtable formula = SharedConfig.clan_rating_formula;
        var sorted_formula = new List<DictionaryEntry>();
        foreach (DictionaryEntry key in formula) {
            sorted_formula.Add(key);
        }
        sorted_formula.Sort(
            delegate (DictionaryEntry x, DictionaryEntry y)
        {
            // Keys are compared as integers, not strings, so "10" sorts after "2". A key that is
            // not a number makes int.Parse throw.
            int x_next = int.Parse(x.Key as string);
            int y_next = int.Parse(y.Key as string);

            if (x_next > y_next) {
                return 1;
            }
            else if (x_next < y_next) {
                return -1;
            }
            else {
                return 0;
            }
        });

        // Each range starts one past the previous upper rank. For example, with {"3": 0.5, "10":
        // 0.2} the lines read 50% for 1-3, then 20% for 4-10.
        string key_prev = "1";                                                                  // min
        foreach (DictionaryEntry entry in sorted_formula) {
            // The cast unboxes the value, so each config value must be a boxed float or the cast
            // throws.
            float percents = (float)entry.Value * 100.0f;                             // proc
            string key_next = entry.Key as string;                                              // max

            description.text += "\n";
            description.text += LanguageManager.get_key("clan_tournament_header_contribution_calculation",
                                                        percents, (key_prev + "-" + key_next));

            key_prev = (int.Parse(key_next) + 1).ToString();
        }

        // icons tooltips
        setup_tooltip(place1_icon, LanguageManager.get_key("clan_top_place1"), TooltipType.String);
        setup_tooltip(place2_icon, LanguageManager.get_key("clan_top_place2"), TooltipType.String);
        setup_tooltip(place3_icon, LanguageManager.get_key("clan_top_place3"), TooltipType.String);
    }

    /// <summary>
    /// Refreshes the remaining time while the tournament runs, and only switches the title and
    /// finished text when the running or finished state flips.
    /// </summary>
    public void Update() {
        // Read on every frame. While the tournament runs, the countdown text is rebuilt each time.
        int seconds = ClanTournamentManager.seconds_left;
        if (seconds > 0) {
            time.text = LanguageManager.get_key("tournament_dialog_end_time_text",
                                                StringHelper.seconds_to_time(seconds, 2, false));
            // This runs only on the frame where the state goes back from finished to running, and
            // it shows the title again.
            if (switched == true) {
                title.gameObject.SetActive(true);
                switched = false;
            }
        }
        else {
            // This runs only on the first finished frame. From then on the title is hidden and the
            // finished text sits in the time label.
            if (switched == false) {
                title.gameObject.SetActive(false);
                time.text = LanguageManager.get_key("tournament_dialog_end_text");
                switched = true;
            }
        }
    }

    private void on_info_show() {
        set_color(Color.grey);
        toogle_elemets(false);

        header_btn.collider.enabled = true;
    }

    private void on_info_hide() {
        set_color(Color.white);
        toogle_elemets(true);

        header_btn.collider.enabled = false;
    }
    
    /// <summary>
    /// Each of the three sprites is checked on its own, so a missing one only logs and the others
    /// are still tinted.
    /// </summary>
    private void set_color(Color color) {
        if (background != null) {
            background.color = color;
        }
        else {
            Debug.Log("[HI THERE, WANNA BOOZE?]:background is null! It must be fixed someday, i guess. Or not?", this);
        }

        if (logo != null) {
            logo.color = color;
        }
        else {
            Debug.Log("[HI THERE, WANNA BOOZE?]:logo is null! It must be fixed someday, i guess. Or not?", this);
        }

        if (spice != null) {
            spice.color = color;
        }
        else {
            Debug.Log("[HI THERE, WANNA BOOZE?]:spice is null! It must be fixed someday, i guess. Or not?", this);
        }
    }

    /// <summary>
    /// Every listed table element gets is_shown, and the description gets the opposite, so only one
    /// of the two views is visible at a time.
    /// </summary>
    private void toogle_elemets(bool is_shown) {
        prize1.gameObject.SetActive(is_shown);
        prize2.gameObject.SetActive(is_shown);
        prize3.gameObject.SetActive(is_shown);
        prize4.gameObject.SetActive(is_shown);
        place1.gameObject.SetActive(is_shown);
        place2.gameObject.SetActive(is_shown);
        place3.gameObject.SetActive(is_shown);
        place4.gameObject.SetActive(is_shown);
        place1_icon.gameObject.SetActive(is_shown);
        place2_icon.gameObject.SetActive(is_shown);
        place3_icon.gameObject.SetActive(is_shown);
        prize_title.gameObject.SetActive(is_shown);
        title.gameObject.SetActive(is_shown);
        time.gameObject.SetActive(is_shown);
        line_top.gameObject.SetActive(is_shown);
        line_bottom.gameObject.SetActive(is_shown);
        highlight_prize.gameObject.SetActive(is_shown);
        highlight_title.gameObject.SetActive(is_shown);
        info_btn.gameObject.SetActive(is_shown);

        description.gameObject.SetActive(!is_shown);
    }
}
