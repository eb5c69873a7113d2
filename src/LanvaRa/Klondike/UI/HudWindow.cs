/*
 * Runs the in-game heads-up display. It shows the score, time and moves that the game sends, swaps
 * the play/pause button and the bottom panel as the game state changes, and opens the other
 * windows (pause, rules, win, daily deal, alerts) through the UI manager. Game events arrive
 * through the IHUDHandledEvents handlers, and HandleGameStateChanged records the current state in
 * _gameState. Button handlers read that state so they can ignore taps while cards are being dealt.
 * Opening the window sizes the ad banner area and, on a first run, offers the rules tutorial; the
 * answer to that prompt starts a random deal.
 */
#pragma warning disable 612

using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using LanvaRa.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Diagnostics;

namespace LanvaRa.Klondike.UI
{
	public class HudWindow : UIWindow, IHUDHandledEvents
    {
        /// <summary>
        /// Last state passed to HandleGameStateChanged, starting as Idle. It controls the
        /// background tap, the play and exit buttons, and whether the delayed play highlight
        /// appears.
        /// </summary>
        private GameState _gameState = GameState.Idle;

        /// <summary>
        /// Seconds to wait before the first-run tutorial prompt; four times this value is the wait
        /// before the play button highlight.
        /// </summary>
        [Header("General")]
        [SerializeField]
        private float _delayBeforeTutorial;

        [Header("Banner")]
        [SerializeField]
        private RectTransform _bannerPlaceholder;

        [Header("Panel")]
        [SerializeField]
        private UIElement _labelsPanel;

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
        private UIPlayHighlight _playHighlight;

        [SerializeField]
        private Sprite _playSprite;
        [SerializeField]
        private Sprite _pauseSprite;
        [SerializeField]
        private Image _playButtonImage;

        [SerializeField]
        private Sprite _rulesSprite;

        /// <summary>
        /// Element 0 is the header group that gets the landscape padding, so the array needs at
        /// least one entry. All groups are re-enabled on an orientation change and switched off
        /// again one frame later.
        /// </summary>
        [SerializeField]
        private HorizontalLayoutGroup[] _layoutGroups;

        [SerializeField]
        private NotificationsManager _notificationManager;

        [SerializeField]
        private UIMovableBottomPanel _movableBottomPanel;

        /// <summary>
        /// Set by HandleShowAutocompletePrompt and called with true or false by the prompt's OK and
        /// Cancel handlers.
        /// </summary>
        private Action<bool> _autocompletePromptDone;

        /// <summary>
        /// Offset values on Header group layout when screen orientation is Landscape
        /// </summary>
        [SerializeField]
        private int _landscapeScoresPadding = 300;
        [SerializeField]
        private HorizontalLayoutGroup _buttonsLayoutGroup;

        /// <summary>
        /// _buttonsLayoutGroup spacing when the screen is wide enough
        /// </summary>
        [SerializeField]
        private float _buttonsNormalScreenSpacing = 12;

        /// <summary>
        /// _buttonsLayoutGroup spacing when the screen is too narrow
        /// </summary>
        [SerializeField]
        private float _buttonsNarrowScreenSpacing = -10;

        #region Open logic

        /// <summary>
        /// The banner area is sized before anything else, so every later branch sees the correct
        /// layout.
        /// </summary>
        public override void Open(Action done)
        {
            base.Open(done);
            ResizeBannerPlaceholder();
            // On a first run only the tutorial prompt is scheduled; the play highlight and the
            // daily deal check belong to later runs.
            if (GameSettings.IsFirstLoad)
            {
                StartCoroutine(ShowTutorialWithDelay());
            }
            else
            {
                // true also preloads the pause window's native ad one frame later.
                StartCoroutine(ShowPlayHighlightWithDelay(true));

                // If local notifications are pending, the daily deal window opens on top of the
                // HUD.
                if (_notificationManager.CheckHaveLocalNotifications())
                {
                    _uiManager.OpenWindow(_uiManager.GetWindow<DailyDealWindow>(), false);
                }
            }
        }

