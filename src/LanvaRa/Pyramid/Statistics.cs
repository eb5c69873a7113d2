/*
 * Keeps one ModeStatistics record for each pair of PyramidMode value and clear-all flag, six in
 * all, so the plain and clear-all games of Standart, Seven and Giza are counted apart.
 * GetModeStatistics maps a mode and flag to its record, Reset clears all records or one mode's
 * pair, and the Calc methods fold the six records into one figure each for the whole game. The
 * fields are serialized, so the whole object is saved and loaded as one unit.
 */
using LanvaRa.Common;
using System;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    [Serializable]
    public class Statistics
    {
        /// <summary>
        /// Each record starts as a fresh object with every counter at zero rather than Reset's
        /// sentinels (int.MinValue score, float.MaxValue time, int.MaxValue moves); the
        /// ModeStatistics getters report both as 0, so a never-reset record and a reset one read
        /// the same.
        /// </summary>
        [SerializeField]
        private ModeStatistics _standart = new ModeStatistics();
        [SerializeField]
        private ModeStatistics _clearAllStandart = new ModeStatistics();
        [SerializeField]
        private ModeStatistics _seven = new ModeStatistics();
        [SerializeField]
        private ModeStatistics _clearAllSeven = new ModeStatistics();
        [SerializeField]
        private ModeStatistics _giza = new ModeStatistics();
        [SerializeField]
        private ModeStatistics _clearAllGiza = new ModeStatistics();

        public ModeStatistics Standard
        {
            get { return _standart; }
        }

        public ModeStatistics ClearAllStandart
        {
            get { return _clearAllStandart; }
        }

        public ModeStatistics Seven
        {
            get { return _seven; }
        }

        public ModeStatistics ClearAllSeven
        {
            get { return _clearAllSeven; }
        }

        public ModeStatistics Giza
        {
            get { return _giza; }
        }

        public ModeStatistics ClearAllGiza
        {
            get { return _clearAllGiza; }
        }

        public void Reset()
        {
            _standart.Reset();
            _clearAllStandart.Reset();
            _seven.Reset();
            _clearAllSeven.Reset();
            _giza.Reset();
            _clearAllGiza.Reset();
        }

        /// <summary>
        /// Clears the plain and the clear-all record of one mode together; a PyramidMode value with
        /// no case leaves everything untouched.
        /// </summary>
        public void Reset(PyramidMode pyramidMode)
        {
            switch (pyramidMode)
            {
                case PyramidMode.Standart:
                    _standart.Reset();
                    _clearAllStandart.Reset();
                    break;

                case PyramidMode.Seven:
                    _seven.Reset();
                    _clearAllSeven.Reset();
                    break;

                case PyramidMode.Giza:
                    _giza.Reset();
                    _clearAllGiza.Reset();
                    break;
            }
        }

        /// <summary>
        /// Replaces only the Standart pair, keeping the Seven and Giza records. The given objects
        /// themselves are stored, so later changes made through the caller's references show up
        /// here too.
        /// </summary>
        public void LoadOldStatistics(ModeStatistics standart, ModeStatistics clearAll)
        {
            _standart = standart;
            _clearAllStandart = clearAll;
        }

        /// <summary>
        /// Returns null for a mode with no case, so callers must check before use. Example: Giza
        /// with clearAll true gives ClearAllGiza.
        /// </summary>
        public ModeStatistics GetModeStatistics(PyramidMode mode, bool clearAll)
        {
            switch (mode)
            {
                case PyramidMode.Standart:
                    return clearAll ? ClearAllStandart : Standard;

                case PyramidMode.Giza:
                    return clearAll ? ClearAllGiza : Giza;

                case PyramidMode.Seven:
                    return clearAll ? ClearAllSeven : Seven;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Sums TotalWins over all six records; a mode's plain and clear-all wins are counted
        /// separately.
        /// </summary>
        public int CalcAllWins()
        {
            return Standard.TotalWins + ClearAllStandart.TotalWins + Giza.TotalWins + ClearAllGiza.TotalWins
                         + Seven.TotalWins + ClearAllSeven.TotalWins;
        }

        /// <summary>
        /// Returns the smallest positive best time across all six records. The running value starts
        /// at -1 and any value of zero or below is replaced by the next record, so unplayed records
        /// (which report 0) get skipped. Example: times 0, 42, 0, 30, 0, 0 give 30. If every record
        /// is 0, the result is -1.
        /// </summary>
        public float CalcBestTime()
        {
            // BestTime reports 0 both for an unplayed record and for Reset's float.MaxValue
            // sentinel, so the > 0 guards below pass over either.
            var time = -1f;
            // The "time <= 0f" test lets the first record replace the -1 start value.
            if (Standard.BestTime > 0f && (Standard.BestTime < time || time <= 0f))
            {
                time = Standard.BestTime;
            }
            if (ClearAllStandart.BestTime > 0f && (ClearAllStandart.BestTime < time || time <= 0f))
            {
                time = ClearAllStandart.BestTime;
            }
            if (Giza.BestTime > 0f && (Giza.BestTime < time || time <= 0f))
            {
                time = Giza.BestTime;
            }
            if (ClearAllGiza.BestTime > 0f && (ClearAllGiza.BestTime < time || time <= 0f))
            {
                time = ClearAllGiza.BestTime;
            }
            if (Seven.BestTime > 0f && (Seven.BestTime < time || time <= 0f))
            {
                time = Seven.BestTime;
            }
            if (ClearAllSeven.BestTime > 0f && (ClearAllSeven.BestTime < time || time <= 0f))
            {
                time = ClearAllSeven.BestTime;
            }
            return time;
        }

        /// <summary>
        /// Starts at 0, so if no record has a positive high score the result is 0; HighScore
        /// already turns Reset's int.MinValue into 0. Example: scores 0, 120, 0, 95, 0, 0 give 120.
        /// </summary>
        public int CalcMaxHighScore()
        {
            var max = 0;
            if (max < Standard.HighScore)
            {
                max = Standard.HighScore;
            }
            if (max < ClearAllStandart.HighScore)
            {
                max = ClearAllStandart.HighScore;
            }
            if (max < Giza.HighScore)
            {
                max = Giza.HighScore;
            }
            if (max < ClearAllGiza.HighScore)
            {
                max = ClearAllGiza.HighScore;
            }
            if (max < Seven.HighScore)
            {
                max = Seven.HighScore;
            }
            if (max < ClearAllSeven.HighScore)
            {
                max = ClearAllSeven.HighScore;
            }
            return max;
        }

        /// <summary>
        /// Works the same way as CalcBestTime: zero entries from unplayed records are passed over
        /// in favour of later positive ones. Example: 0, 80, 65 gives 65. If all records are 0, the
        /// result is -1.
        /// </summary>
        public int CalcLeastMoves()
        {
            var leastMoves = -1;
            // LeastMoves turns Reset's int.MaxValue sentinel into 0, so a reset record is skipped
            // by the > 0 test just like a fresh one.
            if (Standard.LeastMoves > 0 && (Standard.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = Standard.LeastMoves;
            }

            if (ClearAllStandart.LeastMoves > 0 && (ClearAllStandart.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = ClearAllStandart.LeastMoves;
            }

            if (Giza.LeastMoves > 0 && (Giza.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = Giza.LeastMoves;
            }

            if (ClearAllGiza.LeastMoves > 0 && (ClearAllGiza.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = ClearAllGiza.LeastMoves;
            }

            if (Seven.LeastMoves > 0 && (Seven.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = Seven.LeastMoves;
            }

            if (ClearAllSeven.LeastMoves > 0 && (ClearAllSeven.LeastMoves < leastMoves || leastMoves <= 0))
            {
                leastMoves = ClearAllSeven.LeastMoves;
            }

            return leastMoves;
        }
    }
}
