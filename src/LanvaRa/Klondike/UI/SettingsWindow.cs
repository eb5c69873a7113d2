/*
 * Drives the settings panel. It copies GameSettings and KlondikeGameSettings into toggles and
 * icons, writes the user's changes back, and logs most changes as analytics events. The
 * Communicator is paused while the window is open. Card face, card back and background are picked
 * through the shared PickerWindow: a handler is subscribed before the picker opens and
 * unsubscribed when it reports back. Start records the base heights of the general section, its
 * rows and the scroll content, and SetGameID shrinks or restores them depending on whether a game
 * ID exists. Orientation and localization changes re-anchor the layout and even out the font sizes
 * of the mode and orientation labels.
 */
using UnityEngine.UI.Extensions;
using LanvaRa.Common;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;
using I2.Loc;

namespace LanvaRa.Klondike.UI
{
   
    public class SettingsWindow : LanvaRa.UI.UIWindow
    {
        /// <summary>
        /// Set active in Start only when the profile's monetization is Free.
        /// </summary>
        [SerializeField] LanvaRa.UI.UIButton _removeAdsButton;

        [SerializeField] private Image _cardFaceIcon;
        [SerializeField] private Image _cardBackIcon;
        [SerializeField] private Image _backgroundTypeIcon;
        /// <summary>
        /// PickerItems in each settings asset are indexed by the integer value of the matching
        /// GameSettings enum; each item supplies the SettingsIcon shown here and the Name sent to
        /// analytics.
        /// </summary>
        [SerializeField] private LanvaRa.UI.PickerSettings _cardFacePickerSettings;
        [SerializeField] private LanvaRa.UI.PickerSettings _cardBackPickerSettings;
        [SerializeField] private LanvaRa.UI.PickerSettings _backgroundPickerSettings;
        /// <summary>
        /// The picker last fetched from the UI manager; handlers unsubscribe from this same
        /// instance.
        /// </summary>
        private LanvaRa.UI.PickerWindow _pickerWindow;

        [SerializeField] private Button _achievementsButton;
        [SerializeField] private Button _leaderboardsButton;

        [SerializeField] private TextMeshProUGUI[] _modesTexts;
        [SerializeField] private TextMeshProUGUI[] _orientationsTexts;

        /// <summary>
        /// Anchor min and max given to every UILayoutElement in landscape; portrait uses 0 and 1,
        /// so with these defaults content spans 0.15 to 0.85 instead of 0 to 1.
        /// </summary>
        [SerializeField] private float _landscapeAnchorMin = 0.15f;
        [SerializeField] private float _landscapeAnchorMax = 0.85f;
        /// <summary>
        /// Filled lazily on the first SetAnchors call and reused afterwards.
        /// </summary>
        private LanvaRa.UI.UILayoutElement[] _layoutElements;

        [SerializeField] private RectTransform _generalSection;
        /// <summary>
        /// The base heights stay zero until Start reads them from the RectTransforms.
        /// </summary>
        private float _generalSectionStartSizeY = 0;

        [SerializeField] private RectTransform _generalRows;
        private float _generalRowsStartSizeY = 0;

        [SerializeField] private Image _playOnMultipleDevicesOn;
        [SerializeField] private GameObject _playOnMultipleDevicesRow;
        [SerializeField] private GameObject _gameIdRow;
        [SerializeField] private TextMeshProUGUI _gameIdLabel;

        [SerializeField] private RectTransform _scrollContent;
        private float _contentStartSizeY = 0;
        /// <summary>
        /// Subtracted from each of the three base heights when there is no game ID; a 900-unit
        /// content height becomes 730 with the default 170.
        /// </summary>
        [SerializeField] private float _gameIDEpsentOffset = 170;

        /// <summary>
        /// Set in Start so Open skips SetGameID until the base heights have been captured; before
        /// that SetGameID would compute the heights from zero.
        /// </summary>
        private bool _started = false;

        [SerializeField] private SettingsToggles _settingsToggles;

        public SettingsWindow()
        {
        }
         
