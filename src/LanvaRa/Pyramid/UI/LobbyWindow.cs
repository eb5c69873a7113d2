/*
 * Shows a mode-selection window that pauses the game while open and resumes it on close. A mode
 * button stores its PyramidMode and closes the window. Button captions get one shared font size,
 * both on open and when the language changes.
 */
using LanvaRa.Common;
using LanvaRa.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace LanvaRa.Pyramid.UI
{
    internal class LobbyWindow : UIScaledWindow
    {
        [SerializeField]
        private List<TextMeshProUGUI> _buttonsTexts;

        public override void Open(System.Action done)
        {
            // A repeated Open is ignored, so Pause(true) is not sent twice.
            if (_isOpened)
            {
                return;
            }

            ServiceManager.Communicator.Pause(true);

            base.Open(done);
            SetEqualTextSize();
        }

        public override void Close(System.Action done)
        {
            ServiceManager.Communicator.Pause(false);

            base.Close(done);
        }

        #region Public methods

        /// <summary>
        /// The inspector passes the mode as an int, which is cast back to PyramidMode.
        /// </summary>
        [EnumAction(typeof(PyramidMode))]
        public void OnPyramidModeButtonClicked(int pyramidMode)
        {
            PyramidGameSettings.PyramidMode = (PyramidMode)pyramidMode;
            _uiManager.CloseActiveWindow();
        }

        public void OnCloseButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        protected override void OnLocalizeCall()
        {
            SetEqualTextSize();
        }

        /// <summary>
        /// Three passes: reset each max to 100 and refresh so auto-sizing computes each natural
        /// size, find the smallest, then cap all at it. For example, 48, 36 and 42 all become 36.
        /// </summary>
        private void SetEqualTextSize()
        {
            if (_buttonsTexts != null)
            {
                for (int i = 0; i < _buttonsTexts.Count; i++)
                {
                    _buttonsTexts[i].fontSizeMax = 100f;
                    _buttonsTexts[i].ForceMeshUpdate();
                }

                float fontSizeMin = 10000;
                for (int i = 0; i < _buttonsTexts.Count; i++)
                {
                    if (_buttonsTexts[i].fontSize < fontSizeMin)
                    {
                        fontSizeMin = _buttonsTexts[i].fontSize;
                    }
                }

                for (int i = 0; i < _buttonsTexts.Count; i++)
                {
                    _buttonsTexts[i].fontSizeMax = fontSizeMin;
                    _buttonsTexts[i].ForceMeshUpdate();
                }
            }
        }

        #endregion
    }
}
