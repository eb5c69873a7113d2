using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LanvaRa.Common;
using LanvaRa.Extensions;
using UnityEngine;

namespace LanvaRa.UI
{
    /// <summary>
    /// Represent window that display on Canvas
    /// </summary>
    public class UIWindow : MonoBehaviour
    {
        /// <summary>
        /// How to open window
        /// </summary>
        [SerializeField]
        private WindowMode _mode;

        /// <summary>
        /// Defines anchor boundary for open window
        /// </summary>
        [SerializeField]
        private ScreenEdge _edge;

        /// <summary>
        /// Defines behaviour and sprite for background image
        /// </summary>
        [SerializeField]
        protected UIFade _fade;

        /// <summary>
        /// Defines height of expandable gameplay panel
        /// </summary>
        [SerializeField]
        protected UIContentUpdater _contentUpdater;

        /// <summary>
        /// Defines should UIWindow use banner height for resize
        /// </summary>
        [SerializeField]
        protected bool _ignoreBanner;

        /// <summary>
        /// Can you close UIWindow by pressing read back button
        /// </summary>
        [SerializeField]
        private bool _isEscapable = true;

        [SerializeField]
        private bool _isCloseable = true;

        /// <summary>
        /// Should UIWindow use asymmetric safeArea for UIContentUpdater
        /// </summary>
        [SerializeField]
        private bool _ignoreSafeAreaByX = true;

        protected RectTransform _rectTransform;

        protected bool _isOpened;

        protected UIManagerNew _uiManager;

        private Tweener _showTweener;

        private Tweener _hideTweener;

        private Action _doneShowAction;

        private Action _doneHideAction;

        #region Properties

        /// <summary>
        /// Window mode
        /// </summary>
        public WindowMode Mode { get { return _mode; } }

        public Vector2 ScreenSize { get; private set; }

        /// <summary>
        /// Is window open
        /// </summary>
        public bool IsOpened { get { return _isOpened; } }

        public Orientation CurrentOrientation { get; private set; }

        public bool IsEscapable { get { return _isEscapable; } }

        public RectTransform ContentRectTransform
        {
            get { return (RectTransform)_contentUpdater.transform; }
        }

        #endregion

        /// <summary>
        /// Play open window animation. It will play animation for content and background image.
        /// </summary>
        /// <param name="done">Action that execute after open animation will be done</param>
        public virtual void Open(Action done)
        {
            // Opening twice is a no-op; without this guard a second call would restart the slide
            // and overwrite the pending done callback.
            if (_isOpened)
            {
                return;
            }

            if (_fade != null)
            {
                _fade.Activate(true, Constants.UI.WindowFade);
            }

            _isOpened = true;

            // A running hide tween is killed and its completion forced so its done callback still
            // fires and _isOpened is left consistent before the show tween starts.
            if (_hideTweener != null)
            {
                _hideTweener.Kill();
                // CompleteHideTween sets _isOpened back to false, so the window reports closed
                // while the show tween runs until the next Open or Close.
                CompleteHideTween();
            }

            _doneShowAction = done;

            // Anchored position zero is the on-screen rest position set up in Init;
            // SetUpdate(true) makes the slide run on unscaled time, so it still plays while
            // timeScale is zero.
            _showTweener = _rectTransform.DOAnchorPos(Vector2.zero, Constants.UI.WindowTime, false)
                .SetEase(Ease.OutQuad)
                .SetUpdate(true)
                .OnComplete(CompleteShowTween);

        }

        /// <summary>
        /// Closer window
        /// </summary>
        /// <param name="done">Action that execute after close animation will be done</param>
        public virtual void Close(Action done)
        {
            // Closing an already closed window is a no-op, so the done callback is never invoked
            // in that case.
            if (!_isOpened)
            {
                return;
            }

            if (_fade != null)
            {
                _fade.Activate(false, Constants.UI.WindowFade);
            }

            // The target is the off-screen point for the configured edge, computed from the
            // current rect size, so it follows the latest orientation resize.
            Vector2 to = _edge.OffScreenPointForEdge(_rectTransform.rect.size);

            // Killing the show tween and forcing its completion runs the open callback and
            // re-subscribes the fade click, which the next step undoes.
            if (_showTweener != null)
            {
                _showTweener.Kill();
                CompleteShowTween();
            }

            if (_fade != null)
            {
                // Fade clicks are detached at the start of closing and reattached only when a show
                // tween completes, so the background cannot trigger a second close mid-slide.
                _fade.OnClick -= HandleFadeClicked;
            }

            // A second Close while hiding replaces the running hide, so done runs once.
            if (_hideTweener != null)
            {
                _hideTweener.Kill();
            }

            _doneHideAction = done;

            _hideTweener = _rectTransform.DOAnchorPos(to, Constants.UI.WindowTime, false)
                .SetEase(Ease.InQuad)
                .SetUpdate(true)
                .OnComplete(CompleteHideTween);

        }

