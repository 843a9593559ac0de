/*
 * Schedules local reminders through a platform wrapper, moving each one into a configured daily
 * window of allowed hours and recording its due time, in seconds since startup, in a table keyed
 * by id. init creates the Android wrapper, has it reschedule what it holds, then replaces the
 * three fixed offline reminders. A coroutine polls the table every five seconds while it has
 * entries. The permission dialog either reinitializes the wrapper or clears it, and with no
 * wrapper, schedule and cancel calls do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Schedules local reminders through a platform wrapper and tracks each pending one by id with its
/// due time in seconds since startup.
/// </summary>
public class NotificationManager : MonoSingleton<NotificationManager> {
    public enum NOTIFICATION_STATE {
        NOT_INITED = 0,
        ALLOWED = 1,
        DISALLOWED = 2
    }

    /// <summary>
    /// Group numbers double as reminder ids for the three offline reminders; other reminders
    /// default to group 100.
    /// </summary>
    public const int GROUP_PRODUCTION = 0;
    public const int GROUP_BUILD = 1;
    public const int GROUP_UNIT_UPGRADE = 2;
    public const int GROUP_BUILDING_UPGRADE = 3;
    public const int GROUP_OFFLINE_24_HOURS = 4;
    public const int GROUP_OFFLINE_72_HOURS = 5;
    public const int GROUP_OFFLINE_7_DAYS = 6;

    /// <summary>
    /// Reminder id to due time, as an int count of seconds since startup, not a delay.
    /// </summary>
    Dictionary<string, int> _active_notifications = new Dictionary<string, int>();
	NotificationWrapper _notification = null;
    bool _inited = false;

    /// <summary>
    /// Idempotent: later calls return at once, so the reschedule steps run only on the first call.
    /// </summary>
    public void init() {
        if (_inited) {
            return;
        }

        NOTIFICATION_STATE state = (NOTIFICATION_STATE) SettingsManager.read_int("notifications_state");

        _notification = gameObject.AddComponent<AndroidNotificationWrapper>();
        _notification.init();
	
        _inited = true;

        if (_notification != null) {
            _notification.reshedule_local_notifications();
            reschedule_const_notifications();
        }
    }

    /// <summary>
    /// Cancels before scheduling so each offline reminder exists once, with its timer restarted
    /// from now; 60*60*24 is 86400 seconds, and the others are three and seven times that.
    /// </summary>
    void reschedule_const_notifications() {
        cancel_local_notification(GROUP_OFFLINE_24_HOURS.ToString());
        cancel_local_notification(GROUP_OFFLINE_72_HOURS.ToString());
        cancel_local_notification(GROUP_OFFLINE_7_DAYS.ToString());

        schedule_local_notification(60*60*24, LanguageManager.get_key("notification_text_offline_24_hours"), GROUP_OFFLINE_24_HOURS .ToString(), CalendarUnit.Era, GROUP_OFFLINE_24_HOURS );
        schedule_local_notification(60*60*24*3, LanguageManager.get_key("notification_text_offline_72_hours"), GROUP_OFFLINE_72_HOURS.ToString(), CalendarUnit.Era, GROUP_OFFLINE_72_HOURS);
        schedule_local_notification(60*60*24*7, LanguageManager.get_key("notification_text_offline_7_days"), GROUP_OFFLINE_7_DAYS.ToString(), CalendarUnit.Week, GROUP_OFFLINE_7_DAYS);
    }

    /// <summary>
    /// The table entry is removed only when a wrapper exists; with no wrapper the call changes
    /// nothing.
    /// </summary>
    public void cancel_local_notification(string id) {
        if (_notification != null) {
            _notification.cancel_local_notification(id);

            if (_active_notifications.ContainsKey(id)) {
                _active_notifications.Remove(id);
            }
        }
    }

    public void schedule_local_notification(int fire_date, string text, string id, CalendarUnit repeat_interval = CalendarUnit.Era, int notification_group = 100) {
        // Delays under a minute and any request made during the tutorial are dropped without being
        // recorded.
        if (fire_date < 60 || TutorialManager.tutorial_active) {
            return;
        }

        if (_notification != null) {
            if (!IsNotificationsCheckActive) {
                StartCoroutine(check_notifications());
            }

            // The scheduled value is the delay after moving into the allowed hours, not the raw
            // delay; the table keeps the matching due time.
            fire_date = get_notification_time(fire_date);

            // Rescheduling an existing id overwrites its due time rather than adding a second
            // entry.
            if (_active_notifications.ContainsKey(id)) {
                _active_notifications[id] = fire_date + (int)Time.realtimeSinceStartup;
            }
            else {
                _active_notifications.Add(id, fire_date + (int)Time.realtimeSinceStartup);
            }

            _notification.schedule_local_notification(fire_date, text, id, repeat_interval, notification_group);
        }
    }

    /// <summary>
    /// Adds the delay to local time; an hour before open_from moves forward to open_from that day,
    /// an hour at or after open_till moves to open_from next day, then minutes and seconds are
    /// dropped. Example, window 9 to 21: a target of 22:15 gets 24-22+9=11 hours, giving 09:15 next
    /// day, then 09:00.
    /// </summary>
    public int get_notification_time(int fire_date) {
        Hashtable window = SharedConfig.notifications_time_window;
        int start = (int)window["open_from"];
        int end = (int)window["open_till"];
        DateTime compare = DateTime.Now;
        compare = compare.AddSeconds(fire_date);

        if (compare.Hour < start) {
            compare = compare.AddHours(start - compare.Hour);
            compare = compare.AddSeconds(-compare.Second);
            compare = compare.AddMinutes(-compare.Minute);
        }
        else if (compare.Hour >= end) {
            compare = compare.AddHours(24 - compare.Hour + start);
            compare = compare.AddSeconds(-compare.Second);
            compare = compare.AddMinutes(-compare.Minute);
        }

		int time = (int)(compare - DateTime.Now).TotalSeconds;

        return time;
    }

    IEnumerator check_notifications() {
        while (_active_notifications.Count > 0) {
            if (Config.is_connected) {
                // Only one entry is cancelled per pass: cancelling removes it from the dictionary,
                // and continuing the foreach after that would throw, hence the break.
                foreach (KeyValuePair<string, int> _notif in _active_notifications)
                {
                    int notification_fire_date = _notif.Value;

                    // Entries due in under 60 seconds are cancelled on the wrapper and dropped
                    // from the table.
                    if (notification_fire_date - (int)Time.realtimeSinceStartup < 60) {
                        cancel_local_notification(_notif.Key);
                        break;
                    }
                }
            }

            yield return new WaitForSeconds(5);
        }
    }

    bool IsNotificationsCheckActive {
        get {
            return _active_notifications.Count > 0;
        }
    }

    void ShowNotificationDialog() {
        Hashtable data = new Hashtable();
        data.Add("title", LanguageManager.get_key("notification_ask_title"));
        data.Add("text", LanguageManager.get_key("notification_ask"));
        data.Add("ok_label", LanguageManager.get_key("notification_allow"));
        data.Add("cancel_label", LanguageManager.get_key("notification_disallow"));
        data.Add("on_ok", new SimpleDelegate(allow_notifications));
        data.Add("on_cancel", new SimpleDelegate(disallown_notifications));
        data.Add("no_close", true);
        AlertDialog.show_dialog(data);
    }

    void allow_notifications() {
        _notification.init();
        SettingsManager.write_int("notifications_state", (int)NOTIFICATION_STATE.ALLOWED);
        StatisticsManager.track_notifications_switched(true);
    }

    void disallown_notifications() {
        // With the wrapper cleared, every later schedule and cancel call on this manager does
        // nothing.
        _notification = null;
        SettingsManager.write_int("notifications_state", (int)NOTIFICATION_STATE.DISALLOWED);
        StatisticsManager.track_notifications_switched(false);
    }
}