        /// <summary>
        /// Pauses the Communicator for as long as this window is open; Close resumes it. On a
        /// reopen the game-ID row is refreshed, because the ID may have changed while the window
        /// was closed.
        /// </summary>
        public override void Open(System.Action done)
        {
            Common.ServiceManager.Communicator.Pause(true);
            base.Open(done);

            if (_started)
            {
                SetGameID();
            }
        }

        /// <summary>
        /// Resumes the Communicator that Open paused.
        /// </summary>
        public override void Close(System.Action done)
        {
            Common.ServiceManager.Communicator.Pause(false);
            base.Close(done);
        }

        /// <summary>
        /// The order matters: the base sizes must be read before SetGameID, which derives every
        /// height from them. The listeners are added after Init, so any toggle values Init sets do
        /// not reach the handlers or log analytics.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            _settingsToggles.Init();

            _started = true;

            _generalSectionStartSizeY = _generalSection.sizeDelta.y;
            _generalRowsStartSizeY = _generalRows.sizeDelta.y;
            _contentStartSizeY = _scrollContent.sizeDelta.y;

            SetGameID();

            // The icon is picked by enum value, so a CardFace whose integer value is 2 shows the
            // third picker item's icon.
            _cardFaceIcon.sprite = _cardFacePickerSettings.PickerItems[(int)GameSettings.CardFace].SettingsIcon;
            _cardFaceIcon.SetNativeSize();

            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[(int)GameSettings.Background].SettingsIcon;
            _backgroundTypeIcon.SetNativeSize();

            _cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[(int)GameSettings.CardBack].SettingsIcon;
            _cardBackIcon.SetNativeSize();
            _settingsToggles.SoundsToggle.onValueChanged.AddListener(OnSoundsValueChanged);
            _settingsToggles.TimeMovesToggle.onValueChanged.AddListener(OnTimeMovesValueChanged);
            _settingsToggles.DrawThreeToggle.onValueChanged.AddListener(OnDrawThreeValueChanged);
            _settingsToggles.AnimationToggle.onValueChanged.AddListener(OnAnimationValueChanged);
            _settingsToggles.LeftHandedToggle.onValueChanged.AddListener(OnLeftHandedValueChanged);

            // The button appears only for free profiles.
            _removeAdsButton.Active = ServiceManager.ProfileMonetization == Monetization.Free;

            SetTextsSizes();
        }

        #region TOGGLES

