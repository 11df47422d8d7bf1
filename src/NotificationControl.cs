using UnityEngine;

/// <summary>
/// Static entry points; SceneControl cancels reminders on start and resume and schedules them on
/// pause.
/// </summary>
public class NotificationControl : MonoBehaviour
{
	public static void Init() 
	{
	}

	public static void SendLocalNotification(int id, string title, string message, int delay) 
	{
	}

	public static void CancelLocalNotifications () 
	{
	}
}
