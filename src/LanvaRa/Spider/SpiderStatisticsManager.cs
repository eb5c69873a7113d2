/*
 * Keeps Spider solitaire statistics as three SuitStatistics records, one each for one, two and
 * four suits. The overridden HighScore, BestTime and LeastMoves, and UpdateWin and UpdateLose, all
 * work on the record chosen by SuitMode. The update methods change that record, send win counts,
 * high scores and streaks to the leaderboard and achievement services, and then call Save. Save
 * writes all three records to one ES3 file. Load reads that file; when only an ES2 file exists it
 * copies the records from there, and when neither exists it resets and saves defaults. Set
 * SuitMode before calling the update methods or reading the overridden values.
 */
using LanvaRa.Common;
using UnityEngine;
using Constants = LanvaRa.Common.Constants;

namespace LanvaRa.Spider
{
    public class SpiderStatisticsManager : StatisticsManager
    {
        #region Fields

        /// <summary>
        /// Load assigns freshly read objects to these fields, so a reference taken earlier through
        /// OneSuit, TwoSuits or FourSuits no longer tracks the stored values after a Load.
        /// </summary>
        private SuitStatistics _oneSuit = new SuitStatistics();
        private SuitStatistics _twoSuits = new SuitStatistics();
        private SuitStatistics _fourSuits = new SuitStatistics();

        #endregion

        #region Public Methods

        /// <summary>
        /// Read on every call by the overridden getters and by UpdateWin and UpdateLose, so it
        /// picks which record a result lands in.
        /// </summary>
        public SuitCountMode SuitMode { get; set; }

        public SuitStatistics OneSuit
        {
            get
            {
                return _oneSuit;
            }
        }

        public SuitStatistics TwoSuits
        {
            get
            {
                return _twoSuits;
            }
        }

        public SuitStatistics FourSuits
        {
            get
            {
                return _fourSuits;
            }
        }

        /// <summary>
        /// Reads through the SuitStatistics getter, which hides the Reset sentinel as 0; a mode
        /// outside the three cases also gives 0.
        /// </summary>
        public override int HighScore
        {
            get
            {
                switch (SuitMode)
                {
                    case SuitCountMode.OneSuit:
                        return _oneSuit.HighScore;
                    case SuitCountMode.TwoSuit:
                        return _twoSuits.HighScore;
                    case SuitCountMode.FourSuit:
                        return _fourSuits.HighScore;
                    default:
                        return 0;
                }
               
            }
        }

        /// <summary>
        /// SuitStatistics does not mask BestTime, so before the first win in a mode this returns
        /// float.MaxValue rather than 0.
        /// </summary>
        public override float BestTime
        {
            get
            {
                switch (SuitMode)
                {
                    case SuitCountMode.OneSuit:
                        return _oneSuit.BestTime;
                    case SuitCountMode.TwoSuit:
                        return _twoSuits.BestTime;
                    case SuitCountMode.FourSuit:
                        return _fourSuits.BestTime;
                    default:
                        return 0f;
                }
               
            }
        }

        public override int LeastMoves
        {
            get
            {
                switch (SuitMode)
                {
                    case SuitCountMode.OneSuit:
                        return _oneSuit.LeastMoves;
                    case SuitCountMode.TwoSuit:
                        return _twoSuits.LeastMoves;
                    case SuitCountMode.FourSuit:
                        return _fourSuits.LeastMoves;
                    default:
                        return 0;
                }
                
            }
        }

        /// <summary>
        /// Get suit statistics.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public SuitStatistics GetSuitStatistics(SuitCountMode mode)
        {
            // An unknown mode falls back to the one-suit record, unlike the overridden getters
            // above, which return 0.
            switch (mode)
            {
                case SuitCountMode.OneSuit:
                    return _oneSuit;
                case SuitCountMode.TwoSuit:
                    return _twoSuits;
                case SuitCountMode.FourSuit:
                    return _fourSuits;
                default:
                    return _oneSuit;
            }
        }

        /// <summary>
        /// Get wins leaderboard id.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public string GetWinsLeaderboardId(SuitCountMode mode)
        {
            // Each mode maps to its own leaderboard id string, with the one-suit board as the
            // fallback; changing a string sends scores to a different board.
            switch (mode)
            {
                case SuitCountMode.OneSuit:
                    return "One Suit Wins";
                case SuitCountMode.TwoSuit:
                    return "Two Suits Wins";
                case SuitCountMode.FourSuit:
                    return "Four Suits Wins";
                default:
                    return "One Suit Wins";
            }
        }

        /// <summary>
        /// Get score leaderboard id.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public string GetScoreLeaderboardId(SuitCountMode mode)
        {
            switch (mode)
            {
                case SuitCountMode.OneSuit:
                    return "One Suit Score";
                case SuitCountMode.TwoSuit:
                    return "Two Suits Score";
                case SuitCountMode.FourSuit:
                    return "Four Suits Score";
                default:
                    return "One Suit Score";
            }
        }

        #endregion

        /// <summary>
        /// Each record is stored under its enum name as the key, for example "OneSuit", in a file
        /// named by the ES3 prefix plus _fileName; Load reads back with the same keys.
        /// </summary>
        protected override void Save()
        {
            ES3.Save<SuitStatistics>(SuitCountMode.OneSuit.ToString(), _oneSuit, Constants.Settings.EasySafe3Prefix + _fileName);
            ES3.Save<SuitStatistics>(SuitCountMode.TwoSuit.ToString(), _twoSuits, Constants.Settings.EasySafe3Prefix + _fileName);
            ES3.Save<SuitStatistics>(SuitCountMode.FourSuit.ToString(), _fourSuits, Constants.Settings.EasySafe3Prefix + _fileName);
        }

