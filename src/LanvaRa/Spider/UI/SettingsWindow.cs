/*
 * Shows and edits the player's preferences and links to other screens and external pages. Start
 * loads stored values into the toggles and icons and only then attaches handlers. After that, each
 * toggle change writes straight to GameSettings or SpiderGameSettings, and most also log an
 * analytics event. Card face, card back and background are chosen through the shared PickerWindow:
 * card face is applied on every change, the other two once, with the index the picker reports on
 * Done. An orientation change re-anchors the layout elements, and an orientation or language
 * change equalizes the orientation labels' font sizes over several frames.
 */
using System;
using System.Collections;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.Klondike.UI;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

namespace LanvaRa.Spider.UI
{
    public class SettingsWindow : UIWindow
    {
        #region Variables

        [SerializeField] private UIButton _removeAdsButton;
        [SerializeField] private Image _cardFaceIcon;
        [SerializeField] private Image _cardBackIcon;
        [SerializeField] private Image _backgroundTypeIcon;

        /// <summary>
        /// Each PickerItems list must follow the order of its enum, because the stored enum value
        /// cast to int is used as the index.
        /// </summary>
        [SerializeField] private PickerSettings _cardFacePickerSettings;
        [SerializeField] private PickerSettings _cardBackPickerSettings;
        [SerializeField] private PickerSettings _backgroundPickerSettings;

        /// <summary>
        /// The picker window fetched by the last click; the picker handlers unsubscribe through
        /// this field, so only one picker session is tracked at a time.
        /// </summary>
        private PickerWindow _pickerWindow;
        
        [SerializeField] private Button _achievementsButton;
        [SerializeField] private Button _leaderboardsButton;

        /// <summary>
        /// Horizontal anchor range used in landscape; any other orientation uses 0 to 1.
        /// </summary>
        [SerializeField] private float _landscapeAnchorMin = 0.15f;
        [SerializeField] private float _landscapeAnchorMax = 0.85f;
        
        /// <summary>
        /// Labels that are given one shared font size, the smallest any of them fits at.
        /// </summary>
        [SerializeField] private TextMeshProUGUI[] _orientationsTexts;
        /// <summary>
        /// Filled on the first orientation change and reused afterwards.
        /// </summary>
        private UILayoutElement[] _layoutElements;

        [SerializeField] private SettingsToggles _settingsToggles;

        #endregion


        #region UnityMethods

        public override void Open(Action done)
        {
            // Paused while the settings are open; Close resumes it.
            ServiceManager.Communicator.Pause(true);
            base.Open(done);
        }

        public override void Close(Action done)
        {
            ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }
        
        protected override void Start()
        {
            base.Start();
            _settingsToggles.Init();
            
            // Values are set before the listeners are added further down, so this first sync runs
            // no handlers and logs no analytics.
            _settingsToggles.SoundsToggle.isOn = GameSettings.IsSoundOn;
            _settingsToggles.TimeMovesToggle.isOn = GameSettings.IsTimeMovesOn;
            // Stored as a disabled flag, so the toggle shows its inverse.
            _settingsToggles.AnimationToggle.isOn = !SpiderGameSettings.IsAnimationDisabled;
            _settingsToggles.LeftHandedToggle.isOn = SpiderGameSettings.IsLeftHanded;
            _settingsToggles.UnrestrictedDealToggle.isOn = SpiderGameSettings.UnrestrictedDealOn;
            _settingsToggles.UnrestrictedUndoToggle.isOn = SpiderGameSettings.UnrestrictedUndoOn;
            _settingsToggles.AutoHintsToggle.isOn = SpiderGameSettings.AutoHintOn;
            _settingsToggles.HighlightCardsToggle.isOn = GameSettings.IsCardHighlightingOn;
            // A value outside these three cases leaves every orientation toggle as authored.
            switch (GameSettings.OrientationType)
            {
                case OrientationType.Auto:
                    _settingsToggles.OrientationAutoToggle.isOn = true;
                    break;
                case OrientationType.Portrait:
                    _settingsToggles.OrientationPortraitToggle.isOn = true;
                    break;
                case OrientationType.Landscape:
                    _settingsToggles.OrientationLandscapeToggle.isOn = true;
                    break;
            }
            
            // The stored enum cast to int selects the row; a card face stored as 2 shows the icon
            // of PickerItems[2]. An index past the list end throws.
            _cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[(int) GameSettings.CardFace].SettingsIcon;
            // SetNativeSize resizes the image to the sprite's own pixel size, so icons of
            // different sizes keep their proportions.
            _cardFaceIcon.SetNativeSize();

            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[(int) GameSettings.Background].SettingsIcon;
            _backgroundTypeIcon.SetNativeSize();

            _cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[(int) GameSettings.CardBack].SettingsIcon;
            _cardBackIcon.SetNativeSize();

            // The orientation toggles get no listener here; only these eight toggles write
            // settings through handlers.
            _settingsToggles.SoundsToggle.onValueChanged.AddListener(OnSoundsValueChanged);
            _settingsToggles.TimeMovesToggle.onValueChanged.AddListener(OnTimeMovesValueChanged);
            _settingsToggles.AnimationToggle.onValueChanged.AddListener(OnAnimationValueChanged);
            _settingsToggles.LeftHandedToggle.onValueChanged.AddListener(OnLeftHandedValueChanged);
            _settingsToggles.UnrestrictedDealToggle.onValueChanged.AddListener(OnUnrestrictedDealValueChanged);
            _settingsToggles.UnrestrictedUndoToggle.onValueChanged.AddListener(OnUnrestrictedUndoValueChanged);
            _settingsToggles.AutoHintsToggle.onValueChanged.AddListener(OnAutoHintsValueChanged);
            _settingsToggles.HighlightCardsToggle.onValueChanged.AddListener(OnHighlightCardsValueChanged);
            
            _removeAdsButton.Active = ServiceManager.ProfileMonetization == Monetization.Free;
            
            // Equalizes the label sizes once on start; it runs only while the window is active.
            SetTextsSizes();
        }

