/*
 * Holds what one game ID keeps on the server, draw-one and draw-three statistics, winning deal
 * numbers, passed daily deals and a timestamp, in a form JsonUtility serializes;
 * FirebaseStatisticsManager builds it from this device's data or from a server record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Klondike
{
    [Serializable]
    public class FirebaseStatisticObject
    {
        /// <summary>
        /// Keys of the server record's parts, used by FirebaseStatisticsManager when it writes and
        /// reads a record.
        /// </summary>
        public const string DRAW_ONE_GAME_STATS_KEY = "DrawOneStats";
        public const string DRAW_THREE_GAME_STATS_KEY = "DrawThreeStats";
        public const string WINNING_DEAL_KEY = "WinningDeal";
        public const string DAILY_DEAL_PROGRESS_KEY = "DailyDealProgress";
        public const string TIMESTAMP_KEY = "TimeStamp";
        
        [SerializeField] private GameStatistics _drawOneGameStats;
        [SerializeField] private GameStatistics _drawThreeGameStats;
        [SerializeField] private WinningDealStatisticObject _winningDealStats;
        [SerializeField] private List<DailyDealPassedLevel> _dailyDealPassedLevels;
        /// <summary>
        /// Milliseconds since 1970 in UTC, set on upload; a merged record holds 0 until uploaded,
        /// and a sync compares the last snapshot's value with the server's to tell whether the
        /// server changed.
        /// </summary>
        [SerializeField] private double _timestamp;
        
        public FirebaseStatisticObject()
        {}
        
        public FirebaseStatisticObject
            (GameStatistics drawOneGameStats, GameStatistics drawThreeGameStats, WinningDealStatisticObject winningDealStats, List<DailyDealPassedLevel> dailyDealPassedLevels, double timestamp)
        {
            _drawOneGameStats = drawOneGameStats;
            _drawThreeGameStats = drawThreeGameStats;
            _winningDealStats = winningDealStats;
            _dailyDealPassedLevels = dailyDealPassedLevels;
            _timestamp = timestamp;
        }

        public GameStatistics DrawOneGameStats { get { return _drawOneGameStats; } set { _drawOneGameStats = value; } }
        public GameStatistics DrawThreeGameStats { get { return _drawThreeGameStats; } set { _drawThreeGameStats = value; } }
        public WinningDealStatisticObject WinningDealStats { get { return _winningDealStats; } }
        public List<DailyDealPassedLevel> DailyDealPassedLevels { get { return _dailyDealPassedLevels; } }
        public double Timestamp { get { return _timestamp; } set { _timestamp = value; } }
    }
}
