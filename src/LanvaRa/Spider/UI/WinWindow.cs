/*
 * Shows the result of a won Spider game next to the stored best values and runs the win animation.
 * The caller sets CurrentScore, CurrentTime and CurrentMoves and then calls Prepare, which fills
 * the labels and stores the suit mode. Open then plays the animation and localizes the mode label
 * from that stored mode, so Prepare must run first. After the window has closed, exactly one
 * follow-up is triggered, in priority order: a rating prompt, a push-registration prompt or an
 * interstitial ad. The communicator is then told the window closed.
 */
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using TMPro;
using UnityEngine;

namespace LanvaRa.Spider.UI
{
    public class WinWindow : UIScaledWindow
    {
        [SerializeField]
        TextMeshProUGUI _suitsModeLabel;
        [SerializeField]
        TextMeshProUGUI _currentScoreLabel;
        [SerializeField]
        TextMeshProUGUI _currentTimeLabel;
        [SerializeField]
        TextMeshProUGUI _currentMovesLabel;
        [SerializeField]
        TextMeshProUGUI _bestScoreLabel;
        [SerializeField]
        TextMeshProUGUI _bestTimeLabel;
        [SerializeField]
        TextMeshProUGUI _bestMovesLabel;
        [SerializeField]
        WinWindowAnimation _winWindowAnimation;

        public int CurrentScore { get; set; }
        public float CurrentTime { get; set; }
        public int CurrentMoves { get; set; }
        SuitCountMode _suitCountMode;

        public override void Open(System.Action done)
        {
            base.Open(done);

            _winWindowAnimation.Play();
            LocalizeLabel();
        }

        public override void Close(System.Action done)
        {
            // The follow-up runs in the base close callback, so it starts only after the base
            // close finishes, and the caller's done runs last.
            base.Close(() =>
            {
                // Only the first true condition in this chain runs.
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
                ServiceManager.Communicator.CloseWinWindow();
                if (done != null)
                    done();
            });
        }
        public void Prepare(SuitCountMode suitCountMode)
        {
            _suitCountMode = suitCountMode;

            // These starting values are overwritten on the next lines by the statistics manager's
            // values.
            int bestScore = 0;
            float bestTime = float.MaxValue;
            int bestMoves = 0;

            bestScore = ServiceManager.StatisticsManager.HighScore;
            bestTime = ServiceManager.StatisticsManager.BestTime;
            bestMoves = ServiceManager.StatisticsManager.LeastMoves;

            _currentScoreLabel.text = CurrentScore.ToString();
            // A best score of 0 is treated as no record, so the current score is shown instead. On
            // a first win with score 1200, both labels read 1200.
            _bestScoreLabel.text = bestScore != 0 ? bestScore.ToString() : CurrentScore.ToString();

            _currentTimeLabel.text = StringExtension.GetFormattedTime(CurrentTime);

            Debug.Log("BestTime " + bestTime);
            // float.MaxValue is treated as no recorded best time, so the current time is shown as
            // the best.
            _bestTimeLabel.text = bestTime < float.MaxValue ? StringExtension.GetFormattedTime(bestTime) : StringExtension.GetFormattedTime(CurrentTime);

            _currentMovesLabel.text = CurrentMoves.ToString();
            // Both 0 and int.MaxValue count as no record of least moves, so the current moves are
            // shown instead.
            _bestMovesLabel.text = (bestMoves != 0 && bestMoves != int.MaxValue) ? bestMoves.ToString() : CurrentMoves.ToString();
        }

        #region Button Handlers

        public void OnShareButtonClicked()
        {
            // Uses the label texts rather than the properties, so Prepare must have filled them.
            // The arguments go in this order: app name, share link, time, score.
            var shareText = string.Format(ScriptLocalization.SHARE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink, _currentTimeLabel.text, _currentScoreLabel.text);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, shareText);
            // Each share adds 1 to the "Share the Fun" achievement, and the share is logged to
            // analytics.
            ServiceManager.AchievementsManager.UpdateAchievement("Share the Fun", 1);
            ServiceManager.AnalyticsManager.LogShareResult();
        }
        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
            ServiceManager.Communicator.CloseWinWindow();
        }

        #endregion

        #region Lifecycle

        void LocalizeLabel()
        {
            // Any mode other than OneSuit or TwoSuit gets the four-suits key.
            _suitsModeLabel.text = LocalizationManager.GetTranslation(_suitCountMode == SuitCountMode.OneSuit ? "ONE_SUIT_LABEL"
                : _suitCountMode == SuitCountMode.TwoSuit ? "TWO_SUITS_LABEL" : "FOUR_SUITS_LABEL");
        }

        #endregion
    }
}
