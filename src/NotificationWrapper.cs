/*
 * Base for platform reminder wrappers; every member is an empty virtual, so this class itself
 * schedules and cancels nothing.
 */
using UnityEngine;

public class NotificationWrapper : MonoBehaviour {
    public virtual void init() {}

    public virtual void schedule_local_notification(int fire_date, string text, string id, CalendarUnit repeat_interval = CalendarUnit.Era, int notification_group = 100) {}

    public virtual void cancel_local_notification(string id) {}

    public virtual void reshedule_local_notifications() {}
}
