// Stand-in for Simple Android Notifications: the launching notification is set by the host; scheduled notifications are kept until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class NotificationCallback
	{
		public int Id { get; set; }
	}

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
	}

	public static class NotificationManager
	{
		/// Stand-in only: the notification the app was opened from (null when started normally).
		public static NotificationCallback LaunchNotification;

		/// Stand-in only: the notifications sent and not cancelled since.
		public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

		static NotificationManager()
		{
			Simulation.Resetting += () =>
			{
				LaunchNotification = null;
				Scheduled.Clear();
			};
		}

		public static NotificationCallback GetNotificationCallback()
		{
			return LaunchNotification;
		}

		public static void SendCustom(NotificationParams notificationParams)
		{
			Scheduled.Add(notificationParams);
		}

		public static void CancelAll()
		{
			Scheduled.Clear();
		}
	}
}
