/*
 * Holds FreeCell lifetime counters, totals and extremes in serialized private fields behind plain
 * get/set properties, and works out rates, averages and formatted strings from them each time they
 * are read. The setters store any value unchanged; FreeCellStatisticsManager decides what to
 * write, and it reads the extremes back through the getters, which is why it treats 0 there as no
 * win yet. The averages divide by wins alone, because only UpdateWin adds to the score, time and
 * move totals. The field initializers and Reset write the same values, so a new instance and a
 * reset one read alike.
 */
using System;
using UnityEngine;

namespace LanvaRa.FreeCell
{
    /// <summary>
    /// FreeCell lifetime records. Reset stores sentinels (int.MinValue, float.MaxValue,
    /// float.MinValue, int.MaxValue) so the first real value always replaces them; the getters show
    /// those sentinels as 0. The private field names are the keys ES3Type_Statistics saves under.
    /// </summary>
    [Serializable]
    public class Statistics
    {
        [SerializeField]
        private int _totalWins;
        [SerializeField]
        private int _totalWinsWithoutIndo;
        [SerializeField]
        private int _totalLosses;
        [SerializeField]
        private int _highScore = int.MinValue;
        [SerializeField]
        private int _totalScore;
        [SerializeField]
        private float _bestTime = float.MaxValue;
        [SerializeField]
        private float _totalTimePlayed;
        /// <summary>
        /// float.MinValue is the most negative finite float, not the smallest positive one, so any
        /// elapsed time, even 0, is above it.
        /// </summary>
        [SerializeField]
        private float _worstTime = float.MinValue;
        [SerializeField]
        private int _leastMoves = int.MaxValue;
        [SerializeField]
        private int _totalMoves;
        [SerializeField]
        private int _mostMoves = int.MinValue;
        [SerializeField]
        private int _streakCurrent;
        [SerializeField]
        private int _streakBest;
        [SerializeField]
        private bool _wonLastGame;

        public int TotalWins
        {
            get { return _totalWins; }
            set { _totalWins = value; }
        }

        public int TotalWinsWithoutUndo
        {
            get { return _totalWinsWithoutIndo; }
            set { _totalWinsWithoutIndo = value; }
        }

        public int TotalLosses
        {
            get { return _totalLosses; }
            set { _totalLosses = value; }
        }

        /// <summary>
        /// Win percentage from 0 to 100; 0 with no games played.
        /// </summary>
        public float Rate
        {
            get
            {
                if (_totalWins + _totalLosses > 0)
                {
                    // Multiplying by 100f first makes the division floating point: 3 wins and 1
                    // loss give 300 / 4 = 75, where int division alone would give 0.
                    return _totalWins * 100f / (_totalWins + _totalLosses);
                }
                return 0f;
            }
        }

        public string FormattedRate
        {
            // Rounds to two decimals with the current culture's decimal mark: a Rate of 66.666…
            // shows as 66.67%.
            get { return string.Format("{0:0.00}%", Rate); }
        }

        public int HighScore
        {
            // No int is below int.MinValue, so this test holds only for the sentinel itself.
            get { return _highScore <= int.MinValue ? 0 : _highScore; }
            set { _highScore = value; }
        }

        public int TotalScore
        {
            get { return _totalScore; }
            set { _totalScore = value; }
        }

        /// <summary>
        /// Averaged over wins, the only games that add to TotalScore.
        /// </summary>
        public int AverageScore
        {
            // Integer division drops the remainder: a TotalScore of 1005 over 2 wins gives 502.
            get { return _totalWins > 0 ? _totalScore / _totalWins : 0; }
        }

        /// <summary>
        /// 0 means no win recorded yet.
        /// </summary>
        public float BestTime
        {
            // Right after Reset this reads 0; after a first win in 93.5 seconds it reads 93.5.
            get { return _bestTime >= float.MaxValue ? 0f : _bestTime; }
            set { _bestTime = value; }
        }

        public string FormattedBestTime
        {
            get { return BestTime.GetFormattedTime(); }
        }

        public float TotalTimePlayed
        {
            get { return _totalTimePlayed; }
            set { _totalTimePlayed = value; }
        }

        public float AverageTime
        {
            // Float division keeps the fraction: 250 seconds over 3 wins gives about 83.33.
            get { return _totalWins > 0 ? _totalTimePlayed / _totalWins : 0f; }
        }

        public string FormattedAverageTime
        {
            get { return AverageTime.GetFormattedTime(); }
        }

        public float WorstTime
        {
            get { return _worstTime <= float.MinValue ? 0f : _worstTime; }
            set { _worstTime = value; }
        }

        public string FormattedWorstTime
        {
            get { return WorstTime.GetFormattedTime(); }
        }

        /// <summary>
        /// 0 means no win recorded yet.
        /// </summary>
        public int LeastMoves
        {
            get { return _leastMoves >= int.MaxValue ? 0 : _leastMoves; }
            set { _leastMoves = value; }
        }

        public int TotalMoves
        {
            get { return _totalMoves; }
            set { _totalMoves = value; }
        }

        public int AverageMoves
        {
            // Integer division, as in AverageScore: 250 moves over 3 wins gives 83.
            get { return _totalWins > 0 ? _totalMoves / _totalWins : 0; }
        }

        public int MostMoves
        {
            get { return _mostMoves <= int.MinValue ? 0 : _mostMoves; }
            set { _mostMoves = value; }
        }

        public int StreakCurrent
        {
            get { return _streakCurrent; }
            set { _streakCurrent = value; }
        }

        public int StreakBest
        {
            get { return _streakBest; }
            set { _streakBest = value; }
        }

        public bool WonLastGame
        {
            get { return _wonLastGame; }
            set { _wonLastGame = value; }
        }

        /// <summary>
        /// Afterwards every getter reads 0 or false, and FormattedRate shows 0.00 followed by a
        /// percent sign. Unlike a loss, this also zeroes StreakBest.
        /// </summary>
        public void Reset()
        {
            _totalWins = 0;
            _totalWinsWithoutIndo = 0;
            _totalLosses = 0;
            _highScore = int.MinValue;
            _totalScore = 0;
            _bestTime = float.MaxValue;
            _totalTimePlayed = 0f;
            _worstTime = float.MinValue;
            _leastMoves = int.MaxValue;
            _totalMoves = 0;
            _mostMoves = int.MinValue;
            _streakCurrent = 0;
            _streakBest = 0;
            _wonLastGame = false;
        }
    }
}
