/*
 * A two-button alert that pauses the game while open and reports the answer through
 * OnOkButtonClicked or OnCancelButtonClicked. Callers call Prepare, assign the callbacks and open
 * it through the UI manager; Prepare writes the texts one frame later. A button handler sets
 * _buttonClicked, closes the active window and runs its callback. A close with no button pressed
 * runs the cancel callback inside Close. The callbacks are cleared after they run.
 */
using System;
using System.Collections;
using LanvaRa.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    public class AlertWindow : UIWindow
    {
        [SerializeField]
        private TextMeshProUGUI _titleLabel;

        [SerializeField]
        private TextMeshProUGUI _bodyLabel;

        [SerializeField]
        private UIButton _okButton;

        [SerializeField]
        private UIButton _cancelButton;

        [SerializeField]
        private Image _titleIcon;

        [SerializeField]
        private LayoutElement _layoutElement;

        [SerializeField]
        private float _minLayoutHeight = 300;

        /// <summary>
        /// Tells Close that a button already reported the answer, so the cancel callback is not
        /// fired a second time.
        /// </summary>
        private bool _buttonClicked = false;

        public Action OnOkButtonClicked { get; set; }

        public Action OnCancelButtonClicked { get; set; }

        public bool IsHandleFadeClick { get; set; }

        public override void Open(Action done)
        {
            // A second Open on an already open alert returns before pausing again.
            if (_isOpened)
            {
                return;
            }

            ServiceManager.Communicator.Pause(true);
            // Reset on each open, so a button pressed in an earlier prompt cannot suppress this
            // prompt's cancel path.
            _buttonClicked = false;

            base.Open(done);

            if (_layoutElement != null)
            {
                StartCoroutine(SetLayoutHeightRoutine());
            }
        }

        public override void Close(Action done)
        {
            // A close with no button pressed counts as cancel, and both callbacks are then
            // dropped.
            if (!_buttonClicked)
            {
                if (OnCancelButtonClicked != null)
                {
                    OnCancelButtonClicked();
                }

                OnOkButtonClicked = null;
                OnCancelButtonClicked = null;
            }

            // Resumes the game paused in Open.
            ServiceManager.Communicator.Pause(false);

            base.Close(done);
        }

        protected override void HandleFadeClicked()
        {
            if (IsHandleFadeClick)
            {
                // Fade taps count as cancel only when IsHandleFadeClick is set; otherwise they do
                // nothing instead of the base close.
                HandleCancelButtonClicked();
            }
        }

        public void Prepare(string title, string body, string body_2, string okTitle, string cancelTitle = null, Sprite sprite = null)
        {
            gameObject.SetActive(true);

            // The texts are written by a coroutine, which needs the GameObject active; activating
            // it first ensures that.
            StartCoroutine(PrepareRoutine(title, body, body_2, okTitle, cancelTitle, sprite));
        }

        public void HandleOkButtonClicked()
        {
            // The flag is set before closing, so the Close override skips its cancel path.
            _buttonClicked = true;

            _uiManager.CloseActiveWindow();

            if (OnOkButtonClicked != null)
            {
                OnOkButtonClicked();
            }

            OnOkButtonClicked = null;
            OnCancelButtonClicked = null;
        }

        public void HandleCancelButtonClicked()
        {
            _buttonClicked = true;

            _uiManager.CloseActiveWindow();

            if (OnCancelButtonClicked != null)
            {
                OnCancelButtonClicked();
            }

            OnOkButtonClicked = null;
            OnCancelButtonClicked = null;
        }

        private IEnumerator SetLayoutHeightRoutine()
        {
            // Waits until end of frame and two more frames so the body rect reflects the new text.
            // For example, a 220-unit body with the default 300 gives a minHeight of 520.
            yield return new WaitForEndOfFrame();

            yield return null;
            yield return null;

            _layoutElement.minHeight = _minLayoutHeight + _bodyLabel.rectTransform.rect.height;
        }

        private IEnumerator PrepareRoutine(string title, string body, string body_2, string okTitle, string cancelTitle, Sprite sprite)
        {
            yield return null;

            _titleLabel.text = title;

            // body_2 is appended after a space only when it is non-empty.
            if (!String.IsNullOrEmpty(body_2))
            {
                _bodyLabel.text = body + " " + body_2;
            }
            else
            {
                _bodyLabel.text = body;
            }

            _okButton.Text = okTitle;

            // Only a null cancel title hides the cancel button; an empty string still shows it.
            if (cancelTitle != null)
            {
                _cancelButton.Active = true;
                _cancelButton.Text = cancelTitle;
            }
            else
            {
                _cancelButton.Active = false;
            }

            if (_titleIcon != null)
            {
                if (sprite != null)
                {
                    _titleIcon.gameObject.SetActive(true);
                    _titleIcon.sprite = sprite;
                }
                else
                {
                    _titleIcon.gameObject.SetActive(false);
                }
            }

            // This one-frame wait lets the new texts lay out before the body height is read.
            yield return null;

            if (_layoutElement != null)
            {
                _layoutElement.minHeight = _minLayoutHeight + _bodyLabel.rectTransform.sizeDelta.y;
            }
        }
    }
}