        protected override void Load()
        {
            // Load checks for the ES3 file first. Only when that is missing does it look for an
            // ES2 file under the bare _fileName, and with neither file present it stores fresh
            // defaults.
            if(!ES3.FileExists(Constants.Settings.EasySafe3Prefix + _fileName))
            {
                if(!ES2.Exists(_fileName))
                {
                    Reset();
                    Save();
                }
                else
                {
                    // Reads the three records from ES2 with the same keys and saves them at once
                    // to ES3, so the next Load takes the ES3 branch.
                    using (var reader = ES2Reader.Create(_fileName))
                    {
                        _oneSuit = reader.Read<SuitStatistics>(SuitCountMode.OneSuit.ToString());
                        _twoSuits = reader.Read<SuitStatistics>(SuitCountMode.TwoSuit.ToString());
                        _fourSuits = reader.Read<SuitStatistics>(SuitCountMode.FourSuit.ToString());
                        Save();
                    }
                }
            }
            else
            {
                _oneSuit = ES3.Load<SuitStatistics>(SuitCountMode.OneSuit.ToString(), Constants.Settings.EasySafe3Prefix + _fileName);
                _twoSuits = ES3.Load<SuitStatistics>(SuitCountMode.TwoSuit.ToString(), Constants.Settings.EasySafe3Prefix + _fileName);
                _fourSuits = ES3.Load<SuitStatistics>(SuitCountMode.FourSuit.ToString(), Constants.Settings.EasySafe3Prefix + _fileName);
            }
        }

        public override void UpdateWin(int score, float elapsedTime, int moves, int undosCount)
        {
            SuitStatistics stats = GetSuitStatistics(SuitMode);

            stats.TotalWins++;
            // TotalWins is raised before the achievement and leaderboard calls, so they receive
            // the new count; the fifth win sends 5.
            UpdateWinAchievements(stats.TotalWins);

            ServiceManager.LeaderboardsManager.UpdateLeaderboard(GetWinsLeaderboardId(this.SuitMode), stats.TotalWins);

            // A win counts here only when no undo was used at all.
            if (undosCount == 0)
            {
                stats.TotalWinsWithoutUndo++;
            }

            // Worked streak: win, win, loss, win gives StreakCurrent 1, 2, 0, 1 and leaves
            // StreakBest at 2.
            if (stats.WonLastGame)
            {
                stats.StreakCurrent++;
            }
            else
            {
                stats.WonLastGame = true;
                stats.StreakCurrent = 1;
            }

            // The Champion achievement is sent the streak only when it sets a new best, not on
            // every win.
            if (stats.StreakCurrent > stats.StreakBest)
            {
                stats.StreakBest = stats.StreakCurrent;
                ServiceManager.AchievementsManager.UpdateAchievement("Champion", stats.StreakCurrent);
            }

            // After Reset, BestTime is float.MaxValue, so a first win of 95.5 seconds is stored,
            // and a later 120 is not.
            if (elapsedTime < stats.BestTime)
            {
                stats.BestTime = elapsedTime;
            }

            // The getter reports the float.MinValue sentinel as 0, so the second condition makes
            // the first win always set WorstTime.
            if (elapsedTime > stats.WorstTime || stats.WorstTime <= 0f)
            {
                stats.WorstTime = elapsedTime;
            }

            stats.TotalTimePlayed += elapsedTime;

            // The getter turns the int.MinValue sentinel into 0, so a first score of 1200 is
            // stored. The score leaderboard and the high-score achievements are updated only on a
            // new high.
            if (score > stats.HighScore)
            {
                stats.HighScore = score;
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(GetScoreLeaderboardId(this.SuitMode), stats.HighScore);
                UpdateHighScoreAchievements(stats.HighScore);
            }

            stats.TotalScore += score;

            // The int.MaxValue sentinel reads as 0, so the first win sets LeastMoves. For example,
            // 140 moves stores 140, and a later 160 keeps 140.
            if (moves < stats.LeastMoves || stats.LeastMoves == 0)
            {
                stats.LeastMoves = moves;
            }

            // The int.MinValue sentinel also reads as 0, so the first win sets MostMoves in the
            // same way.
            if (moves > stats.MostMoves || stats.MostMoves == 0)
            {
                stats.MostMoves = moves;
            }

            stats.TotalMoves += moves;

            // Every win is written to storage at once.
            Save();
        }

        /// <summary>
        /// A loss raises TotalLosses and ends a streak only when the previous game was won. Time,
        /// score and moves are not touched.
        /// </summary>
        public override void UpdateLose()
        {
            SuitStatistics stats = GetSuitStatistics(SuitMode);

            stats.TotalLosses++;
            if (stats.WonLastGame)
            {
                stats.WonLastGame = false;
                stats.StreakCurrent = 0;
            }
            Save();
        }

        /// <summary>
        /// Clears all three suit modes, not only the current SuitMode, then writes them out.
        /// </summary>
        public override void Reset()
        {
            _oneSuit.Reset();
            _twoSuits.Reset();
            _fourSuits.Reset();
            Save();
        }

        /// <summary>
        /// The same win count is passed to all five achievement ids.
        /// </summary>
        public void UpdateWinAchievements(int count)
        {
            ServiceManager.AchievementsManager.UpdateAchievement("First Win", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Beginner", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Amateur", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Professional", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Expert", count);
        }

        /// <summary>
        /// Here the count is the new high score.
        /// </summary>
        public void UpdateHighScoreAchievements(int count)
        {
            ServiceManager.AchievementsManager.UpdateAchievement("Novice", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Competent", count);
            ServiceManager.AchievementsManager.UpdateAchievement("Veteran", count);
        }
    }
}
