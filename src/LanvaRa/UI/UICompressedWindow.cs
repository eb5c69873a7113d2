/*
 * Shrinks a framed window so it fits inside the content area with a margin, and recomputes this
 * every time the window opens or the orientation changes. The first call records the window's
 * authored height and width. Each later call either clamps an axis to the content size minus
 * _offset or restores the recorded size for that axis. Height and width are handled independently.
 */
using System;
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    public class UICompressedWindow : UIWindow
    {
        #region Inspector Fields

        [SerializeField]
        private RectTransform _window;
        [SerializeField]
        private float _offset = 40f;

        #endregion

        #region Fields

        /// <summary>
        /// -1 means "not captured yet". The first SetUpWindowSize stores the window's initial rect
        /// size here, and that size is kept as the full size from then on.
        /// </summary>
        private float _windowSizeDeltaY = -1;
        private float _windowSizeDeltaX = -1;

        #endregion

        #region Methods

        public override void Open(Action done)
        {
            base.Open(done);
            SetUpWindowSize();
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            SetUpWindowSize();
        }

        private void SetUpWindowSize()
        {
            if (_windowSizeDeltaY < 0)
            {
                _windowSizeDeltaY = _window.rect.height;
            }

            // For example, with an authored height of 800 and an offset of 40, a content height of
            // 700 fails the 840 test, so the height becomes 660. A content height of 900 restores
            // the recorded 800.
            if (ContentRectTransform.rect.height < _windowSizeDeltaY + _offset)
            {
                _window.sizeDelta = new Vector2(_window.sizeDelta.x, ContentRectTransform.rect.height - _offset);
            }
            else
            {
                _window.sizeDelta = new Vector2(_window.sizeDelta.x, _windowSizeDeltaY);
            }

            if (_windowSizeDeltaX < 0)
            {
                _windowSizeDeltaX = _window.rect.width;
            }

            if (ContentRectTransform.rect.width < _windowSizeDeltaX + _offset)
            {
                _window.sizeDelta = new Vector2(ContentRectTransform.rect.width - _offset, _window.sizeDelta.y);
            }
            else
            {
                _window.sizeDelta = new Vector2(_windowSizeDeltaX, _window.sizeDelta.y);
            }
        }

        #endregion
    }
}
