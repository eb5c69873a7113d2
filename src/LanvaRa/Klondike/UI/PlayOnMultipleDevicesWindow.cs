using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

using Firebase;
using Firebase.Database;

namespace LanvaRa.Klondike.UI
{
    /// <summary>
    /// Pairing screen for sharing stats between devices via a six-character game ID.
    /// </summary>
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

        private bool _buttonsIsActive = true;
        private bool _generatedGameID = false;
        private string _gameId = null;

        public Action OnComplete { get; set; }

        /// <summary>
        /// Empty override so tapping the fade does not close the window.
        /// </summary>
        protected override void HandleFadeClicked()
        {
        }

        public void OnGenerateClicked()
        {
            // Offline: fails at once, before buttons are disabled.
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
            // The typed ID matches the one just generated, so it creates a new record; otherwise
            // it syncs to the entered ID.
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
            SetButtonsActive(true, true);
            _uiManager.CloseActiveWindow();
        }

        public void OnInputFieldChanged()
        {
            // Done is enabled only for exactly six characters while buttons are active.
            _doneButton.interactable = _buttonsIsActive && _inputField.text.Length == 6;
        }

        private void InitDatatbase()
        {

        }

        private void TryCreateNewStatFieldInDatabase()
        {
            

        }

        private void TrySinchronizationStatFieldInDatabase()
        {

        }

        private void TransactionUpdateCounter()
        {

        }

        private void OnGenerateFaulted()
        {
            SetButtonsActive(true, true);
            _uiManager.CloseActiveWindow();
            AlertWindow window = _uiManager.GetWindow<AlertWindow>();
            window.IsHandleFadeClick = true;
            _uiManager.OpenWindow(window, false);
        }

        private void OnEnterIDFaulted()
        {

        }

        /// <summary>
        /// Set activity to tap-hendlers buttons and inputfield
        /// </summary>
        private void SetButtonsActive(bool isActive, bool ignoreFieldLenght = false)
        {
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

        /// <summary>
        /// Polls keyboard height every 0.2 s of real time, so it keeps working when timeScale is 0.
        /// </summary>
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
            // Uses Android JNI; this fails on other platforms.
            using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject view = unity.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");
                using (AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect"))
                {
                    view.Call("getWindowVisibleDisplayFrame", rect);
                    // Keyboard height = screen height minus the visible display frame height.
                    height = Screen.height - rect.Call<int>("height");
                }
            }

            return height;
        }
    }
}
