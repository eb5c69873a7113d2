/*
 * Shows the result of a won game. Open first runs Prepare, which fills the labels from the current
 * values a caller sets on the properties and from the statistics manager's records. Any value that
 * beats its record is colored and shown as the new best. Close waits for the base close to finish,
 * then makes one follow-up call chosen by priority, tells the Communicator the win window closed,
 * and invokes done. Sharing builds its message from the label texts that Prepare wrote.
 */
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using TMPro;
using UnityEngine;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an in-game win window.
    /// </summary>
    public class WinWindow : UIScaledWindow
    {
        #region PUBLIC_API
        /// <summary>
        /// Callers must set the current values before Open, because Prepare reads them; the Best
        /// values are overwritten by Prepare.
        /// </summary>
        public int CurrentScore { get; set; }
        public float CurrentTime { get; set; }
        public int CurrentMoves { get; set; }
        public int BestScore { get; set; }
        public float BestTime { get; set; }
        public int BestMoves { get; set; }

        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(Action done)
        {
            Prepare();
            base.Open(done);
        }

        /// <summary>
        /// Describes the anim closing of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the closing animation is complete. </param>
        public override void Close(Action done)
        {
            base.Close(() =>
            {
                // Exactly one follow-up happens per close, in priority order: the rating prompt,
                // then the push registration prompt, and otherwise an interstitial ad.
                if (ServiceManager.RateController.RateShouldPromtForRating)
                {
                    ServiceManager.RateController.PromtUniRate();
                }
                else if (ServiceManager.OneSignalController.ShouldPromptForPushRegistration)
                {
                    ServiceManager.OneSignalController.PromptForPushRegistration();
                }
                else
                {
                    ServiceManager.InterstitialAdsController.ShowInterstitialAd();
                }
                // The Communicator is told only after the close finishes and after the follow-up
                // call has been made, and always before done runs.
                ServiceManager.Communicator.CloseWinWindow();
                done?.Invoke();
            });
        }

        /// <summary>
        /// Prepare this instance.
        /// </summary>
        public void Prepare()
        {
            // New bests are written only to these properties and labels; nothing here calls the
            // statistics manager to store them.
            BestScore = ServiceManager.StatisticsManager.HighScore;
            BestTime = ServiceManager.StatisticsManager.BestTime;
            BestMoves = ServiceManager.StatisticsManager.LeastMoves;
            _currentScoreLabel.text = CurrentScore.ToString();
            // Higher scores are better, and a tie keeps the normal color because the test is
            // strict.
            if (CurrentScore > BestScore)
            {
                _currentScoreLabel.color = _bestColor;
                BestScore = CurrentScore;
            }
            else
            {
                _currentScoreLabel.color = _normalColor;
            }
            _bestScoreLabel.text = BestScore.ToString();
            _currentTimeLabel.text = CurrentTime.GetFormattedTime();
            // Lower times are better, and a BestTime of zero or less counts as no record. For
            // example, a CurrentTime of 95 with a BestTime of 0 is colored as best and becomes the
            // shown BestTime.
            if (CurrentTime < BestTime || BestTime <= 0f)
            {
                _currentTimeLabel.color = _bestColor;
                BestTime = CurrentTime;
            }
            else
            {
                _currentTimeLabel.color = _normalColor;
            }
            _bestTimeLabel.text = BestTime.GetFormattedTime();
            _currentMovesLabel.text = CurrentMoves.ToString();
            // Fewer moves are better, and a BestMoves of 0 counts as no record, so a first win
            // always shows as best.
            if (CurrentMoves < BestMoves || BestMoves == 0)
            {
                _currentMovesLabel.color = _bestColor;
                BestMoves = CurrentMoves;
            }
            else
            {
                _currentMovesLabel.color = _normalColor;
            }
            _bestMovesLabel.text = BestMoves.ToString();
        }

        /// <summary>
        /// Handles the share button click.
        /// </summary>
        public void OnShareButtonClicked()
        {
            // Time and score come from the label texts set in Prepare, so they appear exactly as
            // displayed.
            var message = string.Format(ScriptLocalization.SHARE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink, _currentTimeLabel.text, _currentScoreLabel.text);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, message);

            // The achievement is advanced by 1 on each share click.
            ServiceManager.AchievementsManager.UpdateAchievement("Share the Fun", 1);
            ServiceManager.AnalyticsManager.LogShareResult();
        }

        /// <summary>
        /// Handles the done button click.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            // Closing sends CloseWinWindow from the close callback.
            _uiManager.CloseActiveWindow();
        }
        #endregion

        #region SERIALIZE_FIELD
        [SerializeField]
        private TextMeshProUGUI _currentScoreLabel = null;
        [SerializeField]
        private TextMeshProUGUI _currentTimeLabel = null;
        [SerializeField]
        private TextMeshProUGUI _currentMovesLabel = null;

        [SerializeField]
        private TextMeshProUGUI _bestScoreLabel = null;
        [SerializeField]
        private TextMeshProUGUI _bestTimeLabel = null;
        [SerializeField]
        private TextMeshProUGUI _bestMovesLabel = null;

        /// <summary>
        /// If left unset, default(Color) is fully transparent black.
        /// </summary>
        [SerializeField]
        private Color _normalColor = default(Color);
        [SerializeField]
        private Color _bestColor = default(Color);
        #endregion
    }
}
