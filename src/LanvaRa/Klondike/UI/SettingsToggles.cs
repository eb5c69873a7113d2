/*
 * Holds the settings screen's toggles and exposes them read-only, and Init copies the stored
 * settings into them. Values come from two stores: the game-specific KlondikeGameSettings and the
 * shared Common.GameSettings. Init sets isOn directly, so any onValueChanged listeners already
 * attached run whenever a value actually changes.
 */
namespace LanvaRa.Klondike.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    internal class SettingsToggles : MonoBehaviour
    {
        [SerializeField]
        private Toggle _soundsToggle;

        [SerializeField]
        private Toggle _timeMovesToggle;

        [SerializeField]
        private Toggle _drawThreeToggle;

        [SerializeField]
        private Toggle _animationToggle;

        [SerializeField]
        private Toggle _leftHandedToggle;

        [SerializeField]
        private Toggle _standardModeToggle;

        [SerializeField]
        private Toggle _vegasModeToggle;

        [SerializeField]
        private Toggle _vegasCumulativeToggle;

        [SerializeField]
        private Toggle _orientationAutoToggle;

        [SerializeField]
        private Toggle _orientationPortraitToggle;

        [SerializeField]
        private Toggle _orientationLandscapeToggle;

        /// <summary>
        /// These getter-only properties let callers reach the toggles, for example to attach
        /// listeners, without being able to replace them.
        /// </summary>
        public Toggle SoundsToggle
        {
            get { return this._soundsToggle; }
        }

        public Toggle TimeMovesToggle
        {
            get { return this._timeMovesToggle; }
        }

        public Toggle DrawThreeToggle
        {
            get { return this._drawThreeToggle; }
        }

        public Toggle AnimationToggle
        {
            get { return this._animationToggle; }
        }

        public Toggle LeftHandedToggle
        {
            get { return this._leftHandedToggle; }
        }

        public Toggle StandardModeToggle
        {
            get { return this._standardModeToggle; }
        }

        public Toggle VegasModeToggle
        {
            get { return this._vegasModeToggle; }
        }

        public Toggle VegasCumulativeToggle
        {
            get { return this._vegasCumulativeToggle; }
        }

        public Toggle OrientationAutoToggle
        {
            get { return this._orientationAutoToggle; }
        }

        public Toggle OrientationPortraitToggle
        {
            get { return this._orientationPortraitToggle; }
        }

        public Toggle OrientationLandscapeToggle
        {
            get { return this._orientationLandscapeToggle; }
        }

        public void Init()
        {
            // Two toggles show the inverse of their stored flag: draw-three is on when IsDrawOne
            // is false, and animation is on when animations are not disabled.
            this._drawThreeToggle.isOn = !KlondikeGameSettings.IsDrawOne;
            this._soundsToggle.isOn = Common.GameSettings.IsSoundOn;
            this._timeMovesToggle.isOn = Common.GameSettings.IsTimeMovesOn;
            this._animationToggle.isOn = !KlondikeGameSettings.IsAnimationDisabled;
            this._leftHandedToggle.isOn = KlondikeGameSettings.IsLeftHanded;

            // Exactly one game-mode toggle is turned on. Standard is chosen unless Vegas is set;
            // with Vegas, the cumulative flag picks between the two Vegas toggles. The other two
            // are not switched off here.
            if (!KlondikeGameSettings.IsVegasMode)
            {
                this._standardModeToggle.isOn = true;
            }
            else
            {
                if (!KlondikeGameSettings.IsVegasCumulative)
                {
                    this._vegasModeToggle.isOn = true;
                }
                else
                {
                    this._vegasCumulativeToggle.isOn = true;
                }
            }

            // Only the matching orientation toggle is turned on. A value outside the three listed
            // cases leaves all three orientation toggles unchanged.
            switch (Common.GameSettings.OrientationType)
            {
                case Common.OrientationType.Auto:
                    this._orientationAutoToggle.isOn = true;
                    break;
                case Common.OrientationType.Portrait:
                    this._orientationPortraitToggle.isOn = true;
                    break;
                case Common.OrientationType.Landscape:
                    this._orientationLandscapeToggle.isOn = true;
                    break;
            }
        }
    }
}
