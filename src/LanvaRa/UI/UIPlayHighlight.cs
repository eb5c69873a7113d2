/*
 * A looping highlight that fades one image in while an optional root image fades out, then back,
 * until deactivated. Activate builds two endless yoyo sequences, and Deactivate kills them and
 * fades both images back to rest. Both share KillTweens, and _active stops repeated Activate calls
 * from restarting the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(Image))]
    public class UIPlayHighlight : MonoBehaviour
    {
        [SerializeField] private Image _rootImage;
        [SerializeField] private Image _image;
        [SerializeField] private float _fadeTime = 0.8f;
        [SerializeField] private float _fadeDuration = 0.1f;
        [SerializeField] private Ease _ease = Ease.Flash;
        [SerializeField] private float _scale = 1;
    
        private Sequence _tween;
        private Sequence _rootTween;
        private bool _active = false;

        private void Awake()
        {
            // Starts the highlight white and fully transparent, whatever color it was given.
            _image.color = new Color(1, 1, 1, 0);
        }

        public void Activate()
        {
            if (!_active)
            {
                KillTweens();

                _active = true;
                _tween = DOTween.Sequence();
                // The pauses on both sides hold each end of the pulse; yoyo plays the sequence
                // forward and then backward.
                _tween.AppendInterval(_fadeTime);
                _tween.Append(_image.DOFade(1, _fadeDuration).SetEase(_ease));
                if (_scale != 1)
                {
                    // Join runs the scale alongside the fade rather than after it.
                    _tween.Join(_image.transform.DOScale(new Vector3(_scale, _scale, 1), _fadeDuration));
                }
                _tween.AppendInterval(_fadeTime);
                // Example: with _fadeTime 0.8 and _fadeDuration 0.1, each forward pass takes 1.7
                // seconds.
                _tween.SetLoops(-1, LoopType.Yoyo);

                if (_rootImage != null)
                {
                    _rootTween = DOTween.Sequence();
                    _rootTween.AppendInterval(_fadeTime);
                    // The root image fades opposite to the highlight, with the same timing, so the
                    // two swap.
                    _rootTween.Append(_rootImage.DOFade(0, _fadeDuration).SetEase(_ease));
                    _rootTween.AppendInterval(_fadeTime);
                    _rootTween.SetLoops(-1, LoopType.Yoyo);
                }
            }
        }

        public void Deactivate()
        {
            KillTweens();

            _active = false;
            _tween = DOTween.Sequence();
            // Fades out over half of _fadeTime, starting from wherever the killed loop left alpha.
            _tween.Append(_image.DOFade(0, _fadeTime / 2));

            if (_rootImage != null)
            {
                _rootTween = DOTween.Sequence();
                _rootTween.Append(_rootImage.DOFade(1, _fadeTime / 2));
            }
        }

        private void KillTweens()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }
            if (_rootTween != null)
            {
                _rootTween.Kill();
            }
        }
    }
}
