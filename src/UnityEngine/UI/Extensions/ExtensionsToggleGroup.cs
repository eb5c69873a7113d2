using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps at most one of its ExtensionsToggles on and remembers which one was turned on last.
    /// Toggles register themselves while they are active.
    /// </summary>
    [AddComponentMenu("UI/Extensions/Extensions Toggle Group")]
    [DisallowMultipleComponent]
    public class ExtensionsToggleGroup : UIBehaviour
    {
        [Serializable]
        public class ToggleGroupEvent : UnityEvent<bool>
        { }

        [SerializeField]
        private bool m_AllowSwitchOff = false;

        private List<ExtensionsToggle> m_Toggles = new List<ExtensionsToggle>();

        /// <summary>
        /// Raised whenever a toggle of the group is turned on, with whether any toggle is on.
        /// </summary>
        public ToggleGroupEvent onToggleGroupChanged = new ToggleGroupEvent();

        protected ExtensionsToggleGroup()
        { }

        /// <summary>
        /// Whether the group may have no toggle on.
        /// </summary>
        internal bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
        }

        /// <summary>
        /// The toggle turned on last; null after SetAllTogglesOff.
        /// </summary>
        public ExtensionsToggle SelectedToggle { get; private set; }

        /// <summary>
        /// Turns every other toggle off and makes this one the selection.
        /// </summary>
        public void NotifyToggleOn(ExtensionsToggle toggle)
        {
            ValidateToggleIsInGroup(toggle);

            // A copy, since a listener may deactivate a toggle and so unregister it.
            ExtensionsToggle[] toggles = m_Toggles.ToArray();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i] == toggle)
                {
                    SelectedToggle = toggle;
                    continue;
                }

                toggles[i].isOn = false;
            }

            onToggleGroupChanged.Invoke(AnyTogglesOn());
        }

        public void RegisterToggle(ExtensionsToggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(ExtensionsToggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Find(x => x.isOn) != null;
        }

        /// <summary>
        /// Switch-off is allowed for the duration, so even the last toggle goes off.
        /// </summary>
        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;

            ExtensionsToggle[] toggles = m_Toggles.ToArray();
            for (int i = 0; i < toggles.Length; i++)
            {
                toggles[i].isOn = false;
            }

            m_AllowSwitchOff = oldAllowSwitchOff;
            SelectedToggle = null;
        }

        private void ValidateToggleIsInGroup(ExtensionsToggle toggle)
        {
            if (toggle == null || !m_Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
        }
    }
}
