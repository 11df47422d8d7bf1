/*
 * Wraps the iOS local notification service: it registers for alerts, badges and sounds, schedules
 * one reminder with a delay in seconds, and cancels all of them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.iOS;

public class NotificationControl : MonoBehaviour
{
	public static void Init() 
	{
		NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
	}

	/// <summary>
	/// The reminder fires delay seconds from now; id tells the energy and the daily reminder apart.
	/// </summary>
	public static void SendLocalNotification(int id, string title, string message, int delay) 
	{
		LocalNotification notification = new LocalNotification();
		notification.alertAction = title;
		notification.alertBody = message;
		// The fire date is in local time, and the id is stored in userInfo under the key "id".
		notification.fireDate = DateTime.Now.AddSeconds(delay);
		notification.hasAction = true;
		notification.userInfo = new Hashtable() { { "id", id } };

		NotificationServices.ScheduleLocalNotification(notification);
	}

	public static void CancelLocalNotifications () 
	{
		NotificationServices.CancelAllLocalNotifications();
		// Cancels pending notifications and clears those already delivered.
		NotificationServices.ClearLocalNotifications();
	}
}