        public void OnSoundsValueChanged(bool value)
        {
            GameSettings.IsSoundOn = value;
            // Sound is all or nothing: volume 1 when on, 0 when off.
            AudioPlayer.Instance.SetVolume(value ? 1f : 0f);
            // Convert.ToInt64 turns the flag into 1 or 0 for the event parameter; every toggle
            // event below uses the same scheme.
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"Sounds", Convert.ToInt64(value) }
                }
            });
        }
        
        public void OnUnrestrictedDealValueChanged(bool value)
        {
            // Like every toggle handler here, the value is stored first and then logged as a
            // Settings/Set event under the setting's name.
            SpiderGameSettings.UnrestrictedDealOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"UnrestrictedDeal", Convert.ToInt64(value) }
                }
            });
        }
        
        public void OnUnrestrictedUndoValueChanged(bool value)
        {
            SpiderGameSettings.UnrestrictedUndoOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"UnrestrictedUndo", Convert.ToInt64(value) }
                }
            });
        }
        
        public void OnAutoHintsValueChanged(bool value)
        {
            SpiderGameSettings.AutoHintOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"AutoHints", Convert.ToInt64(value) }
                }
            });
        }
        
        private void OnHighlightCardsValueChanged(bool value)
        {
            GameSettings.IsCardHighlightingOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"HighlightCards", Convert.ToInt64(value) }
                }
            });
        }

        public void OnCardFaceClick()
        {
            // Card face is the only picker that listens to every change, so the new face takes
            // effect while the list stays open; the close handler only unsubscribes.
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            _pickerWindow.OnPickerChangeValue += HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed += HandleCardFacePickerClosed;
            _pickerWindow.Items = _cardFacePickerSettings.PickerItems;
            // The current value becomes the highlighted row; the enum cast to int is the row
            // index.
            _pickerWindow.SelectedIndex = (int) GameSettings.CardFace;
            _uiManager.OpenWindow(_pickerWindow, false);
        }
        
        private void HandleCardFaceChanged(int cardFace)
        {
            // The change is deferred to the end of the current frame instead of being applied
            // inside the toggle-group callback.
            StartCoroutine(ChangeCardFaceRoutine(cardFace));
        }

        private IEnumerator ChangeCardFaceRoutine(int cardFace)
        {
            yield return new WaitForEndOfFrame();
            // The value is stored and logged only when it differs; the icon below is refreshed
            // either way.
            if (GameSettings.CardFace != (CardFaceType) cardFace)
            {
                GameSettings.CardFace = (CardFaceType) cardFace;
                // The range check guards the Name lookup; a value outside it is still stored and
                // is reported only as a warning.
                if (cardFace >=0 && cardFace < _cardFacePickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new System.Collections.Generic.Dictionary<string, object>()
                        {
                            {"CardFace", _cardFacePickerSettings.PickerItems[cardFace].Name}
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported cardFace " + cardFace);
                }
            }
            _cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[cardFace].SettingsIcon;
            _cardFaceIcon.SetNativeSize();
        }

        private void HandleCardFacePickerClosed(int cardFace)
        {
            // Removes both card-face handlers once Done or a fade tap closes the picker.
            _pickerWindow.OnPickerChangeValue -= HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed -= HandleCardFacePickerClosed;
        }

        public void OnCardBackClick()
        {
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            // Card back listens only to the close event, so the choice is applied once, with the
            // final index. Only the picker's Done path raises that event; a close that skips it
            // clears the subscription and changes nothing.
            _pickerWindow.OnPickerClosed += HandleCardBackChanged;
            _pickerWindow.Items = _cardBackPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int) GameSettings.CardBack;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        private void HandleCardBackChanged(int cardBack)
        {
            // Unsubscribes first, so the handler runs once per picker session.
            _pickerWindow.OnPickerClosed -= HandleCardBackChanged;
            if (GameSettings.CardBack != (CardBackType) cardBack)
            {
                GameSettings.CardBack = (CardBackType) cardBack;
                // As with card face, an index outside the list is stored but logged only as a
                // warning.
                if (cardBack >=0 && cardBack < _cardBackPickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new System.Collections.Generic.Dictionary<string, object>()
                        {
                            {"CardBack", _cardBackPickerSettings.PickerItems[cardBack].Name}
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported cardBack " + cardBack);
                }
            }
            // The icon is refreshed even when the choice did not change.
            _cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[cardBack].SettingsIcon;
            _cardBackIcon.SetNativeSize();
        }

        public void OnBackgroundChangeClick()
        {
            _pickerWindow = _uiManager.GetWindow<PickerWindow>();
            // Background follows the card-back pattern: it is applied once, when the picker
            // reports its final index.
            _pickerWindow.OnPickerClosed += HandleBackgroundChanged;
            _pickerWindow.Items = _backgroundPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int) GameSettings.Background;
            _uiManager.OpenWindow(_pickerWindow, false);
        }
        
        [EnumAction(typeof(OrientationType))]
        public void OnOrientationTypeChangeClick(int orientationType)
        {
            // Only a real change is stored and logged. The int is logged as its digits, not as the
            // enum name.
            if (GameSettings.OrientationType != (OrientationType) orientationType)
            {
                GameSettings.OrientationType = (OrientationType) orientationType;
                ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                {
                    Category = "Settings",
                    Name = "Set",
                    Parameters = new System.Collections.Generic.Dictionary<string, object>()
                    {
                        {"Orientation", orientationType.ToString()}
                    }
                });
            }
        }
        
        /// <summary>
        /// The animation and left-handed handlers store their value and log no analytics event.
        /// </summary>
        public void OnAnimationValueChanged(bool value)
        {
            // The toggle means animation on, while the setting stores animation disabled, hence
            // the negation.
            SpiderGameSettings.IsAnimationDisabled = !value;
        }
        
        public void OnLeftHandedValueChanged(bool value)
        {
            SpiderGameSettings.IsLeftHanded = value;
        }

        private void HandleBackgroundChanged(int backType)
        {
            // Unsubscribes before applying, so a later card-face or card-back session on the same
            // picker cannot reach this handler.
            _pickerWindow.OnPickerClosed -= HandleBackgroundChanged;
            if (GameSettings.Background != (BackgroundType) backType)
            {
                GameSettings.Background = (BackgroundType)backType;
                // An index outside the list is stored but logged only as a warning, as for the
                // card pickers.
                if (backType >= 0 && backType < _backgroundPickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new System.Collections.Generic.Dictionary<string, object>()
                        {
                            {"Background", _backgroundPickerSettings.PickerItems[backType].Name}
                        }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported backType " + backType);
                }
            }
            // The icon is refreshed even when the background did not change.
            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[backType].SettingsIcon;
            _backgroundTypeIcon.SetNativeSize();
        }

        public void OnTimeMovesValueChanged(bool value)
        {
            GameSettings.IsTimeMovesOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new System.Collections.Generic.Dictionary<string, object>()
                {
                    {"TimeMoves", Convert.ToInt64(value) }
                }
            });
        }

        public void OnRulesButtonClicked()
        {
            // The rules window is logged as Info/Scoring.
            _uiManager.OpenWindow(_uiManager.GetWindow<RulesWindow>(), true);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Scoring"
            });
        }
        
        public void OnStatisticsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<StatisticsWindow>(), true);
        }
        
        public void OnLeaderboardsButtonClicked()
        {
            ServiceManager.SocialManager.ShowLeaderboards();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Leaderboards"
            });
        }

        public void OnAchievementsButtonClicked()
        {
            ServiceManager.SocialManager.ShowAchievements();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Achievements"
            });
        }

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

        public void OnInviteButtonClicked()
        {
            // string.Format puts the localized app name into placeholder {0} and the share link
            // into {1}; the app name also titles the share dialog.
            string text = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, text);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Invite"
            });
        }

        public void OnRateButtonClicked()
        {
            ServiceManager.RateController.Rate();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Rate"
            });
        }

        public void OnShareButtonClicked()
        {
            // Same text and event as the invite handler, so invites and shares are counted
            // together in analytics.
            string text = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, text);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Invite"
            });
        }
        
        public void OnCustomerSupportButtonClicked()
        {
            ServiceManager.Browser.OpenCustomerSupport();
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Customer_Support"
            });
        }

        public void OnPrivacyPolicyButtonClicked()
        {
            ServiceManager.Browser.OpenBrowser(ServiceManager.ProfilePrivacyPolicyLink);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Privacy_Policy"
            });
        }

        public void OnRemoveAdsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<RemoveAdsWindow>(), false);
        }


        public void OnMoreGamesButtonClicked()
        {
            // Opens through Unity's Application.OpenURL rather than ServiceManager.Browser, as the
            // other link handlers do.
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "More_Games"
            });
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        protected override void OnLocalizeCall()
        {
            // Translated labels change length, so the shared size is computed again.
            SetTextsSizes();
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            // Anchors are updated before the size coroutine starts, so the labels are measured at
            // the new layout width.
            SetAnchors(orientation);
            SetTextsSizes();
        }

        private void SetTextsSizes()
        {
            // Unity cannot start a coroutine on an inactive object, so the pass is skipped while
            // the window is hidden and runs again on the next language or orientation change.
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
                StartCoroutine(SetEqualTextsSizeRoutine(_orientationsTexts));
        }

        private IEnumerator SetEqualTextsSizeRoutine(TextMeshProUGUI[] texts)
        {
            yield return new WaitForEndOfFrame();
            // Starts at float.MaxValue, so the first measured size always becomes the minimum;
            // with no texts, nothing is changed.
            float size = float.MaxValue;
            for (int i = 0; i < texts.Length; i++)
            {
                // Each label's cap is reset to 38, so a label shrunk earlier can grow back before
                // its fitted size is read.
                texts[i].fontSizeMax = 38f;
                texts[i].ForceMeshUpdate();
            }

            yield return new WaitForEndOfFrame();
            // After another frame, each fontSize is the size the label fitted at under the cap,
            // and the smallest is kept. Example: 38, 31 and 34 give 31.
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].ForceMeshUpdate();
                if (texts[i].fontSize < size)
                    size = texts[i].fontSize;
            }

            yield return new WaitForEndOfFrame();
            for (int i = 0; i < texts.Length; i++)
            {
                // Every label is capped at that smallest size, so they all render at the same
                // size.
                texts[i].fontSizeMax = size;
                texts[i].ForceMeshUpdate();
            }
        }
        
        private void SetAnchors(Orientation orientation)
        {
            // Cached on first use; GetComponentsInChildren skips inactive children by default, so
            // elements inactive at that moment are never re-anchored.
            if (_layoutElements == null)
            {
                _layoutElements = GetComponentsInChildren<UILayoutElement>();
            }

            for (int i = 0; i < _layoutElements.Length; i++)
            {
                // Landscape narrows each element to 0.15–0.85 with the default fields; any other
                // orientation uses the full 0–1 range.
                _layoutElements[i].SetAnchors(orientation == Orientation.Landscape ? _landscapeAnchorMin : 0f,
                                              orientation == Orientation.Landscape ? _landscapeAnchorMax : 1f);
            }
        }
        #endregion
    }
}
