/*
 * Window for sharing statistics across devices under a six-character game ID kept in the Firebase
 * Realtime Database. The player either generates a new ID from a server counter that is raised in
 * a transaction, or types an existing ID. Done then either creates a statistics entry for a
 * freshly generated, unchanged ID, or synchronizes with the typed ID, through
 * FirebaseStatisticsManager. On success the ID is saved in KlondikeGameSettings, the window closes
 * and OnComplete runs; each failure shows an alert. SetButtonsActive locks the controls while a
 * request runs, and each completion path unlocks them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;

using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

using Firebase;
using Firebase.Database;

namespace LanvaRa.Klondike.UI
{
    public class PlayOnMultipleDevicesWindow : UIScaledWindow
    {
        [SerializeField]
        private TMP_InputField _inputField;
        private Coroutine _checkKeyboardSizeRoutine;

        [SerializeField]
        private List<Button> _buttons;
        [SerializeField]
        private Button _doneButton;
        [SerializeField]
        private Image _generateSeparator;
        [SerializeField]
        private Color _generateSeparatorDisableColor;
        [SerializeField]
        private Color _generateSeparatorEnableColor;

        /// <summary>
        /// False while a request is running; OnInputFieldChanged then keeps Done disabled.
        /// </summary>
        private bool _buttonsIsActive = true;
        /// <summary>
        /// Set once TransactionUpdateCounter has produced _gameId, and cleared after a successful
        /// sync.
        /// </summary>
        private bool _generatedGameID = false;
        private string _gameId = null;

        private DatabaseReference _databaseReference;

        /// <summary>
        /// Invoked after the ID has been saved and the window has closed.
        /// </summary>
        public Action OnComplete { get; set; }

        protected override void Awake()
        {
            base.Awake();
            InitDatatbase();
        }

        /// <summary>
        /// Left empty, so tapping the fade runs none of the base handling and cannot close the
        /// window.
        /// </summary>
        protected override void HandleFadeClicked()
        {
        }

        public void OnGenerateClicked()
        {
            // With no network the counter is left alone and the connection error appears at once.
            if ( Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnGenerateFaulted();
                return;
            }
            SetButtonsActive(false);
            TransactionUpdateCounter();
        }

        public void OnDoneButtonClicked()
        {
            SetButtonsActive(false);
            // Only an ID that was just generated and is still unedited in the field creates a new
            // entry. Any other text is synchronized, and a failure there shows the not-found
            // alert.
            if (_generatedGameID && _gameId == _inputField.text)
            {
                TryCreateNewStatFieldInDatabase();
            }
            else
            {
                TrySinchronizationStatFieldInDatabase();
            }
        }

        public void OnCancelButtonClicked()
        {
            // Unlocks everything, including Done whatever the text length, before closing.
            SetButtonsActive(true, true);
            _uiManager.CloseActiveWindow();
        }

        public void OnInputFieldChanged()
        {
            // Done needs exactly six characters, the length of a generated ID.
            _doneButton.interactable = _buttonsIsActive && _inputField.text.Length == 6;
        }

        private void InitDatatbase()
        {
            _databaseReference = FirebaseDatabase.DefaultInstance.RootReference;
        }

        private void TryCreateNewStatFieldInDatabase()
        {
            FirebaseStatisticsManager.Instance.Create(_gameId, OnSynchronized, OnGenerateFaulted);
        }

        private void TrySinchronizationStatFieldInDatabase()
        {
            FirebaseStatisticsManager.Instance.Synchronize(_inputField.text, OnSynchronized, OnEnterIDFaulted);
        }

        /// <summary>
        /// A new game ID is the server counter's next value in six base-36 characters: 1 gives
        /// "000001".
        /// </summary>
        private void TransactionUpdateCounter()
        {
            // The transaction writes the counter back plus one. Convert.ToInt64 turns a missing
            // (null) value into 0, so the first ID comes from 1.
            Task<DataSnapshot> counter = _databaseReference.Child("GameIDCounter").RunTransaction(data =>
            {
                data.Value = Convert.ToInt64(data.Value) + 1;
                return TransactionResult.Success(data);
            });
            // The success callback builds the ID from the committed counter value.
            FirebaseStatisticsManager.Instance.Request(counter, () =>
            {
                const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                long value = Convert.ToInt64(counter.Result.Value);
                _gameId = string.Empty;
                // Each pass prepends the lowest base-36 digit and divides by 36, so exactly six
                // characters come out and only the low six digits of a larger value are kept.
                // Example: 37 gives 1, then 1, then four zeros, "000011".
                for (int i = 0; i < 6; i++, value /= digits.Length)
                {
                    _gameId = digits[(int)(value % digits.Length)] + _gameId;
                }

                _generatedGameID = true;
                _inputField.text = _gameId;
                // Unlocks the controls; the six-character ID already passes Done's length check.
                SetButtonsActive(true);
            }, OnGenerateFaulted);
        }

        /// <summary>
        /// This device now shares its statistics under the ID.
        /// </summary>
        private void OnSynchronized()
        {
            // The field holds either the generated ID or the typed one, whichever was
            // synchronized.
            KlondikeGameSettings.GameID = _inputField.text;
            _generatedGameID = false;
            SetButtonsActive(true, true);
            _uiManager.CloseActiveWindow();
            OnComplete?.Invoke();
        }

        private void OnGenerateFaulted()
        {
            // Generation and creation failures close the window before the alert, unlike a failed
            // sync.
            SetButtonsActive(true, true);
            _uiManager.CloseActiveWindow();
            AlertWindow window = _uiManager.GetWindow<AlertWindow>();
            window.Prepare(I2.Loc.ScriptLocalization.ERROR_TITLE, I2.Loc.ScriptLocalization.CHECK_INTERNET_CONNECTION, string.Empty, I2.Loc.ScriptLocalization.DONE_BUTTON);
            window.IsHandleFadeClick = true;
            _uiManager.OpenWindow(window, false);
        }

        /// <summary>
        /// The window stays, so that another ID can be typed.
        /// </summary>
        private void OnEnterIDFaulted()
        {
            SetButtonsActive(true);
            AlertWindow window = _uiManager.GetWindow<AlertWindow>();
            window.Prepare(I2.Loc.ScriptLocalization.ERROR_TITLE, I2.Loc.LocalizationManager.GetTranslation("GAME_ID_NOT_FOUND"), string.Empty, I2.Loc.ScriptLocalization.DONE_BUTTON);
            window.IsHandleFadeClick = true;
            _uiManager.OpenWindow(window, false);
        }

        /// <summary>
        /// Set activity to tap-hendlers buttons and inputfield
        /// </summary>
        private void SetButtonsActive(bool isActive, bool ignoreFieldLenght = false)
        {
            // Disabling turns Done off too. Enabling turns Done back on only for six-character
            // text, unless ignoreFieldLenght is set, and the separator colour follows the state.
            _buttonsIsActive = isActive;

            for (int i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].interactable = isActive;
            }

            if (isActive)
            {
                _doneButton.interactable = _inputField.text.Length == 6 || ignoreFieldLenght;
            }
            else
            {
                _doneButton.interactable = false;
            }

            _inputField.interactable = isActive;
            _generateSeparator.color = isActive ? _generateSeparatorEnableColor : _generateSeparatorDisableColor;
        }

        private IEnumerator CheckKeyboardSizeRoutine()
        {
            int height = -1;
            while (true)
            {
                int newHeight = GetKeyboardHeight();

                if (newHeight != height)
                {
                    height = newHeight;
                }

                yield return new WaitForSecondsRealtime(0.2f);
            }
        }

        private int GetKeyboardHeight()
        {
            int height = 0;
            using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject view = unity.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
                using (AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect"))
                {
                    view.Call("getWindowVisibleDisplayFrame", rect);
                    height = Screen.height - rect.Call<int>("height");
                }
            }

            return height;
        }
    }
}
