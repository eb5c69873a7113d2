/*
 * Shows one gameplay hint at a time in a fading label, chosen by the HintType in parameters[0].
 * Each call stops running routines, fades the label in and sets its text. The text comes through
 * the Localize component when one is assigned, and otherwise from ScriptLocalization in upper
 * case. The tap-to-continue hint, and the no-moves hint when parameters[4] is true, start a loop
 * that fades the label out and in until the next call or Clear. Tap-to-continue moves the
 * background to a fixed spot and keeps it there on orientation change; the move, no-moves and draw
 * hints reset it to zero.
 */
namespace LanvaRa.Pyramid.UI
{
    using System.Collections;
    using LanvaRa.Common;
    using DG.Tweening;
    using I2.Loc;
    using TMPro;
    using UnityEngine;

    public class UIHintLabel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _hintText;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        private Tweener _fadeTweener;
        /// <summary>
        /// True while a flash loop runs; FadeComplete then keeps the text, so the label reappears
        /// with the same words.
        /// </summary>
        private bool _isFlashAnim;

        [SerializeField]
        private Localize _localize;

        [SerializeField]
        private RectTransform _background;

        [SerializeField]
        private Vector2 _winLabelBackPosition;

        private bool _isSetBackOnCenter;

        private void Start()
        {
            _canvasGroup.alpha = 0f;
        }

        public void ShowHintText(params object[] parameters)
        {
            _isFlashAnim = false;
            StopAllCoroutines();
            HintType hintType = (HintType)parameters[0];
            // Runs before the switch, so for Clear the fade-in starts and is at once replaced by
            // Clear's fade-out.
            FadeIn();

            switch (hintType)
            {
                case HintType.NoUsefulMoves:
                    _background.anchoredPosition = Vector2.zero;
                    _isSetBackOnCenter = false;
                    if (_localize != null)
                    {
                        _localize.SetTerm("HINT_NO_MOVES_TEXT");
                    }
                    else
                    {
                        _hintText.text = ScriptLocalization.HINT_NO_MOVES_TEXT.ToUpper();
                    }

                    // parameters[4] is read only when at least five values are passed, so a call
                    // with just the type does not flash.
                    if (parameters.Length > 4 && (bool)parameters[4] && !_isFlashAnim)
                    {
                        _isFlashAnim = true;
                        StartCoroutine(FlashRoutine());
                    }

                    break;
                case HintType.TapToContinue:
                    if (_localize != null)
                    {
                        _localize.SetTerm("HINT_TAP_TO_CONTINUE_TEXT");
                    }
                    else
                    {
                        _hintText.text = ScriptLocalization.HINT_TAP_TO_CONTINUE_TEXT.ToUpper();
                    }

                    SetBackgroundAtCenter();
                    _isFlashAnim = true;
                    StartCoroutine(FlashRoutine());
                    break;
                case HintType.Move:
                    _background.anchoredPosition = Vector2.zero;
                    _isSetBackOnCenter = false;
                    // Move needs source and target as boxed ints at indexes 1 and 2; they become
                    // the format's first and second arguments.
                    int from = (int)parameters[1];
                    int to = (int)parameters[2];

                    if (_localize != null)
                    {
                        _localize.SetTerm("HINT_MOVE_TEXT");
                        // Forces the Localize component to write the new term's text now, so the
                        // next line formats that text rather than the previous hint's.
                        _localize.OnLocalize(true);
                        _hintText.text = string.Format(_hintText.text.ToUpper(), from, to);
                    }
                    else
                    {
                        _hintText.text = string.Format(ScriptLocalization.HINT_MOVE_TEXT.ToUpper(), from, to);
                    }

                    break;
                case HintType.DrawDealer:
                    _background.anchoredPosition = Vector2.zero;
                    _isSetBackOnCenter = false;
                    if (_localize != null)
                    {
                        _localize.SetTerm("HINT_DRAW_A_CARD_TEXT");
                    }
                    else
                    {
                        _hintText.text = ScriptLocalization.HINT_DRAW_A_CARD_TEXT.ToUpper();
                    }
                    
                    break;
                case HintType.Clear:
                    Clear();
                    break;
            }
        }

        public void OnOrientationChanged()
        {
            if (_isSetBackOnCenter)
            {
                SetBackgroundAtCenter();
            }
        }

        /// <summary>
        /// Stopping routines ends any flash loop, and clearing _isFlashAnim first lets FadeComplete
        /// empty the text.
        /// </summary>
        private void Clear()
        {
            _isFlashAnim = false;
            StopAllCoroutines();
            FadeOut();
        }

        private void FadeIn()
        {
            StopFade();
            _fadeTweener = _canvasGroup.DOFade(1f, Constants.Animations.HintFadeDuration).OnComplete(() =>
			{
				_fadeTweener = null;
            });
        }

        private void FadeOut()
        {
            StopFade();
            _fadeTweener = _canvasGroup.DOFade(0f, Constants.Animations.HintFadeDuration).OnComplete(FadeComplete);
        }

        private void StopFade()
        {
            if (_fadeTweener != null && _fadeTweener.IsPlaying())
            {
                _fadeTweener.Kill();
                _fadeTweener = null;
            }
        }

        /// <summary>
        /// Runs at the end of every fade-out. Outside a flash loop the text is emptied so the
        /// hidden label keeps no old hint. The tweener reference is always dropped.
        /// </summary>
        private void FadeComplete()
        {
            if (!_isFlashAnim)
            {
                _hintText.text = string.Empty;
            }

            _fadeTweener = null;
        }

        /// <summary>
        /// Alternates without end: wait the show time, fade out, wait the hide time, fade in.
        /// StopAllCoroutines in ShowHintText or Clear ends it.
        /// </summary>
        private IEnumerator FlashRoutine()
        {
            bool isShow = true;
            while (true)
            {
                if (isShow)
                {
                    yield return new WaitForSeconds(Constants.Animations.HintFlashShowTextDuration);

                }
                else
                {
                    yield return new WaitForSeconds(Constants.Animations.HintFlashHideTextDuration);
                }
                
				if (isShow)
				{
                    FadeOut();
                }
                else
                {
                    FadeIn();
                }

                isShow = !isShow;

            }
        }

        private void SetBackgroundAtCenter()
        {
            _isSetBackOnCenter = true;
            Vector2 anchor = _winLabelBackPosition;
            // Keeps the configured y but sets x to minus this object's own anchored x, cancelling
            // its horizontal shift. For example, a label at x 120 puts the background at x -120.
            anchor.x = -GetComponent<RectTransform>().anchoredPosition.x;
            _background.anchoredPosition = anchor;
        }
    }
}
