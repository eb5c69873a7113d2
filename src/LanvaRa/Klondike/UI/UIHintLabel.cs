/*
 * Shows localized hints in a TextMeshPro label using DOTween fades. ShowHintText resets any
 * flashing, sets the I2 localization term for the hint type and fades the text in, while the Clear
 * hint fades it out. For tap-to-continue, a coroutine alternates fade-outs and fade-ins until the
 * next ShowHintText or Clear stops all coroutines. _isFlashAnim decides whether a finished
 * fade-out empties the text, so flashing keeps the text between pulses.
 */
namespace LanvaRa.Klondike.UI
{
    using System.Collections;

    using DG.Tweening;

    using LanvaRa.Common;

    using I2.Loc;

    using TMPro;

    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(TextMeshProUGUI))]
    public class UIHintLabel : MonoBehaviour
    {
        private TextMeshProUGUI _hintText;

        private Tweener _fadeTweener;

        private bool _isFlashAnim;

        [SerializeField]
        private Localize _localize;

        private void Awake()
        {
            this._hintText = this.GetComponent<TextMeshProUGUI>();
        }

        private void Start()
        {
            // The label starts fully transparent, with its color kept, so nothing shows before the
            // first hint fades in.
            this._hintText.color = new Color(this._hintText.color.r, this._hintText.color.g, this._hintText.color.b, 0f);
        }

        public void ShowHintText(params object[] parameters)
        {
            // parameters[0] picks the hint; a move hint adds its number and the count.
            HintType hintType = (HintType)parameters[0];
            // Stopping the flash first means a new hint never keeps pulsing from an earlier
            // tap-to-continue.
            this._isFlashAnim = false;
            this.StopAllCoroutines();
            switch (hintType)
            {
                case HintType.Clear:
                    this.Clear();
                    return;
                case HintType.Move:
                    this._localize.SetTerm("HINT_MOVE_TEXT");
                    // Forces the term to apply now so the label holds the localized template. That
                    // template is uppercased and used as the format string for parameters[1] and
                    // parameters[2].
                    this._localize.OnLocalize(true);
                    this._hintText.text = string.Format(this._hintText.text.ToUpper(), parameters[1], parameters[2]);
                    break;
                case HintType.DrawDealer:
                    this._localize.SetTerm("HINT_DRAW_A_CARD_TEXT");
                    break;
                case HintType.TapToContinue:
                    this._localize.SetTerm("HINT_TAP_TO_CONTINUE_TEXT");
                    this._isFlashAnim = true;
                    this.StartCoroutine(this.FlashRoutine());
                    break;
                // Any other hint type shows the no-moves text.
                default:
                    this._localize.SetTerm("HINT_NO_MOVES_TEXT");
                    break;
            }

            this.FadeIn();
        }

        private void Clear()
        {
            this._isFlashAnim = false;
            this.StopAllCoroutines();
            this.FadeOut();
        }

        private void FadeIn()
        {
            this.StopFade();
            this._fadeTweener = this._hintText.DOFade(1, Constants.Animations.HintFadeDuration);
        }

        private void FadeOut()
        {
            this.StopFade();
            // The text is emptied only after the fade finishes, and only when no flash is running.
            this._fadeTweener = this._hintText.DOFade(0, Constants.Animations.HintFadeDuration).OnComplete(this.FadeComplete);
        }

        private void StopFade()
        {
            // Only a running tween is killed, and the new fade then starts from the current alpha.
            if (this._fadeTweener != null && this._fadeTweener.IsPlaying())
            {
                this._fadeTweener.Kill();
            }
        }

        private void FadeComplete()
        {
            if (!this._isFlashAnim)
            {
                this._hintText.text = string.Empty;
            }
        }

        private IEnumerator FlashRoutine()
        {
            var isShow = true;
            while (true)
            {
                if (isShow)
                {
                    // Each phase waits before switching: the text stays visible for the show
                    // duration and then fades out, then stays hidden for the hide duration and
                    // fades back in.
                    yield return new WaitForSeconds(Constants.Animations.HintFlashShowTextDuration);
                }
                else
                {
                    yield return new WaitForSeconds(Constants.Animations.HintFlashHideTextDuration);
                }

                if (isShow)
                {
                    this.FadeOut();
                }
                else
                {
                    this.FadeIn();
                }

                isShow = !isShow;
            }
        }
    }
}
