/*
 * Shows the daily-deal calendar with a push-notification toggle for each orientation. Open syncs
 * both toggles with the stored setting, initializes the calendar and sizes its cells a frame
 * later. An orientation change moves the one calendar between the landscape and portrait
 * placeholders. Play builds a DailyDeal from the calendar's selection, passes it to the
 * communicator, closes the window and logs an analytics event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LanvaRa.Common;
using LanvaRa.UI;

namespace LanvaRa.Klondike.UI
{
    public class DailyDealWindow : UIWindow
    {
        [SerializeField] private GameObject _portraitWindow;
        [SerializeField] private GameObject _landscapeWindow;
        [SerializeField] private Calendar _calendar;
        [SerializeField] private UICupScaler _cupScaler;
        [SerializeField] private Toggle _landscapePushToggle;
        [SerializeField] private Toggle _portraitPushToggle;
        [SerializeField] private Image _landscapePushToggleImage; 
        [SerializeField] private Image _portraitPushToggleImage;
        [SerializeField] private Sprite _pushToggleOn;
        [SerializeField] private Sprite _pushToggleOff;
        [SerializeField] private RectTransform _landscapeCalendarPlace;
        [SerializeField] private RectTransform _portraitCalendarPlace;

        private Coroutine _waitTokenRoutine;

        public override void Open(Action done)
        {
            base.Open(done);

            _landscapePushToggle.isOn = KlondikeGameSettings.SubscribeToDailyPushNotification;
            _portraitPushToggle.isOn = KlondikeGameSettings.SubscribeToDailyPushNotification;

            _calendar.Init(gameObject);
            // SetUpOffsets waits one frame before calling SetCellSize, so the sizing happens after
            // this frame's activation and layout.
            StartCoroutine(SetUpOffsets());
        }

        public override void Close(Action done)
        {
            // The calendar is cleared before the base close runs.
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
                // The calendar is re-parented into the active layout's placeholder. Zeroing
                // offsetMin and offsetMax then puts its edges exactly on its anchors inside that
                // parent.
                _calendar.transform.SetParent(_landscapeCalendarPlace);
                _calendar.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
                _calendar.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            }
            else
            {
                _portraitWindow.SetActive(true);
                _landscapeWindow.SetActive(false);
                _calendar.transform.SetParent(_portraitCalendarPlace);
                _calendar.transform.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
                _calendar.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            }
            
            _cupScaler.CalcScale();
            // Unity refuses to start a coroutine on an inactive object, so cell sizing is deferred
            // only while the window is shown; Open starts it again anyway.
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
                StartCoroutine(SetUpOffsets());
        }

        public void OnPlayButtonClicked()
        {
            PlayNewGame();
        }

        public void OnCancelButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        public void OnPushLandscapeNotificationsClicked()
        {
            PushNotifications(_landscapePushToggle.isOn);
            // Mirrors the new value so the hidden orientation's toggle shows the same state when
            // the layout switches.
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
            _calendar.NextMonth();
        }

        /// <summary>
        /// Saves the setting, swaps the sprites on both toggle images and updates the OneSignal
        /// subscription in one step.
        /// </summary>
        private void PushNotifications(bool isOn)
        {
            KlondikeGameSettings.SubscribeToDailyPushNotification = isOn;
            _landscapePushToggleImage.sprite = isOn ? _pushToggleOn : _pushToggleOff;
            _portraitPushToggleImage.sprite = isOn ? _pushToggleOn : _pushToggleOff;
            SubscribeToPushNotifications(isOn);
        }

        private void PlayNewGame()
        {
            // The calendar is cleared and unused assets are freed before the game starts.
            _calendar.Clear();

            Resources.UnloadUnusedAssets();
            GC.Collect();

            int cupProgressOffset = 0;
            // When the selected day is already passed, cup progress is reduced by one; for
            // example, a calendar progress of 5 is passed on as 4.
            if (DailyDealManager.Instance.IsDailyDealPuzzlePassed(_calendar.SelectedDate))
            {
                cupProgressOffset = -1;
            }

            // The level comes from GetDailyData, so this path reads the Klondike table.
            ServiceManager.Communicator.PlayDailyDeal(
                new DailyDeal(
                    _calendar.SelectedDate, 
                    _calendar.CupProgress + cupProgressOffset, 
                    _calendar.MonthDaysCount,
                    DailyDealManager.Instance.GetDailyData(_calendar.SelectedDate)
                )
            );

            _uiManager.CloseActiveWindow();

            ServiceManager.AnalyticsManager.LogEvent(
                new AnalyticsEvent
                {
                    Category = "Game",
                    Name = "DailyDealStart",
                    Parameters = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "Date", DailyDealManager.ConvertDateTimeToString(_calendar.SelectedDate) }
                    }
                }
            ); 
        }

        private IEnumerator WaitTokenRoutine(bool isSubscribe)
        {
            yield return new WaitForSeconds(0.1f);

            SubscribeToPushNotifications(isSubscribe);

            _waitTokenRoutine = null;
        }

        private void SubscribeToPushNotifications(bool isSubscribe)
        {
            ServiceManager.OneSignalController.SubscribeForDailyDealPushNotifications(isSubscribe);
        }

        /// <summary>
        /// Runs one frame later than its caller so that SetCellSize sees the layout of the newly
        /// shown window.
        /// </summary>
        private IEnumerator SetUpOffsets()
        {
            yield return null;

            _calendar.SetCellSize();
        }
    }
}
