/*
 * A confirm-or-cancel dialog that passes the user's choice back through two callbacks set by
 * whoever opens it. Open resets the click flag. Each button handler sets the flag, closes the
 * active window through the UI manager, runs its own callback and then clears both callbacks. A
 * close that comes without a button press counts as a cancel, and so does a tap on the fade behind
 * the window.
 */
using System;
using I2.Loc;
using LanvaRa.UI;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    public class DailyDealDisclaimerWindow : UIScaledWindow
    {
		#region Fields

		/// <summary>
		/// Tells Close whether a button handler has already run the callbacks.
		/// </summary>
		private bool _buttonClicked;

        #endregion Fields

		#region Properties

        public Action OnOkButtonClicked { get; set; }
        public Action OnCancelButtonClicked { get; set; }

        #endregion

        #region Methods

        public override void Open(Action done)
        {
            // A second Open while the window is already open returns at once, and its done
            // callback is not called.
            if (_isOpened)
            {
                return;
            }
            _buttonClicked = false;
            base.Open(done);
        }

        public override void Close(Action done)
        {
            // If no button was pressed, the cancel callback runs here, so the caller still gets an
            // answer.
            if (!_buttonClicked)
            {
                if (OnCancelButtonClicked != null)
                {
                    OnCancelButtonClicked();
                }
                OnOkButtonClicked = null;
                OnCancelButtonClicked = null;
            }
            base.Close(done);
        }

        protected override void HandleFadeClicked()
        {
            HandleCancelButtonClicked();
        }

        public void HandleOkButtonClicked()
        {
            // The flag is set before CloseActiveWindow. If that call reaches Close, Close then
            // does not run the cancel callback a second time.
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

        #endregion
    }
}
