using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    /// <summary>
    /// One cell in the calendar grid. SetUp shows it as a passed marker, a blank filler (day zero
    /// or less), or a numbered day that is enabled or disabled. A click passes the cell to the
    /// callback given in SetUp. Select and Deselect toggle the highlight and, if enabled, recolor
    /// the number.
    /// </summary>
    public class CalendarItem : MonoBehaviour
    {
        public int Day { get { return _day; } }

        public bool IsPassed { get; private set; }
        /// <summary>
        /// Selection is read from the highlight object's active state, with no separate flag.
        /// </summary>
        public bool IsSelected { get { return _selected.gameObject.activeSelf; } }

        [SerializeField] private TextMeshProUGUI _dateText;
        [SerializeField] private Image _passed;
        [SerializeField] private Image _selected;
        [SerializeField] private Button _button;
        [SerializeField] private Color _disabledColor;
        [SerializeField] private bool _useSelectedColor;
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _normalColor;

        private int _day;
        private Action<CalendarItem> _onClick;

        public void SetUp(int day, bool isPassed, bool isDisabled, Action<CalendarItem> onClick)
        {
            _onClick = onClick;

            _day = day;
            IsPassed = isPassed;

            // Clearing the highlight first makes sure a reused cell never keeps an old selection.
            Deselect();

            // A passed day hides its number in favor of the marker but stays clickable.
            if (isPassed)
            {
                _passed.gameObject.SetActive(true);
                _dateText.gameObject.SetActive(false);
                _button.interactable = true;
            }
            else
            {
                // Days of zero or less are grid fillers: empty and not clickable.
                if (day <= 0)
                {
                    _dateText.gameObject.SetActive(false);
                    _passed.gameObject.SetActive(false);
                    _button.interactable = false;
                }
                else
                {
                    _dateText.gameObject.SetActive(true);
                    _dateText.text = day.ToString();

                    _passed.gameObject.SetActive(false);
                    _button.interactable = !isDisabled;

                    // A disabled day still shows its number, dimmed with _disabledColor, and
                    // cannot be clicked.
                    if (isDisabled)
                    {
                        _dateText.color = _disabledColor;
                    }
                }
            }
        }

        public void OnClick()
        {
            // Throws if SetUp was never called, because the callback is unset until then.
            _onClick(this);
        }

        public void Select()
        {
            _selected.gameObject.SetActive(true);

            // Only clickable cells are recolored, so filler and disabled cells keep their color.
            if (_useSelectedColor && _button.interactable)
                _dateText.color = _selectedColor;
        }

        public void Deselect()
        {
            _selected.gameObject.SetActive(false);

            if (_useSelectedColor && _button.interactable)
                _dateText.color = _normalColor;
        }
    }
}
