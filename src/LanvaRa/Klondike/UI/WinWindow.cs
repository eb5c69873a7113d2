/*
 * Shows the end-of-game result panel and plays its entrance animation. Prepare picks the
 * daily-deal layout (two title labels, crown, cup progress) or the regular one (one title, stars),
 * writes the current score, time and moves beside the best ones, and colors the better value of
 * each pair with _bestColor. Prepare also resets the lightning, crown, stars and tubes to hidden,
 * so Open's coroutine only shows them growing and fading in when Prepare has run first. Close
 * waits for the base close to finish, then runs one follow-up (rating prompt, else
 * push-registration prompt, else interstitial ad) and tells Communicator the window is closed.
 */
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Klondike.UI
{
    public class WinWindow : UIScaledWindow
    {
		[SerializeField] private TextMeshProUGUI _youWonLabel;
		/// <summary>
		/// Both daily-deal title labels are switched on together, and only for daily deals;
		/// _youWonLabel takes their place otherwise.
		/// </summary>
		[SerializeField] private TextMeshProUGUI _youWonDailyDealLabel;
		[SerializeField] private TextMeshProUGUI _youWonDailyDealLabel_2;

		/// <summary>
		/// Set by Prepare to "CupProgress + 1 / MonthDaysCount"; for example CupProgress 4 and 31
		/// days gives "5 / 31".
		/// </summary>
		[SerializeField] private TextMeshProUGUI _dailyDealCupProgressLabel;

        [SerializeField] private TextMeshProUGUI _currentScoreLabel;
        [SerializeField] private TextMeshProUGUI _currentTimeLabel;
        [SerializeField] private TextMeshProUGUI _currentMovesLabel;
        [SerializeField] private TextMeshProUGUI _bestScoreLabel;
        [SerializeField] private TextMeshProUGUI _bestTimeLabel;
        [SerializeField] private TextMeshProUGUI _bestMovesLabel;

        /// <summary>
        /// In each current/best pair, whichever value wins gets _bestColor and the other gets
        /// _normalColor.
        /// </summary>
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _bestColor;

		[SerializeField] private Image _lightning;
		[SerializeField] private Transform _crown;

        /// <summary>
        /// Both arrays are indexed in step. SetStartAnimParam loops over _leftTubes.Length and uses
        /// the same index into _rightTubes, and ShowWinAnimRoutine uses indices 0 to 2, so each
        /// array needs at least three entries.
        /// </summary>
        [SerializeField] private Image[] _leftTubes;
        [SerializeField] private Image[] _rightTubes;

        [SerializeField] private Transform _stars;

		[SerializeField] private TextMeshProVertexCurve _youWonDailyDealVertexCurve;
		[SerializeField] private TextMeshProVertexCurve _youWonDailyDealVertexCurve_2;

        [SerializeField] private CurvedTextParam[] _curvedTextParams;

        /// <summary>
        /// Seconds of scaled time between Open and the first tube pair starting to animate.
        /// </summary>
        [SerializeField] private float _startAnimDelay = 1f;

        private bool _isDrawOne = true;
        private string _youWonText = string.Empty;

		[SerializeField] private float _youWonDailyDealOneLinesVertexCurveScale = 50f;
		[SerializeField] private float _youWonDailyDealTwoLinesVertexCurveScale = 20f;

		[SerializeField] private float _youWonDailyDealOneLinesPosY = -27f;
		[SerializeField] private float _youWonDailyDealTwoLinesPosY = -12f;

		/// <summary>
		/// Prepare reads these three values into the labels, so they must be assigned before
		/// Prepare is called.
		/// </summary>
		public int CurrentScore { get; set; }
        public float CurrentTime { get; set; }
        public int CurrentMoves { get; set; }
        #region Public Methods
        public override void Open(Action done)
        {
            base.Open(done);

            StartCoroutine(ShowWinAnimRoutine());
            LocalizeLabel();
        }

        /// <summary>
        /// The follow-ups run inside the base callback, so they happen only after the close
        /// completes, and each close triggers at most one of the three prompts.
        /// </summary>
        public override void Close(Action done)
        {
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

                done?.Invoke();
            });
        }

        /// <summary>
        /// Best values come from the earlier result for this daily deal, or from overall statistics
        /// for any other deal type.
        /// </summary>
        public void Prepare(DealType dealType, DailyDeal dailyDeal, WinLevelResults oldWinLevelResults, bool isDrawOne)
        {
            SetStartAnimParam();

            _isDrawOne = isDrawOne;

            // These defaults act as "no record": a daily deal with no earlier result keeps score
            // 0, time +Infinity and moves 0, so every current value wins.
            int bestScore = 0;
            float bestTime = float.PositiveInfinity;
            int leastMoves = 0;
            if (dealType == DealType.DailyDeal)
            {
                if (oldWinLevelResults != null)
                {
                    bestScore = oldWinLevelResults.Score;
                    bestTime = oldWinLevelResults.Time;
                    leastMoves = oldWinLevelResults.Moves;
                }

                _youWonLabel.gameObject.SetActive(false);
				_youWonDailyDealLabel.gameObject.SetActive(true);
				_youWonDailyDealLabel_2.gameObject.SetActive(true);

				_dailyDealCupProgressLabel.gameObject.SetActive(true);
				_crown.gameObject.SetActive(true);
                _stars.gameObject.SetActive(false);

				_dailyDealCupProgressLabel.text = (dailyDeal.CupProgress + 1) + " / " + dailyDeal.MonthDaysCount;
            }
            else
            {
                bestScore = ServiceManager.StatisticsManager.HighScore;
                bestTime = ServiceManager.StatisticsManager.BestTime;
                leastMoves = ServiceManager.StatisticsManager.LeastMoves;

                _youWonLabel.gameObject.SetActive(true);
				_youWonDailyDealLabel.gameObject.SetActive(false);
				_youWonDailyDealLabel_2.gameObject.SetActive(false);

				_dailyDealCupProgressLabel.gameObject.SetActive(false);
				_crown.gameObject.SetActive(false);
                _stars.gameObject.SetActive(true);
            }

            _currentScoreLabel.text = CurrentScore.ToString();
            // The comparison is strict, so a tie leaves the best label highlighted; for example
            // current 900 against best 900 colors _bestScoreLabel.
            if (CurrentScore > bestScore)
            {
                _currentScoreLabel.color = _bestColor;
                _bestScoreLabel.color = _normalColor;
            }
            else
            {
                _currentScoreLabel.color = _normalColor;
                _bestScoreLabel.color = _bestColor;
            }
            // A best score of 0 counts as no record, and the current score is shown in its place.
            _bestScoreLabel.text = (bestScore != 0) ? bestScore.ToString() : CurrentScore.ToString();

            _currentTimeLabel.text = CurrentTime.GetFormattedTime();
            // Lower time is better, and a non-positive best counts as no record; any finite
            // CurrentTime is also below the +Infinity default.
            if (CurrentTime < bestTime || bestTime <= 0f)
            {
                _currentTimeLabel.color = _bestColor;
                _bestTimeLabel.color = _normalColor;
            }
            else
            {
                _currentTimeLabel.color = _normalColor;
                _bestTimeLabel.color = _bestColor;
            }
            // The displayed best falls back to the current time when the best is +Infinity or not
            // positive.
            _bestTimeLabel.text = (bestTime != float.PositiveInfinity && bestTime > 0f) ? bestTime.GetFormattedTime() : CurrentTime.GetFormattedTime();

            _currentMovesLabel.text = CurrentMoves.ToString();
            // Fewer moves is better; leastMoves 0 means no record. For example, 120 moves against
            // a best of 150 highlights the current value.
            if (CurrentMoves < leastMoves || leastMoves == 0)
            {
                _currentMovesLabel.color = _bestColor;
                _bestMovesLabel.color = _normalColor;
            }
            else
            {
                _currentMovesLabel.color = _normalColor;
                _bestMovesLabel.color = _bestColor;
            }
            // int.MaxValue is treated like 0 here, so either sentinel shows the current move count
            // as the best.
            _bestMovesLabel.text = (leastMoves != 0 && leastMoves != int.MaxValue) ? leastMoves.ToString() : CurrentMoves.ToString();
        }

        /// <summary>
        /// The share text is built from the label texts that Prepare wrote, so it shows the same
        /// formatted time and score the player sees.
        /// </summary>
        public void OnShareButtonClicked()
        {
			string shareText = string.Format(I2.Loc.ScriptLocalization.SHARE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink, _currentTimeLabel.text, _currentScoreLabel.text);
			ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, shareText);

			//Achievement
			ServiceManager.AchievementsManager.UpdateAchievement("Brag About It", 1);

			//Analytics
			ServiceManager.AnalyticsManager.LogShareResult();
        }

        /// <summary>
        /// Closes through the UI manager, and then notifies Communicator directly as well.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();

            ServiceManager.Communicator.CloseWinWindow();
        }
        #endregion

        #region Private Methods
        private void LocalizeLabel()
        {
        }

        /// <summary>
        /// Makes every animated piece invisible or zero-sized so that ShowWinAnimRoutine can bring
        /// it in. Tube i is also turned 40 * (3 - i) degrees, giving 120, 80 and 40 for i = 0, 1
        /// and 2, and the routine rotates each back to zero.
        /// </summary>
        private void SetStartAnimParam()
        {
            _lightning.color = new Color(1f, 1f, 1f, 0f);
            _crown.localScale = Vector3Consts.Zero;
            _stars.localScale = Vector3Consts.Zero;
            for (int i = 0; i < _leftTubes.Length; i++)
            {
                _leftTubes[i].transform.localScale = Vector3Consts.Zero;
                _rightTubes[i].transform.localScale = Vector3Consts.Zero;
                _leftTubes[i].transform.localEulerAngles = new Vector3(0f, 0f, 40 * (3 - i));
                _rightTubes[i].transform.localEulerAngles = new Vector3(0f, 0f, 40 * (3 - i));
                _leftTubes[i].color = new Color(1f, 1f, 1f, 0f);
                _rightTubes[i].color = new Color(1f, 1f, 1f, 0f);
            }
        }

        /// <summary>
        /// Timeline after _startAnimDelay: tube pair 0 starts at 0 s, pair 1 and the victory sound
        /// at 0.2 s, pair 2 at 0.4 s, and lightning, crown and stars at 0.6 s. The 2-second fades
        /// overlap the later steps.
        /// </summary>
        private IEnumerator ShowWinAnimRoutine()
        {
            yield return new WaitForSeconds(_startAnimDelay);

            _leftTubes[0].transform.DOScale(1f, 0.4f);
            _rightTubes[0].transform.DOScale(1f, 0.4f);
            _leftTubes[0].transform.DOLocalRotate(Vector3Consts.Zero, 0.6f);
            _rightTubes[0].transform.DOLocalRotate(Vector3Consts.Zero, 0.6f);
            _leftTubes[0].DOFade(1f, 2f);
            _rightTubes[0].DOFade(1f, 2f);

            yield return new WaitForSeconds(0.2f);

            _leftTubes[1].transform.DOScale(1f, 0.5f);
            _rightTubes[1].transform.DOScale(1f, 0.5f);
            _leftTubes[1].transform.DOLocalRotate(Vector3Consts.Zero, 0.5f);
            _rightTubes[1].transform.DOLocalRotate(Vector3Consts.Zero, 0.5f);
            _leftTubes[1].DOFade(1f, 2f);
            _rightTubes[1].DOFade(1f, 2f);

            AudioPlayer.PlaySound("Victory", false);

            yield return new WaitForSeconds(0.2f);

            _leftTubes[2].transform.DOScale(1f, 0.6f);
            _rightTubes[2].transform.DOScale(1f, 0.6f);
            _leftTubes[2].transform.DOLocalRotate(Vector3Consts.Zero, 0.6f);
            _rightTubes[2].transform.DOLocalRotate(Vector3Consts.Zero, 0.6f);
            _leftTubes[2].DOFade(1f, 2f);
            _rightTubes[2].DOFade(1f, 2f);

            yield return new WaitForSeconds(0.2f);

			_lightning.DOFade(1f, 0.6f);
			_crown.DOScale(1f, 0.4f);
			_stars.DOScale(1f, 0.4f);

			// The tweens launched just above keep running; nothing here waits for them or for the
			// unload to finish.
			Resources.UnloadUnusedAssets();
			GC.Collect();
        }
        #endregion

        #region CurvedTextParam class
        /// <summary>
        /// Per-language settings for curved text: a curve scale and a Y position for the top and
        /// bottom lines, set in the inspector and exposed read-only.
        /// </summary>
        [Serializable]
        private class CurvedTextParam
        {
            [SerializeField] private string _languageName;
            [SerializeField] private float _topTextCurve = 50f;
            [SerializeField] private float _bottomTextCurve = 50f;
            [SerializeField] private float _topTextPosY = -27f;
            [SerializeField] private float _bottomTextPosY = -74f;

            public string LanguageName
            {
                get
                {
                    return _languageName;
                }
            }

            public float TopTextCurveScale
            {
                get
                {
                    return _topTextCurve;
                }
            }

            public float BottomTextCurveScale
            {
                get
                {
                    return _bottomTextCurve;
                }
            }

            public float TopTextPosY
            {
                get
                {
                    return _topTextPosY;
                }
            }

            public float BottomTextPosY
            {
                get
                {
                    return _bottomTextPosY;
                }
            }
        }
        #endregion
    }
}
