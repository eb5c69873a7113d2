using LanvaRa.Common;
using System;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    /// <summary>
    /// Per-mode counters. Reset stores sentinels (int.MinValue, float.MaxValue, int.MaxValue), and
    /// the getters show those sentinels as 0.
    /// </summary>
    [Serializable]
    public class ModeStatistics
    {
        [SerializeField]
        private int _totalWins;
        [SerializeField]
        private int _totalWinsWithoutIndo;
        [SerializeField]
        private int _totalLosses;
        [SerializeField]
        private int _highScore;
        [SerializeField]
        private int _totalScore;
        [SerializeField]
        private float _bestTime;
        [SerializeField]
        private float _totalTimePlayed;
        [SerializeField]
        private int _leastMoves;
        [SerializeField]
        private int _totalMoves;
        [SerializeField]
        private int _streakCurrent;
        [SerializeField]
        private int _streakBest;
        [SerializeField]
        private bool _wonLastGame;

        
        /// <summary>
        /// Number of wins
        /// </summary>
        public int TotalWins
        {
            get { return _totalWins; }
            set { _totalWins = value; }
        }

        /// <summary>
        /// Number of wins without any Undo moves
        /// </summary>
        public int TotalWinsWithoutUndo
        {
            get { return _totalWinsWithoutIndo; }
            set { _totalWinsWithoutIndo = value; }
        }

        /// <summary>
        /// Number of losses
        /// </summary>
        public int TotalLosses
        {
            get { return _totalLosses; }
            set { _totalLosses = value; }
        }

        /// <summary>
        /// Win percentage (float value in the range of 0-100)
        /// </summary>
        public float Rate
        {
            get
            {
                if (_totalWins + _totalLosses > 0)
                {
                    // Example: 3 wins and 1 loss give 75.
                    return _totalWins * 100f / (_totalWins + _totalLosses);
                }

                return 0f;
            }
        }

        /// <summary>
        /// Win percentage formatted as string
        /// </summary>
        public string FormattedRate
        {
            get { return string.Format("{0:0.00}%", Rate); }
        }


        /// <summary>
        /// Best Score
        /// </summary>
        public int HighScore
        {
            // The int.MinValue sentinel written by Reset reads as 0, so a first winning score
            // above 0 always becomes the new high score.
            get { return _highScore <= int.MinValue ? 0 : _highScore; }
            set { _highScore = value; }
        }

        /// <summary>
        /// Total Score for all games
        /// </summary>
        public int TotalScore
        {
            get { return _totalScore; }
            set { _totalScore = value; }
        }

        /// <summary>
        /// Average Score
        /// </summary>
        public int AverageScore
        {
            get
            {
                // Averaged over wins only, because UpdateWin is the only shown place that adds to
                // TotalScore.
                if (_totalWins > 0)
                {
                    return _totalScore / _totalWins;
                }
                return 0;
            }
        }


        /// <summary>
        /// Best time (in seconds)
        /// </summary>
        public float BestTime
        {
            // Shows the float.MaxValue sentinel as 0. Code that compares against BestTime has to
            // treat 0 as "no time yet".
            get { return _bestTime >= float.MaxValue ? 0 : _bestTime; }
            set { _bestTime = value; }
        }

        /// <summary>
        /// The best time formatted as string
        /// </summary>
        public string FormattedBestTime
        {
            get { return StringExtension.GetFormattedTime(BestTime); }
        }

        /// <summary>
        /// Total played time (in seconds) on all games
        /// </summary>
        public float TotalTimePlayed
        {
            get { return _totalTimePlayed; }
            set { _totalTimePlayed = value; }
        }

        /// <summary>
        /// Average played time (in seconds)
        /// </summary>
        public float AverageTime
        {
            get
            {
                if (_totalWins > 0)
                {
                    return _totalTimePlayed / _totalWins;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Average played time formatted as string
        /// </summary>
        public string FormattedAverageTime
        {
            get { return StringExtension.GetFormattedTime(AverageTime); }
        }


        /// <summary>
        /// Least Moves
        /// </summary>
        public int LeastMoves
        {
            // Shows the int.MaxValue sentinel as 0. UpdateWin treats 0 as "no record yet".
            get { return _leastMoves >= int.MaxValue ? 0 : _leastMoves; }
            set { _leastMoves = value; }
        }

        /// <summary>
        /// Total Moves
        /// </summary>
        public int TotalMoves
        {
            get { return _totalMoves; }
            set { _totalMoves = value; }
        }

        /// <summary>
        /// Average Moves
        /// </summary>
        public int AverageMoves
        {
            get
            {
                // This divides by _totalWins while testing _totalMoves. Both only grow together
                // inside UpdateWin.
                if (_totalMoves > 0)
                {
                    return _totalMoves / _totalWins;
                }
                return 0;
            }
        }


        /// <summary>
        /// Win Streak Current
        /// </summary>
        public int StreakCurrent
        {
            get { return _streakCurrent; }
            set { _streakCurrent = value; }
        }

        /// <summary>
        /// Win Streak Best
        /// </summary>
        public int StreakBest
        {
            get { return _streakBest; }
            set { _streakBest = value; }
        }

        /// <summary>
        /// Last game won - true, lost - false
        /// </summary>
        public bool WonLastGame
        {
            get { return _wonLastGame; }
            set { _wonLastGame = value; }
        }

        
        /// <summary>
        /// Reset to default values
        /// </summary>
        public void Reset()
        {
            _totalWins = 0;
            _totalWinsWithoutIndo = 0;
            _totalLosses = 0;
            // The sentinels make a freshly reset record read as 0 through the getters rather than
            // as the raw extremes.
            _highScore = int.MinValue;
            _totalScore = 0;
            _bestTime = float.MaxValue;
            _totalTimePlayed = 0f;
            _leastMoves = int.MaxValue;
            _totalMoves = 0;
            _streakCurrent = 0;
            _streakBest = 0;
            _wonLastGame = false;
        }

        /// <summary>
        /// Update statistics on win
        /// </summary>
        /// <param name="score">Score</param>
        /// <param name="elapsedTime">Play Time</param>
        /// <param name="moves">Number of moves</param>
        /// <param name="undosCount">Number of undos used</param>
        public void UpdateWin(int score, float elapsedTime, int moves, int undosCount)
        {
            TotalWins++;

            if (undosCount == 0)
            {
                TotalWinsWithoutUndo++;
            }

            if (WonLastGame)
            {
                StreakCurrent++;
            }
            else
            {
                WonLastGame = true;
                StreakCurrent = 1;
            }

            if (StreakCurrent > StreakBest)
            {
                StreakBest = StreakCurrent;
            }

            // The "BestTime <= 0" test accepts the first time, because the sentinel reads as 0.
            if (elapsedTime < BestTime || BestTime <= 0f)
            {
                BestTime = elapsedTime;
            }

            TotalTimePlayed += elapsedTime;

            if (score > HighScore)
            {
                HighScore = score;
            }

            TotalScore += score;

            // The "LeastMoves == 0" test accepts the first game; without it, the sentinel that
            // reads as 0 would never be beaten.
            if (moves < LeastMoves || LeastMoves == 0)
            {
                LeastMoves = moves;
            }

            TotalMoves += moves;
        }
    }
}
