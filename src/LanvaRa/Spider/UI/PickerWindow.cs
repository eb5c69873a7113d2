/*
 * Shows a list of choices as toggles and reports the chosen index to whoever subscribed. A caller
 * fills Items and SelectedIndex and subscribes to the two events before opening. Open binds one
 * toggle per item, each toggle-group change raises OnPickerChangeValue with the new index, and
 * Done or a tap on the fade raises OnPickerClosed with the final index. Close drops every
 * subscriber and hides all toggles, so each opening needs fresh subscriptions.
 */
using System;
using System.Collections.Generic;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace LanvaRa.Spider.UI
{
    public class PickerWindow : UICompressedWindow
    {
        #region Variables
        
        [SerializeField] private ExtensionsToggleGroup _toggleGroup;
        /// <summary>
        /// Rows reused on every opening; it must hold at least as many toggles as Items has
        /// entries, because Open indexes it by item position.
        /// </summary>
        [SerializeField] private List<ExtensionsToggle> _toggles;
        [SerializeField] private ScrollRect _scrollRect;

        private List<PickerItem> _items;
        /// <summary>
        /// Index of the highlighted item; the caller sets it before Open, and it is updated on
        /// every reported group change.
        /// </summary>
        private int _selectedIndex;

        public List<PickerItem> Items
        {
            get => _items;
            set => _items = value;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => _selectedIndex = value;
        }
        
        public event Action<int> OnPickerClosed;
        public event Action<int> OnPickerChangeValue;

        #endregion
        
        
        #region UnityMethods

        public override void Open(Action done)
        {
            base.Open(done);
            _scrollRect.verticalNormalizedPosition = 0f;
            
            int length = _items.Count;
            for (int i = 0; i < length; i++)
            {
                var item = _items[i];
                ExtensionsToggle toggle = _toggles[i];

                toggle.Index = i;
                toggle.gameObject.SetActive(true);
                toggle.Title = item.Term;
                toggle.Icon = item.Icon;
                // The last row gets no separator: with three items, rows 0 and 1 show one and row
                // 2 does not.
                toggle.SeparatorVisible = i != length - 1;
                // Only the current selection is switched on; if the group reports this, the
                // handler sees an unchanged index and raises nothing.
                toggle.isOn = i == _selectedIndex;
            }
        }

        public override void Close(Action done)
        {
            // Whoever opened the picker is done with it, however it closes (Done, a tap outside or
            // the back key).
            OnPickerClosed = null;
            OnPickerChangeValue = null;
            // The toggles are reset in the completion callback of the base close, and the caller's
            // done runs only after that.
            base.Close(() =>
            {
                _toggleGroup.SetAllTogglesOff();
                
                int length = _toggles.Count;
                for (int i = 0; i < length; i++)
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
        /// A tap on the fade counts as Done, so the caller still receives the final index.
        /// </summary>
        protected override void HandleFadeClicked() => OnDoneClicked();

        public void OnToggleGroupSelectionChanged(bool value)
        {
            // The bool argument is ignored; the selected toggle's Index is compared with the
            // stored one, so repeat notifications for the same row raise no event.
            if (_toggleGroup.SelectedToggle.Index == _selectedIndex) return;
            _selectedIndex = _toggleGroup.SelectedToggle.Index;
            OnPickerChangeValue?.Invoke(_selectedIndex);
        }

        public void OnDoneClicked()
        {
            // Raised before closing because Close clears the event; swapping these two lines would
            // drop the callback.
            OnPickerClosed?.Invoke(_selectedIndex);
            _uiManager.CloseActiveWindow();
        }

        #endregion
    }
}
