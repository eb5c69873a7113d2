/*
 * Runs the settings screen. While it is open the game is paused, and its rows are sized to fit the
 * screen. Each toggle writes its GameSettings flag and logs a "Settings"/"Set" analytics event
 * whose value is 1 or 0. Card face, background and orientation are changed through the shared
 * PickerWindow. Each click method fetches the picker, subscribes its handlers, sets Items and
 * SelectedIndex, and opens it; the handlers then unsubscribe themselves. Background and
 * orientation use the picker row as the enum value. Card face maps between rows and CardFaceType
 * through each item's Index, where -1 means the row number itself is the value. The remaining
 * buttons open info windows, links, a share dialog or rating, each logged under "Info".
 */
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.FreeCell.UI
{
    /// <summary>
    /// Represents an settings window.
    /// </summary>
    internal class SettingsWindow : UIWindow
    {
        #region PUBLIC_API
        /// <summary>
        /// Describes the anim opening of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the openings animation is complete. </param>
        public override void Open(Action done)
        {
            ServiceManager.Communicator.Pause(true);
            base.Open(done);

            // Runs on every Open, so the row widths follow the screen size current at that moment.
            SetUpRows();
        }

        /// <summary>
        /// Describes the anim closing of the window.
        /// </summary>
        /// <param name="done"> Action that is triggered when the closing animation is complete. </param>
        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }
        #endregion

        #region UNITY_METHODS
        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // Listeners are added only after Init, so toggle values changed while Init runs do not
            // call these handlers or log analytics.
            _settingsToggles.Init();
            // The stored card face is an enum value, not a row, so GetCardFaceIndex converts it to
            // the matching picker row first.
            _cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[GetCardFaceIndex()].SettingsIcon;
            _cardFaceIcon.SetNativeSize();
            // Background and orientation use the enum value directly as the row index, so their
            // picker items must be in enum order.
            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[(int)GameSettings.Background].Icon;
            _backgroundTypeIcon.SetNativeSize();
            _orientationTypeIcon.sprite = _orientationPickerSettings.PickerItems[(int)GameSettings.OrientationType].SettingsIcon;
            _orientationTypeIcon.SetNativeSize();

            _settingsToggles.SoundsToggle.onValueChanged.AddListener(OnSoundsValueChanged);
            _settingsToggles.AutoCompleteToggle.onValueChanged.AddListener(OnAutoCompleteValueChanged);
            _settingsToggles.CardHighlightingToggle.onValueChanged.AddListener(OnCardHighlightingValueChanged);
            _settingsToggles.TimeMovesToggle.onValueChanged.AddListener(OnTimeMovesValueChanged);

            // The remove-ads button is active only when the profile's monetization is Free.
            _removeAdsButton.Active = ServiceManager.ProfileMonetization == Monetization.Free;
        }
        #endregion

        #region BUTTON_EVENT_HANDLERS
        /// <summary>
        /// Called when the sounds value has changed.
        /// </summary>
        /// <param name="value"> if value is set to <c>true</c> [value]. </param>
        public void OnSoundsValueChanged(bool value)
        {
            GameSettings.IsSoundOn = value;
            // Volume is set fully on or fully off; there is no level in between.
            AudioPlayer.Instance.SetVolume(value ? 1f : 0f);
            // Convert.ToInt64 turns the flag into 1 or 0, so switching sound on logs Sounds = 1.
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>(1)
                {
                    { "Sounds", Convert.ToInt64(value) }
                }
            });
        }

        /// <summary>
        /// Handles the card face change click.
        /// </summary>
        public void OnCardFaceClick()
        {
            // Unlike the background and orientation pickers, the card face picker also listens to
            // OnPickerChangeValue, so the icon and setting update on each pick and not only on
            // close.
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            _pickerWindow.OnPickerChangeValue += HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed += HandleCardFacePickerClosed;
            _pickerWindow.Items = _cardFacePickerSettings.PickerItems;
            // SelectedIndex is a picker row, not a CardFaceType value.
            _pickerWindow.SelectedIndex = GetCardFaceIndex();

            _uiManager.OpenWindow(_pickerWindow, false);
        }

        /// <summary>
        /// cardFace arrives as a picker row. The icon is taken from that row before the value is
        /// remapped. For example, a row 2 whose Index is 5 sets CardFace 5, while a row 2 whose
        /// Index is -1 sets CardFace 2.
        /// </summary>
        private void HandleCardFaceChanged(int cardFace)
        {
            _cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[cardFace].SettingsIcon;
            _cardFaceIcon.SetNativeSize();
            if(_cardFacePickerSettings.PickerItems[cardFace].Index != -1)
            {
                cardFace = _cardFacePickerSettings.PickerItems[cardFace].Index;
            }
            StartCoroutine(ChangeCardFaceRoutine(cardFace));
        }

        /// <summary>
        /// The new face is applied at the end of the current frame, not inside the picker callback.
        /// </summary>
        private IEnumerator ChangeCardFaceRoutine(int cardFace)
        {
            yield return new WaitForEndOfFrame();
            // The setting is written and logged only when it actually changes, so picking the
            // current face again logs nothing.
            if (GameSettings.CardFace != (CardFaceType)cardFace)
            {
                GameSettings.CardFace = (CardFaceType)cardFace;
                // Analytics takes the name from the picker row of the new card face.
                int row = GetCardFaceIndex();
                // GetCardFaceIndex falls back to the raw enum value when no row matches, so this
                // check keeps that value from being used as an out-of-range row.
                if (row >= 0 && row < _cardFacePickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>(1)
                        {
                            { "CardFace", _cardFacePickerSettings.PickerItems[row].Name }
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported cardFace " + cardFace);
                }
            }
        }

        /// <summary>
        /// Removes both card face handlers from the same picker instance that OnCardFaceClick
        /// subscribed; the closing value is not used here.
        /// </summary>
        private void HandleCardFacePickerClosed(int cardFace)
        {
            _pickerWindow.OnPickerChangeValue -= HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed -= HandleCardFacePickerClosed;
        }

        /// <summary>
        /// Handles the background change click.
        /// </summary>
        public void OnBackgroundChangeClick()
        {
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            // Only the close event is handled, so the background is applied once, when the picker
            // closes.
            _pickerWindow.OnPickerClosed += HandleBackgroundChanged;
            _pickerWindow.Items = _backgroundPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int)GameSettings.Background;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        private void HandleBackgroundChanged(int backType)
        {
            // Unsubscribing first makes the handler run once per click, and the picker can then be
            // reused by other settings.
            _pickerWindow.OnPickerClosed -= HandleBackgroundChanged;
            if (GameSettings.Background != (BackgroundType)backType)
            {
                GameSettings.Background = (BackgroundType)backType;
                // Analytics is logged only for a row that exists; a value outside the items is
                // reported as a warning.
                if (backType >= 0 && backType < _backgroundPickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>(1)
                        {
                            { "Background", _backgroundPickerSettings.PickerItems[backType].Name }
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported backType " + backType);
                }
            }
            
            // The icon is refreshed even when the value did not change.
            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[backType].Icon;
            _backgroundTypeIcon.SetNativeSize();
        }

        /// <summary>
        /// Handles the orientation change click.
        /// </summary>
        public void OnOrientationChangeClick()
        {
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            _pickerWindow.OnPickerClosed += HandleOrientationChanged;
            _pickerWindow.Items = _orientationPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int)GameSettings.OrientationType;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        private void HandleOrientationChanged(int orientationType)
        {
            _pickerWindow.OnPickerClosed -= HandleOrientationChanged;
            if (GameSettings.OrientationType != (OrientationType)orientationType)
            {
                GameSettings.OrientationType = (OrientationType)orientationType;
                if (orientationType >= 0 && orientationType < _orientationPickerSettings.PickerItems.Count)
                {
                    // Unlike the other pickers, the logged value is the integer as text, for
                    // example "1", and not the item name.
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>(1)
                        {
                            { "Orientation", orientationType.ToString() }
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported orientationType " + orientationType);
                }
            }
            _orientationTypeIcon.sprite = _orientationPickerSettings.PickerItems[orientationType].SettingsIcon;
            _orientationTypeIcon.SetNativeSize();
        }

        /// <summary>
        /// Called when the auto complete value has changed.
        /// </summary>
        /// <param name="value">if value is set to <c>true</c> [value].</param>
        public void OnAutoCompleteValueChanged(bool value)
        {
            GameSettings.IsAutoCompleteOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>(1)
                {
                    { "AutoComplete", Convert.ToInt64(value) }
                }
            });
        }

        /// <summary>
        /// Called when the card highlighting value has changed.
        /// </summary>
        /// <param name="value"> if value is set to <c>true</c> [value].</param>
        public void OnCardHighlightingValueChanged(bool value)
        {
            GameSettings.IsCardHighlightingOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>(1)
                {
                    { "CardHighlighting", Convert.ToInt64(value) }
                }
            });
        }

        /// <summary>
        /// Called when the time moves value has changed.
        /// </summary>
        /// <param name="value">if value is set to <c>true</c> [value].</param>
        public void OnTimeMovesValueChanged(bool value)
        {
            GameSettings.IsTimeMovesOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>(1)
                {
                    { "TimeMoves", Convert.ToInt64(value) }
                }
            });
        }

        /// <summary>
        /// Handles the tutorial button click.
        /// </summary>
        public void OnTutorialButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<TutorialWindow>(), false);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Tutorial"
            });
        }

        /// <summary>
        /// Handles the scoring button click.
        /// </summary>
        public void OnScoringButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<ScoringWindow>(), false);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Scoring"
            });
        }

        /// <summary>
        /// Handles the like button click.
        /// </summary>
        public void OnLikeButtonClicked()
        {
            ServiceManager.Browser.OpenBrowser(ServiceManager.ProfileFbPageLink);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Social",
                Label = "FB"
            });
        }

        /// <summary>
        /// Handles the follow button click.
        /// </summary>
        public void OnFollowButtonClicked()
        {
            ServiceManager.Browser.OpenBrowser(ServiceManager.ProfileTwitterLink);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Social",
                Label = "Twitter"
            });
        }

        /// <summary>
        /// Handles the invite button click.
        /// </summary>
        public void OnInviteButtonClicked()
        {
            // INVITE_TEXT is used as a format string, with the localized app name as argument 0
            // and the share link as argument 1.
            var message = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, message);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Invite"
            });
        }

        /// <summary>
        /// Handles the statistics button click.
        /// </summary>
        public void OnStatisticsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<StatisticsWindow>(), false);
        }

        /// <summary>
        /// Handles the rate button click.
        /// </summary>
        public void OnRateButtonClicked()
        {
            ServiceManager.RateController.Rate();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Rate"
            });
        }

        /// <summary>
        /// Handles the customer support button click.
        /// </summary>
        public void OnCustomerSupportButtonClicked()
        {
            ServiceManager.Browser.OpenCustomerSupport();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Customer_Support"
            });
        }

        /// <summary>
        /// Handles the privacy policy button click.
        /// </summary>
        public void OnPrivacyPolicyButtonClicked()
        {
            ServiceManager.Browser.OpenBrowser(ServiceManager.ProfilePrivacyPolicyLink);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Privacy_Policy"
            });
        }

        /// <summary>
        /// Handles the remove ads button click.
        /// </summary>
        public void OnRemoveAdsButtonClicked()
        {
            // These two links go straight to Application.OpenURL instead of the Browser service
            // that the other link buttons use.
            Application.OpenURL(ServiceManager.ProfileRemoveAdsUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Remove_Ads"
            });
        }

        /// <summary>
        /// Handles the more games button click.
        /// </summary>
        public void OnMoreGamesButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "More_Games"
            });
        }

        /// <summary>
        /// Handles the done button click.
        /// </summary>
        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }
        #endregion

        #region PRIVATE_METHODS
        /// <summary>
        /// The width is the smaller of the default and the screen width, and each row's height is
        /// kept. For example, a default of 1260 on a screen 1080 wide gives rows 1080 wide.
        /// </summary>
        private void SetUpRows()
        {
            float width = _defaultRowsWidth;
            if(ScreenSize.x < _defaultRowsWidth)
            {
                width = ScreenSize.x;
            }
            for (int i = 0; i < _rowsRects.Length; i++)
            {
                _rowsRects[i].sizeDelta = new Vector2(width, _rowsRects[i].sizeDelta.y);
            }
        }
        /// <summary>
        /// Returns the first row whose Index equals the stored CardFace. If no row matches, it
        /// falls back to the enum value itself. For example, CardFace 3 with row Indexes [-1, -1,
        /// 3] gives row 2, and with all Indexes -1 it gives row 3.
        /// </summary>
        private int GetCardFaceIndex()
        {
            int index = (int)GameSettings.CardFace;
            for (int i = 0; i < _cardFacePickerSettings.PickerItems.Count; i++)
            {
                if (_cardFacePickerSettings.PickerItems[i].Index == (int)GameSettings.CardFace)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        #endregion

        #region SERIALIZE_FIELD
        [SerializeField]
        private UIButton _removeAdsButton = null;

        [SerializeField]
        private Image _cardFaceIcon = null;
        [SerializeField]
        private Image _backgroundTypeIcon = null;
        [SerializeField]
        private Image _orientationTypeIcon = null;
        [SerializeField]
        private PickerSettings _cardFacePickerSettings = null;
        [SerializeField]
        private PickerSettings _backgroundPickerSettings = null;
        [SerializeField]
        private PickerSettings _orientationPickerSettings = null;

        /// <summary>
        /// Holds the picker from the most recent click, so each handler unsubscribes from the same
        /// instance it subscribed to.
        /// </summary>
        private PickerWindow _pickerWindow = null;

        [SerializeField]
        private SettingsToggles _settingsToggles = null;
        [SerializeField]
        private RectTransform[] _rowsRects = null;
        /// <summary>
        /// Upper limit on row width; SetUpRows uses the screen width instead when the screen is
        /// narrower.
        /// </summary>
        [SerializeField]
        private float _defaultRowsWidth = 1260f;
        #endregion
    }
}