        /// <summary>
        /// Unity calls this with false when the app returns to the foreground, and the same daily
        /// deal check as in Open then runs.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                if (_notificationManager.CheckHaveLocalNotifications())
                    _uiManager.OpenWindow(_uiManager.GetWindow<DailyDealWindow>(), false);
            }
        }

        /// <summary>
        /// Update HUD left and right padding when orientation is Landscape
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // Pads the header for the current orientation, lets the layout run for one frame, then
            // freezes it.
            StartCoroutine(SwitchOffLayoutGroupsRoutine());
        }

        private void ResizeBannerPlaceholder()
        {
            // The placeholder keeps its width; its height becomes the scaled top offset plus the
            // banner height.
            _bannerPlaceholder.sizeDelta = new Vector2(_bannerPlaceholder.sizeDelta.x, _uiManager.DzOffsetMaxScaled.y + ServiceManager.BannerAdsController.BannerHeightScalled);
            ServiceManager.BannerAdsController.CreateBanner();

            // Converts the covered top area into a fraction of the screen height for the
            // communicator. (Vector2.up * h).y is just h. Example: offset 40 plus 110 for the
            // banner and separator, scale factor 2, screen height 1500 gives 150 * 2 / 1500 = 0.2.
            float height = (_uiManager.DzOffsetMaxScaled.y + (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) * _uiManager.ScaleFactor / Screen.height;
            ServiceManager.Communicator.ChangeBannerSize(height);
        }

        private IEnumerator ShowTutorialWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeTutorial);

            AlertWindow alert = _uiManager.GetWindow<AlertWindow>();
            alert.Prepare(I2.Loc.ScriptLocalization.TUTORIAL_TITLE, I2.Loc.LocalizationManager.GetTranslation("KLONDIKE_RULES_PROMPT"), string.Empty,
                I2.Loc.ScriptLocalization.YES_BUTTON, I2.Loc.ScriptLocalization.NO_BUTTON);
            // The fade is handled, so the tutorial prompt can also be dismissed by tapping outside
            // it.
            alert.IsHandleFadeClick = true;
            alert.OnOkButtonClicked = HandleAlertOkClicked;
            alert.OnCancelButtonClicked = HandleAlertCancelClicked;

            _uiManager.OpenWindow(alert, false);
        }

        /// <summary>
        /// RulesWindow clears OnCloseWindow whenever it closes, so this += adds one handler per
        /// opening and handlers do not pile up.
        /// </summary>
        public void HandleAlertOkClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<RulesWindow>(), false);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent() { Category = "Info", Name = "Tutorial" });
            RulesWindow rulesWindow = _uiManager.GetWindow<RulesWindow>();
            rulesWindow.OnCloseWindow += OnRulesClosed;
        }

        public void OnHidePanelAreaClicked()
        {
        }

        /// <summary>
        /// Runs only when the rules are left with their Done button. It clears the first-run flag,
        /// unpauses the game, starts a random deal and preloads the pause menu's native ad.
        /// </summary>
        private void OnRulesClosed()
        {
            GameSettings.IsFirstLoad = false;
            ServiceManager.Communicator.Pause(false);
            ServiceManager.Communicator.Play(DealType.Random);
            _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
        }

        /// <summary>
        /// Declining the tutorial also clears the first-run flag and starts a random deal, without
        /// the unpause or the ad preload.
        /// </summary>
        private void HandleAlertCancelClicked()
        {
            GameSettings.IsFirstLoad = false;
            ServiceManager.Communicator.Play(DealType.Random);
        }

        private IEnumerator ShowPlayHighlightWithDelay(bool preloadNativeAds = false)
        {
            // Waits one frame before touching the pause window.
            yield return null;

            if (preloadNativeAds)
            {
                _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
            }

            // Example: a tutorial delay of 0.5 s gives 2 s here.
            yield return new WaitForSeconds(_delayBeforeTutorial * 4);
            // The state is checked when the wait ends, so a deal that began in the meantime
            // suppresses the highlight.
            if (_gameState != GameState.Dealing && _gameState != GameState.Playing)
            {
                _playHighlight.Activate();
            }
        }

        #endregion Open logic

        #region Event Handlers
        public void HandleBackgroundClicked()
        {
            // Background taps toggle the bottom panel only during play.
            if (_gameState == GameState.Playing)
                _movableBottomPanel.ChangeBottomPanelVisible();
        }

        public void HandleClickOnDealerInIdle()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
        }

        public void HandleShowHintText(params object[] parameters)
        {
            _hintLabel.ShowHintText(parameters);
        }

        public void HandleShowDailyDealHint(params object[] parameters)
        {
        }

        public void HandleScoreValueChanged(int score)
        {
            _score.Value = score.ToString();
        }

        public void HandleTimerValueChanged(float value)
        {
            _timer.Value = value.GetFormattedTime();
        }
        
        /// <summary>
        /// Not use
        /// </summary>
        public void HandleLeftHanded()
        {
        }

        /// <summary>
        /// Not use
        /// </summary>
        public void HandleStartPreviousGame()
        {
        }

        private static double ConvertToTimestamp(DateTime value)
        {
            TimeSpan span = (value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            return span.TotalSeconds;
        }

        public void HandleMovesCountChanged(int moves)
        {
            _moves.Value = moves.ToString();
        }

        #endregion Event Handlers

        /// <summary>
        /// Use for Editor
        /// </summary>
        public void OnHideButtonClicked()
        {
            HandleBackgroundClicked();
        }

        

        #region Gameplay handlers

        /// <summary>
        /// Stores the new state first, so every handler that reads _gameState sees it immediately.
        /// </summary>
        public void HandleGameStateChanged(GameState state)
        {
            _gameState = state;

            switch (_gameState)
            {
                case GameState.Default:
                case GameState.Idle:
                    // Idle shows the bottom panel and the play icon, then starts a new delayed
                    // highlight each time this state is entered.
                    if (!_movableBottomPanel.IsBottomPanelVisible)
                        _movableBottomPanel.ShowBottomPanel();

                    _playButtonImage.sprite = _playSprite;
                    _playButtonImage.SetNativeSize();
                    // The play icon sits 6 units right of centre; the pause icon below is centred
                    // again.
                    _playButtonImage.transform.localPosition = new Vector3(6, 0, 0);
                    StartCoroutine(ShowPlayHighlightWithDelay());
                    break;

                case GameState.Dealing:
                case GameState.Playing:
					_playButtonImage.sprite = _pauseSprite;
                    _playButtonImage.SetNativeSize();
                    _playButtonImage.transform.localPosition = Vector3Consts.Zero;
                    // Any running highlight is switched off as soon as cards are dealt or play
                    // starts.
                    _playHighlight.Deactivate();
                    break;

                case GameState.PlayWinAnimation:
                // The bottom panel is hidden during the win animation and autocomplete; entering
                // Win changes nothing.
                case GameState.Autocomplete:
                    if (_movableBottomPanel.IsBottomPanelVisible)
                        _movableBottomPanel.HideBottomPanel();
                    break;

                case GameState.Win:
                    break;
            }
        }

        

        public void HandleShowWinWindow(params object[] parameters)
        {
            // The parameters are positional: score, time, moves, deal type, daily deal, results
            // and draw mode, in that order. A missing entry or a value of the wrong type makes the
            // cast or the index throw.
            int score = (int)parameters[0];
            float time = (float)parameters[1];
            int moves = (int)parameters[2];
            DealType type = (DealType)parameters[3];
            DailyDeal dailyDeal = (DailyDeal)parameters[4];
            WinLevelResults results = (WinLevelResults)parameters[5];
            KlondikeDrawCardMode drawMode = (KlondikeDrawCardMode)parameters[6];

            WinWindow window = _uiManager.GetWindow<WinWindow>();
            window.CurrentScore = score;
            window.CurrentTime = time;
            window.CurrentMoves = moves;

            // The draw mode reaches the win window only as a flag that is true for draw-one.
            window.Prepare(type, dailyDeal, results, drawMode == KlondikeDrawCardMode.DrawOne);

            _uiManager.OpenWindow(window, false);
        }

        public void HandleShowAutocompletePrompt(Action<bool> done)
        {
            // Kept until the player answers; OK reports true and Cancel reports false.
            _autocompletePromptDone = done;
            AlertWindow window = _uiManager.GetWindow<AlertWindow>();
            window.Prepare(I2.Loc.ScriptLocalization.ALERT_TITLE, I2.Loc.LocalizationManager.GetTranslation("AUTOCOMPLETE_BODY"), string.Empty,
                I2.Loc.ScriptLocalization.YES_BUTTON, I2.Loc.ScriptLocalization.NO_BUTTON);
            // Tapping the fade is not handled, so the player must pick Yes or No.
            window.IsHandleFadeClick = false;
            window.OnOkButtonClicked = HandleAutocompletePromptOkClicked;
            window.OnCancelButtonClicked = HandleAutocompletePromptCancelClicked;
            _uiManager.OpenWindow(window, false);
        }
        #endregion

        #region UI Event handlers

        public void HandleExitClicked()
        {
            // Exit is ignored while dealing.
            if (_gameState == GameState.Dealing)
            {
                return;
            }

            // A visible cross-promo is dismissed first; the quit prompt appears only when there is
            // no cross-promo on screen.
            if (ServiceManager.CrossPromoController.IsOnScreen)
            {
                ServiceManager.CrossPromoController.HandleCancelClicked();
            }
            else
            {
                AlertWindow alert = _uiManager.GetWindow<AlertWindow>();
                alert.Prepare(
                    I2.Loc.ScriptLocalization.QUIT_TITLE,
                    I2.Loc.ScriptLocalization.QUIT_BODY,
                    string.Empty,
                    I2.Loc.ScriptLocalization.YES_BUTTON,
                    I2.Loc.ScriptLocalization.NO_BUTTON,
                    null
                );
                alert.IsHandleFadeClick = true;
                alert.OnOkButtonClicked = HandleAlertExitOkClicked;
                _uiManager.OpenWindow(alert, false);
            }
        }

        private void HandleAlertExitOkClicked()
        {
            // Confirming the quit prompt ends the app by killing its own process.
            Process.GetCurrentProcess().Kill();
        }

        #endregion UI Event handlers

        private void HandleAutocompletePromptOkClicked()
        {
            _autocompletePromptDone(true);
        }

        private void HandleAutocompletePromptCancelClicked()
        {
            _autocompletePromptDone(false);
        }

        /// <summary>
        /// Test winwindow
        /// </summary>
        private void TestShowWinWindow()
        {
            WinWindow window = _uiManager.GetWindow<WinWindow>();
            window.CurrentScore = 12345;
            window.CurrentTime = 436;
            window.CurrentMoves = 242;
            _uiManager.OpenWindow(window, false);
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            // Resizes the banner area and re-applies the time/moves setting for the new screen
            // size.
            base.HandleOrientationChanged(orientation, screenSize);

            ResizeBannerPlaceholder();

            HandleTimeMovesChanged();

            // Layout groups are switched back on so they lay out the new size; the routine freezes
            // them again one frame later.
            for (int i = 0; i < _layoutGroups.Length; i++)
            {
                _layoutGroups[i].enabled = true;
            }

            // A coroutine cannot start on an inactive object, so the freeze is skipped while the
            // HUD is hidden.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine(SwitchOffLayoutGroupsRoutine());
            }

            //if screen is too narrow, set narrow spacing to buttons layout group
            if (screenSize.x < ((RectTransform)_buttonsLayoutGroup.transform).rect.width)
            {
                _buttonsLayoutGroup.spacing = _buttonsNarrowScreenSpacing;
            }
            else
            {
                _buttonsLayoutGroup.spacing = _buttonsNormalScreenSpacing;
            }

        }

        public void HandleTimeMovesChanged()
        {
            // The score/time/moves panel is shown only while the time-and-moves setting is on.
            _labelsPanel.Active = GameSettings.IsTimeMovesOn;
        }

        /// <summary>
        /// Set right and left offset on Header group if orientation is Landscape
        /// Disable layout groups after 1 frame of existion
        /// </summary>
        private IEnumerator SwitchOffLayoutGroupsRoutine()
        {
            // Padding is set before the frame yields, so the layout pass that runs during that
            // frame uses it.
            if (CurrentOrientation == Orientation.Landscape)
            {
                _layoutGroups[0].padding.left = _landscapeScoresPadding;
                _layoutGroups[0].padding.right = _landscapeScoresPadding;
            }
            else
            {
                _layoutGroups[0].padding.left = 0;
                _layoutGroups[0].padding.right = 0;
            }

            yield return null;

            // After one frame every group is disabled, which leaves the computed positions fixed
            // until the next orientation change.
            for (int i = 0; i < _layoutGroups.Length; i++)
            {
                _layoutGroups[i].enabled = false;
            }
        }

        public void OnSettingsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<SettingsWindow>(), false);
        }

        public void OnRemoveAdsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<RemoveAdsWindow>(), false);
        }

        public void OnPlayButtonClicked()
        {
            // Taps during dealing are ignored; otherwise the pause window opens, and that window
            // pauses the game itself.
            if (_gameState != GameState.Dealing)
            {
                _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
            }
        }

        public void OnHintButtonClicked()
        {
            // Hint, undo and redo are forwarded to the game through the communicator.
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

        public void OnMoreGamesButtonClicked()
        {
            // Opens the publisher page and logs a More_Games analytics event.
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent() { Category = "Info", Name = "More_Games" });
        }
    }
}
