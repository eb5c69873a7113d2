/*
 * Shows Spider statistics for one suit mode at a time. Open pauses the communicator, turns on the
 * toggle for the saved suit mode and refreshes; the mode toggles, a localization change and an
 * orientation change also refresh. Each refresh is a coroutine that fills every cell with its
 * one-, two- and four-suit values, shows the selected one, and then gives each of two cell groups
 * a shared text size. Orientation changes also reset the layout anchors and the scrolling, and the
 * reset button goes through an alert whose OK handler clears the statistics and refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using LanvaRa.UI;
using LanvaRa.Common;
using LanvaRa.Pyramid;
using I2.Loc;
using TMPro;

namespace LanvaRa.Spider.UI
{
    class StatisticsWindow : UIWindow
    {
        [SerializeField]
        List<StatisticsCellView> _cells;
        [SerializeField]
        ScrollRect _scrollRect;
        [SerializeField]
        Scrollbar _scrollBar;
        [SerializeField]
        Toggle _suitModeOneToggle;
        [SerializeField]
        Toggle _suitModeTwoToggle;
        [SerializeField]
        Toggle _suitModeFourToggle;
        [SerializeField]
        private TextMeshProUGUI _suitsModeLabel;
        /// <summary>
        /// Suit mode being displayed. Open loads it from the saved setting and the toggles change
        /// it, but this class never writes it back to the setting.
        /// </summary>
        SuitCountMode _suitCountMode;
        /// <summary>
        /// Anchor range used in landscape. Portrait uses the full 0 to 1 range instead; see
        /// SetAnchors.
        /// </summary>
        [SerializeField]
        float _landscapeAnchorMin = 0.15f;
        [SerializeField]
        float _landscapeAnchorMax = 0.85f;
        /// <summary>
        /// Filled lazily on the first SetAnchors call, so layout elements added under this window
        /// later are not included.
        /// </summary>
        UILayoutElement[] _layoutElements;

        public override void Open(Action done)
        {
            // The communicator is paused before the base open runs and before any values are
            // shown.
            ServiceManager.Communicator.Pause(true);

            base.Open(done);
            _suitCountMode = SpiderGameSettings.SuitCountMode;
            // Only the toggle for the saved mode is switched on here; a mode outside these three
            // cases leaves every toggle as it was.
            switch (_suitCountMode)
            {
                case SuitCountMode.OneSuit:
                    _suitModeOneToggle.isOn = true;
                    break;
                case SuitCountMode.TwoSuit:
                    _suitModeTwoToggle.isOn = true;
                    break;
                case SuitCountMode.FourSuit:
                    _suitModeFourToggle.isOn = true;
                    break;
            }

            UpdateValues();
        }

        public override void Close(Action done)
        {
            base.Close(done);
        }

        protected override void OnLocalizeCall()
        {
            UpdateValues();
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            SetAnchors(orientation);
            UpdateValues();

            if (orientation == Orientation.Portrait)
            {
                // In portrait the scrollbar is set to value 1, the end of its range, before
                // vertical scrolling is switched off.
                _scrollBar.value = 1f;
            }

            // Vertical scrolling is enabled only in landscape.
            _scrollRect.vertical = orientation == Orientation.Landscape;
        }

        // Called from UnityEvent
        [EnumAction(typeof(SuitCountMode))]
        public void OnSuitCountModeChangeClick(int suitCountMode)
        {
            // The int comes from the UnityEvent argument and is cast straight to SuitCountMode,
            // and only the display refreshes.
            _suitCountMode = (SuitCountMode)suitCountMode;
            UpdateValues();
        }


        #region Lifecycle

        void UpdateValues()
        {
            // Unity cannot start a coroutine on an inactive GameObject, so a refresh requested
            // while the window is hidden is skipped; Open and orientation changes request another
            // one.
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
                StartCoroutine(UpdateValuesRoutine());
        }

        IEnumerator UpdateValuesRoutine()
        {
            // Waits until the end of the current frame before any cell is read or written.
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < _cells.Count; i++)
            {
                // Keys are the mode prefix plus the cell's Type. For a Type that prints as X, the
                // three keys are "OneSuit.X", "TwoSuits.X" and "FourSuits.X".
                _cells[i].SuitOneValue = ((SpiderStatisticsManager)ServiceManager.StatisticsManager).GetPropertyValue("OneSuit." + _cells[i].Type).ToString();
                _cells[i].SuitTwoValue = ((SpiderStatisticsManager)ServiceManager.StatisticsManager).GetPropertyValue("TwoSuits." + _cells[i].Type).ToString();
                _cells[i].SuitFourValue = ((SpiderStatisticsManager)ServiceManager.StatisticsManager).GetPropertyValue("FourSuits." + _cells[i].Type).ToString();
                // All three values are stored on every cell, but only the value for the selected
                // mode is shown.
                _cells[i].ShowValue(_suitCountMode);
            }

            for (int i = 0; i < _cells.Count; i++)
            {
                // Every cell is first set to 100, and then each group is reduced to the smallest
                // size its cells report.
                _cells[i].TextSize = 100;
            }


            float size = Single.MaxValue;
            // Cells 0 to 8 form the first group. For example, if they report 100, 92 and 84, all
            // nine cells get 84.
            for (int i = 0; i < 9; i++)
            {
                if (_cells[i].TextSize < size)
                    size = _cells[i].TextSize;
            }

            for (int i = 0; i < 9; i++)
            {
                _cells[i].TextSize = size;
            }

            size = Single.MaxValue;
            // Cells from index 9 to the end form the second group and are equalized separately in
            // the same way.
            for (int i = 9; i < _cells.Count; i++)
            {
                if (_cells[i].TextSize < size)
                    size = _cells[i].TextSize;
            }

            for (int i = 9; i < _cells.Count; i++)
            {
                _cells[i].TextSize = size;
            }
        }

        #endregion

        #region Button Handlers

        public void OnResetButtonClicked()
        {
            // The reset does not happen here. Only the alert's OK handler clears the statistics;
            // NO just closes the alert.
            var window = _uiManager.GetWindow<AlertWindow>();

            window.Prepare(ScriptLocalization.ALERT_TITLE, ScriptLocalization.RESET_STATS_BODY, string.Empty, ScriptLocalization.YES_BUTTON, ScriptLocalization.NO_BUTTON, null);
            window.IsHandleFadeClick = true;
            window.OnOkButtonClicked = HandleAlertOkClicked;
            _uiManager.OpenWindow(window);
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        public void HandleAlertOkClicked()
        {
            // The values are cleared first, then redisplayed, then the reset is logged to
            // analytics.
            ServiceManager.StatisticsManager.Reset();
            UpdateValues();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent { Category = "Statistics", Name = "Reset" });
        }

        #endregion

        #region For Landscape mode

        void SetAnchors(Orientation orientation)
        {
            if (_layoutElements == null)
                _layoutElements = GetComponentsInChildren<UILayoutElement>();

            // Landscape narrows each element to the 0.15 to 0.85 band by default, and portrait
            // stretches each element across 0 to 1.
            for (int i = 0; i < _layoutElements.Length; i++)
            {
                _layoutElements[i].SetAnchors(orientation == Orientation.Landscape ? _landscapeAnchorMin : 0, orientation == Orientation.Landscape ? _landscapeAnchorMax : 1);
            }
        }

        #endregion
    }
}
