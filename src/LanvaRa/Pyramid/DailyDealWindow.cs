/*
 * Shows a calendar for choosing a daily-deal date, a daily push-notification toggle and the
 * buttons that start the deal. Open pauses the communicator, copies the stored subscription into
 * both toggles, initialises the calendar and sizes its cells one frame later. Close undoes the
 * pause and clears the calendar. An orientation change swaps the portrait and landscape layouts
 * and moves the one calendar instance into the matching placeholder. Every path that starts a deal
 * ends in PlayDailyDeal: the play button directly, or the rewarded-ad callbacks once the ad has
 * both rewarded and closed, or a failed ad while a network is still reachable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.Klondike;
using LanvaRa.Klondike.UI;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;
using Calendar = LanvaRa.UI.Calendar;

namespace LanvaRa.Pyramid
{
	internal class DailyDealWindow : UIWindow
	{
		#region Fields

		/// <summary>
		/// Two copies of the layout. Only one of them is active, chosen by orientation. Each has
		/// its own calendar slot and push toggle.
		/// </summary>
		[SerializeField]
		private GameObject _portraitWindow;
		[SerializeField]

		private GameObject _landscapeWindow;

		[SerializeField]
		private RectTransform _landscapeCalendarPlace;
		[SerializeField]
		private RectTransform _portraitCalendarPlace;

		[SerializeField]
		private Toggle _landscapePushToggle;
		[SerializeField]
		private Toggle _portraitPushToggle;

		[SerializeField]
		private Calendar _calendar;

		private Coroutine _waitTokenRoutine;
		[SerializeField]
		private UICupScaler _cupScaler;
		[SerializeField]
		private GameObject _rewardedAdIcon;

		/// <summary>
		/// Both flags are reset for each ad request. Whichever of HandleSuccess or HandleCancel
		/// arrives second starts the deal.
		/// </summary>
		bool _successShowAd;
		bool _adsClosed;

		#endregion Fields

		#region Methods

		protected override void Start()
		{
			base.Start();
			_rewardedAdIcon.SetActive(false);
		}

		public override void Open(Action done)
		{
			if (_isOpened)
			{
				return;
			}

			// Matched by Pause(false) in Close.
			ServiceManager.Communicator.Pause(true);
			base.Open(done);
			_landscapePushToggle.isOn = PyramidGameSettings.SubscribeToDailyPushNotification;
			_portraitPushToggle.isOn = PyramidGameSettings.SubscribeToDailyPushNotification;

			_calendar.Init(gameObject);

			// SetUpOffsets waits one frame before sizing the cells, so the sizing runs after this
			// frame's layout changes.
			StartCoroutine(SetUpOffsets());
		}

		public override void Close(Action done)
		{
			ServiceManager.Communicator.Pause(false);

			_calendar.Clear();

			base.Close(done);
		}

		protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
		{
			base.HandleOrientationChanged(orientation, screenSize);

			if (orientation == Orientation.Landscape)
			{
				_portraitWindow.SetActive(false);
				_landscapeWindow.SetActive(true);
				// Zeroing offsetMin and offsetMax makes the calendar's edges match its anchors
				// inside the new placeholder.
				_calendar.transform.SetParent(_landscapeCalendarPlace);
				_calendar.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				_calendar.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			}
			else
			{
				_portraitWindow.SetActive(true);
				_landscapeWindow.SetActive(false);
				_calendar.transform.SetParent(_portraitCalendarPlace);
				_calendar.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
				_calendar.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			}

			_cupScaler.CalcScale();

			// StartCoroutine cannot run on an inactive object, so the resize is skipped while the
			// window is hidden.
			if (gameObject.activeInHierarchy && gameObject.activeSelf)
			{
				StartCoroutine(SetUpOffsets());
			}
		}


		public void OnCloseButtonClicked()
		{
			_uiManager.CloseActiveWindow();

		}

		public void OnPlayDailyDealButtonClicked()
		{
			PyramidGameSettings.IsNewVersionFirstLoad = false;

			PlayDailyDeal();
		}

		public void OnPushLandscapeNotificationsClicked()
		{
			PushNotifications(_landscapePushToggle.isOn);

			// The other layout's toggle is mirrored, so both orientations show the same state.
			_portraitPushToggle.isOn = _landscapePushToggle.isOn;
		}

		public void OnPushPortraitNotificationsClicked()
		{
			PushNotifications(_portraitPushToggle.isOn);

			_landscapePushToggle.isOn = _portraitPushToggle.isOn;
		}

		public void OnPreviousMonthClick()
		{
			_calendar.PreviousMonth();
		}

		public void OnNextMonthClick()
		{
			Debug.Log("Next month");
			_calendar.NextMonth();
		}

		private void OnPlayRewardedAdClicked()
		{
			_successShowAd = false;
			_adsClosed = false;
			ServiceManager.RewardedAdsController.ShowRewardedAd(HandleFailed, HandleSuccess, HandleCancel);
		}

		private void HandleFailed()
		{
			// The ad is preloaded again for the next try. With no network an alert is shown.
			// Otherwise the deal starts without the ad.
			ServiceManager.RewardedAdsController.PreloadRewardAd();
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.LogWarning("show Rewarded ads Failed!");
				AlertWindow alertWindow = _uiManager.GetWindow<AlertWindow>();
				alertWindow.Prepare(ScriptLocalization.ERROR_TITLE,
				ScriptLocalization.CHECK_INTERNET_CONNECTION, body_2: "",
				okTitle: ScriptLocalization.DONE_BUTTON);
				alertWindow.IsHandleFadeClick = true;
				_uiManager.OpenWindow(alertWindow, false);
			}
			else
			{
				PlayDailyDeal();
			}
		}

		private void HandleSuccess()
		{
			_successShowAd = true;
			CheckCanPlay();
		}

		private void HandleCancel()
		{
			ServiceManager.RewardedAdsController.PreloadRewardAd();
			_adsClosed = true;
			CheckCanPlay();
		}

		private void CheckCanPlay()
		{
			// Either flag on its own is not enough. The success and the close must both have
			// arrived.
			if (_successShowAd && _adsClosed)
			{
				PlayDailyDeal();
			}
		}

		private void PlayDailyDeal()
		{
			SaveLastPlayedDate();
			_calendar.Clear();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			int cupProgressOffset = 0;
			// A date whose puzzle is already passed lowers the cup progress by one. For example,
			// CupProgress 5 on a passed date sends 4.
			if (SingletonMonoBehaviour<DailyDealManager>.Instance.IsDailyDealPuzzlePassed(_calendar.SelectedDate))
			{
				cupProgressOffset = -1;
			}

			ServiceManager.Communicator
			.PlayDailyDeal(new DailyDeal(_calendar.SelectedDate, _calendar.CupProgress + cupProgressOffset, _calendar.MonthDaysCount, SingletonMonoBehaviour<DailyDealManager>.Instance.GetDailyDealPuzzle(_calendar.SelectedDate)));

			// The window closes only after the deal has been handed to the communicator.
			_uiManager.CloseActiveWindow();
			ServiceManager.AnalyticsManager.LogEvent(
			new AnalyticsEvent
			{
				Category = "Game",
				Name = "DailyDealStart",
				Parameters = new Dictionary<string, object>
				{
					{"Date", DailyDealManager.ConvertDateTimeToString(_calendar.SelectedDate)}
				}
			});
		}

		private void SaveLastPlayedDate()
		{
			DateTime time = DateTime.Now;

			// Stored as year;month;day with numbers that are not zero-padded, for example month 3
			// as "3". IsPlayedToday splits on the same separator.
			string strTime = time.Year + ";" + time.Month + ";" + time.Day;
			PyramidGameSettings.LastPlayedDailyDealDate = strTime;
		}

		private bool IsPlayedToday()
		{
			// Returns true only when the stored string splits into exactly three parts and they
			// equal today's local year, month and day. A part that fails to parse becomes 0, so it
			// never matches.
			string date = PyramidGameSettings.LastPlayedDailyDealDate;
			if (!string.IsNullOrEmpty(date))
			{
				DateTime time = DateTime.Now;
				string[] splitDate = date.Split(';');
				if (splitDate.Length == 3)
				{
					int year;
					int.TryParse(splitDate[0], out year);
					int month;
					int.TryParse(splitDate[1], out month);
					int day;
					int.TryParse(splitDate[2], out day);
					if (time.Year == year && time.Month == month && time.Day == day)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void PushNotifications(bool isOn)
		{
			// The choice is stored first and then sent to the push service.
			PyramidGameSettings.SubscribeToDailyPushNotification = isOn;
			SubscribeToPushNotifications(isOn);
		}

		private IEnumerator WaitTokenRoutine(bool isSubscribe)
		{
			// WaitForSecondsRealtime ignores Time.timeScale, so the delay holds even while the
			// game is paused. The handle is cleared once the routine ends.
			yield return new WaitForSecondsRealtime(0.1f);

			SubscribeToPushNotifications(isSubscribe);
			_waitTokenRoutine = null;
		}

		private void SubscribeToPushNotifications(bool isSubscribe)
		{
			ServiceManager.OneSignalController.SubscribeForDailyDealPushNotifications(isSubscribe);
		}

		private IEnumerator SetUpOffsets()
		{
			yield return null;
			_calendar.SetCellSize();
		}
		#endregion Methods
	}
}
