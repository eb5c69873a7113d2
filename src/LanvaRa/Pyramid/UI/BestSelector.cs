/*
 * Highlights the winner of each of three stat pairs: score (higher is better) and time and moves
 * (lower is better). When the current value matches or beats the best, the current label gets
 * bestColor, the best label gets scoreColor, and that row's background slides to x = 0. Otherwise
 * the colors swap and the background moves to _bestBackOffset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid.UI
{
    class BestSelector : MonoBehaviour
    {

        [SerializeField] private RectTransform _bestScoreBack;
        [SerializeField] private RectTransform _bestTimeBack;
        [SerializeField] private RectTransform _bestMovesBack;
        /// <summary>
        /// Horizontal anchored position of a row's background when the best value, not the current
        /// one, wins.
        /// </summary>
        [SerializeField] private float _bestBackOffset = 231f;

        /// <summary>
        /// scores must hold at least three labels, in the order score, time, moves. Ties go to the
        /// current result; for example curTime 95 against bestTime 95 highlights scores[1] and
        /// moves _bestTimeBack to x = 0.
        /// </summary>
        public void Select(int curScore, int bestScore, float curTime, float bestTime, int curMoves, int bestMoves, TextMeshProUGUI[] scores, Color scoreColor, Color bestColor, TextMeshProUGUI bestScoreLabel, TextMeshProUGUI bestTimeLabel, TextMeshProUGUI bestMovesLabel)
        {
            if (curScore >= bestScore)
            {
                scores[0].color = bestColor;
                bestScoreLabel.color = scoreColor;
                _bestScoreBack.anchoredPosition = new Vector2(0f, _bestScoreBack.anchoredPosition.y);
            }
            else
            {
                scores[0].color = scoreColor;
                bestScoreLabel.color = bestColor;
                _bestScoreBack.anchoredPosition = new Vector2(_bestBackOffset, _bestScoreBack.anchoredPosition.y);
            }

            if (curTime <= bestTime)
            {
                scores[1].color = bestColor;
                bestTimeLabel.color = scoreColor;
                _bestTimeBack.anchoredPosition = new Vector2(0f, _bestTimeBack.anchoredPosition.y);
            }
            else
            {
                scores[1].color = scoreColor;
                bestTimeLabel.color = bestColor;
                _bestTimeBack.anchoredPosition = new Vector2(_bestBackOffset, _bestTimeBack.anchoredPosition.y);
            }

            if (curMoves <= bestMoves)
            {
                scores[2].color = bestColor;
                bestMovesLabel.color = scoreColor;
                _bestMovesBack.anchoredPosition = new Vector2(0f, _bestMovesBack.anchoredPosition.y);
            }
            else
            {
                scores[2].color = scoreColor;
                bestMovesLabel.color = bestColor;
                _bestMovesBack.anchoredPosition = new Vector2(_bestBackOffset, _bestMovesBack.anchoredPosition.y);
            }
        }

    }
}
