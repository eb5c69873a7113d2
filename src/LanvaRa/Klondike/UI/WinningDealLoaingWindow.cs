/*
 * Fetches the next winning deal for the current draw mode and starts it. Open pauses the game
 * through Communicator and waits for the UI manager to report this window as opened. It then shows
 * a looping fill spinner and reads a string from the Firebase Realtime Database, keyed by draw
 * mode and that mode's deal counter. A non-empty answer advances the counter, strips the commas,
 * passes the parsed DailyData to Communicator and closes. Anything else, including no answer
 * before the timeout, closes the window and opens a connection alert. Close unpauses the game.
 */
using DG.Tweening;
using Firebase.Database;
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;


namespace LanvaRa.Klondike.UI
{
    internal class WinningDealLoaingWindow : UIWindow
    {
        [SerializeField] private Image _loading;
        /// <summary>
        /// Limit in seconds of unscaled time, so a paused or slowed game does not stretch the wait.
        /// </summary>
        [SerializeField] private float _timeOut = 10f;

        /// <summary>
        /// The running spinner sequence, or null when none is playing.
        /// </summary>
        private Sequence _loadingSequence;

        #region Public Methods
        public override void Open(Action done)
        {
            // Returning early keeps a repeated Open from pausing again and subscribing
            // WindowOpened a second time.
            if (_isOpened)
            {
                return;
            }

            _loading.gameObject.SetActive(false);

            ServiceManager.Communicator.Pause(true);
            _uiManager.OnWindowOpened += WindowOpened;
            base.Open(done);
        }

        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }
        #endregion

        #region Protected Methodes
        /// <summary>
        /// Left empty so that tapping the backdrop cannot dismiss the window while the request is
        /// pending.
        /// </summary>
        protected override void HandleFadeClicked()
        {
        }
        #endregion

        #region Private Methodes
        /// <summary>
        /// The handler unsubscribes on its first match, so each Open leads to exactly one GetDeal.
        /// </summary>
        private void WindowOpened(UIWindow window)
        {
            if (window == this)
            {
                GetDeal();
                _uiManager.OnWindowOpened -= WindowOpened;
            }
        }

        private void GetDeal()
        {
            PlayLoadingAnim();
            StartCoroutine(GetDealRoutine());
        }

        /// <summary>
        /// Asks the deals server for the current draw mode's next solvable deal; no answer within
        /// _timeOut seconds of real time counts as a fault.
        /// </summary>
        private IEnumerator GetDealRoutine()
        {
            bool isDrawOne = KlondikeGameSettings.IsDrawOne;
            int number = isDrawOne ? KlondikeGameSettings.DrawOneDealNumber : KlondikeGameSettings.DrawThreeDealNumber;
            Task<DataSnapshot> request = FirebaseDatabase.GetInstance("https://solitaire-deals.example").RootReference
                .Child("WinDeals").Child(isDrawOne ? "DrawOne" : "DrawThree").Child(number.ToString()).GetValueAsync();

            // An answer comes in a later frame at the soonest.
            float timeOut = Time.unscaledTime + _timeOut;
            do
            {
                yield return null;
            }
            while (!request.IsCompleted && Time.unscaledTime < timeOut);

            // A request that is still running after the timeout, or that faulted or was cancelled,
            // yields null. So does a stored value that is not a string, because of the "as" cast.
            string data = request.Status == TaskStatus.RanToCompletion ? request.Result.Value as string : null;
            if (string.IsNullOrEmpty(data))
            {
                OnFaulted();
            }
            else
            {
                OnSuccess(data);
            }
        }

        private void OnSuccess(string data)
        {
            // Called from inside GetDealRoutine itself, so stopping coroutines simply ends that
            // routine.
            StopAllCoroutines();

            StopAnimation();

            // The counter only advances on success, so after a failure the next attempt asks for
            // the same deal number.
            if (KlondikeGameSettings.IsDrawOne)
            {
                KlondikeGameSettings.DrawOneDealNumber++;
            }
            else
            {
                KlondikeGameSettings.DrawThreeDealNumber++;
            }

            ServiceManager.Communicator.PlayWinningDeal(ParseData(data));
            _uiManager.CloseActiveWindow();
        }

        private void OnFaulted()
        {
            StopAllCoroutines();

            StopAnimation();

            _uiManager.CloseActiveWindow();

            AlertWindow alertWindow = _uiManager.GetWindow<AlertWindow>();
            alertWindow.Prepare(I2.Loc.ScriptLocalization.ERROR_TITLE, I2.Loc.ScriptLocalization.CHECK_INTERNET_CONNECTION, string.Empty, I2.Loc.ScriptLocalization.DONE_BUTTON);
            alertWindow.IsHandleFadeClick = true;

            _uiManager.OpenWindow(alertWindow, false);
        }

        /// <summary>
        /// Removes every comma by splitting and joining the pieces; for example "ab,cd" becomes
        /// "abcd" before it is handed to DailyData.UploadString.
        /// </summary>
        private DailyData ParseData(string data)
        {
            string[] tempData = data.Split(',');
            string parsedData = string.Empty;
            for (int i = 0; i < tempData.Length; i++)
            {
                parsedData += tempData[i];
            }

            DailyData deal = new DailyData();
            deal.UploadString(parsedData);
            return deal;
        }

        /// <summary>
        /// Any earlier sequence is killed first so that two spinners never fight over fillAmount.
        /// Each loop fills 0 to 1 and then drains 1 to 0, 0.7 s each, and flips fillClockwise
        /// between the halves. SetLoops(-1) repeats it until StopAnimation, and SetUpdate(true)
        /// makes it ignore Time.timeScale.
        /// </summary>
        private void PlayLoadingAnim()
        {
            _loading.gameObject.SetActive(true);
            _loading.fillAmount = 0;
            _loading.fillClockwise = false;

            if (_loadingSequence != null)
            {
                _loadingSequence.Kill();
                _loadingSequence = null;
            }

            _loadingSequence = DOTween.Sequence();
            _loadingSequence.SetUpdate(true);
            _loadingSequence.Append(_loading.DOFillAmount(1.0f, 0.7f).SetEase(Ease.InOutQuad));
            _loadingSequence.AppendCallback(() =>
            {
                _loading.fillClockwise = true;
            });
            _loadingSequence.Append(_loading.DOFillAmount(0.0f, 0.7f).SetEase(Ease.InOutQuad));
            _loadingSequence.AppendCallback(() =>
            {
                _loading.fillClockwise = false;
            });
            _loadingSequence.SetLoops(-1);
            _loadingSequence.Play();
        }

        /// <summary>
        /// Assumes PlayLoadingAnim has created the sequence, which GetDeal does before the routine
        /// can reach either outcome.
        /// </summary>
        private void StopAnimation()
        {
            _loadingSequence.Kill();
            _loadingSequence = null;

            _loading.gameObject.SetActive(false);
        }
        #endregion
    }
}
