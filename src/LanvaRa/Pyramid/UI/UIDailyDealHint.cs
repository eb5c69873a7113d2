/*
 * Shows a timed hint describing a daily deal: its mode, the stock runs where the mode has them,
 * and clear-all. It also shows an info icon that brings the hint back. ShowHintText with
 * parameters builds the text and starts a routine: the hint fades in, waits _showHintTime seconds,
 * then fades out, and the fade-out fades the info icon in. Null parameters hide both at once. The
 * back image takes raycasts only from FadeIn to FadeOut, and the background moves to last sibling
 * while shown and to first when hidden. All fades of the main group share one tweener, which is
 * stopped before each new fade.
 */
namespace LanvaRa.Pyramid.UI
{
    using System.Collections;
    using LanvaRa.Common;
    using DG.Tweening;
    using I2.Loc;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIDailyDealHint : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _hintLabel;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private float _showHintTime = 5f;

        private Tweener _fadeTweener;

        [SerializeField]
        private RectTransform _background;

        [SerializeField]
        private ContentSizeFitter _fitter;
        /// <summary>
        /// The last deal values are kept so SetUpText can rebuild the text when the language
        /// changes.
        /// </summary>
        private PyramidMode _pyramidMode;
        private int _stockRuns;
        private bool _clearAll;

        [SerializeField]
        private CanvasGroup _infoCanvasGroup;

        [SerializeField]
        private float _infoIconOffset = 40;

        [SerializeField]
        private Image _backImage;

        private void Start()
        {
            _canvasGroup.alpha = 0f;
            _infoCanvasGroup.alpha = 0f;
            _backImage.raycastTarget = false;
        }

        public void ShowHintText(params object[] parameters)
        {
            _infoCanvasGroup.alpha = 0f;

            // Expects mode, stock runs and clear-all at indexes 0 to 2. Fewer values throw, and so
            // does a value of another boxed type, for example a long for the stock runs.
            if (parameters != null)
            {
                _pyramidMode = (PyramidMode)parameters[0];
                _stockRuns = (int)parameters[1];
                _clearAll = (bool)parameters[2];
                SetUpText();
                // Stops any earlier show routine, so its pending FadeOut cannot cut the new hint
                // short.
                StopAllCoroutines();
                StartCoroutine(ShowHintRoutine());
            }
            else
            {
                StopAllCoroutines();
                StopFade();
                _canvasGroup.alpha = 0f;
                _infoCanvasGroup.alpha = 0f;
                _backImage.raycastTarget = false;
            }
        }

        public void OnInfoClick()
        {
            // Acts only when the icon is fully shown. The 0.999 threshold allows for float
            // rounding at the end of the tween, so taps during the icon's fade-in do nothing.
            if (_infoCanvasGroup.alpha >= 0.999f)
            {
                _infoCanvasGroup.DOFade(0f, Constants.Animations.HintFadeDuration);
                // Replays the hint with the text already set; the icon fades out while the hint
                // fades in.
                StartCoroutine(ShowHintRoutine());
            }
        }

        public void OnBackgroundClick()
        {
            // Stopping the timed routine first keeps it from starting a second FadeOut after this
            // early one.
            if (_canvasGroup.alpha >= 0.999f)
            {
                StopAllCoroutines();
                FadeOut();
            }
        }

        public void OnOrientationChanged()
        {
            // Puts the info icon _infoIconOffset in from this object's left inset, keeping its y.
            // For example, offset 40 with offsetMin.x 20 gives x 20. The background is then
            // stretched across the full width with zero offsets, and the fitter stops sizing it
            // horizontally.
            _infoCanvasGroup.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(_infoIconOffset - GetComponent<RectTransform>().offsetMin.x, _infoCanvasGroup.transform.GetComponent<RectTransform>().anchoredPosition.y);
            _fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            _background.anchorMin = new Vector2(0, _background.anchorMin.y);
            _background.anchorMax = new Vector2(1, _background.anchorMax.y);
            _background.offsetMin = Vector2.zero;
            _background.offsetMax = Vector2.zero;
        }

        public void OnLocalizationChanged()
        {
            SetUpText();
        }

        private void SetUpText()
        {
            // The Giza text has no stock-runs part. A mode outside these cases leaves the label
            // text unchanged.
            string yesOrNo = _clearAll ? ScriptLocalization.YES_BUTTON : ScriptLocalization.NO_BUTTON;

            switch (_pyramidMode)
            {
                case PyramidMode.Standart:
                    _hintLabel.text = ScriptLocalization.GAME_MODE_LABEL +
                        " " +
                        ScriptLocalization.STANDART_MODE +
                        ", " +
                        ScriptLocalization.STOCK_RUNS_LABEL + ": " + _stockRuns.ToString() +
                        ", " +
                        ScriptLocalization.CLEAR_ALL_MODE_LABEL + ": " + yesOrNo;
                    break;
                case PyramidMode.Giza:
                    _hintLabel.text = ScriptLocalization.GAME_MODE_LABEL +
                        " " +
                        ScriptLocalization.GIZA_MODE +
                        ", " +
                        ScriptLocalization.CLEAR_ALL_MODE_LABEL + ": " + yesOrNo;
                    break;
                case PyramidMode.Seven:
                    _hintLabel.text = ScriptLocalization.GAME_MODE_LABEL +
                        " " +
                        ScriptLocalization.SEVEN_MODE +
                        ", " +
                        ScriptLocalization.STOCK_RUNS_LABEL + ": " + _stockRuns.ToString() +
                        ", " +
                        ScriptLocalization.CLEAR_ALL_MODE_LABEL + ": " + yesOrNo;
                    break;
            }
        }

        private IEnumerator ShowHintRoutine()
        {
            FadeIn();
            yield return new WaitForSeconds(_showHintTime);
            FadeOut();
        }

        private void FadeIn()
        {
            _backImage.raycastTarget = true;
            // Last sibling draws on top of its siblings while shown; FadeOut moves the background
            // back to first.
            _background.SetAsLastSibling();
            StopFade();
            _fadeTweener = _canvasGroup.DOFade(1f, Constants.Animations.HintFadeDuration).OnComplete(() =>
            {
                _fadeTweener = null;
            });
        }

        private void FadeOut()
        {
            _backImage.raycastTarget = false;
            _background.SetAsFirstSibling();
            StopFade();
            _fadeTweener = _canvasGroup.DOFade(0f, Constants.Animations.HintFadeDuration).OnComplete(() =>
            {
                _fadeTweener = null;
            });
            // The icon fade is not held in _fadeTweener, so StopFade never stops it.
            _infoCanvasGroup.DOFade(1f, Constants.Animations.HintFadeDuration);
        }

        private void StopFade()
        {
            // Only a tween that is still playing is killed; a finished one has already cleared the
            // field in its OnComplete.
            if (_fadeTweener != null && _fadeTweener.IsPlaying())
            {
                _fadeTweener.Kill();
                _fadeTweener = null;
            }
        }
    }
}
