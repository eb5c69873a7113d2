// Stand-in for Simple Android Notifications: the launching notification is set by the host; cancels are counted.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public class NotificationCallback
	{
		public int Id { get; set; }
	}

	public static class NotificationManager
	{
		/// Stand-in only: the notification the app was opened from (null when started normally).
		public static NotificationCallback LaunchNotification;

		/// Stand-in only: how many times CancelAll was called.
		public static int CancelAllCount;

		static NotificationManager()
		{
			Simulation.Resetting += () =>
			{
				LaunchNotification = null;
				CancelAllCount = 0;
			};
		}

		public static NotificationCallback GetNotificationCallback()
		{
			return LaunchNotification;
		}

		public static void CancelAll()
		{
			CancelAllCount++;
		}
	}
}