        /// <summary>
        /// Change ScreenEdge to ScreenEdge.Right
        /// </summary>
        public void SetMoveFromRight ()
        {
            _edge = ScreenEdge.Right;
            // Re-running the layout with the stored orientation and size applies the new edge's
            // anchor and inset immediately.
            HandleOrientationChanged(CurrentOrientation, ScreenSize);
        }

        /// <summary>
        /// Init class
        /// </summary>
        public void Init(UIManagerNew uiManager, Orientation orientation, Vector2 screenSize)
        {
            // Init must run before Open, Close or any orientation change, because those use
            // _rectTransform and _uiManager.
            _uiManager = uiManager;

            _rectTransform = GetComponent<RectTransform>();
            _rectTransform.anchoredPosition = Vector2.zero;
            _rectTransform.anchorMin = new Vector2(0, 0);
            _rectTransform.anchorMax = new Vector2(1, 1);
            // Stretch anchors plus a pivot on the chosen edge make the window fill its parent
            // while sliding in from that edge.
            _rectTransform.pivot = _edge.PivotForScreenEdge();

            _uiManager.OnOrientationChanged += HandleOrientationChanged;
            I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalizeCall;

            // The initial layout is applied here; before Init, HandleOrientationChanged returns
            // early because _uiManager is null.
            HandleOrientationChanged(orientation, screenSize);
        }


        protected virtual void Awake()
        {

        }

        protected virtual void Start()
        {

        }

        protected virtual void OnDestroy()
        {
            // Both subscriptions made in Init are removed; before Init there is no manager.
            I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalizeCall;
            if (_uiManager != null)
            {
                _uiManager.OnOrientationChanged -= HandleOrientationChanged;
            }
        }

        protected virtual void OnLocalizeCall()
        {
            
        }

        protected virtual void HandleFadeClicked()
        {
            _uiManager.CloseActiveWindow();
        }

        protected virtual void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            if (_uiManager == null)
            {
                return;
            }

            ScreenSize = screenSize;

            CurrentOrientation = orientation;

            var anchor = _edge.ScreenEdgeToRectTransformEdge();
            var size = _edge.SizeForEdge(screenSize);

            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, screenSize.x);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenSize.y);
            // A closed window is inset by minus its size, which parks it just off-screen at its
            // edge; open windows or banner-ignoring ones get inset zero.
            _rectTransform.SetInsetAndSizeFromParentEdge(anchor, (_isOpened == false && _ignoreBanner == false) ? -size : 0, size);

            var min = _uiManager.DzOffsetMinScaled;
            var max = _uiManager.DzOffsetMaxScaled;

            if (_ignoreSafeAreaByX)
            {
                // With this flag set, horizontal safe-area offsets are dropped so content spans
                // the full width.
                min.x = 0;
                max.x = 0;
            }

            // The banner height, including its separator, is reserved at the top unless the window
            // ignores the banner.
            var h = _ignoreBanner ? 0 : ServiceManager.BannerAdsController.BannerHeightScaledWithSeparator;

            // Offsets are negated because they are applied as offsetMax, e.g. max.y 40 plus banner
            // 50 gives a y of -90.
            var newDzOffsetMax = (max + Vector2.up * h) * -1;
            // Unlike newDzOffsetMax, this uses the unmodified safe-area max, so the expand limit
            // keeps any horizontal offset.
            var maxExpandHeight = (_uiManager.DzOffsetMaxScaled + Vector2.up * h) * -1;

            _contentUpdater.HandleChanges(min, newDzOffsetMax, screenSize.x, maxExpandHeight);
        }

        #region Private methods

        private IEnumerator MoveWindowRoutine(Action done)
        {
            _isOpened = true;

            // Waiting two frames lets layout settle before the slide starts.
            yield return null;
            yield return null;

            if (_hideTweener != null)
            {
                _hideTweener.Kill();
                CompleteHideTween();
            }

            _doneShowAction = done;

            _showTweener = _rectTransform.DOAnchorPos(Vector2.zero, Constants.UI.WindowTime, false)
                .SetEase(Ease.OutQuad)
                .SetUpdate(true)
                .OnComplete(CompleteShowTween);
        }

        private void CompleteHideTween()
        {
            // _isOpened flips to false only when hiding finishes, so Open is ignored while a close
            // is still animating.
            _isOpened = false;

            if (_doneHideAction != null)
            {
                _doneHideAction();
            }

            _hideTweener = null;
        }

        private void CompleteShowTween()
        {
            if (_fade != null)
            {
                // Background clicks are accepted only once the window is fully shown.
                _fade.OnClick += HandleFadeClicked;
            }

            if (_doneShowAction != null)
            {
                _doneShowAction();
            }

           _showTweener = null;
        }

        #endregion

    }
}
