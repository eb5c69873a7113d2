/*
 * A scrolling single-choice picker of icon items. The caller sets Items and SelectedIndex,
 * subscribes to the events and opens the window. Open fills one pre-placed toggle per item, checks
 * the selected one and scrolls the list so that toggle is in view. Each change in the toggle group
 * updates the index and raises OnPickerChangeValue. Done raises OnPickerClosed with the final
 * index and closes the window. Close drops all subscribers, and after the base close it unchecks
 * and hides every toggle.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
    public class FlagsPickerWindow : UICompressedWindow
    {
        #region Fields

        [SerializeField]
        private ExtensionsToggleGroup _toggleGroup;
        [SerializeField]
        private List<ExtensionsToggle> _toggles;
        [SerializeField]
        private ScrollRect _scrollRect;
        private List<PickerItem> _items;
        /// <summary>
        /// The index at open time. A tap on the fade restores it.
        /// </summary>
        private int _startIndex;
        private int _selectedIndex;

        [SerializeField]
        private float _panelOffsetY = -197f;

        #endregion Fields

        #region Properties

        public List<PickerItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        #endregion Properties

        #region Events

        public event Action<int> OnPickerClosed;
        public event Action<int> OnPickerChangeValue;

        #endregion

        #region Methods

        public override void Open(Action done)
        {
            base.Open(done);
            // The scroll is reset to the top before the list is snapped to the selected item.
            _scrollRect.verticalNormalizedPosition = 1.0f;
            RectTransform objectForCenter = null;
            int count = _items.Count;

            for (int i = 0; i < count; i++)
            {
                PickerItem item = _items[i];
                ExtensionsToggle toggle = _toggles[i];
                toggle.Index = i;
                toggle.gameObject.SetActive(true);
                toggle.Icon = item.Icon;
                toggle.isOn = i == _selectedIndex;

                if (i == _selectedIndex)
                {
                    objectForCenter = (RectTransform)toggle.transform;
                }
            }

            // Recorded after the toggles are set, so a cancel returns to this index.
            _startIndex = _selectedIndex;
            if (objectForCenter != null)
            {
                SnapTo(objectForCenter);
            }
        }

        public override void Close(Action done)
        {
            // Whoever opened the picker is done with it, however it closes (Done, a tap outside or
            // the back key).
            OnPickerClosed = null;
            OnPickerChangeValue = null;
            base.Close(() =>
            {
                _toggleGroup.SetAllTogglesOff();
                int count = _toggles.Count;
                for (int i = 0; i < count; i++)
                {
                    _toggles[i].gameObject.SetActive(false);
                }

                if (done != null)
                {
                    done();
                }
            });
        }

        protected override void Start()
        {
            base.Start();
            _toggleGroup.onToggleGroupChanged.AddListener(OnToggleGroupSelectionChanged);
        }

        protected override void HandleFadeClicked()
        {
            // A tap outside restores the index from open time and then acts as Done.
            // OnPickerClosed gets that index, even if OnPickerChangeValue already reported other
            // values.
            _selectedIndex = _startIndex;
            OnDoneClicked();
        }

        public void OnToggleGroupSelectionChanged(bool value)
        {
            // The event is raised only when the selected toggle's index really differs from the
            // current index.
            if (_toggleGroup.SelectedToggle.Index != _selectedIndex)
            {
                _selectedIndex = _toggleGroup.SelectedToggle.Index;
                if (OnPickerChangeValue != null)
                {
                    OnPickerChangeValue(_selectedIndex);
                }
            }

        }

        public void OnDoneClicked()
        {
            if (OnPickerClosed != null)
            {
                OnPickerClosed(_selectedIndex);
            }
            _uiManager.CloseActiveWindow();
        }

        private void SnapTo(RectTransform target)
        {
            // Canvases are rebuilt first, so the positions reflect the toggles Open has just
            // activated.
            Canvas.ForceUpdateCanvases();
            RectTransform rect = (RectTransform)_toggleGroup.transform;
            // The vertical distance between the content's pivot and the target, in the scroll
            // rect's space. The content's y is set to that distance plus _panelOffsetY, which
            // moves the target up by that much.
            Vector2 position = (Vector2)_scrollRect.transform.InverseTransformPoint(rect.position)
                               - (Vector2)_scrollRect.transform.InverseTransformPoint(target.position);
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, position.y + _panelOffsetY);
        }

        #endregion Methods
    }
}
