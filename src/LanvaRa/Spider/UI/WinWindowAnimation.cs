/*
 * Plays the win-screen entrance with DOTween. Awake records the resting local positions of the
 * three stars. Play first puts every element in its start state: transparent, enlarged, and with
 * the stars pushed down. It then starts six independent sequences that bring the elements back to
 * their resting values. All the sequences start together, and their staggered intervals set the
 * order: buttons, strips and grid, labels, the big star, and finally the two small stars, which
 * end about 1.2 seconds in.
 */
using DG.Tweening;
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider.UI
{
    public class WinWindowAnimation : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI _congratulationsLabel;
        [SerializeField]
        TextMeshProUGUI _suitsModeLabel;
        [SerializeField]
        CanvasGroup _grid;
        [SerializeField]
        Transform _strip;
        [SerializeField]
        Image _stripLeft;
        [SerializeField]
        Image _stripRight;
        [SerializeField]
        Image _bigStar;
        [SerializeField]
        Image _smallStarLeft;
        [SerializeField]
        Image _smallStarRight;
        [SerializeField]
        Image _frame;
        [SerializeField]
        CanvasGroup _buttonsBar;

        /// <summary>
        /// Resting positions that the stars tween back to. They are recorded in Awake, before
        /// SetStartAnimParam moves the stars away.
        /// </summary>
        Vector3 _bigStarStartPos;
        Vector3 _smallStarLeftStartPos;
        Vector3 _smallStarRightStartPos;

        private void Awake()
        {
            _bigStarStartPos = _bigStar.transform.localPosition;
            _smallStarLeftStartPos = _smallStarLeft.transform.localPosition;
            _smallStarRightStartPos = _smallStarRight.transform.localPosition;
        }

        public void Play()
        {
            SetStartAnimParam();
            ShowWinAnim();
        }

        /// <summary>
        /// Must run before the tweens start, because every tween animates from these values to the
        /// resting ones.
        /// </summary>
        private void SetStartAnimParam()
        {
            // The two labels keep their RGB and only their alpha is set to 0. The images are set
            // to white with alpha 0.
            _congratulationsLabel.color = new Color(_congratulationsLabel.color.r, _congratulationsLabel.color.g, _congratulationsLabel.color.b, 0);
            _suitsModeLabel.color = new Color(_suitsModeLabel.color.r, _suitsModeLabel.color.g, _suitsModeLabel.color.b, 0);
            _grid.alpha = 0;

            _stripLeft.color = new Color(1, 1, 1, 0);
            _stripRight.color = new Color(1, 1, 1, 0);
            _bigStar.color = new Color(1, 1, 1, 0);
            _smallStarLeft.color = new Color(1, 1, 1, 0);
            _smallStarRight.color = new Color(1, 1, 1, 0);
            _frame.color = new Color(1, 1, 1, 0);
            _buttonsBar.alpha = 0;

            _congratulationsLabel.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            _suitsModeLabel.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            _strip.localScale = Vector3Consts.One;
            _bigStar.transform.localScale = new Vector3(4.2f, 4.2f, 1);
            _smallStarLeft.transform.localScale = new Vector3(3.6f, 3.6f, 1);
            _smallStarRight.transform.localScale = new Vector3(3.6f, 3.6f, 1);

            // These positions are absolute, not offsets from each star's resting position. All
            // three stars start 450 units below their parent's local origin.
            _bigStar.transform.localPosition = Vector3.down * 450;
            _smallStarLeft.transform.localPosition = Vector3.down * 450;
            _smallStarRight.transform.localPosition = Vector3.down * 450;
        }

        private void ShowWinAnim()
        {
            AudioPlayer.PlaySound("Victory");
            // The frame fades in over the first 0.3 seconds, outside any sequence.
            _frame.DOFade(1, 0.3f);

            var bigStarSeq = DOTween.Sequence();
            // The big star waits 0.56 seconds, then grows from 4.2 to 1, fades in and moves home
            // over 0.43 seconds (ending at 0.99). It then pops to 1.1 and back, finishing at 1.11
            // seconds.
            bigStarSeq.AppendInterval(0.56f);
            var starDuration = 0.43f;
            bigStarSeq.Append(_bigStar.transform.DOScale(1f, starDuration).SetEase(Ease.OutSine));
            bigStarSeq.Join(_bigStar.DOFade(1f, starDuration).SetEase(Ease.Linear));
            bigStarSeq.Join(_bigStar.transform.DOLocalMove(_bigStarStartPos, starDuration).SetEase(Ease.OutSine));
            bigStarSeq.Append(_bigStar.transform.DOScale(1.1f, 0.06f).SetEase(Ease.Linear));
            bigStarSeq.Append(_bigStar.transform.DOScale(1, 0.06f).SetEase(Ease.Linear));

            var smallStarLeftSeq = DOTween.Sequence();
            starDuration = 0.38f;
            // The small stars start 0.70 seconds in, move home by 1.08 seconds, and finish their
            // pop at 1.20 seconds.
            smallStarLeftSeq.AppendInterval(0.70f);
            smallStarLeftSeq.Append(_smallStarLeft.transform.DOScale(1f, starDuration).SetEase(Ease.OutSine));
            smallStarLeftSeq.Join(_smallStarLeft.DOFade(1f, starDuration).SetEase(Ease.Linear));
            smallStarLeftSeq.Join(_smallStarLeft.transform.DOLocalMove(_smallStarLeftStartPos, starDuration).SetEase(Ease.OutSine));
            smallStarLeftSeq.Append(_smallStarLeft.transform.DOScale(1.1f, 0.06f).SetEase(Ease.Linear));
            smallStarLeftSeq.Append(_smallStarLeft.transform.DOScale(1, 0.06f).SetEase(Ease.Linear));


            var smallStarRightSeq = DOTween.Sequence();
            starDuration = 0.38f;
            smallStarRightSeq.AppendInterval(0.70f);
            smallStarRightSeq.Append(_smallStarRight.transform.DOScale(1f, starDuration).SetEase(Ease.OutSine));
            smallStarRightSeq.Join(_smallStarRight.DOFade(1f, starDuration).SetEase(Ease.Linear));
            smallStarRightSeq.Join(_smallStarRight.transform.DOLocalMove(_smallStarRightStartPos, starDuration).SetEase(Ease.OutSine));
            smallStarRightSeq.Append(_smallStarRight.transform.DOScale(1.1f, 0.06f).SetEase(Ease.Linear));
            smallStarRightSeq.Append(_smallStarRight.transform.DOScale(1, 0.06f).SetEase(Ease.Linear));


            var stripSeq = DOTween.Sequence();
            // The left strip and the grid fade in from 0.26 to 0.56 seconds, while the strip
            // scales up to 1.1 by 0.39 seconds.
            stripSeq.AppendInterval(0.26f);
            stripSeq.Append(_stripLeft.DOFade(1f, 0.3f).SetEase(Ease.Linear));
            stripSeq.Join(_grid.DOFade(1f, 0.3f).SetEase(Ease.Linear));
            stripSeq.Join(_strip.DOScale(1.1f, 0.13f).SetEase(Ease.Linear));
            // An appended step begins when the previous group ends, here at 0.56 seconds. The
            // strip then settles back to 1 as both labels fade in and shrink from 1.3 to 1,
            // finishing at 0.76 seconds.
            stripSeq.Append(_strip.DOScale(1, 0.13f).SetEase(Ease.Linear));
            stripSeq.Join(_congratulationsLabel.DOFade(1f, 0.2f));
            stripSeq.Join(_suitsModeLabel.DOFade(1f, 0.2f));
            stripSeq.Join(_congratulationsLabel.transform.DOScale(1, 0.2f));
            stripSeq.Join(_suitsModeLabel.transform.DOScale(1, 0.2f));

            var reverseStipSeq = DOTween.Sequence();
            reverseStipSeq.AppendInterval(0.26f);
            // The right strip fades in over the same 0.26 to 0.56 second window as the left strip.
            reverseStipSeq.Append(_stripRight.DOFade(1f, 0.3f).SetEase(Ease.Linear));

            var btnSeq = DOTween.Sequence();
            btnSeq.AppendInterval(0.2f);
            // The buttons bar is the first element to appear, fading in from 0.2 to 0.5 seconds.
            btnSeq.Append(_buttonsBar.DOFade(1f, 0.3f).SetEase(Ease.Linear));
        }

        

    }
}
