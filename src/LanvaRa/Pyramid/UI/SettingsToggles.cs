/*
 * Binds the settings screen's toggles to the stored game and pyramid settings. Init sets every
 * control from the stored values first and adds the listeners only afterwards, so the first values
 * neither write settings back nor log analytics. Each call to Init adds another set of listeners.
 * Most handlers write their setting straight back. The sound handler also sets the volume and text
 * colour. Orientation and stock runs are groups of three toggles: each toggle drives its switcher
 * visual, and only the toggle turning on calls the setter. The setter saves and logs only a real
 * change.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.Klondike;
using LanvaRa.Pyramid;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
    internal class SettingsToggles : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Toggle _clearAllModesToggle;

        [SerializeField] private TextMeshProUGUI _soundsText;
        [SerializeField] private Toggle _soundsToggle;
        /// <summary>
        /// The sound label's text colour for on and off.
        /// </summary>
        [SerializeField] private Color _soundsOnColor;
        [SerializeField] private Color _soundsOffColor;
        [SerializeField] private UISwitcher _soundsSwitcher;

        [SerializeField] private Toggle _timeMovesToggle;

        [SerializeField] private Toggle _rightHandOnToggle;

        [SerializeField] private Toggle _animationsToggle;

        [SerializeField] private Toggle _autoHintToggle;

        [SerializeField] private Toggle _orientationAutoToggle;
        [SerializeField] private Toggle _orientationPortraitToggle;
        [SerializeField] private Toggle _orientationLandscapeToggle;
        /// <summary>
        /// Switchers are the visual state shown next to each orientation or stock-runs toggle.
        /// </summary>
        [SerializeField] private UISwitcher _orientationAutoSwitcher;
        [SerializeField] private UISwitcher _orientationPortraitSwitcher;
        [SerializeField] private UISwitcher _orientationLandscapeSwitcher;

        [SerializeField] private Toggle _stockRunsOneToggle;
        [SerializeField] private Toggle _stockRunsThreeToggle;
        [SerializeField] private Toggle _stockRunsFiveToggle;
        [SerializeField] private UISwitcher _stockRunsOneSwitcher;
        [SerializeField] private UISwitcher _stockRunsThreeSwitcher;
        [SerializeField] private UISwitcher _stockRunsFiveSwitcher;
        #endregion Fields

        #region Methods

        public void Init()
        {
            // Every toggle gets its value before its listener is added, so this assignment runs no
            // handler.
            _clearAllModesToggle.isOn = PyramidGameSettings.ClearAllMode;
            _clearAllModesToggle.onValueChanged.AddListener(HandleClearAllModesToggleChanged);

            _soundsToggle.isOn = GameSettings.IsSoundOn;
            _soundsText.color = GameSettings.IsSoundOn ? _soundsOnColor : _soundsOffColor;
            _soundsSwitcher.IsOn = GameSettings.IsSoundOn;
            _soundsToggle.onValueChanged.AddListener(HandleSoundsToggleChanged);

            _timeMovesToggle.isOn = GameSettings.IsTimeMovesOn;
            _timeMovesToggle.onValueChanged.AddListener(HandleTimeMovesToggleChanged);

            _rightHandOnToggle.isOn = PyramidGameSettings.RightHandOn;
            // The toggle's value is stored as RightHandOn without change.
            _rightHandOnToggle.onValueChanged.AddListener(HandleLeftHandedToggleChanged);

            // The toggle shows animations on, so its value is the inverse of IsAnimationDisabled.
            _animationsToggle.isOn = !PyramidGameSettings.IsAnimationDisabled;
            _animationsToggle.onValueChanged.AddListener(HandleAnimationsToggleChanged);

            _autoHintToggle.isOn = PyramidGameSettings.AutoHintOn;
            _autoHintToggle.onValueChanged.AddListener(HandleAutoHintToggleChanged);


            // All three switchers are turned off first, so only the one for the stored value shows
            // as on. A value that matches no case leaves all three off.
            _orientationAutoSwitcher.IsOn = false;
            _orientationPortraitSwitcher.IsOn = false;
            _orientationLandscapeSwitcher.IsOn = false;

            switch (GameSettings.OrientationType)
            {
                case OrientationType.Auto:
                    _orientationAutoToggle.isOn = true;
                    _orientationAutoSwitcher.IsOn = true;
                    break;

                case OrientationType.Portrait:
                    _orientationPortraitToggle.isOn = true;
                    _orientationPortraitSwitcher.IsOn = true;
                    break;

                case OrientationType.Landscape:
                    _orientationLandscapeToggle.isOn = true;
                    _orientationLandscapeSwitcher.IsOn = true;
                    break;
            }

            _orientationAutoToggle.onValueChanged.AddListener(HandleOrientationAutoToggleChanged);
            _orientationPortraitToggle.onValueChanged.AddListener(HandleOrientationPortraitToggleChanged);
            _orientationLandscapeToggle.onValueChanged.AddListener(HandleOrientationLandscapeToggleChanged);

			// Same pattern as orientation. An unsupported stored value only logs a warning and
			// leaves every stock-runs control off.
			_stockRunsOneSwitcher.IsOn = false;
			_stockRunsThreeSwitcher.IsOn = false;
			_stockRunsFiveSwitcher.IsOn = false;

			switch (PyramidGameSettings.PyramidStockRuns)
            {
                case PyramidStockRuns.One:
                    _stockRunsOneToggle.isOn = true;
					_stockRunsOneSwitcher.IsOn = true;
                    break;

                case PyramidStockRuns.Three:
                    _stockRunsThreeToggle.isOn = true;
					_stockRunsThreeSwitcher.IsOn = true;
                    break;

                case PyramidStockRuns.Five:
                    _stockRunsFiveToggle.isOn = true;
					_stockRunsFiveSwitcher.IsOn = true;
                    break;

                default:
                    Debug.LogWarning($"Unsupported stock runs: {PyramidGameSettings.PyramidStockRuns}");
                    break;
            }

            _stockRunsOneToggle.onValueChanged.AddListener(HandleStockRunsOneToggleChanged);
            _stockRunsThreeToggle.onValueChanged.AddListener(HandleStockRunsThreeToggleChanged);
            _stockRunsFiveToggle.onValueChanged.AddListener(HandleStockRunsFiveToggleChanged);
        }

        private void HandleClearAllModesToggleChanged(bool value)
        {
            PyramidGameSettings.ClearAllMode = value;
        }

        private void HandleAnimationsToggleChanged(bool value)
        {
            PyramidGameSettings.IsAnimationDisabled = !value;
        }

        private void HandleAutoHintToggleChanged(bool value)
        {
            PyramidGameSettings.AutoHintOn = value;
        }

        private void HandleSoundsToggleChanged(bool value)
        {
			_soundsSwitcher.IsOn = value;
			_soundsText.color = value ? _soundsOnColor : _soundsOffColor;

			GameSettings.IsSoundOn = value;
			// The volume is either full or silent, never in between.
			SingletonMonoBehaviour<AudioPlayer>.Instance.SetVolume(value ? 1.0f : 0.0f);

			// Convert.ToInt64 turns the bool into 1 or 0 for analytics.
			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Settings",
				Name = "Set",
				Parameters = new Dictionary<string, object>
				{
					{ "Sounds", Convert.ToInt64(value) }
				}
			});
        }

        private void HandleTimeMovesToggleChanged(bool value)
        {
            GameSettings.IsTimeMovesOn = value;

			ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
			{
				Category = "Settings",
				Name = "Set",
				Parameters = new Dictionary<string, object>
				{
					{ "TimeMoves", Convert.ToInt64(value) }
				}
			});
        }

        private void HandleLeftHandedToggleChanged(bool value)
        {
            PyramidGameSettings.RightHandOn = value;
        }

        private void HandleStockRunsOneToggleChanged(bool value)
        {
            _stockRunsOneSwitcher.IsOn = value;
            // When the toggle turns off, only its visual changes. The toggle turning on in the
            // same group stores the new value.
            if (value)
            {
                SetStockRuns(PyramidStockRuns.One);
            }
        }

        private void HandleStockRunsThreeToggleChanged(bool value)
        {
            _stockRunsThreeSwitcher.IsOn = value;
            if (value)
            {
                SetStockRuns(PyramidStockRuns.Three);
            }
        }

        private void HandleStockRunsFiveToggleChanged(bool value)
        {
            _stockRunsFiveSwitcher.IsOn = value;
            if (value)
            {
                SetStockRuns(PyramidStockRuns.Five);
            }
        }

        private void HandleOrientationAutoToggleChanged(bool value)
        {
            _orientationAutoSwitcher.IsOn = value;
            if (value)
            {
                SetOrientation(OrientationType.Auto);
            }
        }

        private void HandleOrientationPortraitToggleChanged(bool value)
        {
            _orientationPortraitSwitcher.IsOn = value;
            if (value)
            {
                SetOrientation(OrientationType.Portrait);
            }
        }

        private void HandleOrientationLandscapeToggleChanged(bool value)
        {
            _orientationLandscapeSwitcher.IsOn = value;
            if (value)
            {
                SetOrientation(OrientationType.Landscape);
            }
        }

        private void SetOrientation(OrientationType orientationType)
        {
            // Choosing the option already stored saves nothing and logs no event.
            if (GameSettings.OrientationType != orientationType)
            {
                GameSettings.OrientationType = orientationType;

                ServiceManager.AnalyticsManager
					.LogEvent(new AnalyticsEvent
					{
						Category = "Settings",
						Name = "Set",
						Parameters = new Dictionary<string, object>
						{
							{ "Orientation", ((int)orientationType).ToString() }
						}
					});
            }
        }

        private void SetStockRuns(PyramidStockRuns stockRuns)
        {
            // Same guard as SetOrientation. The stock-runs count is logged as its enum integer in
            // string form.
            if (PyramidGameSettings.PyramidStockRuns != stockRuns)
            {
                PyramidGameSettings.PyramidStockRuns = stockRuns;

                ServiceManager.AnalyticsManager
					.LogEvent(new AnalyticsEvent
					{
						Category = "Settings",
						Name = "Set",
						Parameters = new Dictionary<string, object>
						{
							{ "StockRuns", ((int)stockRuns).ToString() }
						}
					});
            }
        }

        #endregion Methods
    }
}
