/*
 * Shows the statistics block for one pyramid mode and lets the player reset it. Prepare must run
 * before Open: it stores the mode and shows only the matching StatisticsRows group, which Open and
 * OnLocalizeCall then refresh. While the window is open, the game is paused, and the settings and
 * statistics-menu windows are hidden whenever another window opens; Close shows them again. A
 * reset goes through an alert whose OK callback clears that mode's stats, refreshes the rows and
 * logs an analytics event.
 */
namespace LanvaRa.Pyramid.UI
{
    using System;
    using System.Collections.Generic;
    using Common;
    using LanvaRa.UI;
    using UnityEngine;
    using I2.Loc;

    internal class StatisticsWindow : UIWindow
    {
        [SerializeField]
        private StatisticsRows _standartStatistics;

        [SerializeField]
        private StatisticsRows _gizaStatistics;

        [SerializeField]
        private StatisticsRows _sevenStatistics;
        /// <summary>
        /// Set only by Prepare. A mode outside the three cases leaves every group hidden, and
        /// UpdateValues then does nothing.
        /// </summary>
        private PyramidMode _pyramidMode;

        public void Prepare(PyramidMode pyramidMode)
        {
            _pyramidMode = pyramidMode;

            _standartStatistics.gameObject.SetActive(false);
            _gizaStatistics.gameObject.SetActive(false);
            _sevenStatistics.gameObject.SetActive(false);

            switch (_pyramidMode)
            {
                case PyramidMode.Standart:
                    _standartStatistics.gameObject.SetActive(true);
                    break;
                case PyramidMode.Giza:
                    _gizaStatistics.gameObject.SetActive(true);
                    break;
                case PyramidMode.Seven:
                    _sevenStatistics.gameObject.SetActive(true);
                    break;
            }
        }

        public override void Open(Action done)
        {
            ServiceManager.Communicator.Pause(true);
            base.Open(done);
            // Subscribed on each Open and removed in Close, so HandleWindowOpened runs only while
            // this window is open.
            _uiManager.OnWindowOpened += HandleWindowOpened;
            UpdateValues();
        }

        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
            _uiManager.OnWindowOpened -= HandleWindowOpened;

            // Reactivates the two windows on every Close, whether or not HandleWindowOpened hid
            // them.
            var settings = _uiManager.GetWindow<SettingsWindow>();
            var statisticsMenu = _uiManager.GetWindow<StatisticsMenuWindow>();
            settings.gameObject.SetActive(true);
            statisticsMenu.gameObject.SetActive(true);
            
        }

        /// <summary>
        /// The window argument is ignored, so any window opened over statistics, such as the reset
        /// alert, hides both windows.
        /// </summary>
        private void HandleWindowOpened(UIWindow window)
        {
            var settings = _uiManager.GetWindow<SettingsWindow>();
            var statisticsMenu = _uiManager.GetWindow<StatisticsMenuWindow>();
            settings.gameObject.SetActive(false);
            statisticsMenu.gameObject.SetActive(false);
        }

        private void UpdateValues()
        {
            switch (_pyramidMode)
            {
                case PyramidMode.Standart:
                    _standartStatistics.UpdateValues();
                    break;
                case PyramidMode.Seven:
                    _sevenStatistics.UpdateValues();
                    break;
                case PyramidMode.Giza:
                    _gizaStatistics.UpdateValues();
                    break;
            }
        }

        /// <summary>
        /// Refreshes the visible rows when the base class makes its localize call, so their text
        /// follows the current language.
        /// </summary>
        protected override void OnLocalizeCall()
        {
            UpdateValues();
        }

        public void OnResetButtonClicked()
        {
            AlertWindow alert = _uiManager.GetWindow<AlertWindow>();
            alert.Prepare(ScriptLocalization.ALERT_TITLE, 
                ScriptLocalization.RESET_STATS_BODY,
                string.Empty,
                ScriptLocalization.YES_BUTTON,
                ScriptLocalization.NO_BUTTON);

            // Only OK is given a callback, so closing the alert any other way runs no reset.
            alert.IsHandleFadeClick = true;
            alert.OnOkButtonClicked = HandleAlertOkClicked;

            _uiManager.OpenWindow(alert);
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        public void HandleAlertOkClicked()
        {
            ((PyramidStatisticsManager)ServiceManager.StatisticsManager).Reset(_pyramidMode);
            UpdateValues();

            Dictionary<string, object> para = new Dictionary<string, object>();
            para.Add("Mode", _pyramidMode.ToString());
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent() { Category = "Statistics", Name = "Reset", Parameters = para });
        }
    }
}
