using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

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
            // The label starts fully transparent and is shown only by a fade.
            _hintText.color = new Color(_hintText.color.r, _hintText.color.g, _hintText.color.b, 0);
        }

        public void ShowHintText(params object[] parameters)
        {
        }

        private void Clear()
        {
            _isFlashAnim = false;
            // Stopping coroutines ends any flash loop before the final fade-out.
            StopAllCoroutines();
            FadeOut();
        }

        private void FadeIn()
        {
            StopFade();
            _fadeTweener = _hintText.DOFade(1, 0.2f)
                .OnComplete(()=> _fadeTweener = null);
        }

        private void FadeOut()
        {
            StopFade();
            _fadeTweener = _hintText.DOFade(0, 0.2f)
                .OnComplete(FadeComplete);
        }

        private void StopFade()
        {
            // Only a playing tween is killed; a finished tween has already cleared itself in its
            // completion callback.
            if (_fadeTweener!=null && ( _fadeTweener.IsPlaying()))
            {
                _fadeTweener.Kill();
                _fadeTweener = null;
            }
        }

        private void FadeComplete()
        {
            _fadeTweener = null;
            // During flashing the text stays so it can fade back in; otherwise it is cleared once
            // invisible.
            if (!_isFlashAnim)
            {
                _hintText.text = string.Empty;
            }
        }

        /// <summary>
        /// Loops until stopped: visible for 1 second, then hidden for 0.4 seconds, each change
        /// using a 0.2 second fade.
        /// </summary>
        private IEnumerator FlashRoutine()
        {
            bool isShow = true;

            while (true)
            {
                if (isShow)
                {
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    yield return new WaitForSeconds(0.4f);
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
