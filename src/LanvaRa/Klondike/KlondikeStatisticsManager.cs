/*
 * Keeps win and loss statistics separately for draw one and draw three, and picks the record by
 * DrawCardMode on each read, win, loss and save. Load sets the modes from the settings and loads
 * both records, converting an older text file once into the per-field settings format. Save writes
 * only the current mode's record. UpdateWin and UpdateLose report achievements and leaderboards
 * from the record as it stood, then update the record and save it.
 */
using System.IO;
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.Klondike
{
	public class KlondikeStatisticsManager : StatisticsManager
	{
		/// <summary>
		/// Names that select a record; SaveData stores only statistics named exactly one of these.
		/// </summary>
		public const string drawOneName = "Draw1";
		public const string drawThreeName = "Draw3";
		
		/// <summary>
		/// Older statistics files are named Draw1.txt and Draw3.txt under the persistent data path.
		/// </summary>
		const string dataFileExtension = ".txt";

		/// <summary>
		/// Empty records until Load replaces them.
		/// </summary>
		private GameStatistics _drawOneStatistics = GameStatistics.GetEmptyStatistics(drawOneName);
		private GameStatistics _drawThreeStatistics = GameStatistics.GetEmptyStatistics(drawThreeName);

		public override int HighScore
		{
			get
			{
				GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
					? _drawOneStatistics
					: _drawThreeStatistics;

				// Each score mode has its own best score; any other mode gives 0.
				switch (ScoreMode)
				{
					case KlondikeScoreMode.Standart:
						return statistics.HighStandardScore;
					case KlondikeScoreMode.Vegas:
						return statistics.HighVegasScore;
					case KlondikeScoreMode.VegasCumulative:
						return statistics.HighCumulativeVegasScore;
					default:
						return 0;
				}
			}
		}

		public override float BestTime
		{
			get
			{
				GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
					? _drawOneStatistics
					: _drawThreeStatistics;
				return statistics.ShortestWinningTime;
			}
		}

		public override int LeastMoves
		{
			get
			{
				GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
					? _drawOneStatistics
					: _drawThreeStatistics;
				return statistics.LeastWinningMoves;
			}
		}

		public KlondikeDrawCardMode DrawCardMode { get; set; }

		public KlondikeScoreMode ScoreMode { get; set; }

		/// <summary>
		/// Passed into every update of the record; the engine sets it at deal and at restore.
		/// </summary>
		public bool IsWinningDeal { get; set; }

		public GameStatistics DrawOneStatistics
		{
			get => _drawOneStatistics;
			set => _drawOneStatistics = value;
		}

		public GameStatistics DrawThreeStatistics
		{
			get => _drawThreeStatistics;
			set => _drawThreeStatistics = value;
		}

		public void SetCumulativeScore(int scores)
		{
			// Changes only the current mode's record, in memory; it is stored at the next save.
			if (DrawCardMode == KlondikeDrawCardMode.DrawOne)
			{
				DrawOneStatistics.CurrentCumulativeVegasScore = scores;
			}
			else
			{
				DrawThreeStatistics.CurrentCumulativeVegasScore = scores;
			}
		}

		protected override void Save()
		{
			GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
				? _drawOneStatistics
				: _drawThreeStatistics;
			SaveData(statistics);
		}

		protected override void Load()
		{
			// The modes are read before the records load, so the first save goes to the record the
			// settings select.
			DrawCardMode = KlondikeGameSettings.IsDrawOne
				? KlondikeDrawCardMode.DrawOne
				: KlondikeDrawCardMode.DrawThree;

			if (KlondikeGameSettings.IsVegasMode)
			{
				ScoreMode = KlondikeGameSettings.IsVegasCumulative
					? KlondikeScoreMode.VegasCumulative
					: KlondikeScoreMode.Vegas;
			}
			else
			{
				ScoreMode = KlondikeScoreMode.Standart;
			}

			_drawOneStatistics = LoadData(drawOneName);
			_drawThreeStatistics = LoadData(drawThreeName);

			// A device that shares its statistics under a game ID takes in the other devices' games.
			if (!string.IsNullOrEmpty(KlondikeGameSettings.GameID))
			{
				FirebaseStatisticsManager.Instance.Synchronize(KlondikeGameSettings.GameID, null, null);
			}
		}

		public override void UpdateWin(int score, float elapsedTime, int moves, int undosCount)
		{
			GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
				? _drawOneStatistics
				: _drawThreeStatistics;
			// Compared with the stored best before Update runs, so only a new record reaches the
			// leaderboard and the score achievements.
			if (ScoreMode == KlondikeScoreMode.Standart && score > statistics.HighStandardScore)
			{
				ServiceManager.LeaderboardsManager.UpdateLeaderboard(
					DrawCardMode == KlondikeDrawCardMode.DrawOne
						? KlondikeConstants.Leaderboards.DrawOneHighStandard
						: KlondikeConstants.Leaderboards.DrawThreeHighStandard, score);
				UpdateHighScoreAchievements(score);
			}

			// The first win is always the best time, whatever the empty record reads.
			if (statistics.GamesWon == 0 || elapsedTime < statistics.ShortestWinningTime)
			{
				UpdateTimeAchievements((int) elapsedTime);
			}

			// Common achievements also see the record as it was before this game.
			UpdateCommonAchievements(statistics);

			// From here on the record includes this win, so the win count, streak and least moves
			// sent below are the new values.
			statistics.Update(DrawCardMode, ScoreMode, true, IsWinningDeal, score, elapsedTime, moves, undosCount);
			UpdateWinAchievements(statistics.GamesWon);

			ServiceManager.LeaderboardsManager.UpdateLeaderboard(
				DrawCardMode == KlondikeDrawCardMode.DrawOne
					? KlondikeConstants.Leaderboards.DrawOneWins
					: KlondikeConstants.Leaderboards.DrawThreeWins, statistics.GamesWon);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Streak,
				statistics.CurrentWinningStreak);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Smarty,
				statistics.LeastWinningMoves);

			Save();
		}

		public override void UpdateLose()
		{
			GameStatistics statistics = DrawCardMode == KlondikeDrawCardMode.DrawOne
				? _drawOneStatistics
				: _drawThreeStatistics;

			UpdateCommonAchievements(statistics);
			// A loss passes zero score, time, moves and undos.
			statistics.Update(DrawCardMode, ScoreMode, false, IsWinningDeal, 0, 0, 0, 0);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Loser,
				statistics.CurrentLosingStreak);

			Save();
		}

		public override void Reset()
		{
			// Both records are cleared and written, whatever the current mode.
			DrawOneStatistics.Reset();
			SaveData(DrawOneStatistics);
			DrawThreeStatistics.Reset();
			SaveData(DrawThreeStatistics);
		}

		public static GameStatistics LoadData(string name)
		{
			// Starts as an empty record named for the mode, which is kept when no file exists.
			GameStatistics statistics = new GameStatistics {Name = name};

			// для конвертации в JSON
			bool isHave = name == drawOneName
				? KlondikeGameSettings.isHaveDrawOneStatistics
				: KlondikeGameSettings.isHaveDrawThreeStatistics;

			// For example, Draw1 becomes the persistent data path followed by /Draw1.txt.
			string path = Application.persistentDataPath + "/" + name + dataFileExtension;

			if (!isHave)
				// загружаем статистику из файлов в формат JSON
			{
				if (File.Exists(path))
				{
					string data = File.ReadAllText(path);
					// Names are taken from the JSON in the file; a name other than Draw1 or Draw3
					// is not saved by SaveData. An empty file keeps the new statistics.
					statistics = DeserializeStatisticsString(data) ?? statistics;
				}

				// загузив статистику - сохраняем её в новый формат JSON для дальнейшего использования
				SaveData(statistics);
			}
			else
			{
				// Already converted: the record is read from its per-field keys.
				statistics = name == drawOneName
					? KlondikeGameSettings.DrawOneStatistics
					: KlondikeGameSettings.DrawThreeStatistics;
			}

			return statistics;
		}

		public static void SaveData(GameStatistics stats)
		{
			if (stats.Name == drawOneName)
			{
				KlondikeGameSettings.DrawOneStatistics = stats;
			}
			else if (stats.Name == drawThreeName)
			{
				KlondikeGameSettings.DrawThreeStatistics = stats;
			}
		}

		public static string SerializeStatisticsObject(GameStatistics stats)
		{
			// Uses Newtonsoft JSON, the same library that reads the older files.
			return Newtonsoft.Json.JsonConvert.SerializeObject(stats);
		}

		public static GameStatistics DeserializeStatisticsString(string jsonString)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<GameStatistics>(jsonString);
		}

		/// <summary>
		/// Each win-count achievement receives the same total, and VegasBaby receives 1 after any
		/// Vegas win.
		/// </summary>
		private void UpdateWinAchievements(int count)
		{
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.FirstWin, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Novice, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Amateur, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Professional, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Expert, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Guru, count);

			if (ScoreMode == KlondikeScoreMode.Vegas || ScoreMode == KlondikeScoreMode.VegasCumulative)
			{
				ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.VegasBaby, 1);
			}
		}

		private void UpdateTimeAchievements(int time)
		{
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.QuickThinker, time);

			// The whole-second time is multiplied by 1000 for the leaderboard.
			ServiceManager.LeaderboardsManager.UpdateLeaderboard(DrawCardMode == KlondikeDrawCardMode.DrawOne
					? KlondikeConstants.Leaderboards.DrawOneBestTime
					: KlondikeConstants.Leaderboards.DrawThreeBestTime, time * KlondikeConstants.Leaderboards.TimeMultiplier);
		}

		private void UpdateHighScoreAchievements(int count)
		{
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.HighScore, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Champ, count);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Legend, count);
		}

		private void UpdateCommonAchievements(GameStatistics statistics)
		{
			// Reports the cumulative Vegas score only in that mode, and only when it beats the
			// stored best.
			if (ScoreMode == KlondikeScoreMode.VegasCumulative &&
				statistics.CurrentCumulativeVegasScore > statistics.HighCumulativeVegasScore)
			{
				ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.HighRoller,
					statistics.CurrentCumulativeVegasScore);
				ServiceManager.LeaderboardsManager.UpdateLeaderboard(
					DrawCardMode == KlondikeDrawCardMode.DrawOne
						? KlondikeConstants.Leaderboards.DrawOneHighVegasCumulative
						: KlondikeConstants.Leaderboards.DrawThreeHighVegasCumulative,
					statistics.CurrentCumulativeVegasScore);
			}
		}
		
		/// <summary>
		/// Sends only the draw-one record's current values; nothing from draw three is reported
		/// here.
		/// </summary>
		public void CheckAchievements()
		{
			UpdateHighScoreAchievements(DrawOneStatistics.HighStandardScore);
			// With no win the best time is infinity, which has no whole-second value to report.
			if (DrawOneStatistics.GamesWon > 0)
			{
				UpdateTimeAchievements((int)DrawOneStatistics.ShortestWinningTime);
			}
			UpdateCommonAchievements(DrawOneStatistics);
			UpdateWinAchievements(DrawOneStatistics.GamesWon);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Streak, DrawOneStatistics.CurrentWinningStreak);
			ServiceManager.AchievementsManager.UpdateAchievement(KlondikeConstants.Achievements.Smarty, DrawOneStatistics.LeastWinningMoves);
		}
	}
}
