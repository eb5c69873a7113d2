/*
 * Pairs a day's date string with the results of the daily deal passed that day, in a form Unity
 * can serialize.
 */
using System;
using UnityEngine;

namespace LanvaRa.Klondike
{
    [Serializable]
    public class DailyDealPassedLevel
    {
        /// <summary>
        /// FirebaseStatisticsManager uses this date as the server key of each passed daily deal and
        /// to match days when merging.
        /// </summary>
        [SerializeField] private string _date;
        [SerializeField] private WinLevelResults _winLevelResults;

        public DailyDealPassedLevel()
        {
            
        }

        public DailyDealPassedLevel(string date, WinLevelResults winLevelResults)
        {
            _date = date;
            _winLevelResults = winLevelResults;
        }

        public string Date { get { return _date; } }
        public WinLevelResults WinLevelResults { get { return _winLevelResults; } }
    }
}
