/*
 * Base for event dialogs, built from a data Hashtable. Init fills the icon, ribbon, name,
 * description and timer caption from localized keys, hides the countdown for events that end more
 * than 30 days away (except "specialoffers"), then calls the on_init hook that subclasses
 * override. Update polls the event's remaining seconds and closes every dialog once the event has
 * expired.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventDialogBaseUI : BaseGuiElement
{
    public UILabel description_label;
    public UILabel time_left_label;
    public UILabel event_name;

    protected Hashtable _data;

    public int event_id;

    public UIActionTimer timer;

    public UISprite sales_ribbon;
    public UILabel ribbon_label;

    public IconInstaller large_icon;

    private int time_left;

    public virtual void Init(Hashtable data)
    {
        _data = data;
        event_id = int.Parse(data["id"].ToString());
        large_icon.depth = 10;
        large_icon.ClockScale = 1.5f;
        large_icon.IconScale = new Vector2(318f, 400f);
        large_icon.SetupIcon(data["large_icon"].ToString(), null);
        // The ribbon shows only when a label is given and "ribbon_label_off_on_icon" is absent.
        if (data.ContainsKey("ribbon_label") && !data.ContainsKey("ribbon_label_off_on_icon"))
        {
            sales_ribbon.enabled = true;
            ribbon_label.text = LanguageManager.get_key(data["ribbon_label"].ToString());
        }
        description_label.text = LanguageManager.get_key(data["desc"].ToString());
        event_name.text = LanguageManager.get_key(data["name"].ToString());
        time_left_label.text = LanguageManager.get_key("events_dialog_time_left");

        if (!_data["name"].ToString().Equals("specialoffers"))
        {
            check_days();
        }

        on_init();
    }

    public virtual void Update()
    {
        // Seconds are re-read from ActionsManager on every Update rather than counted locally. At
        // zero or below, all dialogs close and the GUI refreshes.
        time_left = Singleton<ActionsManager>.Instance.action_end_time_in_sec(event_id);
        if (time_left > 0)
        {
            timer.seconds = time_left;
        }
        else
        {
            Config.gui_manager.close_all_dialogs();
            Config.gui_manager.refresh_gui();
        }
    }

    public ActionManagerBase manager
    {
        get
        {
            return Singleton<ActionsManager>.Instance.get_manager(event_id);
        }
    }

    public virtual void on_init() { }

    public virtual void refresh() { }

    private void check_days()
    {
        // Integer division by 86400 gives whole days. For example, 2,678,400 s is 31 days, so the
        // timer hides; exactly 30 days stays visible.
        if (Singleton<ActionsManager>.Instance.action_end_time_in_sec(event_id) / 86400 > 30)
        {
            timer.gameObject.SetActive(false);
            time_left_label.gameObject.SetActive(false);
        }
    }
}
