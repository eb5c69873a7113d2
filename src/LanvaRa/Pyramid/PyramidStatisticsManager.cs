/*
 * Keeps Pyramid win and loss statistics per mode and clear-all flag, saved with ES3 and migrated
 * once from an older ES2 file. HighScore, BestTime and LeastMoves read the entry chosen by
 * PyramidMode and ClearAllMode, so those must be set before reading or updating. UpdateWin checks
 * records against the stored figures before adding the win, then pushes new records and the total
 * win count to the leaderboard and achievement managers. Every method that changes statistics
 * saves immediately.
 */
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using System.IO;


namespace LanvaRa.Pyramid
{
    public class PyramidStatisticsManager : StatisticsManager
    {
        public PyramidMode PyramidMode { get; set; }
        public bool ClearAllMode { get; set; }

        /// <summary>
        /// Replaced entirely by Load when the ES3 file exists.
        /// </summary>
        private Statistics _statistics = new Statistics();

        public override int HighScore
        {
            get
            {
                return _statistics.GetModeStatistics(PyramidMode, ClearAllMode).HighScore;
            }
        }

        public override float BestTime
        {
            get
            {
                return _statistics.GetModeStatistics(PyramidMode, ClearAllMode).BestTime;
            }
        }

        public override int LeastMoves
        {
            get
            {
                return _statistics.GetModeStatistics(PyramidMode, ClearAllMode).LeastMoves;
            }
        }

        public ModeStatistics GetStatistics(PyramidMode pyramidMode, bool clearAllMode)
        {
            return _statistics.GetModeStatistics(pyramidMode, clearAllMode);
        }

        protected override void Save()
        {
            // Saved under the key _projectName in a path built from EasySafe3Prefix and _fileName;
            // Load must use the same key and path.
            ES3.Save(_projectName, _statistics, $"{Settings.EasySafe3Prefix}{_fileName}");
        }

        protected override void Load()
        {
            // Without the ES3 file, an existing legacy "Statistics.txt" is read once. Its standard
            // and clear-all entries are loaded and written to ES3, so later loads take the ES3
            // branch. With neither file present, the statistics are reset and saved.
            if (ES3.FileExists($"{Settings.EasySafe3Prefix}{_fileName}") == false)
            {
                string legacyFileName = "Statistics.txt";

                if (ES2.Exists(legacyFileName))
                {
                    using (ES2Reader reader = ES2Reader.Create(legacyFileName))
                    {
                        string standardModeName = "StandardMode";
                        string clearAllModeName = "ClearAllMode";
                        _statistics.LoadOldStatistics(reader.Read<ModeStatistics>(standardModeName), reader.Read<ModeStatistics>(clearAllModeName));
                        Save();
                    }
                }
                else
                {
                    Reset();
                    Save();
                }
            }
            else
            {
                _statistics = ES3.Load<Statistics>(_projectName, $"{Settings.EasySafe3Prefix}{_fileName}");
            }
        }

        public override void UpdateWin(int score, float elapsedTime, int moves, int undosCount)
        {
            float bestTime = _statistics.CalcBestTime();
            // A stored best time of 0 or less counts as none recorded, so any time then qualifies.
            // The check runs before the mode entry is updated, so the win is compared with earlier
            // results, not with itself. The leaderboard gets milliseconds and the achievements get
            // whole seconds, e.g. 83.456 seconds gives 83456 and 83.
            if (elapsedTime < bestTime || bestTime <= 0)
            {
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(PyramidConstants.Leaderboards.BestTime, (int)(elapsedTime * PyramidConstants.Leaderboards.TimeMultiplier));
                UpdateTimeAchievements((int)elapsedTime); // note: seconds is a whole number
            }

            int currMaxHighScore = _statistics.CalcMaxHighScore();
            // Only a strictly higher score is submitted; equalling the best sends nothing.
            if (score > currMaxHighScore)
            {
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(PyramidConstants.Leaderboards.HighScore, score);
            }

            int leastMoves = _statistics.CalcLeastMoves();
            // As with time, a stored count of 0 or less counts as none recorded.
            if (moves < leastMoves || leastMoves <=0)
            {
                UpdateMovesAchievements(moves);
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(PyramidConstants.Leaderboards.LeastMoves, moves);
            }

            ModeStatistics statistics = _statistics.GetModeStatistics(PyramidMode, ClearAllMode);
            statistics.UpdateWin(score, elapsedTime, moves, undosCount);

            // Counted after the mode entry records this win, so the total includes it.
            int allWins = _statistics.CalcAllWins();
            UpdateWinAchievements(allWins);
            ServiceManager.LeaderboardsManager.UpdateLeaderboard(PyramidConstants.Leaderboards.TotalWins, allWins);

            Save();
        }

        public override void UpdateLose()
        {
            ModeStatistics statistics = _statistics.GetModeStatistics(PyramidMode, ClearAllMode);
            statistics.TotalLosses++;

            // Every loss adds to TotalLosses, but the current streak is cleared only when the
            // previous game was a win.
            if (statistics.WonLastGame)
            {
                statistics.WonLastGame = false;
                statistics.StreakCurrent = 0;
            }

            Save();
        }

        public override void Reset()
        {
            _statistics.Reset();
            Save();
        }

        /// <summary>
        /// Clears the entries of one mode and saves; Reset() without arguments clears everything.
        /// </summary>
        public void Reset(PyramidMode pyramidMode)
        {
            _statistics.Reset(pyramidMode);
            Save();
        }

        #region Achievements

        /// <summary>
        /// Passes the same total win count to each of the five win achievements.
        /// </summary>
        public void UpdateWinAchievements(int count)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.FirstWin, count);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.Beginner, count);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.Amateur, count);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.Professional, count);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.Expert, count);
        }

        /// <summary>
        /// Receives whole seconds from UpdateWin and passes them to all three time achievements.
        /// </summary>
        public void UpdateTimeAchievements(int time)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.QuickThinker, time);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.FastAsLightning, time);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.WarpSpeed, time);
        }

        /// <summary>
        /// Passes the winning move count to all three move achievements.
        /// </summary>
        public void UpdateMovesAchievements(int moves)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.StepByStep, moves);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.Competent, moves);
            ServiceManager.AchievementsManager.UpdateAchievement(PyramidConstants.Achievements.MasterOfStrategy, moves);
        }

        #endregion Achievements
    }
}
