/*
 * Confirms that this device stops sharing its game progress. Done clears the stored game ID and
 * local statistics snapshot, optionally resets statistics and every passed daily deal, closes the
 * window and then calls OnComplete. Fade clicks are ignored, so only the buttons close the window.
 */
using System;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;
using LanvaRa.UI;

namespace LanvaRa.Klondike.UI
{
    public class DisconnectPlayOnMultipleDevicesWindow : UIScaledWindow
    {
        /// <summary>
        /// Invoked only from Done, after the window has been closed.
        /// </summary>
        public Action OnComplete { get; set; }

        [SerializeField] private ExtensionsToggle _clearStatisticsToggle;
       
        public override void Open(Action done)
        {
            base.Open(done);

            // The clear option is reset to off on every open, so wiping statistics needs an
            // explicit choice each time.
            _clearStatisticsToggle.isOn = false;
        }

        public override void Close(Action done)
        {
            base.Close(done);
        }

        /// <summary>
        /// Empty override, so clicking the fade does not close the window.
        /// </summary>
        protected override void HandleFadeClicked()
        {
        }

        public void OnGenerateClicked()
        {
            // With no network, the window is replaced by the alert window; otherwise the method
            // does nothing.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnInternetFaulted();

                return;
            }
        }

        /// <summary>
        /// This device stops sharing its statistics; it keeps them unless asked to clear them.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            KlondikeGameSettings.GameID = string.Empty;
            KlondikeGameSettings.LocalStatisticsSnapshot = string.Empty;
            if (_clearStatisticsToggle.isOn)
            {
                HandleRemoveStatistics();
            }

            _uiManager.CloseActiveWindow();
            OnComplete?.Invoke();
        }

        public void OnCancelButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        private void HandleRemoveStatistics()
        {
            ServiceManager.StatisticsManager.Reset();
            // Saving an empty list erases all stored daily-deal results along with the statistics.
            DailyDealManager.Instance.SaveDailyDealPassedList(new List<DailyDealPassedLevel>());
        }

        private void OnInternetFaulted()
        {
            StopAllCoroutines();

            _uiManager.CloseActiveWindow();
            AlertWindow alertWindow = _uiManager.GetWindow<AlertWindow>();
            // The alert is set to respond to fade clicks before it opens.
            alertWindow.IsHandleFadeClick = true;
            _uiManager.OpenWindow(alertWindow, false);
        }
    }
}
