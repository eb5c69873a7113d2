/*
 * Runs the in-game heads-up display: it sizes the banner area, shows score, timer, moves and
 * hints, swaps the play and pause sprites with the game state, and opens the pause, rules, alert,
 * win and settings windows through the UI manager. Game events arrive through the
 * IHUDHandledEvents handlers, while the button handlers pass hint, undo, redo and deal requests to
 * ServiceManager.Communicator. The last state given to HandleGameStateChanged is kept in
 * _gameState, and the play highlight, the bottom panel toggle, the play button and exit all check
 * it. When the window opens on a first load, a tutorial alert appears after a delay, and its OK
 * path opens the rules, which start a random deal when closed; on other loads, a delayed highlight
 * is scheduled for the play button.
 */
using System;
using LanvaRa.Common;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider.UI
{
    public class HudWindow : UIWindow, IHUDHandledEvents
    {
        #region Fields

        /// <summary>
        /// Seconds before the tutorial alert on a first load; ShowPlayHighlightWithDelay waits four
        /// times this before lighting the play button.
        /// </summary>
        [Header("General")] [SerializeField] private float _delayBeforeTutorial;

        [Header("Banner")]
        [SerializeField]
        private RectTransform _bannerPlaceholder;

        /// <summary>
        /// Holds the time and moves labels; HandleTimeMovesChanged turns it on or off from
        /// GameSettings.IsTimeMovesOn.
        /// </summary>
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
        /// Groups enabled for one frame after an orientation change and then disabled again;
        /// element 0 is the one whose side padding SwitchOffLayoutGroupsRoutine sets, so the array
        /// must not be empty.
        /// </summary>
        [SerializeField]
        private HorizontalLayoutGroup[] _layoutGroups;
        
        [SerializeField]
        private HorizontalLayoutGroup _buttonsLayoutGroup;
        
        [SerializeField]
        private UIMovableBottomPanel _movableBottomPanel;
        
        /// <summary>
        /// Left and right padding given to _layoutGroups[0] in landscape; portrait sets it to 0.
        /// </summary>
        [SerializeField]
        private int _landscapeScoresPadding = 300;
        
        /// <summary>
        /// Spacing of the bottom buttons row for landscape and, below, for portrait;
        /// HandleOrientationChanged applies one of them.
        /// </summary>
        [SerializeField]
        private int _buttonsLayoutGroupLandscapeSpacing = 65;
        
        [SerializeField]
        private int _buttonsLayoutGroupPortraitSpacing = 39;
        
        /// <summary>
        /// Starts as Idle, so the first delayed highlight check can pass before any state change
        /// has arrived.
        /// </summary>
        private GameState _gameState = GameState.Idle;

        #endregion

        #region Public methods

        /// <summary>
        /// The base open runs before the banner area is sized, and the branch on IsFirstLoad
        /// chooses between the tutorial and the play highlight.
        /// </summary>
        public override void Open(Action done)
        {
            base.Open(done);
            ResizeBannerPlaceholder();

            if (GameSettings.IsFirstLoad)
            {
                StartCoroutine(ShowTutorialWithDelay());
            }
            else
            {
                // The rules window is set to slide in from the right here, as on both tutorial
                // exits, so it behaves the same whichever path ran.
                var rules = _uiManager.GetWindow<RulesWindow>();
                rules.SetMoveFromRight();
                StartCoroutine(ShowPlayHighlightWithDelay());
            }
        }
        
        #endregion

        #region Unity callbacks

        protected override void Start()
        {
            base.Start();
            // Lets the layout groups lay out once and then turns them off; a saved left-handed
            // setting reverses the button order at start-up.
            StartCoroutine(SwitchOffLayoutGroupsRoutine());
            if (SpiderGameSettings.IsLeftHanded)
            {
                HandleLeftHanded();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The placeholder keeps its width, and its height becomes DzOffsetMaxScaled.y plus the
        /// scaled banner height.
        /// </summary>
        private void ResizeBannerPlaceholder()
        {
            _bannerPlaceholder.sizeDelta = new Vector2(_bannerPlaceholder.sizeDelta.x, _uiManager.DzOffsetMaxScaled.y +
                ServiceManager.BannerAdsController.BannerHeightScalled);
            ServiceManager.BannerAdsController.CreateBanner();
            // Vector2.up times a number is just that number in y, so the sum is
            // DzOffsetMaxScaled.y plus BannerHeightScaledWithSeparator; ScaleFactor turns it into
            // screen pixels and Screen.height into a fraction, e.g. (40 + 110) × 2 / 1920 ≈ 0.156.
            var normalizeScale = (_uiManager.DzOffsetMaxScaled.y + 
                                  (Vector2.up * ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator).y) *
                                 _uiManager.ScaleFactor / Screen.height;
            ServiceManager.Communicator.ChangeBannerSize(normalizeScale);
        }
        
        /// <summary>
        /// Waits _delayBeforeTutorial seconds, then opens the shared alert with taps on the fade
        /// counted; OK leads to the rules and Cancel deals at once.
        /// </summary>
        private System.Collections.IEnumerator ShowTutorialWithDelay()
        {
            yield return new WaitForSeconds(_delayBeforeTutorial);
            var alert = _uiManager.GetWindow<AlertWindow>();
            alert.IsHandleFadeClick = true;
            alert.OnOkButtonClicked = HandleAlertOkClicked;
            alert.OnCancelButtonClicked = HandleAlertCancelClicked;
            _uiManager.OpenWindow(alert, false);
        }

        public void HandleAlertOkClicked()
        {
            var rules = _uiManager.GetWindow<RulesWindow>();
            _uiManager.OpenWindow(rules, false);
            // Subscribed after the open call, so closing the rules runs HandleRulesClosed, which
            // clears the first-load state and deals.
            rules.OnCloseWindow += HandleRulesClosed;
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
            {
                Category = "Info",
                Name = "Tutorial"
            });

        }

        public void OnHidePanelAreaClicked()
        {

        }

        /// <summary>
        /// Clears the first-load flag, unpauses, deals a random game, restores the slide direction
        /// of the rules, and starts preloading the pause window's native ad.
        /// </summary>
        private void HandleRulesClosed()
        {
            GameSettings.IsFirstLoad = false;
            ServiceManager.Communicator.Pause(false);
            ServiceManager.Communicator.Play(DealType.Random);
            var rules = _uiManager.GetWindow<RulesWindow>();
            rules.SetMoveFromRight();
            _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
        }

        /// <summary>
        /// Does the same as closing the rules, except that it does not unpause.
        /// </summary>
        private void HandleAlertCancelClicked()
        {
            GameSettings.IsFirstLoad = false;
            ServiceManager.Communicator.Play(DealType.Random);
            var rules = _uiManager.GetWindow<RulesWindow>();
            rules.SetMoveFromRight();
            _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();
        }
        
        /// <summary>
        /// Waits one frame before preloading the native ad, then waits four tutorial delays (a
        /// delay of 0.5 s gives 2 s). _gameState is read only after that wait, so a deal that began
        /// in the meantime stops the highlight from showing.
        /// </summary>
        private System.Collections.IEnumerator ShowPlayHighlightWithDelay()
        {
            yield return null;
            _uiManager.GetWindow<PauseWindow>().PreloadNativeAd();

            yield return new WaitForSeconds(_delayBeforeTutorial * 4);
            if (_gameState != GameState.Dealing && _gameState != GameState.Playing)
            {
                _playHighlight.Activate();
            }
        }
        
        /// <summary>
        /// A background tap toggles the bottom panel only while Playing; in any other state it does
        /// nothing.
        /// </summary>
        public void HandleBackgroundClicked()
        {
            if (_gameState == GameState.Playing)
            {
                _movableBottomPanel.ChangeBottomPanelVisible();
            }
        }

        public void HandleClickOnDealerInIdle()
        {
            // Opens the pause window directly, with no check on the state.
            _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
        }
        
        public void HandleShowHintText(params object[] parameters)
        {
            // Passes the event parameters through unchanged; UIHintLabel expects the HintType
            // first.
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
            // The float is formatted by the GetFormattedTime extension.
            _timer.Value = value.GetFormattedTime();
        }

        /// <summary>
        /// The bottom buttons run the other way round for the other hand, and are laid out again.
        /// </summary>
        public void HandleLeftHanded()
        {
            var buttons = _buttonsLayoutGroup.transform;
            // Moving each child from index childCount−2 down to 0 to the end reverses the order:
            // for A,B,C,D, C, then B, then A go last, which gives D,C,B,A. With fewer than two
            // children nothing moves.
            for (var i = buttons.childCount - 2; i >= 0; i--)
            {
                buttons.GetChild(i).SetAsLastSibling();
            }

            // Rerunning the orientation handler turns the layout groups back on, so the new order
            // is laid out.
            HandleOrientationChanged(CurrentOrientation, ScreenSize);
        }
        
        /// <summary>
        /// A resumed game shows its time and moves as the setting says.
        /// </summary>
        public void HandleStartPreviousGame()
        {
            HandleTimeMovesChanged();
        }

        private static double ConvertToTimestamp(DateTime value)
        {
            var epoch = value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime() ;
            return epoch.TotalSeconds;
        }
        
        public void HandleMovesCountChanged(int moves)
        {
            _moves.Value = moves.ToString();
        }

        /// <summary>
        /// Does exactly what a background tap does, so it works only while Playing.
        /// </summary>
        public void OnHideButtonClicked()
        {
            HandleBackgroundClicked();
        }

        public void HandleGameStateChanged(GameState state)
        {
            // The state is stored before the switch, so later highlight and button checks read the
            // new value.
            _gameState = state;
            switch (_gameState)
            {
                case GameState.Default:
                case GameState.Idle:
                    // In Default or Idle the bottom panel comes back if hidden, the play sprite is
                    // shown at its native size at a fixed offset, and a new highlight is
                    // scheduled.
                    if (!_movableBottomPanel.IsBottomPanelVisible)
                    {
                        _movableBottomPanel.ShowBottomPanel();
                    }

                    _playButtonImage.sprite = _playSprite;
                    _playButtonImage.SetNativeSize();
                    _playButtonImage.transform.localPosition = new Vector3(6, 0, 0);
                    StartCoroutine(ShowPlayHighlightWithDelay());

                    break;
                case GameState.Dealing:
                case GameState.Playing:
                    // Dealing and Playing show the pause sprite at the origin and remove any
                    // highlight.
                    _playButtonImage.sprite = _pauseSprite;
                    _playButtonImage.SetNativeSize();
                    _playButtonImage.transform.localPosition = Common.Constants.Vector3Consts.Zero;
                    _playHighlight.Deactivate();
                    break;
                case GameState.PlayWinAnimation:
                case GameState.Autocomplete:
                    // The win animation and autocomplete hide the bottom panel; Win and any other
                    // state leave the HUD as it is.
                    if (_movableBottomPanel.IsBottomPanelVisible)
                    {
                        _movableBottomPanel.HideBottomPanel();
                    }

                    break;
                case GameState.Win:
                    break;
            }
        }

        public void HandleShowWinWindow(params object[] parameters)
        {
            var window = _uiManager.GetWindow<WinWindow>();
            // parameters must be the score (int), time (float), moves (int) and SuitCountMode, in
            // that order; each cast unboxes, so a boxed value of another type, such as a double
            // for the time, throws.
            window.CurrentScore = (int)parameters[0];
            window.CurrentTime = (float)parameters[1];
            window.CurrentMoves = (int)parameters[2];
            window.Prepare((SuitCountMode)parameters[3]);
            _uiManager.OpenWindow(window, false);
        }
        
        /// <summary>
        /// The answer comes from the alert's buttons; a tap beside the alert does not count.
        /// </summary>
        public void HandleShowAutocompletePrompt(Action<bool> done)
        {
            var alert = _uiManager.GetWindow<AlertWindow>();
            alert.Prepare(I2.Loc.ScriptLocalization.ALERT_TITLE, I2.Loc.LocalizationManager.GetTranslation("AUTOCOMPLETE_BODY"), string.Empty,
                I2.Loc.ScriptLocalization.YES_BUTTON, I2.Loc.ScriptLocalization.NO_BUTTON);
            alert.IsHandleFadeClick = false;
            // Each button reports its answer to done; assigning replaces any callbacks set earlier
            // on the shared alert.
            alert.OnOkButtonClicked = () => done(true);
            alert.OnCancelButtonClicked = () => done(false);
            _uiManager.OpenWindow(alert, false);
        }

        private void TestShowWinWindow()
        {
            var window = _uiManager.GetWindow<WinWindow>();
            window.CurrentScore = 12345;
            window.CurrentTime = 436;
            window.CurrentMoves = 242;
            window.Prepare(SuitCountMode.OneSuit);
            _uiManager.OpenWindow(window, false);
        }
        #endregion
        
        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            // The base handler always runs; if there is no _uiManager yet, nothing else happens.
            base.HandleOrientationChanged(orientation, screenSize);
            if (_uiManager == null)
            {
                return;
            }

            // The banner and labels are refreshed for the new size, and every layout group is
            // enabled so it rebuilds.
            ResizeBannerPlaceholder();
            HandleTimeMovesChanged();
            for (var i = 0; i < _layoutGroups.Length; i++)
            {
                _layoutGroups[i].enabled = true;
            }

            // Coroutines can't start on an inactive object, so the groups are switched off again
            // only when the window is active.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine(SwitchOffLayoutGroupsRoutine());
            }
            _buttonsLayoutGroup.spacing = orientation == Orientation.Landscape ? 
                _buttonsLayoutGroupLandscapeSpacing : _buttonsLayoutGroupPortraitSpacing;
        }

        public void HandleTimeMovesChanged()
        {
            // Shows or hides the time and moves panel to match the current setting.
            _labelsPanel.Active = GameSettings.IsTimeMovesOn;
        }

        /// <summary>
        /// Sets the padding of the first group for the current orientation, waits one frame so the
        /// enabled groups position their children, then disables them all so they stop
        /// recalculating while the positions they set remain.
        /// </summary>
        private System.Collections.IEnumerator SwitchOffLayoutGroupsRoutine()
        {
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
            for (var i = 0; i < _layoutGroups.Length; i++)
            {
                _layoutGroups[i].enabled = false;
            }
        }

        public void HandleExitClicked()
        {
            // Exit is ignored while dealing. A cross-promo on screen is dismissed instead;
            // otherwise a quit confirmation opens, and taps on its fade are counted.
            if (_gameState == GameState.Dealing)
            {
                return;
            }
            if (ServiceManager.CrossPromoController.IsOnScreen)
            {
                ServiceManager.CrossPromoController.HandleCancelClicked();
            }
            else
            {
                var alert = _uiManager.GetWindow<AlertWindow>();
                alert.Prepare(I2.Loc.ScriptLocalization.QUIT_TITLE, I2.Loc.ScriptLocalization.QUIT_BODY, string.Empty,
                    I2.Loc.ScriptLocalization.YES_BUTTON, I2.Loc.ScriptLocalization.NO_BUTTON);
                alert.IsHandleFadeClick = true;
                alert.OnOkButtonClicked = HandleExitOkClicked;
                _uiManager.OpenWindow(alert, false);
            }
            
        }
        
        private void HandleExitOkClicked()
        {
            // Ends the running process at once.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        public void OnSettingsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<SettingsWindow>(), false);
        }

        public void OnRemoveAdsButtonClicked()
        {
            _uiManager.OpenWindow(_uiManager.GetWindow<Klondike.UI.RemoveAdsWindow>(), false);
        }
        
        public void OnPlayButtonClicked()
        {
            // The pause window can't be opened while cards are being dealt.
            if (_gameState != GameState.Dealing)
            {
                _uiManager.OpenWindow(_uiManager.GetWindow<PauseWindow>(), false);
            }
        }
        
        public void OnHintButtonClicked()
        {
            // Hint, undo and redo are forwarded to the communicator; the results come back through
            // the HUD handlers.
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
            // Opens ServiceManager.ProfilePublisherPageUrl and logs a More_Games event.
            Application.OpenURL(ServiceManager.ProfilePublisherPageUrl);
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent
            {
                Category = "Info",
                Name = "More_Games"
            });
        }
    }
}
