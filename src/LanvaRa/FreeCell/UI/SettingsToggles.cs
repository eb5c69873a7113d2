/*
 * Holds the four settings toggles and exposes them as read-only properties. Init copies the
 * current GameSettings values for sound, auto-complete, card highlighting and time/moves into
 * their isOn states.
 */
using LanvaRa.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.FreeCell.UI
{
    class SettingsToggles : MonoBehaviour
    {
        [SerializeField]
        private Toggle _soundsToggle;

        [SerializeField]
        private Toggle _autoCompleteToggle;

        [SerializeField]
        private Toggle _cardHighlightingToggle;

        [SerializeField]
        private Toggle _timeMovesToggle;

        public Toggle SoundsToggle { get { return _soundsToggle; } }

        public Toggle AutoCompleteToggle { get { return _autoCompleteToggle; } }

        public Toggle CardHighlightingToggle { get { return _cardHighlightingToggle; } }

        public Toggle TimeMovesToggle { get { return _timeMovesToggle; } }

        public void Init()
        {
            // Setting isOn to a different value raises that toggle's onValueChanged, so any
            // listener attached before Init receives these values as changes.
            _soundsToggle.isOn = GameSettings.IsSoundOn;
            _autoCompleteToggle.isOn = GameSettings.IsAutoCompleteOn;
            _cardHighlightingToggle.isOn = GameSettings.IsCardHighlightingOn;
            _timeMovesToggle.isOn = GameSettings.IsTimeMovesOn;
        }
    }
}
