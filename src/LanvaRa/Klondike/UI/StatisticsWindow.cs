/*
 * Shows Klondike statistics in cells, with separate values for draw-one and draw-three games. Open
 * syncs the two toggles with the current draw setting and pauses the Communicator. The toggles
 * then switch the shown column without changing that setting. Each refresh waits until the end of
 * the frame, reads both values for every cell from the statistics manager, and evens out the text
 * size in two groups of cells. Reset asks for confirmation in an alert and redraws the values
 * after clearing. Orientation changes re-anchor the layout, set a fixed scroll content height and
 * allow vertical scrolling only in landscape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanvaRa.Common;
using System;
using I2.Loc;
using TMPro;
using DG.Tweening;

namespace LanvaRa.Klondike.UI
{
    

    public class StatisticsWindow : LanvaRa.UI.UIWindow
    {
        /// <summary>
        /// The first nine cells share one text size and the remaining cells share another, so the
        /// list needs at least nine entries.
        /// </summary>
        [SerializeField] private List<StatisticsCellView> _cells;
        private LanvaRa.UI.UILayoutElement[] _layoutElements;

        [SerializeField] private Toggle _drawOneToggle;
        [SerializeField] private Toggle _drawThreeToggle;
        /// <summary>
        /// Which column the cells show; it starts from KlondikeGameSettings.IsDrawOne and is
        /// afterwards changed only by the two click handlers.
        /// </summary>
        bool _isDrawOne = false;

        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private RectTransform _scrollContent;

        [SerializeField] private float _landscapeAnchorMin = 0.15f;
        [SerializeField] private float _landscapeAnchorMax = 0.85f;

        public StatisticsWindow()
        {
        }

        public override void Open(System.Action done)
        {
            Common.ServiceManager.Communicator.Pause(true);
            base.Open(done);
            if (KlondikeGameSettings.IsDrawOne)
            {
                _drawOneToggle.isOn = true;
                _drawThreeToggle.isOn = false;
            }
            else
            {
                _drawOneToggle.isOn = false;
                _drawThreeToggle.isOn = true;
            }
            _isDrawOne = KlondikeGameSettings.IsDrawOne;
            UpdateValues();
        }

        public override void Close(System.Action done)
        {
            base.Close(done);
        }

        protected override void OnLocalizeCall()
        {
            UpdateValues();
        }

        /// <summary>
        /// Portrait sets the content height to 1500, moves the scrollbar to value 1 and turns off
        /// vertical scrolling. Landscape sets the height to 1700 and allows scrolling.
        /// </summary>
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            SetAnchors(orientation);
            UpdateValues();
            if (orientation == Orientation.Portrait)
            {
                _scrollBar.value = 1;
                _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, 1500);
            }
            else
            {
                _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, 1700);
            }
            _scrollRect.vertical = orientation == Orientation.Landscape;
        }

        /// <summary>
        /// Switches the view to draw-one statistics only; the game's draw setting is left
        /// unchanged.
        /// </summary>
        public void OnDrawOneClick()
        {
            _isDrawOne = true;
            UpdateValues();
        }

        public void OnDrawThreeClick()
        {
            _isDrawOne = false;
            UpdateValues();
        }

        void UpdateValues()
        {
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                StartCoroutine(UpdateValuesRoutine());
            }
        }

        /// <summary>
        /// Each cell's Type name is used as a property name on both statistics objects, and the two
        /// values are stored as strings. Every cell's text size is then set to 100. The smallest
        /// size each group reports back is applied to the whole group.
        /// </summary>
        private IEnumerator UpdateValuesRoutine()
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].DrawOneValue = ((KlondikeStatisticsManager)ServiceManager.StatisticsManager).DrawOneStatistics.GetPropertyValue(_cells[i].Type.ToString()).ToString();
                _cells[i].DrawThreeValue = ((KlondikeStatisticsManager)ServiceManager.StatisticsManager).DrawThreeStatistics.GetPropertyValue(_cells[i].Type.ToString()).ToString();

                _cells[i].ShowValue(_isDrawOne);
            }

            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].TextSize = 100;
            }

            float size = float.MaxValue;
            // This loop covers the fixed first group of nine cells.
            for (int i = 0; i < 9; i++)
            {
                if (_cells[i].TextSize < size) size = _cells[i].TextSize;
            }

            for (int i = 0; i < 9; i++)
            {
                _cells[i].TextSize = size;
            }

            size = float.MaxValue;
            for (int i = 9; i < _cells.Count; i++)
            {
                if (_cells[i].TextSize < size) size = _cells[i].TextSize;
            }

            for (int i = 9; i < _cells.Count; i++)
            {
                _cells[i].TextSize = size;
            }
        }

        /// <summary>
        /// Opens a yes/no alert; only the OK callback resets the statistics. IsHandleFadeClick is
        /// set to true before the alert opens.
        /// </summary>
        public void OnResetButtonClicked()
        {
            LanvaRa.UI.AlertWindow window = _uiManager.GetWindow<LanvaRa.UI.AlertWindow>();
            window.Prepare(ScriptLocalization.ALERT_TITLE, ScriptLocalization.RESET_STATS_BODY, string.Empty, ScriptLocalization.YES_BUTTON, ScriptLocalization.NO_BUTTON);
            window.IsHandleFadeClick = true;
            window.OnOkButtonClicked = HandleAlertOkClicked;
            _uiManager.OpenWindow(window, false);
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        /// <summary>
        /// Clears all statistics, redraws the cells and logs the reset.
        /// </summary>
        public void HandleAlertOkClicked()
        {
            ServiceManager.StatisticsManager.Reset();

            UpdateValues();

            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Statistics",
                Name = "Reset"
            });
        }

        private void SetAnchors(Orientation orientation)
        {
            if (_layoutElements == null)
            {
                _layoutElements = GetComponentsInChildren<LanvaRa.UI.UILayoutElement>();
            }

            for (int i = 0; i < _layoutElements.Length; i++)
            {
                _layoutElements[i].SetAnchors(orientation == Orientation.Portrait ? 0f : _landscapeAnchorMin,
                    orientation == Orientation.Portrait ? 1f : _landscapeAnchorMax);
            }
        }
    }
}
