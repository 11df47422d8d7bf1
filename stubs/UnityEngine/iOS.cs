// Stand-in for the device's local notifications (UnityEngine.iOS, a device is not rebuilt): the
// scheduled list is kept in notifications.txt under persistentDataPath, as a device keeps it
// between starts, and each change is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.iOS
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Badge = 1,
		Sound = 2,
		Alert = 4
	}

	public sealed class LocalNotification
	{
		public string alertAction;
		public string alertBody;
		public DateTime fireDate;
		public bool hasAction;
		public IDictionary userInfo;
	}

	public static class NotificationServices
	{
		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "notifications.txt"); }
		}

		public static LocalNotification[] scheduledLocalNotifications
		{
			get
			{
				List<LocalNotification> result = new List<LocalNotification>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length == 3)
						{
							result.Add(new LocalNotification()
							{
								fireDate = new DateTime(long.Parse(parts[0]), DateTimeKind.Local),
								alertAction = Unescape(parts[1]),
								alertBody = Unescape(parts[2])
							});
						}
					}
				}
				return result.ToArray();
			}
		}

		/// <summary>
		/// The device stand-in allows every kind of notification, so there is nothing to ask.
		/// </summary>
		public static void RegisterForNotifications(NotificationType notificationTypes)
		{
		}

		public static void ScheduleLocalNotification(LocalNotification notification)
		{
			File.AppendAllText(FilePath, notification.fireDate.Ticks + "\t" + Escape(notification.alertAction) + "\t" + Escape(notification.alertBody) + "\n");
			int delay = (int)Math.Round((notification.fireDate - DateTime.Now).TotalSeconds);
			Console.WriteLine("[notification scheduled] " + notification.alertAction + ": " + notification.alertBody + " (in " + delay + " s)");
		}

		public static void CancelAllLocalNotifications()
		{
			int count = scheduledLocalNotifications.Length;
			if (count > 0)
			{
				File.Delete(FilePath);
				Console.WriteLine("[notifications cancelled] " + count);
			}
		}

		/// <summary>
		/// Clears the notifications already delivered; the stand-in delivers none.
		/// </summary>
		public static void ClearLocalNotifications()
		{
		}

		private static string Escape(string value)
		{
			return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t");
		}

		private static string Unescape(string value)
		{
			return value.Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\");
		}
	}
}
