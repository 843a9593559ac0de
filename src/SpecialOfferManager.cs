/*
 * Picks a special offer for users who have never paid, based on whole days since registration.
 * Each packs_after_day entry maps a start day to an action name that runs for OFFER_LENGTH days.
 * refresh, also called from init, finds the matching entry. show_special_offer then opens the
 * events dialog when that name differs from the one last stored in PlayerPrefs. time_left relies
 * on _register_time and _action_day, and only refresh sets them.
 */
using System.Collections;
using UnityEngine;

public class SpecialOfferManager : ActionManagerBase
{
    const int OFFER_LENGTH = 3;

    int _register_time = 0;
    string _active_action_name = null;
    int _action_day = 0;

    public SpecialOfferManager()
    {
    }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);
        refresh();
    }

    public override void refresh()
    {
        // Cleared first, so a paying user or an expired action leaves no active offer.
        _active_action_name = null;
        if (!base.action_active || Config.app_user.last_payment_time != 0)
            return;

        _register_time = Config.app_user.register_time;
        int days_from_registration = (Config.scene.server_time - _register_time) / SharedConfig.SECONDS_IN_DAY;
        foreach (DictionaryEntry pair in _config["packs_after_day"] as Hashtable)
        {
            int day = int.Parse(pair.Key.ToString());
            string active_action = pair.Value.ToString();
            // An entry matches from its own day until OFFER_LENGTH days later, so entry 3 covers
            // days 3, 4 and 5. If entries overlap, the last one visited in Hashtable order wins.
            if (day <= days_from_registration && day + OFFER_LENGTH > days_from_registration)
            {
                _active_action_name = active_action;
                _action_day = day;
            }
        }
        show_special_offer();
    }

    public override bool action_active
    {
        get { return base.action_active && is_some_action_active() && Config.app_user.last_payment_time == 0; }
    }

    public override int time_left
    {
        get
        {
            int days_from_registration = (Config.scene.server_time - _register_time) / SharedConfig.SECONDS_IN_DAY;
            // For example, with action_day 3 and 4.5 days since registration, the offer is 1.5
            // days in, so 1.5 days of the 3-day offer remain.
            int seconds_from_registration = Config.scene.server_time - _register_time - _action_day * SharedConfig.SECONDS_IN_DAY;
            foreach (DictionaryEntry pair in _config["packs_after_day"] as Hashtable)
            {
                int day = int.Parse(pair.Key.ToString());
                if (day <= days_from_registration && day + OFFER_LENGTH > days_from_registration)
                    return OFFER_LENGTH * SharedConfig.SECONDS_IN_DAY - seconds_from_registration;
            }
            return 0;
        }
    }

    public string get_active_action()
    {
        return _active_action_name;
    }

    public bool is_some_action_active()
    {
        return !string.IsNullOrEmpty(_active_action_name);
    }

    public void show_special_offer()
    {
        if (already_shown() || TutorialManager.tutorial_active || TutorialManager.first_tutorial_started || !is_some_action_active())
            return;

        GenericBaseDialog<EventsDialog>.show_dialog_and_close(null);
        // Stored after showing, so already_shown stays true until a different offer name becomes
        // active.
        PlayerPrefs.SetString("curr_special_offer", get_active_action());
        Hashtable data = new Hashtable();
        data.Add("action_name", "Special Offers");
        data.Add("action_stage", "After " + _action_day + " Days");
        StatisticsManager.track_action_showed(data);
    }

    public bool already_shown()
    {
        return PlayerPrefs.GetString("curr_special_offer") == get_active_action();
    }

    public int action_day { get { return _action_day; } }
}
