/*
 * Runs the in-game heads-up display: it shows score, timer and move count, forwards button presses
 * to ServiceManager.Communicator and other services, and lays out its panels around the top banner
 * for the current orientation and hand setting. Open sizes the banner area and panels, then opens
 * the tutorial, the pause window or an ad preload, depending on first-load flags.
 * HandleGameStateChanged and HandleBackgroundClicked share _gameState and _isBottomPanelVisible to
 * decide when the bottom and right panels fade in or out. SetupPanels must run after
 * ResizeBannerPlaceholder because it reads panel sizes that the resize changes.
 */
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace LanvaRa.Pyramid.UI
{
    internal class HudWindow : UIWindow, IHUDHandledEvents
    {
        #region Serialized objects

        /// <summary>
        /// Seconds to wait before the tutorial opens; ShowPlayHighlightWithDelay also waits four
        /// times this value.
        /// </summary>
        [Header("General")]
        [SerializeField]
        private float _delayBeforeTutorial;

        /// <summary>
        /// Its height is set to the safe-area top offset plus the banner height, so everything
        /// below it starts under the banner.
        /// </summary>
        [Header("Banner")]
        [SerializeField]
        private RectTransform _bannerPlaceholder;

        [Header("Panel")]
        [SerializeField]
        private UIElement _labelsPanel;

        [SerializeField]
        private UIElement _bottomPanel;

        [SerializeField]
        private UIElement _rightPanel;

        [Header("Labels")]
        [SerializeField]
        private UILabel _score;

        [SerializeField]
        private UILabel _timer;

        [SerializeField]
        private UILabel _moves;

        [SerializeField]
        private UIHintLabel _hintLabel;

        [SerializeField]
        private UIMinTextSize _rightPanelButtonsMinTextSize;
        [SerializeField]
        private UIMinTextSize _bottomPanelButtonsMinTextSize;
        [SerializeField]
        private UIMinTextSize _labelsPanelMinTextSize;
        /// <summary>
        /// In landscape all non-null icons get one shared scale, so that each still fits above its
        /// button text.
        /// </summary>
        [SerializeField]
        private Image[] _rightPanelIcons;

        /// <summary>
        /// Used as normalized anchors (anchorMin and anchorMax), not pixels; x is mirrored to 1 - x
        /// when the right-hand setting is off.
        /// </summary>
        [SerializeField]
        private Vector3 _labelsPanelPortraitPosition;
        [SerializeField]
        private Vector3 _labelsPanelLandscapePosition;
        /// <summary>
        /// Portrait hint positions get the bottom panel height added to y; landscape positions are
        /// used as they stand.
        /// </summary>
        [SerializeField]
        private Vector2 _hintLabelLandscapePos;
        [SerializeField]
        private Vector2 _hintLabelPortraitPos;
        [SerializeField]
        private Vector2 _dailyDealHintLandscapePos;
        [SerializeField]
        private Vector2 _dailyDealHintPortraitPos;

        #endregion Serialized objects

        /// <summary>
        /// Starts true and is flipped by background clicks; state changes force it to true (Idle,
        /// Default) or false (PlayWinAnimation).
        /// </summary>
        private bool _isBottomPanelVisible = true;

        /// <summary>
        /// Non-null while the quit alert has been built, so repeated exit presses do not open a
        /// second one; only the cancel handler clears it.
        /// </summary>
        private AlertWindow _alert;
        /// <summary>
        /// Last state passed to HandleGameStateChanged; background toggling needs Playing, and exit
        /// is ignored during Dealing.
        /// </summary>
        private GameState _gameState = GameState.Idle;
        /// <summary>
        /// -1 means not captured yet. The base width is read once, so repeated resizes do not stack
        /// the safe-area offset: with width 200 and offset 40 the result is 240 every time, not
        /// 240, 280 and so on.
        /// </summary>
        private float _rightPanelWidth = -1;

        /// <summary>
        /// A world-space x distance that the left-handed landscape layout converts to a viewport
        /// offset.
        /// </summary>
        [SerializeField]
        private float _rightHandOffLandscapeOffset = -1.77f;

        [SerializeField]
        private UIDailyDealHint _dailyDealHint;


        #region Public methods

        /// <summary>
        /// Layout runs first. After that exactly one of three things happens: the tutorial (first
        /// load), the pause window (first load of a new version), or a coroutine that preloads the
        /// pause window's native ad.
        /// </summary>
        public override void Open(Action done)
        {
            base.Open(done);

            ResizeBannerPlaceholder();
            SetupPanels(CurrentOrientation);

            if (GameSettings.IsFirstLoad)
            {
                StartCoroutine(ShowTutorialWithDelay());
            }
            else if (!ShowPauseWindowAtFirstStart())
            {
                StartCoroutine(ShowPlayHighlightWithDelay(true));
            }
        }

        #endregion

        #region Resize

        private void ResizeBannerPlaceholder()
        {
            // Height is the top safe-area offset plus the banner height; for example 44 + 100
            // gives 144.
            _bannerPlaceholder.sizeDelta = new Vector2(_bannerPlaceholder.sizeDelta.x, _uiManager.DzOffsetMaxScaled.y + ServiceManager.BannerAdsController.BannerHeightScalled);

            ServiceManager.BannerAdsController.CreateBanner();

            // The same top offset, now with the banner's separator height, as a fraction of screen
            // height: (44 + 106) * 2 / 1920 = 0.15625. Vector2.up * h has a y of just h.
            float rightPanelPositionY = (_uiManager.DzOffsetMaxScaled.y + (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) * _uiManager.ScaleFactor / Screen.height;
            ServiceManager.Communicator.ChangeBannerSize(rightPanelPositionY);

            if (_rightPanelWidth < 0)
            {
                _rightPanelWidth = _rightPanel.transform.GetComponent<RectTransform>().sizeDelta.x;
            }

            // Sets the top offset of the right panel to minus the placeholder height minus its
            // bottom offset, which moves the panel's top edge below the banner area.
            _rightPanel.transform.GetComponent<RectTransform>().offsetMax =
                new Vector2(_rightPanel.transform.GetComponent<RectTransform>().offsetMax.x,
                    -_bannerPlaceholder.sizeDelta.y - _rightPanel.transform.GetComponent<RectTransform>().offsetMin.y);

            // Widens the panel by the horizontal safe-area offset, measured from the captured base
            // width.
            _rightPanel.transform.GetComponent<RectTransform>().sizeDelta =
                new Vector2(_rightPanelWidth + _uiManager.DzOffsetMaxScaled.x,
                    _rightPanel.transform.GetComponent<RectTransform>().sizeDelta.y);
        }

        #endregion Resize

        #region Tutorial

        private IEnumerator ShowTutorialWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeTutorial);
            _uiManager.OpenWindow(_uiManager.GetWindow<TutorialWindow>());

            // Subscribes after the tutorial is opened; the handler removes itself on the first
            // window-close event.
            _uiManager.OnWindowClose += OnTutorialWindowClosed;
        }
        			
		/// <summary>
		/// Waits one frame before the optional native-ad preload, then waits four tutorial delays.
		/// </summary>
		private IEnumerator ShowPlayHighlightWithDelay(bool preloadNativeAds = false)
        {
            yield return null;
            if (preloadNativeAds)
            {
                _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
            }
            yield return new WaitForSeconds(_delayBeforeTutorial * 4);
        }

        /// <summary>
        /// Clears the first-load flag, so later exit presses are handled and Open no longer starts
        /// the tutorial. Then the pause window is shown, or its ad is preloaded.
        /// </summary>
        protected virtual void OnTutorialWindowClosed(UIWindow window)
        {
            _uiManager.OnWindowClose -= OnTutorialWindowClosed;
            GameSettings.IsFirstLoad = false;

            if (!ShowPauseWindowAtFirstStart())
            {
                _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
            }
        }

        /// <summary>
        /// Returns true when it has opened the pause window, so callers skip the ad preload.
        /// </summary>
        private bool ShowPauseWindowAtFirstStart()
        {
            if (PyramidGameSettings.IsNewVersionFirstLoad)
            {
                _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>());

                _uiManager.OnWindowClose += OnPauseWindowClosed;
                return true;
            }
            return false;
        }

        private void OnPauseWindowClosed(UIWindow window)
        {
            _uiManager.OnWindowClose -= OnPauseWindowClosed;
        }

        #endregion

        #region IHUDHandledEvents

        /// <summary>
        /// Works only while Playing. The bottom and right panels always fade together, and the flag
        /// records the new state.
        /// </summary>
        public void HandleBackgroundClicked()
        {
            if (_gameState == GameState.Playing)
            {
                if (_isBottomPanelVisible)
                {
                    _bottomPanel.FadeOut();
                    _rightPanel.FadeOut();
                }
                else
                {
                    _bottomPanel.FadeIn();
                    _rightPanel.FadeIn();
                }

                _isBottomPanelVisible = !_isBottomPanelVisible;
            }
        }

        public void HandleShowHintText(params object[] parameters)
        {
            _hintLabel.ShowHintText(parameters);
        }

        public void HandleShowDailyDealHint(params object[] parameters)
        {
            _dailyDealHint.ShowHintText(parameters);
        }

        public void HandleScoreValueChanged(int score)
        {
            _score.Value = score.ToString();
        }

        public void HandleTimerValueChanged(float value)
        {
            _timer.Value = value.GetFormattedTime();
        }

        public void HandleMovesCountChanged(int moves)
        {
            _moves.Value = moves.ToString();
        }

        /// <summary>
        /// Re-anchors the labels panel, because the mirrored side depends on
        /// PyramidGameSettings.RightHandOn.
        /// </summary>
        public void HandleLeftHanded()
        {
            SetUpLabelsPanel(CurrentOrientation);
        }

        public void OnNewGameButtonClicked()
        {
            ServiceManager.Communicator.Play(DealType.Random);
        }

        public void OnRestartButtonClicked()
        {
            ServiceManager.Communicator.Play(DealType.Restart);
        }

        /// <summary>
        /// Idle and Default bring the panels back and start the highlight coroutine without a
        /// preload. Dealing shows the labels. PlayWinAnimation hides the panels and labels. Playing
        /// and Win change nothing.
        /// </summary>
        public void HandleGameStateChanged(GameState state)
        {
            _gameState = state;
            switch (_gameState)
            {
                case GameState.Idle:
                case GameState.Default:
                    if (!_isBottomPanelVisible)
                    {
                        _isBottomPanelVisible = true;
                        _bottomPanel.FadeIn();
                        _rightPanel.FadeIn();
                    }
                    StartCoroutine(ShowPlayHighlightWithDelay());
                    break;

                case GameState.Dealing:
                    _labelsPanel.FadeIn();
                    break;

                case GameState.Playing:
                    break;

                case GameState.PlayWinAnimation:
                    if (_isBottomPanelVisible)
                    {
                        _isBottomPanelVisible = false;
                        _bottomPanel.FadeOut();
                        _rightPanel.FadeOut();
                    }
                    _labelsPanel.FadeOut();
                    break;

                case GameState.Win:
                    break;
            }
        }

        public void HandleStartPreviousGame()
        {
            _labelsPanel.FadeIn();
        }

        /// <summary>
        /// Reads the parameters by position: score, time, moves, mode, deal type and level results.
        /// A wrong type throws InvalidCastException, and fewer than six items throw
        /// IndexOutOfRangeException. Prepare runs after the properties are set, and before the
        /// window opens.
        /// </summary>
        public void HandleShowWinWindow(params object[] parameters)
        {
            WinWindow window = _uiManager.GetWindow<WinWindow>();
            window.CurrentScore = (int)parameters[0];
            window.CurrentTime = (float)parameters[1];
            window.CurrentMoves = (int)parameters[2];
            window.WinWindowMode = (PyramidMode)parameters[3];
            window.Prepare((DealType)parameters[4], (Klondike.WinLevelResults)parameters[5]);

            _uiManager.OpenWindow(window);
        }

        public void HandleShowAutocompletePrompt(Action<bool> done)
        {

        }

        public void HandleClickOnDealerInIdle()
        {

        }

        /// <summary>
        /// The banner resize comes before SetupPanels, because the layout reads the right panel's
        /// width, which the resize changes.
        /// </summary>
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);

            ResizeBannerPlaceholder();
            HandleTimeMovesChanged();
            SetupPanels(orientation);
            _hintLabel.OnOrientationChanged();
            _dailyDealHint.OnOrientationChanged();
        }
        #endregion

        #region UI methods

        /// <summary>
        /// The labels panel is active only while the time/moves setting is on.
        /// </summary>
        public void HandleTimeMovesChanged()
        {
            _labelsPanel.Active = GameSettings.IsTimeMovesOn;
        }

        /// <summary>
        /// Exit is ignored during dealing or the first load. If the cross-promo is on screen, it is
        /// dismissed instead of asking to quit.
        /// </summary>
        public void HandleExitClicked()
        {
            if (_gameState == GameState.Dealing || GameSettings.IsFirstLoad)
            {
                return;
            }

            if (ServiceManager.CrossPromoController.IsOnScreen)
            {
                ServiceManager.CrossPromoController.HandleCancelClicked();
                return;
            }

            if (_alert == null)
            {
                _alert = _uiManager.GetWindow<AlertWindow>();
                _alert.Prepare(
                    I2.Loc.ScriptLocalization.QUIT_TITLE,
                    I2.Loc.ScriptLocalization.QUIT_BODY,
                    string.Empty,
                    I2.Loc.ScriptLocalization.YES_BUTTON,
                    I2.Loc.ScriptLocalization.NO_BUTTON);
                _alert.IsHandleFadeClick = true;
                _alert.OnOkButtonClicked = HandleAlertOkClicked;
                _alert.OnCancelButtonClicked = HandleAlertCancelClicked;
                _uiManager.OpenWindow(_alert);
            }
        }

        private void HandleAlertOkClicked()
        {
            // Confirming quits by killing the current process at once.
            Process.GetCurrentProcess().Kill();
        }

        private void HandleAlertCancelClicked()
        {
            // Clearing the field lets the next exit press build and open the alert again.
            _alert = null;
        }

        public void OnSettingsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<SettingsWindow>());
        }

        public void OnRemoveAdsButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfileRemoveAdsUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent { Category = "Info", Name = "Remove_Ads" });
            // The browser opened by the URL is closed five seconds later by the coroutine below.
            StartCoroutine(CloseBrowserAfter5Seconds());
        }

        private IEnumerator CloseBrowserAfter5Seconds()
        {
            yield return new WaitForSeconds(5f);
            ServiceManager.Browser.CloseBrowser();
        }

        public void OnMoreGamesButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent { Category = "Info", Name = "More_Games" });
        }

        public void OnPlayButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>());
        }

        public void OnHintButtonClicked()
        {
            ServiceManager.Communicator.Hint();
        }

        public void OnUndoButtonClicked()
        {
            ServiceManager.Communicator.Undo();
        }

        public void OnRedoButtonClicked()
        {
            ServiceManager.Communicator.Redo();
        }

        protected override void OnLocalizeCall()
        {
            _dailyDealHint.OnLocalizationChanged();
            SetupPanels(CurrentOrientation);
        }

        /// <summary>
        /// Portrait shows only the bottom panel and lifts both hints by its height. Landscape shows
        /// only the right panel and pulls the daily-deal hint's right edge in by the right panel's
        /// width.
        /// </summary>
        private void SetupPanels(Orientation orientation)
        {
            if (orientation == Orientation.Portrait)
            {
                _bottomPanel.gameObject.SetActive(true);
                _rightPanel.gameObject.SetActive(false);
                _hintLabel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(_hintLabelPortraitPos.x, _hintLabelPortraitPos.y + _bottomPanel.transform.GetComponent<RectTransform>().rect.height);

                // Keeps 50 units of margin on each side of the daily-deal hint.
                _dailyDealHint.transform.GetComponent<RectTransform>().offsetMin = new Vector2(50f, _dailyDealHint.transform.GetComponent<RectTransform>().offsetMin.y);
                _dailyDealHint.transform.GetComponent<RectTransform>().offsetMax = new Vector2(-50f, _dailyDealHint.transform.GetComponent<RectTransform>().offsetMax.y);
                _dailyDealHint.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(_dailyDealHintPortraitPos.x, _dailyDealHintPortraitPos.y + _bottomPanel.transform.GetComponent<RectTransform>().rect.height);
            }
            else
            {
                _bottomPanel.gameObject.SetActive(false);
                _rightPanel.gameObject.SetActive(true);
                _hintLabel.transform.GetComponent<RectTransform>().anchoredPosition = _hintLabelLandscapePos;

                _dailyDealHint.transform.GetComponent<RectTransform>().offsetMin = new Vector2(50f, _dailyDealHint.transform.GetComponent<RectTransform>().offsetMin.y);
                _dailyDealHint.transform.GetComponent<RectTransform>().offsetMax = new Vector2(-50f - _rightPanel.transform.GetComponent<RectTransform>().rect.width, _dailyDealHint.transform.GetComponent<RectTransform>().offsetMax.y);
                _dailyDealHint.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(_dailyDealHint.transform.GetComponent<RectTransform>().anchoredPosition.x, _dailyDealHintLandscapePos.y);
            }

            // Layouts are rebuilt before SetUp so text sizing measures the current sizes, then
            // rebuilt again so the layouts take the new text sizes.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rightPanel.transform.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(_bottomPanel.transform.GetComponent<RectTransform>());

            _rightPanelButtonsMinTextSize.SetUp();
            _bottomPanelButtonsMinTextSize.SetUp();

            LayoutRebuilder.ForceRebuildLayoutImmediate(_rightPanel.transform.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(_bottomPanel.transform.GetComponent<RectTransform>());

            // The shared scale starts at 1 and only shrinks. Each icon allows (parent height -
            // text height) / icon height, for example (120 - 30) / 100 = 0.9, and the smallest
            // value wins.
            if (orientation == Orientation.Landscape)
            {
                float maxScale = 1f;
                int numberOfIcons = _rightPanelIcons.Length;

                for (int i = 0; i < numberOfIcons; i++)
                {
                    Image icon = _rightPanelIcons[i];
                    if (icon != null)
                    {
                        float iconHeight = icon.rectTransform.rect.height;
                        float availableHeight = ((RectTransform)icon.rectTransform.parent).rect.height - _rightPanelButtonsMinTextSize.GetTextHeight(i);
                        float iconMaxScale = (availableHeight) / iconHeight;
                        if (maxScale > iconMaxScale)
                        {
                            maxScale = iconMaxScale;
                        }
                    }
                }

                for (int i = 0; i < numberOfIcons; i++)
                {
                    Image icon = _rightPanelIcons[i];
                    if (icon != null)
                    {
                        icon.transform.localScale = new Vector3(maxScale, maxScale, 1);
                    }
                }

                // Text scale is set to the reciprocal of the icon scale, 1 / 0.9 ≈ 1.11 in the
                // example.
                _rightPanelButtonsMinTextSize.SetTextsScale(1f / maxScale);
            }

            SetUpLabelsPanel(orientation);
        }

        /// <summary>
        /// Places the labels panel by anchors alone (anchoredPosition zero), lowered by the
        /// banner's screen fraction. For example, portrait (0.9, 0.95) with the right hand off
        /// becomes (0.1, 0.95 - 0.15625 = 0.79375).
        /// </summary>
        private void SetUpLabelsPanel(Orientation orientation)
        {
            if (orientation == Orientation.Portrait)
            {
                Vector2 position = _labelsPanelPortraitPosition;
                if (!PyramidGameSettings.RightHandOn)
                {
                    position.x = 1 - position.x;
                    // With the mirrored x, the pivot moves to the left edge, so the panel grows
                    // away from the screen side.
                    _labelsPanel.transform.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
                }
                else
                {
                    _labelsPanel.transform.GetComponent<RectTransform>().pivot = new Vector2(1, 0.5f);
                }
                _labelsPanel.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                float rightPanelPositionY = (_uiManager.DzOffsetMaxScaled.y + (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) * _uiManager.ScaleFactor / Screen.height;
                position.y -= rightPanelPositionY;

                _labelsPanel.transform.GetComponent<RectTransform>().anchorMin = position;
                _labelsPanel.transform.GetComponent<RectTransform>().anchorMax = position;
            }
            else
            {
                _labelsPanel.transform.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                _labelsPanel.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                Vector3 position = _labelsPanelLandscapePosition;
                if (!PyramidGameSettings.RightHandOn)
                {
                    // Camera.main maps the world offset to viewport x relative to the centre. If
                    // the offset maps to 0.6, that gives 0.1, and a landscape x of 0.8 becomes 1 -
                    // 0.8 - 0.1 = 0.1.
                    float hardCodeOffsetForOutsideSide = Camera.main.WorldToViewportPoint(new Vector3(-_rightHandOffLandscapeOffset, 0, 0)).x - 0.5f;
                    position.x = 1 - position.x - hardCodeOffsetForOutsideSide;
                }
                float rightPanelPositionY = (_uiManager.DzOffsetMaxScaled.y + (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) * _uiManager.ScaleFactor / Screen.height;
                position.y -= rightPanelPositionY;

                _labelsPanel.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                _labelsPanel.transform.GetComponent<RectTransform>().anchorMin = position;
                _labelsPanel.transform.GetComponent<RectTransform>().anchorMax = position;
            }
            // Text sizing runs after the panel has been positioned.
            _labelsPanelMinTextSize.SetUp();
        }

        #endregion


    }
}
