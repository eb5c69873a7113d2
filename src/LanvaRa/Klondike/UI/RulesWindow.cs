/*
 * Scrollable rules text. Its content height is recomputed over several frames after opening and
 * after each orientation change, and the scroll position is kept. OnCloseWindow lets whoever
 * opened the rules react, but it runs only from the Done button; Close clears it whichever way the
 * window shuts.
 */
using LanvaRa.Common;
using LanvaRa.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Klondike.UI
{
    class RulesWindow : UIWindow
    {
        [SerializeField] private ContentSizeFitter _sizeFitter;
        [SerializeField] private RectTransform _textRect;
        [SerializeField] private RectTransform _textParentRect;
        [SerializeField] private RectTransform _contextRect;
        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private float _downOffset = 200f;

        public Action OnCloseWindow { get; set; }

        public override void Open(Action done)
        {
            base.Open(done);
            StartCoroutine(UpdateSizeFitter());
        }

        public override void Close(Action done)
        {
            // Whoever opened the rules is done with them, however they close (Done or the back
            // key).
            OnCloseWindow = null;
            base.Close(done);
        }

        private IEnumerator UpdateSizeFitter()
        {
            // The scroll position is saved so the rebuild below does not move the view.
            float pos = _scrollRect.verticalNormalizedPosition;
            yield return new WaitForEndOfFrame();

            // Turning the fitter off for a frame and back on forces it to measure the text again.
            _sizeFitter.enabled = false;
            yield return new WaitForEndOfFrame();

            _sizeFitter.enabled = true;
            yield return new WaitForEndOfFrame();

            // The text's parent takes the text's newly fitted height.
            _textParentRect.sizeDelta = new Vector2(_textParentRect.sizeDelta.x, _textRect.sizeDelta.y);

            // The content height is the sum of its direct children's heights plus _downOffset.
            // Example: children of 400 and 600 with the default offset of 200 give 1200.
            float contextHeight = 0f;
            for (int i = 0; i < _contextRect.childCount; i++)
            {
                contextHeight += ((RectTransform)_contextRect.GetChild(i)).sizeDelta.y;
            }
            _contextRect.sizeDelta = new Vector2(_contextRect.sizeDelta.x, contextHeight + _downOffset);

            // One frame later the scroll rect and scrollbar are laid out again, the saved position
            // is restored and the layout is rebuilt at once.
            yield return new WaitForEndOfFrame();
            _scrollRect.SetLayoutHorizontal();
            _scrollRect.SetLayoutVertical();
            _scrollBar.GraphicUpdateComplete();

            _scrollRect.verticalNormalizedPosition = pos;
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)_scrollRect.transform);

            _scrollBar.size = 0.3f;
        }

        protected override void HandleOrientationChanged(Orientation orientation, Vector2 screenSize)
        {
            base.HandleOrientationChanged(orientation, screenSize);
            // Coroutines cannot start on an inactive object, so the rebuild runs only while the
            // window is shown.
            if (gameObject.activeSelf)
                StartCoroutine(UpdateSizeFitter());
        }

        public void OnDoneButtonClicked()
        {
            // The callback runs at most once, because it is cleared here and again in Close.
            if (OnCloseWindow != null)
            {
                OnCloseWindow();
            }

            OnCloseWindow = null;
            _uiManager.CloseActiveWindow();
        }
    }
}
