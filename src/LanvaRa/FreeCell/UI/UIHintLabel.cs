/*
 * Shows localized hint messages on a TextMeshPro label with DOTween fades. ShowHintText picks a
 * localization term from the hint type, fills its placeholders with string.Format and fades the
 * text in. An unknown type fades the label out instead, and the fade-out's completion empties the
 * text. _fadeTweener holds the fade in progress, and StopFade kills it if it is still playing
 * before another fade starts.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using LanvaRa.Common;

namespace LanvaRa.FreeCell.UI
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class UIHintLabel : MonoBehaviour
    {
        private TextMeshProUGUI _hintText;
        private Tweener _fadeTweener;

        private bool _isFlashAnim = false;

        [SerializeField]
        private Localize _localize;

        private void Awake()
        {
            _hintText = GetComponent<TextMeshProUGUI>();
        }

        void Start()
        {
            // Alpha starts at 0 with the RGB kept, so the label stays invisible until the first
            // hint fades in.
            _hintText.color = new Color(_hintText.color.r, _hintText.color.g, _hintText.color.b, 0);
        }

        /// <summary>
        /// parameters[0] is the HintType; a move hint takes its number and the count of hints, the
        /// limit hint the longest run that can move, the empty free cells and the empty piles.
        /// </summary>
        public void ShowHintText(params object[] parameters)
        {
            _isFlashAnim = false;
            // Any coroutine running on this label is stopped before the new text is set.
            StopAllCoroutines();
            switch ((HintType)parameters[0])
            {
                case HintType.Move:
                    // For a move hint, parameters[1] and parameters[2] fill placeholders {0} and
                    // {1} of the translated text.
                    SetText("HINT_MOVE_TEXT", parameters[1], parameters[2]);
                    break;
                case HintType.Limit:
                    SetText("HINT_LIMIT_TEXT", parameters[1], parameters[2], parameters[3]);
                    break;
                case HintType.NoUsefulMoves:
                    SetText("HINT_NO_MOVES_TEXT");
                    break;
                // Any other hint type fades the label out and returns without FadeIn.
                default:
                    Clear();
                    return;
            }

            FadeIn();
        }

        private void SetText(string term, params object[] values)
        {
            _localize.SetTerm(term);
            // Forcing localization writes the new term's translation into the label now, so the
            // next line formats that text.
            _localize.OnLocalize(true);
            // Upper-casing happens before formatting, so the inserted values keep their case. A
            // placeholder index beyond the supplied values makes string.Format throw
            // FormatException.
            _hintText.text = string.Format(_hintText.text.ToUpper(), values);
        }

        private void Clear()
        {
            _isFlashAnim = false;
            StopAllCoroutines();
            FadeOut();
        }

        private void FadeIn()
        {
            StopFade();
            _fadeTweener = _hintText.DOFade(1, Constants.Animations.HintFadeDuration)
                .OnComplete(()=> _fadeTweener = null);
        }

        private void FadeOut()
        {
            StopFade();
            _fadeTweener = _hintText.DOFade(0, Constants.Animations.HintFadeDuration)
                .OnComplete(FadeComplete);
        }

        private void StopFade()
        {
            // Only a tween that is still playing is killed; the caller then overwrites the
            // reference.
            if (_fadeTweener!=null && ( _fadeTweener.IsPlaying()))
            {
                _fadeTweener.Kill();
                _fadeTweener = null;
            }
        }

        private void FadeComplete()
        {
            _fadeTweener = null;
            // The text is emptied after a fade-out unless _isFlashAnim is set.
            if (!_isFlashAnim)
            {
                _hintText.text = string.Empty;
            }
        }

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
    }
}
