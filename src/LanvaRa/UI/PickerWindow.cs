/*
 * A single-choice list window. The caller sets Items and SelectedIndex and subscribes to the
 * events before opening. Open shows one pooled toggle per item, ticks the selected one and scrolls
 * it into view. Each change in selection raises OnPickerChangeValue. Done raises OnPickerClosed
 * with the final index, while tapping the backdrop first restores the index from when the picker
 * opened. Close clears both events and, once closed, turns every toggle off and hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace LanvaRa.UI
{
    public class PickerWindow : UICompressedWindow
    {
        [SerializeField] private ExtensionsToggleGroup _toggleGroup;
        /// <summary>
        /// A pool of toggles reused for each list; it needs at least as many entries as Items,
        /// since Open indexes _toggles[i] for every item.
        /// </summary>
        [SerializeField] private List<ExtensionsToggle> _toggles;
        [SerializeField] private ScrollRect _scrollRect;

        #region Private Fields
        private List<PickerItem> _items;
        /// <summary>
        /// The selection at the moment of opening, restored when the backdrop is tapped.
        /// </summary>
        private int _startIndex;
        private int _selectedIndex;
        #endregion

        #region Public Properties
        public List<PickerItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
            }
        }
        #endregion

        #region Public Methods
        public override void Open(System.Action done)
        {
            base.Open(done);

            _scrollRect.verticalNormalizedPosition = 1f;

            // Everything is hidden first, so toggles left over from a longer earlier list stay
            // hidden.
            for (int i = 0; i < _toggles.Count; i++)
            {
                _toggles[i].gameObject.SetActive(false);
            }

            RectTransform selectedToggleTransform = null;

            int itemCount = _items.Count;
            for (int i = 0; i < itemCount; i++)
            {
                PickerItem item = _items[i];

                ExtensionsToggle toggle = _toggles[i];
                toggle.Index = i;
                toggle.gameObject.SetActive(true);

                toggle.Title = item.Term;
                toggle.Icon = item.Icon;
                // The last item has no separator beneath it.
                toggle.SeparatorVisible = (i == itemCount - 1) ? false : true;

                toggle.isOn = (i == _selectedIndex);

                if (i == _selectedIndex)
                {
                    selectedToggleTransform = (RectTransform)toggle.transform;
                }
            }

            _startIndex = _selectedIndex;

            // With SelectedIndex outside the item range (for example -1), no toggle is ticked and
            // the list stays scrolled to the top.
            if (selectedToggleTransform != null)
            {
                SnapTo(selectedToggleTransform);
            }
        }

        public override void Close(System.Action done)
        {
            // Whoever opened the picker is done with it, however it closes (Done, a tap outside or
            // the back key).
            OnPickerClosed = null;
            OnPickerChangeValue = null;
            base.Close(() =>
            {
                // This runs only after the base close completes, so the toggles stay visible while
                // the window closes.
                _toggleGroup.SetAllTogglesOff();

                for (int i = 0, cnt = _toggles.Count; i < cnt; i++)
                {
                    _toggles[i].gameObject.SetActive(false);
                }

                done?.Invoke();
            });
        }

        protected override void Start()
        {
            base.Start();

            _toggleGroup.onToggleGroupChanged.AddListener(OnToggleGroupSelectionChanged);
        }

        /// <summary>
        /// Cancels the choice. For example, opened at 2 with the user then picking 4: this reports
        /// 2 through OnPickerChangeValue and then through OnPickerClosed via OnDoneClicked.
        /// </summary>
        protected override void HandleFadeClicked()
        {
            _selectedIndex = _startIndex;
            OnPickerChangeValue?.Invoke(_selectedIndex);
            OnDoneClicked();
        }
        #endregion

        #region Button Clicks Handlers
        public void OnToggleGroupSelectionChanged(bool value)
        {
            // Only a real change of index updates the selection and notifies listeners;
            // re-selecting the same toggle does nothing.
            if (_toggleGroup.SelectedToggle.Index != _selectedIndex)
            {
                _selectedIndex = _toggleGroup.SelectedToggle.Index;
                OnPickerChangeValue?.Invoke(_selectedIndex);
            }
        }

        public void OnDoneClicked()
        {
            // This has to fire before CloseActiveWindow, because Close clears the event.
            OnPickerClosed?.Invoke(_selectedIndex);

            _uiManager.CloseActiveWindow();
        }
        #endregion

        #region Delegates
        public event System.Action<int> OnPickerClosed;
        public event System.Action<int> OnPickerChangeValue;
        #endregion

        #region Private Methods
        /// <summary>
        /// Puts the target at the content's origin. The offset is the content position minus the
        /// target position, both in the scroll rect's local space; a target 300 units below the
        /// content origin sets the anchored y to 300.
        /// </summary>
        private void SnapTo(RectTransform target)
        {
            // Toggles switched on in Open are not laid out yet; without this update their
            // positions would be out of date and the snap would miss.
            Canvas.ForceUpdateCanvases();

            RectTransform contentTransform = (RectTransform)_toggleGroup.transform;

            Vector2 offset = (Vector2)_scrollRect.transform.InverseTransformPoint(contentTransform.position)
                - (Vector2)_scrollRect.transform.InverseTransformPoint(target.position);

            contentTransform.anchoredPosition = new Vector2(contentTransform.anchoredPosition.x, offset.y);
        }
        #endregion
    }
}
