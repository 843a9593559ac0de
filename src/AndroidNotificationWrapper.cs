/*
 * Registers the device for push messages through GCM and schedules or cancels Android local
 * notifications through EtceteraAndroid. init must set _inited before scheduling or cancelling
 * does anything. Each notification is tracked in memory by caller id and also persisted in
 * SettingsManager.notifications_data with an absolute fire time. After a restart,
 * reshedule_local_notifications uses that saved data to rebuild the map and schedule again the
 * notifications still in the future.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AndroidNotificationWrapper : NotificationWrapper 
{
    /// <summary>
    /// Maps caller ids to the ids returned by scheduleNotification, which cancelNotification needs.
    /// It is empty after a restart until reshedule_local_notifications refills it.
    /// </summary>
    Dictionary<string, int> notification_id = new Dictionary<string,int>();
    
	string[] SENDER_IDS = SharedConfig.google_cloud_msg_id;
    private bool _inited = false;
		
	public AndroidNotificationWrapper ()
	{
        
	}
	
	
	public override void init ()
	{
		try
		{
           // When already registered, no callback is attached, and the token is re-sent only if
           // the user has none stored.
           if(GCM.IsRegistered())
           {
				if(string.IsNullOrEmpty(Config.app_user.token) == true)
					save_notification_token(GCM.GetRegistrationId());
               _inited = true;
               return;
           }
           else
           {
               GCM.Initialize();
               GCM.Register(SENDER_IDS);
           }
			GCM.SetRegisteredOnServer(true);
            // The registration id arrives later, so the callback is what sends it to the server
            // queue and settings.
            GCM.SetRegisteredCallback((string registrationId) => 
			{
				save_notification_token(registrationId);
			}
			);
            _inited = true;
		}
		catch(Exception e)
		{
			// A failure leaves _inited false, so scheduling and cancelling silently do nothing
			// afterwards.
			Debug.LogWarning("Error while initalization GCM " + e.ToString());
		}
	}
		
	private void save_notification_token(string token)
	{
		Config.request_queue.add_queued_command("user_mob_token", 
                                                    new Hashtable {{"token", token}});

      Debug.Log("registrationId : " + token);
      SettingsManager.write_string("token", token);
	}
		
	public override void schedule_local_notification (int fire_date, string text, string id, CalendarUnit repeat_interval = CalendarUnit.Era, int notification_group = 100)
	{
		if(!_inited) return;
        // Removing any earlier entry for the same id lets the Add below succeed instead of
        // throwing on a duplicate key, so rescheduling replaces the old notification.
        cancel_local_notification(id);
        int local_id = 0;
        // fire_date is seconds from now. repeat_interval is not passed here and is only saved.
        local_id = EtceteraAndroid.scheduleNotification(fire_date,
                HardConfig.product_name, text, text, string.Empty, notification_group);
		
		notification_id.Add(id, local_id);
        save_notification_data_localy(local_id, fire_date, text, id, repeat_interval, notification_group);
	}
        
	public override void cancel_local_notification (string id)
	{
		if(!_inited) return;
		if(notification_id.ContainsKey(id))
		{
			EtceteraAndroid.cancelNotification(notification_id[id]);
			notification_id.Remove(id);
            delete_saved_notification(id);
		}
	}

    private void save_notification_data_localy(int device_id, int fire_date, string text, string id,
                                               CalendarUnit repeat_interval, int notification_group)
    {
        Hashtable data = SettingsManager.notifications_data;
        data[id] = new Hashtable { 
                        {"device_id", device_id }, 
                        { "fire_date", DateTime.Now.AddSeconds(fire_date).ToFileTime().ToString() }, 
                        { "text", text }, 
                        { "repeat_interval", (int)repeat_interval }, 
                        { "notification_group", notification_group} 
                        };
        SettingsManager.notifications_data = data;
    }

    private void delete_saved_notification(string local_id)
    {
        Hashtable data = SettingsManager.notifications_data;
        data.Remove(local_id);
        SettingsManager.notifications_data = data;     
    }

    public override void reshedule_local_notifications()
    {
        Hashtable ids = SettingsManager.notifications_data;
        if (ids == null) return;
        foreach (DictionaryEntry entry in ids)
        {
            string id = entry.Key as string;
            Hashtable data = entry.Value as Hashtable;
            int device_id = (int)data["device_id"];
            // Restoring the device id first lets cancel_local_notification remove the notification
            // issued before the restart.
            notification_id[id] = device_id;
            cancel_local_notification(id);

            long fire_date = long.Parse(data["fire_date"].ToString());
            string text = data["text"] as string;
            CalendarUnit repeat_interval = (CalendarUnit)(int)data["repeat_interval"];
            int notification_group = (int)data["notification_group"];
            DateTime fireDate = DateTime.FromFileTime(fire_date);
            // Converts back to relative seconds: a saved time 90 s ahead gives 90. Times already
            // past are not rescheduled.
            int time_diff = (int)(fireDate - DateTime.Now).TotalSeconds;
            if (fireDate > DateTime.Now)
            {
                MonoSingleton<NotificationManager>.Instance.schedule_local_notification(time_diff, text, id, repeat_interval, notification_group);
            }
        }
    }       
}