        /// <summary>
        /// Sound is all or nothing: volume 1 when on, 0 when off. Analytics records the flag as 1
        /// or 0 through Convert.ToInt64.
        /// </summary>
        public void OnSoundsValueChanged(bool value)
        {
            GameSettings.IsSoundOn = value;
            AudioPlayer.Instance.SetVolume(value ? 1 : 0);

            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>()
                {
                    {"Sounds", Convert.ToInt64(value) }
                }
            });
        }

        #endregion

        #region LISTS

        /// <summary>
        /// Card face subscribes to both picker events. Every change made while the picker is open
        /// is applied at once, and the close handler removes both subscriptions.
        /// </summary>
        public void OnCardFaceClick()
        {
            _pickerWindow = _uiManager.GetWindow<LanvaRa.UI.PickerWindow>();
            _pickerWindow.OnPickerChangeValue += HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed += HandleCardFacePickerClosed;
            _pickerWindow.Items = _cardFacePickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int)GameSettings.CardFace;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        private void HandleCardFaceChanged(int cardFace)
        {
            StartCoroutine(ChangeCardFaceRoutine(cardFace));
        }

        /// <summary>
        /// Waits until the end of the frame before applying. The setting is written only when it
        /// differs, and analytics is logged only for an index within PickerItems; otherwise a
        /// warning is logged. The icon is refreshed in every case.
        /// </summary>
        private IEnumerator ChangeCardFaceRoutine(int cardFace)
        {
            yield return new WaitForEndOfFrame();
            if ((int)GameSettings.CardFace != cardFace)
            {
                GameSettings.CardFace = (CardFaceType)cardFace;
                if (cardFace >= 0 && cardFace < _cardFacePickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>()
                     {
                        {"CardFace", _cardFacePickerSettings.PickerItems[cardFace].Name }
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

        /// <summary>
        /// Detaches both card-face handlers from the picker; the index passed in is not used.
        /// </summary>
        private void HandleCardFacePickerClosed(int cardFace)
        {
            _pickerWindow.OnPickerChangeValue -= HandleCardFaceChanged;
            _pickerWindow.OnPickerClosed -= HandleCardFacePickerClosed;
        }
        /// <summary>
        /// Card back subscribes only to the close event, so the choice is applied once, with the
        /// index the picker reports on close.
        /// </summary>
        public void OnCardBackClick()
        {
            _pickerWindow = _uiManager.GetWindow<LanvaRa.UI.PickerWindow>();
            _pickerWindow.OnPickerClosed += HandleCardBackChanged;
            _pickerWindow.Items = _cardBackPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int)GameSettings.CardBack;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        /// <summary>
        /// Unsubscribes first, so this handler runs once per opening of the picker.
        /// </summary>
        private void HandleCardBackChanged(int cardBack)
        {
            _pickerWindow.OnPickerClosed -= HandleCardBackChanged;
            if ((int)GameSettings.CardBack != cardBack)
            {
                GameSettings.CardBack = (CardBackType)cardBack;
                if (cardBack >= 0 && cardBack < _cardBackPickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>()
                     {
                        {"CardBack", _cardBackPickerSettings.PickerItems[cardBack].Name }
                     }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported cardBack " + cardBack);
                }
            }
            _cardBackIcon.sprite = _cardBackPickerSettings.PickerItems[cardBack].SettingsIcon;
            _cardBackIcon.SetNativeSize();
        }

        /// <summary>
        /// Background uses the same close-only pattern as card back; HandleBackgroundChanged
        /// applies the result.
        /// </summary>
        public void OnBackgroundChangeClick()
        {
            _pickerWindow = _uiManager.GetWindow<LanvaRa.UI.PickerWindow>();
            _pickerWindow.OnPickerClosed += HandleBackgroundChanged;
            _pickerWindow.Items = _backgroundPickerSettings.PickerItems;
            _pickerWindow.SelectedIndex = (int)GameSettings.Background;
            _uiManager.OpenWindow(_pickerWindow, false);
        }

        /// <summary>
        /// Writes and logs only when the chosen orientation differs from the stored one. The
        /// integer itself is sent as the analytics value, not a name.
        /// </summary>
        [EnumAction(typeof(OrientationType))]
        public void OnOrientationTypeChangeClick(int orientationType)
        {
            if ((int)GameSettings.OrientationType != orientationType)
            {
                GameSettings.OrientationType = (OrientationType)orientationType;
                ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                {
                    Category = "Settings",
                    Name = "Set",
                    Parameters = new Dictionary<string, object>()
                     {
                        {"Orientation", orientationType.ToString() }
                     }
                });
            }
        }

        /// <summary>
        /// Maps the chosen score mode onto two flags. Standart clears only IsVegasMode and leaves
        /// IsVegasCumulative as it was. Vegas clears the cumulative flag, and VegasCumulative sets
        /// both flags. An unknown value logs a warning and changes nothing.
        /// </summary>
        [EnumAction(typeof(KlondikeScoreMode))]
        public void OnScoreModeChangeClick(int scoreMode)
        {
            switch ((KlondikeScoreMode)scoreMode)
            {
                case KlondikeScoreMode.Standart:
                    KlondikeGameSettings.IsVegasMode = false;
                    break;
                case KlondikeScoreMode.Vegas:
                    KlondikeGameSettings.IsVegasMode = true;
                    KlondikeGameSettings.IsVegasCumulative = false;
                    break;
                case KlondikeScoreMode.VegasCumulative:
                    KlondikeGameSettings.IsVegasMode = true;
                    KlondikeGameSettings.IsVegasCumulative = true;
                    break;
                default:
                    Debug.LogWarning("Unsupported scorem mode " + scoreMode);
                    break;
            }
        }

        /// <summary>
        /// The toggle means draw three, so IsDrawOne stores the inverse. The toggle is then set to
        /// the value it just reported.
        /// </summary>
        public void OnDrawThreeValueChanged(bool value)
        {
            KlondikeGameSettings.IsDrawOne = !value;
            _settingsToggles.DrawThreeToggle.isOn = value;
        }

        /// <summary>
        /// The toggle means animation on, so it is stored inverted as IsAnimationDisabled.
        /// </summary>
        public void OnAnimationValueChanged(bool value)
        {
            KlondikeGameSettings.IsAnimationDisabled = !value;
        }

        public void OnLeftHandedValueChanged(bool value)
        {
            KlondikeGameSettings.IsLeftHanded = value;
        }

        #endregion

        /// <summary>
        /// Runs once per picker opening, like HandleCardBackChanged. The setting is written and
        /// logged only when it changes, and the icon is refreshed whatever index arrives.
        /// </summary>
        private void HandleBackgroundChanged(int backType)
        {
            _pickerWindow.OnPickerClosed -= HandleBackgroundChanged;
            if ((int)GameSettings.Background != backType)
            {
                GameSettings.Background = (BackgroundType)backType;
                if (backType >= 0 && backType < _backgroundPickerSettings.PickerItems.Count)
                {
                    ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                    {
                        Category = "Settings",
                        Name = "Set",
                        Parameters = new Dictionary<string, object>()
                     {
                        {"Background", _backgroundPickerSettings.PickerItems[backType].Name }
                     }
                    });
                }
                else
                {
                    Debug.LogWarning("Not supported backType " + backType);
                }
            }
            _backgroundTypeIcon.sprite = _backgroundPickerSettings.PickerItems[backType].SettingsIcon;
            _backgroundTypeIcon.SetNativeSize();
        }

        /// <summary>
        /// Stores the flag and logs it as 1 or 0.
        /// </summary>
        public void OnTimeMovesValueChanged(bool value)
        {
            GameSettings.IsTimeMovesOn = value;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Settings",
                Name = "Set",
                Parameters = new Dictionary<string, object>()
                {
                    {"TimeMoves", Convert.ToInt64(value) }
                }
            });
        }

        #region BUTTONS

        /// <summary>
        /// Opens the rules window and logs the visit under the name "Scoring".
        /// </summary>
        public void OnRulesButtonClicked()
        {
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

        public void OnVideoTutorialButtonClicked()
        {
            ServiceManager.Browser.ShowVideoTutorial();

            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Video_Tutorial"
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

        /// <summary>
        /// Builds the invite message from the localized INVITE_TEXT, with the localized app name
        /// and the share link as format arguments, and opens a share dialog titled with the app
        /// name.
        /// </summary>
        public void OnInviteButtonClicked()
        {
            string inviteText = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, inviteText);

            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Info",
                Name = "Invite"
            });
        }

        /// <summary>
        /// Builds the same message as OnInviteButtonClicked and logs under the same "Invite" event
        /// name.
        /// </summary>
        public void OnShareButtonClicked()
        {
            string inviteText = string.Format(ScriptLocalization.INVITE_TEXT, ServiceManager.ProfileLocalizedAppName, ServiceManager.ProfileShareLink);
            ServiceManager.Browser.OpenShareDialog(ServiceManager.ProfileLocalizedAppName, inviteText);
            Debug.LogError("Need change!!!!!!!!!");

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

        /// <summary>
        /// Opens the remove-ads window without any analytics event.
        /// </summary>
        public void OnRemoveAdsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<RemoveAdsWindow>(), false);
        }

        /// <summary>
        /// Opens the publisher page URL directly through Unity's Application.OpenURL, unlike the
        /// other links, which go through ServiceManager.Browser.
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
        /// The indicator image's enabled state, which SetGameID keeps in step with the presence of
        /// a game ID, decides the flow. When it is on, the disconnect window opens; otherwise the
        /// connect window opens. Both completion callbacks refresh the game-ID row.
        /// </summary>
        public void OnPlayOnMultipleDevicesClicked()
        {
            if (_playOnMultipleDevicesOn.enabled)
            {
                var window = _uiManager.GetWindow<DisconnectPlayOnMultipleDevicesWindow>();
                window.OnComplete = OnDisconnectPlayOnMultipleDevicesComplete;
                _uiManager.OpenWindow(window, false);
            }
            else
            {
                var window = _uiManager.GetWindow<PlayOnMultipleDevicesWindow>();
                window.OnComplete = OnPlayOnMultipleDevicesComplete;
                _uiManager.OpenWindow(window, false);
            }
        }

        public void OnDoneButtonClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        #endregion

        /// <summary>
        /// A new language can change label lengths, so the shared font sizes are worked out again.
        /// </summary>
        protected override void OnLocalizeCall()
        {
            SetTextsSizes();
        }

        /// <summary>
        /// Re-anchors the layout first, so the font sizes are measured at the new widths.
        /// </summary>
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            SetAnchors(orientation);

            SetTextsSizes();
        }

        /// <summary>
        /// Coroutines can only be started on an active object, so sizing is skipped while the
        /// window is hidden.
        /// </summary>
        void SetTextsSizes()
        {
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                StartCoroutine(SetEqualTextsSizeRoutine(_modesTexts));
                StartCoroutine(SetEqualTextsSizeRoutine(_orientationsTexts));
            }
        }

        /// <summary>
        /// Works in three frame-separated passes. First it raises every label's maximum font size
        /// to 60 and rebuilds its mesh. Then it reads the font size each label settled on and keeps
        /// the smallest. Finally it caps every label at that size. Labels that settle at 60, 48 and
        /// 52 all end up at 48.
        /// </summary>
        private IEnumerator SetEqualTextsSizeRoutine(TextMeshProUGUI[] _texts)
        {
            yield return new WaitForEndOfFrame();

            float size = float.MaxValue;

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].fontSizeMax = 60;
                _texts[i].ForceMeshUpdate();
            }

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].ForceMeshUpdate();
                if (_texts[i].fontSize < size) size = _texts[i].fontSize;
            }

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].fontSizeMax = size;
                _texts[i].ForceMeshUpdate();
            }
        }

        /// <summary>
        /// Portrait stretches every layout element from 0 to 1; landscape uses the configured min
        /// and max.
        /// </summary>
        private void SetAnchors(Orientation orientation)
        {
            if (_layoutElements == null)
            {
                _layoutElements = GetComponentsInChildren<LanvaRa.UI.UILayoutElement>();
            }

            for (int i = 0; i < _layoutElements.Length; i++)
            {
                _layoutElements[i].SetAnchors(orientation == Orientation.Portrait ? 0f : _landscapeAnchorMin,
                    orientation == Orientation.Portrait ? 1f : _landscapeAnchorMax);
            }
        }

        private void OnDisconnectPlayOnMultipleDevicesComplete()
        {
            SetGameID();
        }

        private void OnPlayOnMultipleDevicesComplete()
        {
            SetGameID();
        }

        /// <summary>
        /// With no game ID, the row and the connected indicator are hidden and the three heights
        /// are set to their base minus the offset. With an ID, the base heights are restored and
        /// the ID is shown. Heights are always computed from the saved base values, so repeated
        /// calls do not add up. The final rebuild applies the new sizes to the layout at once.
        /// </summary>
        private void SetGameID()
        {
            if (String.IsNullOrEmpty(KlondikeGameSettings.GameID))
            {
                _gameIdRow.SetActive(false);
                _playOnMultipleDevicesOn.enabled = false;

                _generalSection.sizeDelta = new Vector2(_generalSection.sizeDelta.x, _generalSectionStartSizeY - _gameIDEpsentOffset);
                _generalRows.sizeDelta = new Vector2(_generalRows.sizeDelta.x, _generalRowsStartSizeY - _gameIDEpsentOffset);
                _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, _contentStartSizeY - _gameIDEpsentOffset);
            }
            else
            {
                _gameIdRow.SetActive(true);
                _playOnMultipleDevicesOn.enabled = true;

                _generalSection.sizeDelta = new Vector2(_generalSection.sizeDelta.x, _generalSectionStartSizeY);
                _generalRows.sizeDelta = new Vector2(_generalRows.sizeDelta.x, _generalRowsStartSizeY);
                _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, _contentStartSizeY);

                _gameIdLabel.text = KlondikeGameSettings.GameID;
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollContent);
        }
    }
}
