/*
 * Shows the game rules in two scrollable tabs, how-to-play and scoring, by activating one scroll
 * view and deactivating the other. Each opening resets to the how-to-play tab and resets both
 * scrollbars. It then starts a coroutine that recomputes the text and container heights over
 * several frames; an orientation change reruns that coroutine while the window is active.
 * OnCloseWindow lets the opener run code when Done is pressed, and it is cleared on every close.
 */
using System;
using System.Collections;
using LanvaRa.Common;
using LanvaRa.Klondike.UI;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider.UI
{
    public class RulesWindow : UIWindow
    {
        #region Variables
        
        [SerializeField] private ContentSizeFitter _sizeFitter;
        [SerializeField] private RectTransform _textRect;
        [SerializeField] private RectTransform _textParentRect;
        [SerializeField] private RectTransform _contextRect;
        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private ScrollRect _howToPlayScrollRect;
        [SerializeField] private ScrollRect _scoringScrollRect;
        [SerializeField] private Scrollbar _scoringScrollBar;
        [SerializeField] private Toggle _howToPlayToggle;
        [SerializeField] private UIButton _removeAdsButton;
        
        /// <summary>
        /// Extra height added below the summed child heights of the context container.
        /// </summary>
        [SerializeField] private float _downOffset = 200f;

        public Action OnCloseWindow;

        #endregion


        #region UnityMethods

        protected override void Start()
        {
            base.Start();
            // The ad-removal button is shown only for a free profile.
            _removeAdsButton.Active = ServiceManager.ProfileMonetization == Monetization.Free;
        }

        public override void Open(Action done)
        {
            base.Open(done);
            _howToPlayToggle.isOn = true;
            _howToPlayScrollRect.gameObject.SetActive(true);
            _scoringScrollRect.gameObject.SetActive(false);
            // Both scrollbars are reset with the tab, so every opening starts from the same scroll
            // state.
            _scrollBar.value = 1;
            _scoringScrollBar.value = 1;
            StartCoroutine(UpdateSizeFitter());
        }

        public override void Close(Action done)
        {
            // Whoever opened the rules is done with them, however they close (Done or the back
            // key).
            OnCloseWindow = null;
            base.Close(done);
        }

        /// <summary>
        /// Re-enables the content size fitter over several frames so the layout is recalculated.
        /// </summary>
        private IEnumerator UpdateSizeFitter()
        {
            // The position is captured before the layout changes and restored at the end, so a
            // rerun after rotation keeps the reader's place.
            float pos = _howToPlayScrollRect.verticalNormalizedPosition;
            yield return new WaitForEndOfFrame();
            // Switching the fitter off and on across frame ends makes it size the text again; the
            // heights read below depend on this.
            _sizeFitter.enabled = false;
            yield return new WaitForEndOfFrame();
            _sizeFitter.enabled = true;
            yield return new WaitForEndOfFrame();
            
            // The parent takes the text's new height and keeps its own width.
            _textParentRect.sizeDelta = new Vector2(_textParentRect.sizeDelta.x, _textRect.sizeDelta.y);
            
            float contextHeight = 0;

            // Every child must have a RectTransform, or the cast throws. Example: children 400 and
            // 650 high with the default offset give 400 + 650 + 200 = 1250.
            for (int i = 0; i < _contextRect.childCount; i++)
            {
                contextHeight += ((RectTransform) _contextRect.GetChild(i)).sizeDelta.y;
            }
            _contextRect.sizeDelta = new Vector2(_contextRect.sizeDelta.x, contextHeight + _downOffset);
            
            yield return new WaitForEndOfFrame();
            // One frame later, the scroll rect lays out against the new content size, the saved
            // position is reapplied and the rebuild forces it through at once.
            _howToPlayScrollRect.SetLayoutHorizontal();
            _howToPlayScrollRect.SetLayoutVertical();
            _scrollBar.GraphicUpdateComplete();
            _howToPlayScrollRect.verticalNormalizedPosition = pos;
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform) _howToPlayScrollRect.transform);
            // The handle size is set last, after the rebuild.
            _scrollBar.size = 0.3f;
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);

            // Unity cannot start a coroutine on an inactive object, so the rerun is skipped while
            // the window is hidden; the next Open runs it anyway.
            if (gameObject.activeSelf)
            {
                StartCoroutine(UpdateSizeFitter());
            }
        }

        public void OnDoneButtonClicked()
        {
            // The callback runs before closing; it is nulled here and again in Close, so it fires
            // at most once.
            OnCloseWindow?.Invoke();
            OnCloseWindow = null;
            _uiManager.CloseActiveWindow();
        }

        public void OnHowToPlayButtonClicked()
        {
            _howToPlayScrollRect.gameObject.SetActive(true);
            _scoringScrollRect.gameObject.SetActive(false);
        }


        public void OnScoringButtonClicked()
        {
            _howToPlayScrollRect.gameObject.SetActive(false);
            _scoringScrollRect.gameObject.SetActive(true);
        }
        
        public void OnRemoveAdsButtonClicked()
        {
            // Opens the ad-removal window over the rules through the UI manager.
            _uiManager.OpenWindow(_uiManager.GetWindow<RemoveAdsWindow>(), false);
        }

        #endregion
    }
}
