/*
 * Drives the FreeCell in-game HUD. Game events arrive through IHUDHandledEvents and update the
 * score, timer and moves labels and the panel layout. Button clicks go to
 * ServiceManager.Communicator or open other windows through _uiManager. Open reserves banner
 * space, then either shows the tutorial after _delayBeforeTutorial (closing it starts a random
 * deal) or schedules the play highlight. _gameState is set only by HandleGameStateChanged, and it
 * decides whether background taps swap panels, whether exit is allowed and whether the delayed
 * highlight appears.
 */
using System;
using System.Collections;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace LanvaRa.FreeCell.UI
{
    public class HudWindow : UIWindow, IHUDHandledEvents
    {
        [Header("Panel")]
        [SerializeField]
        private UIElement _labelsPanel;

        [SerializeField]
        private UIElement _bottomPanel;

        [Header("General")]
        [SerializeField]
        private float _delayBeforeTutorial;

        [Header("Banner")]
        [SerializeField]
        private RectTransform _bannerPlaceholder;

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
        private UIMinTextSize _minTextSize;

        /// <summary>
        /// True while the bottom button panel is shown and the labels panel is faded out.
        /// Background taps during play flip it, and state changes force it.
        /// </summary>
        private bool _isBottomPanelVisible = true;

        /// <summary>
        /// Starts as Idle, so the highlight scheduled from Open activates unless a Dealing or
        /// Playing state arrives first.
        /// </summary>
        private GameState _gameState = GameState.Idle;

        public override void Open(Action done)
        {
            base.Open(done);

            // Creates the banner and sizes its placeholder each time the HUD opens; orientation
            // changes repeat this.
            ResizeBannerPlaceholder();

            if (GameSettings.IsFirstLoad)
            {
                StartCoroutine(ShowTutorialWithDelay());
            }
            else
            {
                // Passing true also preloads the pause window's native ad one frame later. On a
                // first load that preload happens instead when the tutorial closes.
                StartCoroutine(ShowPlayHighlightWithDelay(true));
            }

            _minTextSize.SetUp();
        }

        private IEnumerator TestShowWinWindow()
        {
            Debug.LogWarning("TestShowWinWindow");

            yield return new WaitForSecondsRealtime(3);

            var win = _uiManager.GetWindow<WinWindow>();
            win.CurrentScore = 1234;
            win.CurrentTime = 23;
            win.CurrentMoves = 432;
            win.Prepare();

            _uiManager.OpenWindow(win, false);

            Debug.LogWarning("TestShowWinWindow 2");
        }

        private void ResizeBannerPlaceholder()
        {
            // The placeholder keeps its width, and its height becomes the scaled top offset plus
            // the scaled banner height.
            _bannerPlaceholder.sizeDelta = new Vector2(_bannerPlaceholder.sizeDelta.x, _uiManager.DzOffsetMaxScaled.y + ServiceManager.BannerAdsController.BannerHeightScalled);
            ServiceManager.BannerAdsController.CreateBanner();

            // The native side gets the banner area as a fraction of screen height: top offset plus
            // banner-with-separator height, scaled back to pixels by ScaleFactor, then divided by
            // Screen.height. For example, 100 units at ScaleFactor 2 on a 1600-pixel screen give
            // 0.125.
            var totalHeightScaled = (_uiManager.DzOffsetMaxScaled.y + (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) * _uiManager.ScaleFactor;
            var factorForUnity = totalHeightScaled / Screen.height;
            ServiceManager.Communicator.ChangeBannerSize(factorForUnity);
        }

        private IEnumerator ShowTutorialWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeTutorial);

            _uiManager.OpenWindow(_uiManager.GetWindow<TutorialWindow>(), false);
            // OnTutorialWindowClosed fires on the next close of any window. It unsubscribes
            // itself, so it runs only once.
            _uiManager.OnWindowClose += OnTutorialWindowClosed;
        }

        private IEnumerator ShowPlayHighlightWithDelay(bool preloadNativeAds = false)
        {
            yield return null;

            if (preloadNativeAds)
            {
                _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
            }

            // The highlight waits four times the tutorial delay; a 0.5 s delay gives 2 s.
            yield return new WaitForSeconds(_delayBeforeTutorial*4);

            // The state is read after the wait, so a deal or game that starts in the meantime
            // suppresses the highlight.
            switch (_gameState)
            {
                case GameState.Dealing:
                case GameState.Playing:
                    break;

                default:
                    _playHighlight.Activate();
                    break;
            }
        }

        protected virtual void OnTutorialWindowClosed(UIWindow window)
        {
            _uiManager.OnWindowClose -= OnTutorialWindowClosed;

            // Clearing the flag sends later Open calls down the highlight path instead of the
            // tutorial.
            GameSettings.IsFirstLoad = false;

            ServiceManager.Communicator.Play(DealType.Random);

            _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
        }

        public void HandleBackgroundClicked()
        {
            // A background tap swaps the two panels only during play; in any other state it is
            // ignored.
            if (_gameState == GameState.Playing)
            {
                if (_isBottomPanelVisible)
                {
                    _bottomPanel.FadeOut(0);
                    _labelsPanel.FadeIn(0);
                }
                else
                {
                    _bottomPanel.FadeIn(0);
                    _labelsPanel.FadeOut(0);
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
        }

        public void HandleScoreValueChanged(int score)
        {
            _score.Value = score.ToString();
        }

        public void HandleTimerValueChanged(float value)
        {
            // The float seconds value is turned into display text by
            // StringExtension.GetFormattedTime.
            _timer.Value = StringExtension.GetFormattedTime(value);
        }

        public void HandleMovesCountChanged(int moves)
        {
            _moves.Value = moves.ToString();
        }

        public void HandleLeftHanded()
        {
            
        }

        public void HandleStartPreviousGame()
        {
           
        }

        public void OnNewGameButtonClicked()
        {
            ServiceManager.Communicator.Play(DealType.Random);
        }

        public void OnRestartButtonClicked()
        {
            ServiceManager.Communicator.Play(DealType.Restart);
        }

        public void HandleGameStateChanged(GameState state)
        {
            _gameState = state;

            switch (_gameState)
            {
                case GameState.Default:
                case GameState.Idle:

                    // Returning to Default or Idle restores the bottom panel if play had hidden
                    // it. It then schedules the highlight again, this time without an ad preload.
                    if (!_isBottomPanelVisible)
                    {
                        _isBottomPanelVisible = true;
                        _bottomPanel.FadeIn(0);
                        _labelsPanel.FadeOut(0);
                    }

                    StartCoroutine(ShowPlayHighlightWithDelay(false));
                    break;

                case GameState.Dealing:
                    _playHighlight.Deactivate();
                    break;

                case GameState.Playing:
                    _playHighlight.Deactivate();
                    break;

                case GameState.PlayWinAnimation:
                    // The win animation switches to the labels panel and hides the bottom panel,
                    // unless that panel is already hidden.
                    if (_isBottomPanelVisible)
                    {
                        _isBottomPanelVisible = false;

                        _bottomPanel.FadeOut(0);
                        _labelsPanel.FadeIn(0);
                    }
                    break;

                case GameState.Win:
                    break;
            }
        }

        public void HandleShowWinWindow(params object[] parameters)
        {
            var window = _uiManager.GetWindow<WinWindow>();
            // parameters must be score as int, time as float and moves as int, in that order. A
            // boxed value of another type throws InvalidCastException.
            window.CurrentScore = (int) parameters[0];
            window.CurrentTime = (float) parameters[1];
            window.CurrentMoves = (int) parameters[2];
            window.Prepare();
            _uiManager.OpenWindow(window, false);
        }

        /// <summary>
        /// done gets true for yes; no, the back key or the fade give false.
        /// </summary>
        public void HandleShowAutocompletePrompt(Action<bool> done)
        {
            var window = _uiManager.GetWindow<AlertWindow>();
            window.Prepare(ScriptLocalization.ALERT_TITLE, LocalizationManager.GetTranslation("AUTOCOMPLETE_BODY"), String.Empty, ScriptLocalization.YES_BUTTON, ScriptLocalization.NO_BUTTON);
            window.OnOkButtonClicked = () => done(true);
            window.OnCancelButtonClicked = () => done(false);
            // With this flag set, the AlertWindow override treats a tap on the fade as No.
            window.IsHandleFadeClick = true;
            _uiManager.OpenWindow(window, false);
        }

        /// <summary>
        /// A tap on the cards gathered after a win opens the pause window for the next game.
        /// </summary>
        public void HandleClickOnDealerInIdle()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);

            ResizeBannerPlaceholder();

            // Visibility of the labels panel is reapplied from settings after the layout changes.
            HandleTimeMovesChanged();
        }

        public void HandleTimeMovesChanged()
        {
            // This sets Active directly from the time-and-moves setting, apart from the
            // FadeIn/FadeOut swapping done for play and win.
            _labelsPanel.Active = GameSettings.IsTimeMovesOn;
        }

        #region Default HUD Implementation

        public void HandleExitClicked()
        {
            // Exit presses are ignored while cards are being dealt.
            if (_gameState == GameState.Dealing)
                return;

            // If the cross-promo is on screen, the press dismisses it instead of asking to quit.
            if (ServiceManager.CrossPromoController.IsOnScreen)
            {
                ServiceManager.CrossPromoController.HandleCancelClicked();
            }
            else
            {
                var window = _uiManager.GetWindow<AlertWindow>();
                window.Prepare(ScriptLocalization.QUIT_TITLE , ScriptLocalization.QUIT_BODY, String.Empty, ScriptLocalization.YES_BUTTON, ScriptLocalization.NO_BUTTON);
                // Only the OK callback is set, so No or a fade tap just closes the alert.
                window.OnOkButtonClicked = HandleAlertOkClicked;
                window.IsHandleFadeClick = true;
                _uiManager.OpenWindow(window, false);
            }
        }

        private void HandleAlertOkClicked()
        {
            // Answering yes ends the app by killing the current process.
            Process.GetCurrentProcess().Kill();
        }

        public void OnRemoveAdsButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfileRemoveAdsUrl);
            // Each external-link button also logs an Info-category analytics event naming the
            // button.
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent(){Category = "Info", Name = "Remove_Ads"});
        }

        public void OnMoreGamesButtonClicked()
        {
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent(){Category = "Info", Name = "More_Games"});
        }

        public void OnSettingsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<SettingsWindow>(), false);
        }

        public void OnPlayButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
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

        #endregion
    }
}
