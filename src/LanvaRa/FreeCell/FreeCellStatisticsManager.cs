using LanvaRa.Common;
using Constants = LanvaRa.Common.Constants;

namespace LanvaRa.FreeCell
{
    /// <summary>
    /// One set of FreeCell statistics, saved with Easy Save 3 under the project name; an old Easy
    /// Save 2 file is read once and moved over.
    /// </summary>
    public class FreeCellStatisticsManager : StatisticsManager
    {
        private Statistics _statistics = new Statistics();

        public Statistics Statistics
        {
            get { return _statistics; }
        }

        public override int HighScore
        {
            get { return _statistics.HighScore; }
        }

        public override float BestTime
        {
            get { return _statistics.BestTime; }
        }

        public override int LeastMoves
        {
            get { return _statistics.LeastMoves; }
        }

        protected override void Save()
        {
            ES3.Save<Statistics>(_projectName, _statistics, Constants.Settings.EasySafe3Prefix + _fileName);
        }

        /// <summary>
        /// Prefers the Easy Save 3 file; without it, migrates the Easy Save 2 file if there is one,
        /// or else starts from reset values. Either way it saves at once, so this runs only once.
        /// </summary>
        protected override void Load()
        {
            if (!ES3.FileExists(Constants.Settings.EasySafe3Prefix + _fileName))
            {
                if (ES2.Exists(_fileName))
                {
                    using (ES2Reader reader = ES2Reader.Create(_fileName))
                    {
                        _statistics = reader.Read<Statistics>(_projectName);
                    }
                }
                else
                {
                    _statistics.Reset();
                }

                Save();
            }
            else
            {
                _statistics = ES3.Load<Statistics>(_projectName, Constants.Settings.EasySafe3Prefix + _fileName);
            }
        }

        /// <summary>
        /// Records a win and reports new records to the leaderboards and achievements before
        /// saving.
        /// </summary>
        public override void UpdateWin(int score, float elapsedTime, int moves, int undosCount)
        {
            _statistics.TotalWins++;
            UpdateWinAchievements(_statistics.TotalWins);
            ServiceManager.LeaderboardsManager.UpdateLeaderboard(FreeCellConstants.Leaderboards.TotalWins, _statistics.TotalWins);

            if (undosCount == 0)
            {
                _statistics.TotalWinsWithoutUndo++;
            }

            // A win after a loss or a reset starts the streak at 1.
            if (_statistics.WonLastGame)
            {
                _statistics.StreakCurrent++;
            }
            else
            {
                _statistics.WonLastGame = true;
                _statistics.StreakCurrent = 1;
            }

            if (_statistics.StreakCurrent > _statistics.StreakBest)
            {
                _statistics.StreakBest = _statistics.StreakCurrent;
            }

            // A best time of 0 means no win yet, so the first win always sets it.
            if (elapsedTime < _statistics.BestTime || _statistics.BestTime <= 0f)
            {
                _statistics.BestTime = elapsedTime;
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(FreeCellConstants.Leaderboards.BestTime, (int)(elapsedTime * FreeCellConstants.Leaderboards.TimeMultiplier));
                // Achievements are given whole seconds; the fraction is cut off.
                UpdateTimeAchievements((int)elapsedTime);
            }

            if (elapsedTime > _statistics.WorstTime || _statistics.WorstTime <= 0f)
            {
                _statistics.WorstTime = elapsedTime;
            }

            _statistics.TotalTimePlayed += elapsedTime;

            if (score > _statistics.HighScore)
            {
                _statistics.HighScore = score;
                ServiceManager.LeaderboardsManager.UpdateLeaderboard(FreeCellConstants.Leaderboards.HighScore, score);
                UpdateHighScoreAchievements(score);
            }

            _statistics.TotalScore += score;

            // Least and most moves of 0 mean no win yet.
            if (moves < _statistics.LeastMoves || _statistics.LeastMoves == 0)
            {
                _statistics.LeastMoves = moves;
            }

            if (moves > _statistics.MostMoves || _statistics.MostMoves == 0)
            {
                _statistics.MostMoves = moves;
            }

            _statistics.TotalMoves += moves;

            Save();
        }

        /// <summary>
        /// A loss ends the current streak; the best streak keeps its value.
        /// </summary>
        public override void UpdateLose()
        {
            _statistics.TotalLosses++;

            if (_statistics.WonLastGame)
            {
                _statistics.WonLastGame = false;
                _statistics.StreakCurrent = 0;
            }

            Save();
        }

        public override void Reset()
        {
            _statistics.Reset();
            Save();
        }

        #region Achievements

        public void UpdateWinAchievements(int count)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.FirstWin, count);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Beginner, count);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Amateur, count);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Professional, count);
        }

        public void UpdateHighScoreAchievements(int score)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Novice, score);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Competent, score);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.Veteran, score);
        }

        public void UpdateTimeAchievements(int time)
        {
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.QuickThinker, time);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.FastAsLightning, time);
            ServiceManager.AchievementsManager.UpdateAchievement(FreeCellConstants.Achievements.WarpSpeed, time);
        }

        #endregion Achievements
    }
}
