using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an in-game statistics window.
    /// </summary>
    public class StatisticsWindow : UIWindow
    {
        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(Action done)
        {
            ServiceManager.Communicator.Pause(true);
            base.Open(done);
            UpdateValues();
            // Achievements and leaderboards can be pressed only once the player has signed in to
            // the social service; this is checked on every open.
            if (ServiceManager.SocialManager.HasAuthentificatedAtSocial)
            {
                _achievementsButton.interactable = true;
                _leaderboardsButton.interactable = true;
            }
            else
            {
                _achievementsButton.interactable = false;
                _leaderboardsButton.interactable = false;
            }
        }

        /// <summary>
        /// Describes the anim closing of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the closing animation is complete. </param>
        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }

        private void UpdateValues()
        {
            int count = _rows.Count;
            for (int i = 0; i < count; i++)
            {
                UIRow row = _rows[i];
                // Each row looks up a statistics property by its PropertyName. The statistics
                // manager must be a FreeCellStatisticsManager, or the cast throws.
                row.Value = ((FreeCellStatisticsManager)ServiceManager.StatisticsManager).Statistics.GetPropertyValue(row.PropertyName).ToString();
            }
        }

        #region BUTTON_EVENT_HANDLERS
        /// <summary>
        /// Handles the leaderboards button click.
        /// </summary>
        public void OnLeaderboardsButtonClicked()
        {
            ServiceManager.SocialManager.ShowLeaderboards();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Leaderboards"
            });
        }

        /// <summary>
        /// Handles the achievements button click.
        /// </summary>
        public void OnAchievementsButtonClicked()
        {
            ServiceManager.SocialManager.ShowAchievements();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Achievements"
            });
        }

        /// <summary>
        /// Handles the reset button click.
        /// </summary>
        public void OnResetButtonClicked()
        {
            AlertWindow alert = _uiManager.GetWindow<AlertWindow>();
            alert.Prepare(ScriptLocalization.ALERT_TITLE, ScriptLocalization.RESET_STATS_BODY, string.Empty, ScriptLocalization.YES_BUTTON, ScriptLocalization.NO_BUTTON, null);
            // Tapping the fade behind the alert is handled as well, so the reset can be dismissed
            // without choosing a button.
            alert.IsHandleFadeClick = true;
            alert.OnOkButtonClicked = HandleAlertOkClicked;
            _uiManager.OpenWindow(alert, false);
        }

        /// <summary>
        /// Handles the done button click.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        /// <summary>
        /// Call when user hits the OK button in alert window.
        /// </summary>
        public void HandleAlertOkClicked()
        {
            // The values are refreshed right after the reset so the open window shows the cleared
            // statistics.
            ServiceManager.StatisticsManager.Reset();
            UpdateValues();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Statistics",
                Name = "Reset"
            });
        }
        #endregion

        #region SERIALIZE_FIELD
        [SerializeField]
        private List<UIRow> _rows = null;
        [SerializeField]
        private Button _achievementsButton = null;
        [SerializeField]
        private Button _leaderboardsButton = null;
        #endregion
    }
}
