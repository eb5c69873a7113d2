using System;
using I2.Loc;
using TMPro;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// On/off toggle that can belong to an ExtensionsToggleGroup, made into a picker row: it keeps
    /// its row index, shows a localized title and an icon, and can hide its separator line.
    /// </summary>
    [AddComponentMenu("UI/Extensions/Extensions Toggle", 31)]
    [RequireComponent(typeof(RectTransform))]
    public class ExtensionsToggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        { }

        [SerializeField]
        private ExtensionsToggleGroup m_Group;

        /// <summary>
        /// Raised with the new value, only when the value changes.
        /// </summary>
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField]
        private bool m_IsOn;

        [SerializeField]
        private TextMeshProUGUI _titleLabel;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private GameObject _separator;

        private string _title;

        protected ExtensionsToggle()
        { }

        #region Public Properties

        public ExtensionsToggleGroup group
        {
            get { return m_Group; }
            set
            {
                SetToggleGroup(value, true);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        /// <summary>
        /// Position of the row in its list, read back through the group's SelectedToggle.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// A localization term. With a Localize component the term is handed to it; otherwise the
        /// label shows the term's translation, or the term itself when it has none.
        /// </summary>
        public string Title
        {
            set
            {
                _title = value;
                UpdateTitle();
            }
        }

        public Sprite Icon
        {
            set
            {
                if (_icon != null)
                {
                    _icon.sprite = value;
                }
            }
        }

        public bool SeparatorVisible
        {
            set
            {
                if (_separator != null)
                {
                    _separator.SetActive(value);
                }
            }
        }

        #endregion

        #region Unity Methods

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
            LocalizationManager.OnLocalizeEvent += UpdateTitle;
        }

        protected override void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= UpdateTitle;
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        #endregion

        #region Event Handlers

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            InternalToggle();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Leaves the old group and joins the new one while active. Called from OnEnable and
        /// OnDisable with setMemberValue false, so the serialized group is kept for the next
        /// activation.
        /// </summary>
        private void SetToggleGroup(ExtensionsToggleGroup newGroup, bool setMemberValue)
        {
            ExtensionsToggleGroup oldGroup = m_Group;

            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }

            if (setMemberValue)
            {
                m_Group = newGroup;
            }

            if (m_Group != null && IsActive())
            {
                m_Group.RegisterToggle(this);
            }

            // A toggle that is already on and joins a new group becomes that group's selection.
            if (newGroup != null && newGroup != oldGroup && m_IsOn && IsActive())
            {
                m_Group.NotifyToggleOn(this);
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }

            m_IsOn = value;

            // In a group that needs one toggle on, the last one on cannot be switched off.
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }

            if (sendCallback && m_IsOn == value)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            isOn = !isOn;
        }

        private void UpdateTitle()
        {
            if (_title == null)
            {
                return;
            }

            if (_titleLabel != null)
            {
                string text = LocalizationManager.GetTranslation(_title);
                _titleLabel.text = string.IsNullOrEmpty(text) ? _title : text;
            }
        }

        #endregion
    }
}
