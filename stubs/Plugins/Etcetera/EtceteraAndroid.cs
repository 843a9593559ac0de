// Stand-in for Prime31's Etcetera plug-in (EtceteraAndroid): local notifications are written to the log and kept in a list.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroid
{
	public class Notification
	{
		public int id;
		public DateTime fireDate;
		public string title, subtitle, tickerText, extraData;
	}

	public static readonly List<Notification> scheduledNotifications = new List<Notification>();
	static int lastId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode = -1)
	{
		Notification n = new Notification { id = ++lastId, fireDate = DateTime.Now.AddSeconds(secondsFromNow), title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData };
		// Nothing fires here, and entries stay listed past their fireDate until cancelled, unlike
		// the real plug-in, which shows them on the device.
		scheduledNotifications.Add(n);
		Debug.Log("EtceteraAndroid: notification " + n.id + " at " + n.fireDate + ": " + title + " - " + subtitle);
		return n.id;
	}

	public static void cancelNotification(int notificationId)
	{
		scheduledNotifications.RemoveAll(n => n.id == notificationId);
		Debug.Log("EtceteraAndroid: notification " + notificationId + " cancelled");
	}
}
