/*
 * Schedules daily reminders through the SimpleAndroidNotifications NotificationManager. Every
 * pause and resume cancels all pending notifications. On pause, when the daily push setting is on,
 * up to ten notifications are scheduled at 17:30 on consecutive days, with ids 1 to 10.
 * CheckHaveLocalNotifications reports a notification callback only the first time its id is seen
 * during this component's lifetime, and it also cancels everything pending.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Klondike
{
	public class NotificationsManager : MonoBehaviour
	{
		bool _isHaveAndroidLocalNotification = false;
		List<int> _notificationsId = new List<int>();

		void OnApplicationQuit()
		{
		}

		void OnApplicationPause(bool pauseStatus)
		{
			ClearShedule();

			if (KlondikeGameSettings.SubscribeToDailyPushNotification)
			{
				if (pauseStatus)
				{
					CreateSheduleLocalNotifications();
				}
			}
		}

		public bool CheckHaveLocalNotifications()
		{
			bool result = false;
			if (KlondikeGameSettings.SubscribeToDailyPushNotification)
			{
				NotificationCallback notificationCallback = NotificationManager.GetNotificationCallback();
				if (notificationCallback != null)
				{
					if (_notificationsId.Contains(notificationCallback.Id) == false)
					{
						_notificationsId.Add(notificationCallback.Id);
						result = true;
					}
				}
				NotificationManager.CancelAll();
			}
			return result;
		}


		void CreateSheduleLocalNotifications()
		{
			DateTime nowDt = DateTime.Now;

			DateTime startDt = new DateTime(nowDt.Year, nowDt.Month, nowDt.Day, 17, 30, 0);

			// Today's slot, id 1, is skipped once 17:30 has passed or today's daily deal is
			// already solved. Ids 2 to 10, for the following days, are always scheduled.
			bool isCompletedToDayPuzzle = nowDt > startDt || DailyDealManager.Instance.IsDailyDealPuzzlePassed(nowDt);

			for (int i = 0; i < 10; i++)
			{
				if ((i == 0 && isCompletedToDayPuzzle == false) || i > 0)
				{
					AddNotification(startDt, i + 1);
				}
				startDt = startDt.AddDays(1f);
			}
		}

		void ClearShedule()
		{
			NotificationManager.CancelAll();
		}

		void AddNotification(DateTime dt, int id)
		{
			NotificationManager.SendCustom(new NotificationParams
			{
				Id = id,
				Delay = dt - DateTime.Now,
				Title = I2.Loc.ScriptLocalization.App_Name,
				Message = I2.Loc.ScriptLocalization.DAILY_DEALS_LOCAL_PUSH_TEXT
			});
		}
	}
}
