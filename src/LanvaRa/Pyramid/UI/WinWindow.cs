/*
 * Shows the end-of-game results for a pyramid mode: current and best score, time and moves, with a
 * skin and colours for that mode. The caller sets WinWindowMode and the Current properties, then
 * calls Prepare. Prepare takes the bests from the old daily-deal result or from the statistics
 * manager, fills the labels and passes every value to that mode's BestSelector. On close, at most
 * one of a rating prompt, a push-registration prompt or an interstitial ad starts, in that
 * priority; then the communicator is told the window closed and done is called. Text sizes are
 * fitted one frame after Prepare and after each localize call.
 */
namespace LanvaRa.Pyramid.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Common;
    using I2.Loc;
    using TMPro;
    using LanvaRa.UI;
    using UnityEngine;

    internal class WinWindow : UIScaledWindow
    {
        /// <summary>
        /// Indexed by (int)WinWindowMode, so the entries must follow the mode enum's integer order
        /// that the header gives.
        /// </summary>
        [Header("Standart->Giza->Seven")]
        [SerializeField]
        private GameObject[] _winWindowSkins;

        [Header("Standart->Giza->Seven")]
        [SerializeField]
        private Color[] _labelColors;

        [SerializeField]
        private TextMeshProUGUI[] _labels;

        /// <summary>
        /// Entries 0 to 2 are per-mode colours picked by (int)WinWindowMode; entry 3 is the colour
        /// passed as the best colour.
        /// </summary>
        [Header("Standart->Giza->Seven->Best")]
        [SerializeField]
        private Color[] _scoreColors;

        [SerializeField]
        private TextMeshProUGUI[] _scores;

        [SerializeField]
        private TextMeshProUGUI _currentScoreLabel;

        [SerializeField]
        private TextMeshProUGUI _currentTimeLabel;

        [SerializeField]
        private TextMeshProUGUI _currentMovesLabel;

        [SerializeField]
        private TextMeshProUGUI _bestScoreLabel;

        [SerializeField]
        private TextMeshProUGUI _bestTimeLabel;

        [SerializeField]
        private TextMeshProUGUI _bestMovesLabel;

        [SerializeField]
        private UIMinTextSize _gridMinTextSize;

        [SerializeField]
        private UIMinTextSize _buttonsMinTextSize;

        [SerializeField]
        private BestSelector _bestSelectorStandard;

        [SerializeField]
        private BestSelector _bestSelectorSeven;

        [SerializeField]
        private BestSelector _bestSelectorGiza;

        public PyramidMode WinWindowMode { get; set; }

        public int CurrentScore { get; set; }

        public float CurrentTime { get; set; }

        public int CurrentMoves { get; set; }

        public int BestScore { get; set; }

        public float BestTime { get; set; }

        public int BestMoves { get; set; }

        public override void Open(Action done)
        {
            base.Open(done);
        }

        public override void Close(Action done)
        {
            // This work runs in the callback handed to base Close, not directly in this method,
            // and done is called only at its end.
            base.Close(() =>
            {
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
                {
                    done();
                }
            });
        }

        public void Prepare(DealType dealType, Klondike.WinLevelResults oldWinLevelResults)
        {
            SetSkin();

            // These defaults mean no record: zero score and moves and infinite time. A daily deal
            // with no earlier result keeps them.
            BestScore = 0;
            BestTime = float.PositiveInfinity;
            BestMoves = 0;

            if (dealType == DealType.DailyDeal)
            {
                if (oldWinLevelResults != null)
                {
                    BestScore = oldWinLevelResults.Score;
                    BestTime = oldWinLevelResults.Time;
                    BestMoves = oldWinLevelResults.Moves;
                }
            }
            else
            {
                BestScore = ServiceManager.StatisticsManager.HighScore;
                BestTime = ServiceManager.StatisticsManager.BestTime;
                BestMoves = ServiceManager.StatisticsManager.LeastMoves;
            }

            _currentScoreLabel.text = CurrentScore.ToString();
            // A zero best counts as no record, so the current value is shown as the best.
            if (BestScore == 0)
            {
                BestScore = CurrentScore;
            }
            _bestScoreLabel.text = BestScore.ToString();

            _currentTimeLabel.text = CurrentTime.GetFormattedTime();
            // A time outside the range 0.001 to 1e9 counts as no record; this covers both the
            // infinite default and a stored zero. For example, BestTime 0 with CurrentTime 95.5
            // shows 95.5 as best.
            if (BestTime > 1e9f || BestTime < 0.001f)
            {
                BestTime = CurrentTime;
            }
            _bestTimeLabel.text = BestTime.GetFormattedTime();

            _currentMovesLabel.text = CurrentMoves.ToString();
            if (BestMoves == 0)
            {
                BestMoves = CurrentMoves;
            }
            _bestMovesLabel.text = BestMoves.ToString();
			
            // Each mode has its own selector, but all receive the same values, with that mode's
            // score colour and the best colour at index 3.
            switch (WinWindowMode)
            {
                case PyramidMode.Standart:
                    _bestSelectorStandard.Select(CurrentScore, BestScore, CurrentTime, BestTime, CurrentMoves, BestMoves, 
                        _scores, _scoreColors[(int)WinWindowMode], _scoreColors[3], _bestScoreLabel, _bestTimeLabel, _bestMovesLabel);
                    break;
                case PyramidMode.Seven:
                    _bestSelectorSeven.Select(CurrentScore, BestScore, CurrentTime, BestTime, CurrentMoves, BestMoves, 
                        _scores, _scoreColors[(int)WinWindowMode], _scoreColors[3], _bestScoreLabel, _bestTimeLabel, _bestMovesLabel);
                    break;
                case PyramidMode.Giza:
                    _bestSelectorGiza.Select(CurrentScore, BestScore, CurrentTime, BestTime, CurrentMoves, BestMoves, 
                        _scores, _scoreColors[(int)WinWindowMode], _scoreColors[3], _bestScoreLabel, _bestTimeLabel, _bestMovesLabel);
                    break;
            }

			// A coroutine cannot run on an inactive object, so text sizing is skipped while the
			// window is hidden.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(SetTextSizeRoutine());
			}
		}

        public void SetSkin()
        {
            // Hides every skin, then shows the one for the mode; a mode value past the array
            // length throws here.
            int mode = (int)WinWindowMode;
            foreach (var obj in _winWindowSkins)
            {
                obj.SetActive(false);
            }

            _winWindowSkins[mode].SetActive(true);

            foreach (var label in _labels)
            {
                label.color = _labelColors[mode];
            }
        }

        public void OnShareButtonClicked()
        {
            Debug.Log("ShareClick");
            Debug.Log("Appname " + ServiceManager.ProfileLocalizedAppName);
            Debug.Log("Share link " + ServiceManager.ProfileShareLink);
            Debug.Log("time " + _currentTimeLabel.text);
            Debug.Log("score " + _currentScoreLabel.text);

            // SHARE_TEXT receives the app name, share link, time and score as format arguments 0
            // to 3, taking time and score from the labels' already formatted text.
            string text = string.Format(ScriptLocalization.SHARE_TEXT, 
                ServiceManager.ProfileLocalizedAppName, 
                ServiceManager.ProfileShareLink, 
                _currentTimeLabel.text, 
                _currentScoreLabel.text);

            Debug.Log("Share text " + text);

            ServiceManager.Browser.OpenShareDialog(
                ServiceManager.ProfileLocalizedAppName, 
                text);
            Debug.Log("OpenShareDialog");

            ServiceManager.AchievementsManager.UpdateAchievement("Share The Fun", 1);
            Debug.Log("UpdateAchievement");

            ServiceManager.AnalyticsManager.LogShareResult();
            Debug.Log("LogShareResult");
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        protected override void OnLocalizeCall()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(SetTextSizeRoutine());
            }
        }

        private IEnumerator SetTextSizeRoutine()
		{
			// Waits one frame so SetUp runs after the text changes made in this frame.
			yield return null;
			_gridMinTextSize.SetUp();
			_buttonsMinTextSize.SetUp();
		}
	}
}
