/*
 * Slides a bottom panel down to hide it and back to y 0 to show it, and turns an optional arrow
 * image 180 degrees when hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    public class UIMovableBottomPanel : MonoBehaviour
    {
        [SerializeField] private UIElement _bottomPanel;
        [SerializeField] private Image _bottomPanelHide;

        private bool _isBottomPanelVisible = true;
        [SerializeField] private float _hideBottomPanelOffset = 140;

        /// <summary>
        /// Negative until the first hide, which reads and caches this object's height.
        /// </summary>
        private float _panelHeight = -1;

        public bool IsBottomPanelVisible { get { return _isBottomPanelVisible; } }

        public void ChangeBottomPanelVisible()
        {
            if (_isBottomPanelVisible)
            {
                HideBottomPanel();
            }
            else
            {
                ShowBottomPanel();
            }
        }

        public void ShowBottomPanel()
        {
            _isBottomPanelVisible = true;
            _bottomPanel.MoveToY(0);
            if (_bottomPanelHide != null)
            {
                _bottomPanelHide.transform.eulerAngles = Vector3.zero;
            }
        }

        public void HideBottomPanel()
        {
            if (_panelHeight < 0)
            {
                // The height comes from this object's own RectTransform, not from _bottomPanel.
                _panelHeight = ((RectTransform)transform).sizeDelta.y;
            }
            // The flag changes at once, before the 0.25 second move finishes.
            _isBottomPanelVisible = false;
            // Example: a height of 400 and an offset of 140 move the panel to y -260, leaving 140
            // in view.
            _bottomPanel.MoveToY(-(_panelHeight - _hideBottomPanelOffset));

            if (_bottomPanelHide != null)
            {
                _bottomPanelHide.transform.eulerAngles = new Vector3(0, 0, 180);
            }
        }
    }
}
