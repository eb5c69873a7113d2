/*
 * Holds the toggles of the settings screen and exposes each through a get-only property, and Init
 * sets their states from GameSettings and SpiderGameSettings. Listeners are added only to the
 * three suit-count toggles: each writes its SuitCountMode and logs an analytics event when the
 * stored mode differs. The other toggles are only given their initial state here.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider.UI
{
    internal class SettingsToggles : MonoBehaviour
    {
        #region Fields
    
        [SerializeField]
        private Toggle _soundsToggle;
        
        [SerializeField]
        private Toggle _timeMovesToggle;
        
        [SerializeField]
        private Toggle _animationToggle;

        [SerializeField]
        private Toggle _leftHandedToggle;

        /// <summary>
        /// Init turns on the suit-mode toggle that matches the saved mode and adds a listener to
        /// all three.
        /// </summary>
        [SerializeField]
        private Toggle _suitModeOneToggle;

        [SerializeField]
        private Toggle _suitModeTwoToggle;

        [SerializeField]
        private Toggle _suitModeFourToggle;

        /// <summary>
        /// Init turns on whichever of these matches GameSettings.OrientationType.
        /// </summary>
        [SerializeField]
        private Toggle _orientationAutoToggle;

        [SerializeField]
        private Toggle _orientationPortraitToggle;

        [SerializeField]
        private Toggle _orientationLandscapeToggle;

        [SerializeField]
        private Toggle _unrestrictedDealToggle;

        [SerializeField]
        private Toggle _unrestrictedUndoToggle;

        [SerializeField]
        private Toggle _autoHintsToggle;

        [SerializeField]
        private Toggle _highlightCardsToggle;
        
        #endregion

        #region Properties
    
        /// <summary>
        /// Getters only, so the serialized references can't be replaced from outside.
        /// </summary>
        public Toggle SoundsToggle
        {
            get { return _soundsToggle; }
        }
        
        public Toggle TimeMovesToggle
        {
            get { return _timeMovesToggle; }
        }
        
        public Toggle AnimationToggle
        {
            get { return _animationToggle; }
        }

        public Toggle LeftHandedToggle
        {
            get { return _leftHandedToggle; }
        }

        public Toggle SuitModeOneToggle
        {
            get { return _suitModeOneToggle; }
        }
        
        public Toggle SuitModeTwoToggle
        {
            get { return _suitModeTwoToggle; }
        }
        
        public Toggle SuitModeFourToggle
        {
            get { return _suitModeFourToggle; }
        }
        
        public Toggle OrientationAutoToggle
        {
            get { return _orientationAutoToggle; }
        }
        
        public Toggle OrientationPortraitToggle
        {
            get { return _orientationPortraitToggle; }
        }
        
        public Toggle OrientationLandscapeToggle
        {
            get { return _orientationLandscapeToggle; }
        }

        public Toggle UnrestrictedDealToggle
        {
            get { return _unrestrictedDealToggle; }
        }
        
        public Toggle UnrestrictedUndoToggle
        {
            get { return _unrestrictedUndoToggle; }
        }

        public Toggle AutoHintsToggle
        {
            get { return _autoHintsToggle; }
        }
        
        public Toggle HighlightCardsToggle
        {
            get { return _highlightCardsToggle; }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Call this once, after the references are set: states are assigned before listeners are
        /// added, so these assignments don't fire the suit handlers, and each further call would
        /// add every listener again.
        /// </summary>
        public void Init()
        {
            _soundsToggle.isOn = GameSettings.IsSoundOn;
            _timeMovesToggle.isOn = GameSettings.IsTimeMovesOn;
            // The animation toggle shows the inverse of IsAnimationDisabled.
            _animationToggle.isOn = !SpiderGameSettings.IsAnimationDisabled;
            _leftHandedToggle.isOn = SpiderGameSettings.IsLeftHanded;
            _unrestrictedDealToggle.isOn = SpiderGameSettings.UnrestrictedDealOn;
            _unrestrictedUndoToggle.isOn = SpiderGameSettings.UnrestrictedUndoOn;
            _autoHintsToggle.isOn = SpiderGameSettings.AutoHintOn;
            _highlightCardsToggle.isOn = GameSettings.IsCardHighlightingOn;

            // Only isOn = true is set; a mode that matches no case turns none of the toggles on.
            switch (SpiderGameSettings.SuitCountMode)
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

            switch (GameSettings.OrientationType)
            {
                case OrientationType.Auto:
                    _orientationAutoToggle.isOn = true;
                    break;
                
                case OrientationType.Portrait:
                    _orientationPortraitToggle.isOn = true;
                    break;
                
                case OrientationType.Landscape:
                    _orientationLandscapeToggle.isOn = true;
                    break;
            }

            _suitModeOneToggle.onValueChanged.AddListener(HandleSuitModeOneToggle);
            _suitModeTwoToggle.onValueChanged.AddListener(HandleSuitModeTwoToggle);
            _suitModeFourToggle.onValueChanged.AddListener(HandleSuitModeFourToggle);
        }

        #endregion

        #region Methods

        /// <summary>
        /// isOn is not read; the mode is stored and logged only when it differs, so picking the
        /// current mode again logs nothing.
        /// </summary>
        private void HandleSuitModeOneToggle(bool isOn)
        {
            if (SpiderGameSettings.SuitCountMode != SuitCountMode.OneSuit)
            {
                SpiderGameSettings.SuitCountMode = SuitCountMode.OneSuit;
                LogChangeSuitEvent();
            }
            
        }
        
        private void HandleSuitModeTwoToggle(bool isOn)
        {
            if (SpiderGameSettings.SuitCountMode != SuitCountMode.TwoSuit)
            {
                SpiderGameSettings.SuitCountMode = SuitCountMode.TwoSuit;
                LogChangeSuitEvent();
            }
        }
        
        private void HandleSuitModeFourToggle(bool isOn)
        {
            if (SpiderGameSettings.SuitCountMode != SuitCountMode.FourSuit)
            {
                SpiderGameSettings.SuitCountMode = SuitCountMode.FourSuit;
                LogChangeSuitEvent();
            }
        }  

        /// <summary>
        /// Logs a Settings/Set event with one parameter, the name of the mode just stored.
        /// </summary>
        private void LogChangeSuitEvent()
        {
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>(1)
                {
                    {"SuitCountMode", SpiderGameSettings.SuitCountMode.ToString()}
                }
            });
        }
        
        #endregion
    
    }
}
