/*
 * Base for UI pieces that fade a CanvasGroup in and out and slide their RectTransform with
 * DOTween. FadeIn and FadeOut share one stored sequence: each kills the running one, then either
 * sets the end state at once when the object is inactive or tweens alpha and sets interactable and
 * blocksRaycasts when the fade ends. The RectTransform and CanvasGroup are fetched lazily by Init,
 * so a fade can be called on an object whose Awake has not run yet.
 */
using UnityEngine;
using DG.Tweening;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIElement : MonoBehaviour
    {
        protected RectTransform _rectTransform;
        protected CanvasGroup _group;
        /// <summary>
        /// Guards Init so components are fetched once, whether from Awake or from a fade called
        /// first.
        /// </summary>
        private bool _isInit;
        /// <summary>
        /// Only fades are stored here; the moves use their own sequences, so a fade never cancels a
        /// move.
        /// </summary>
        private Sequence _sequence;

        public float XPosition => _rectTransform.anchoredPosition.x;

        protected virtual void Awake()
        {
            Init();
        }

        public void FadeOut(float delay = 0)
        {
            if (_sequence != null)
            {
                // Killing leaves alpha where it stopped, so a new fade starts from the current
                // value.
                _sequence.Kill();
            }
            if (!gameObject.activeSelf)
            {
                // Awake runs only when an object first becomes active, so an inactive object may
                // not have its components yet.
                Init();

                _group.alpha = 0;
                _group.interactable = false;
                _group.blocksRaycasts = false;
            }
            else
            {
                _sequence = DOTween.Sequence();
                _sequence.PrependInterval(delay);
                // Interactable and raycasts stay on during the fade and are switched off only once
                // alpha reaches 0.
                _sequence.Append(_group.DOFade(0, Constants.UI.FadeTime));
                _sequence.AppendCallback(() =>
                {
                    _group.interactable = false;
                    _group.blocksRaycasts = false;
                });
            }
        }

        public void FadeIn(float delay = 0)
        {
            if (_sequence != null)
            {
                _sequence.Kill();
            }
            if (!gameObject.activeSelf)
            {
                Init();

                _group.alpha = 1;
                _group.interactable = true;
                _group.blocksRaycasts = true;
            }
            else
            {
                _sequence = DOTween.Sequence();
                _sequence.PrependInterval(delay);
                // Interactable and raycasts are switched on only after alpha reaches 1.
                _sequence.Append(_group.DOFade(1, Constants.UI.FadeTime));
                _sequence.AppendCallback(() =>
                {
                    _group.interactable = true;
                    _group.blocksRaycasts = true;
                });
            }
            
        }

        public void MoveToX(float x, float delay = 0)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.PrependInterval(delay);
            // A fixed 0.25 second move that nothing stores, so a second call overlaps the first
            // rather than replacing it.
            sequence.Append(_rectTransform.DOAnchorPosX(x, 0.25f));
        }

        public bool Interactable
        {
            get
            {
                // Changes only the interactable flag; alpha and blocksRaycasts stay as they are.
                return _group.interactable;
            }
            set
            {
                _group.interactable = value;
            }
        }

        public bool Active
        {
            get { return gameObject.activeSelf;  }
            set
            {
                    gameObject.SetActive(value);
            }
        }

        public void MoveToY(float y, float delay = 0)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.PrependInterval(delay);
            sequence.Append(_rectTransform.DOAnchorPosY(y, 0.25f));
        }

        private void Init()
        {
            if (!_isInit)
            {
                _isInit = true;
                _rectTransform = GetComponent<RectTransform>();
                _group = GetComponent<CanvasGroup>();
            }
        }
    }
}
