/*
 * Keeps the daily-deal data and the player's results for it. DailyDeal bundles a date, cup
 * progress and month length with one level payload, either Klondike DailyData or Pyramid
 * PyramidDailyData. On Awake, the singleton DailyDealManager loads the level table for whichever
 * game _isKlondike selects from a Resources file. It then loads the player's win results from the
 * ES3 save, falling back to an older ES2 save or an empty dictionary. Level and result lookups
 * both use the "year_MM_dd" key from ConvertDateToString, and every change to the results rewrites
 * the whole dictionary to ES3.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using LanvaRa.Common;
using LanvaRa.Pyramid;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// The date is stored as three ints because Unity's serializer does not store DateTime fields;
    /// the Date property rebuilds it on each read.
    /// </summary>
    [Serializable]
    public class DailyDeal
    {
        [SerializeField] private int _day;
        [SerializeField] private int _month;
        [SerializeField] private int _year;
        [SerializeField] private int _cupProgress;
        [SerializeField] private int _monthDaysCount;

        public DailyDeal() { }

        /// <summary>
        /// Klondike form: only Data is set and PyramidData stays null.
        /// </summary>
        public DailyDeal(DateTime date, int cupProgress, int monthDaysCount, DailyData data)
        {
            _day = date.Day;
            _month = date.Month;
            _year = date.Year;

            _cupProgress = cupProgress;
            _monthDaysCount = monthDaysCount;

            Data = data;
        }

        /// <summary>
        /// Pyramid form: only PyramidData is set and Data stays null.
        /// </summary>
        public DailyDeal(DateTime date, int cupProgress, int monthDaysCount, PyramidDailyData data)
        {
            _day = date.Day;
            _month = date.Month;
            _year = date.Year;

            _cupProgress = cupProgress;
            _monthDaysCount = monthDaysCount;
            PyramidData = data;
        }

        /// <summary>
        /// For an instance made with the parameterless constructor, all three fields are 0 and new
        /// DateTime(0, 0, 0) throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime Date { get { return new DateTime(_year, _month, _day); } }
        public int CupProgress { get { return _cupProgress; } }
        public int MonthDaysCount { get { return _monthDaysCount; } }
        public PyramidDailyData PyramidData { get; private set; }
        public DailyData Data { get; private set; }

    }

    /// <summary>
    /// A Klondike level held as a single string; Correct turns true once a non-empty string is
    /// stored.
    /// </summary>
    [Serializable]
    public class DailyData
    {
        public string Level;

        public DailyData() { }

        public bool Correct { get { return !string.IsNullOrEmpty(Level); } }

        /// <summary>
        /// The string is accepted only if it has exactly 108 characters and Level is still empty,
        /// so a level can be set only once. Any other case logs an error and leaves Level
        /// unchanged, and a null argument throws on Length.
        /// </summary>
        public void UploadString(string levelString)
        {
            if (levelString.Length != 108)
            {
                Debug.LogError("[LevelManager] String is not correct: " + levelString);
                return;
            }

            if (string.IsNullOrEmpty(Level))
            {
                Level = levelString;
            }
            else
            {
                Debug.LogError("[LevelManager] Level already has a level: " + levelString);
            }
        }
        
    }

    /// <summary>
    /// Win results for one day; SetDailyDealPuzzlePassed treats any field at zero or below as not
    /// yet recorded.
    /// </summary>
    [System.Serializable]
    public class WinLevelResults
    {
        public int Time;
        public int Score;
        public int Moves;

        public WinLevelResults()
        {
            Time = 0;
            Score = 0;
            Moves = 0;
        }

        public WinLevelResults(int time, int score, int moves)
        {
            Time = time;
            Score = score;
            Moves = moves;
        }
    }

    public class DailyDealManager : SingletonMonoBehaviour<DailyDealManager>
    {
        public int StartYear { get { return _startYear; } }
        public int StartMonth { get { return _startMonth; } }

        [SerializeField] private TextAsset _dailyDealLevelsText;
        [SerializeField] private int _startYear;
        [SerializeField] private int _startMonth;
        /// <summary>
        /// The Klondike app serves its days as DailyData; the Pyramid app as PyramidDailyData.
        /// </summary>
        [SerializeField] private bool _isKlondike;

        /// <summary>
        /// Pyramid level table, set to null first and left null in Klondike mode.
        /// </summary>
        private Dictionary<string, PyramidDailyData> _dailyDealLevels;
        /// <summary>
        /// Klondike level table, assigned only in Klondike mode and otherwise left null.
        /// </summary>
        private Dictionary<string, DailyData> _dailyDatas;
        /// <summary>
        /// Results keyed by the same date string as the level tables.
        /// </summary>
        private Dictionary<string, WinLevelResults> _dailyDealPassedlevels;

        /// <summary>
        /// Loading in Awake fills the tables before any Start method queries them.
        /// </summary>
        protected override void Awake()
        {
            LoadLevels();
        }

        /// <summary>
        /// The month and day are zero-padded to two digits, so month 3, day 7 of year Y gives
        /// "Y_03_07". This is the key format for all three dictionaries.
        /// </summary>
        public static string ConvertDateToString(DateTime date)
        {
            string month = date.Month < 10 ? "0" + date.Month : date.Month.ToString();
            string day = date.Day < 10 ? "0" + date.Day : date.Day.ToString();
            return date.Year + "_" + month + "_" + day;
        }

        public static string ConvertDateTimeToString(DateTime date)
        {
            // For month 3 and day 7 the sum ends in 0307 after the year, which gives a compact
            // numeric date string used for analytics.
            int datePart = date.Year * 10000 + date.Month * 100 + date.Day;
            return datePart.ToString();
        }

        /// <summary>
        /// Returns a localization term key, not display text; a month outside 1–12 matches no case
        /// and yields an empty string.
        /// </summary>
        public static string GetLocalizeMonth(int month, bool isShort)
        {
            string result = string.Empty;

            switch (month)
            {
                case 1:
                    result = isShort ? "DAILY_DEALS_JAN" : "DAILY_DEALS_JANUARY";
                    break;

                case 2:
                    result = isShort ? "DAILY_DEALS_FEB" : "DAILY_DEALS_FEBRUARY";
                    break;

                case 3:
                    result = isShort ? "DAILY_DEALS_MAR" : "DAILY_DEALS_MARCH";
                    break;

                case 4:
                    result = isShort ? "DAILY_DEALS_APR" : "DAILY_DEALS_APRIL";
                    break;

                case 5:
                    result = isShort ? "DAILY_DEALS_MAY" : "DAILY_DEALS_MAY";
                    break;

                case 6:
                    result = isShort ? "DAILY_DEALS_JUN" : "DAILY_DEALS_JUNE";
                    break;

                case 7:
                    result = isShort ? "DAILY_DEALS_JUL" : "DAILY_DEALS_JULY";
                    break;

                case 8:
                    result = isShort ? "DAILY_DEALS_AUG" : "DAILY_DEALS_AUGUST";
                    break;

                case 9:
                    result = isShort ? "DAILY_DEALS_SEP" : "DAILY_DEALS_SEPTEMBER";
                    break;

                case 10:
                    result = isShort ? "DAILY_DEALS_OCT" : "DAILY_DEALS_OCTOBER";
                    break;

                case 11:
                    result = isShort ? "DAILY_DEALS_NOV" : "DAILY_DEALS_NOVEMBER";
                    break;

                case 12:
                    result = isShort ? "DAILY_DEALS_DEC" : "DAILY_DEALS_DECEMBER";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Pyramid lookup that returns null for a missing date; it relies on _dailyDealLevels
        /// having been loaded, which happens only in Pyramid mode.
        /// </summary>
        public PyramidDailyData GetDailyDealPuzzle(DateTime date)
        {
            PyramidDailyData _dailyData = null;
            string _key = ConvertDateToString(date);

            if (_dailyDealLevels.ContainsKey(_key))
            {
                _dailyData = _dailyDealLevels[_key];
            } 

            return _dailyData;
        }

        /// <summary>
        /// A Klondike day, or null when no level exists for the date.
        /// </summary>
        public DailyData GetDailyData(DateTime date)
        {
            DailyData dailyData;
            // TryGetValue leaves dailyData null when the key is missing; _dailyDatas is loaded
            // only in Klondike mode.
            _dailyDatas.TryGetValue(ConvertDateToString(date), out dailyData);
            return dailyData;
        }

        public bool IsContainDailyDealPuzzle(DateTime date)
        {
            string _key = ConvertDateToString(date);
            // Checks only the table that LoadLevels filled for the current game.
            return _isKlondike ? _dailyDatas.ContainsKey(_key) : _dailyDealLevels.ContainsKey(_key);
        }

        public bool IsDailyDealPuzzlePassed(DateTime date)
        {
            string _key = ConvertDateToString(date);
            return _dailyDealPassedlevels.ContainsKey(_key);
        }

        /// <summary>
        /// Builds one DailyDealPassedLevel per stored date, in the dictionary's enumeration order.
        /// </summary>
        public List<DailyDealPassedLevel> GetDailyDealPassedList()
        {
            List<DailyDealPassedLevel> desiredList = new List<DailyDealPassedLevel>();

            foreach (var key in _dailyDealPassedlevels.Keys)
            {
                DailyDealPassedLevel element = new DailyDealPassedLevel(key, _dailyDealPassedlevels[key]);
                desiredList.Add(element);
            }

            return desiredList;
        }

        /// <summary>
        /// Replaces all results with the list's contents and saves them. An empty list clears every
        /// result, and a date repeated in the list makes Add throw before anything is saved.
        /// </summary>
        public void SaveDailyDealPassedList(List<DailyDealPassedLevel> dailyDealPassedLevels)
        {
            _dailyDealPassedlevels = new Dictionary<string, WinLevelResults>();

            for (int i = 0; i < dailyDealPassedLevels.Count; i++)
            {
                _dailyDealPassedlevels.Add(dailyDealPassedLevels[i].Date, dailyDealPassedLevels[i].WinLevelResults);
            }

            ES3.Save<Dictionary<string, WinLevelResults>>("DailyDealsPassedLevelsEasySave3", _dailyDealPassedlevels);
        }

        /// <summary>
        /// A first win stores the given object itself; later wins merge field by field, keeping the
        /// lower Time and Moves and the higher Score. For example, stored 120/500/80
        /// (time/score/moves) and new 100/450/90 become 100/500/80. A stored field at zero or below
        /// is always overwritten.
        /// </summary>
        public void SetDailyDealPuzzlePassed(DateTime date, WinLevelResults winLevelResults)
        {
            string _key = ConvertDateToString(date);

            if (_dailyDealPassedlevels.ContainsKey(_key))
            {
                if(_dailyDealPassedlevels[_key].Time > winLevelResults.Time || _dailyDealPassedlevels[_key].Time <= 0)
                {
                    _dailyDealPassedlevels[_key].Time = winLevelResults.Time;
                }

                if (_dailyDealPassedlevels[_key].Score < winLevelResults.Score || _dailyDealPassedlevels[_key].Score <= 0)
                {
                    _dailyDealPassedlevels[_key].Score = winLevelResults.Score;
                }

                if (_dailyDealPassedlevels[_key].Moves > winLevelResults.Moves || _dailyDealPassedlevels[_key].Moves <= 0)
                {
                    _dailyDealPassedlevels[_key].Moves = winLevelResults.Moves;
                }
            }
            else
            {
                _dailyDealPassedlevels.Add(_key, winLevelResults);
            }

            ES3.Save<Dictionary<string, WinLevelResults>>("DailyDealsPassedLevelsEasySave3", _dailyDealPassedlevels);
        }

        public WinLevelResults GetWinLevelResults(DateTime date)
        {
            string _key = ConvertDateToString(date);
            WinLevelResults winLevelResults = null;

            if (_dailyDealPassedlevels.ContainsKey(_key))
            {
                // Returns a new object so callers cannot change the stored record; the result is
                // null if the day was never passed.
                winLevelResults = new WinLevelResults(
                        _dailyDealPassedlevels[_key].Time,
                        _dailyDealPassedlevels[_key].Score,
                        _dailyDealPassedlevels[_key].Moves
                    );
            }

            return winLevelResults;
        }

        private void LoadLevels()
        {
            // The level tables are read from a Resources asset under the key "DailyDealsDatas".
            // The results below use the default ES3 location.
            ES3Settings eS3Settings = new ES3Settings();
            eS3Settings.location = ES3.Location.Resources;

            _dailyDealLevels = null;
            if (_isKlondike)
            {
                _dailyDatas = ES3.Load<Dictionary<string, DailyData>>("DailyDealsDatas", "KlondikeDailyDeals.bytes", eS3Settings);
            }
            else
            {
                _dailyDealLevels = ES3.Load<Dictionary<string, PyramidDailyData>>("DailyDealsDatas", "PyramidDailyDeals.bytes", eS3Settings);
            }

            // The ES3 key is checked first, so legacy ES2 results are read only until the next
            // save writes the ES3 key.
            if (ES3.KeyExists("DailyDealsPassedLevelsEasySave3"))
            {
                _dailyDealPassedlevels = ES3.Load<Dictionary<string, WinLevelResults>>("DailyDealsPassedLevelsEasySave3");
            }
            else if (ES2.Exists("DailyDealsPassedLevels"))
            {
                _dailyDealPassedlevels = ES2.Load<Dictionary<string, WinLevelResults>>("DailyDealsPassedLevels");
            }
            else
            {
                _dailyDealPassedlevels = new Dictionary<string, WinLevelResults>();
            }
        }
    }
}
