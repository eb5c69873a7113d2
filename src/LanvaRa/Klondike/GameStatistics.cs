/*
 * Keeps one set of Klondike results: game, win and loss counts, best and worst winning times and
 * move counts, standard and Vegas high scores, and winning and losing streaks. Update folds one
 * finished game into these numbers, Reset clears them but keeps the name, and MergeStatistics
 * combines two copies against a common base copy. The field initialisers and Reset put sentinels
 * in the minimum and high-score records so the first real value replaces them, while
 * GetEmptyStatistics builds a copy whose numbers are all zero. GetPropertyValue reads any public
 * property by name as text.
 */
using System;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Klondike
{
	[Serializable]
	public class GameStatistics
	{
		public const string drawOneName = "Draw1";
		public const string drawThreeName = "Draw3";

		[SerializeField]
		string name;
		[SerializeField]
		int totalGamesPlayed;
		[SerializeField]
		int gamesWon;
		[SerializeField]
		int gamesLost;
		/// <summary>
		/// Starts at positive infinity so that the first winning time is smaller and replaces it.
		/// </summary>
		[SerializeField]
		float shortestWinningTime = float.PositiveInfinity;
		[SerializeField]
		float longestWinningTime;
		[SerializeField]
		float cumulativeWinningTime;
		/// <summary>
		/// Not computed on read; Update and MergeStatistics store it as cumulative time divided by
		/// games won.
		/// </summary>
		[SerializeField]
		float averageWinningTime;
		/// <summary>
		/// Starts at int.MaxValue so that the first winning move count is smaller and replaces it.
		/// </summary>
		[SerializeField]
		int leastWinningMoves = int.MaxValue;
		[SerializeField]
		int mostWinningMoves;
		[SerializeField]
		int cumulativeWinningMoves;
		/// <summary>
		/// An int, so the stored average is truncated by integer division.
		/// </summary>
		[SerializeField]
		int averageWinningMoves;
		[SerializeField]
		int highStandardScore;
		/// <summary>
		/// Starts at int.MinValue so that the first Vegas score is higher, even when it is
		/// negative.
		/// </summary>
		[SerializeField]
		int highVegasScore = int.MinValue;
		/// <summary>
		/// Running Vegas total. Update only reads it and never changes it; MergeStatistics merges
		/// it additively like the counters.
		/// </summary>
		[SerializeField]
		int currentCumulativeVegasScore;
		/// <summary>
		/// Starts at int.MinValue so that any running total compared in Update can exceed it.
		/// </summary>
		[SerializeField]
		int highCumulativeVegasScore = int.MinValue;
		/// <summary>
		/// Update resets the current streak of the opposite kind on every game, while the longest
		/// streaks only grow until Reset.
		/// </summary>
		[SerializeField]
		int currentWinningStreak;
		[SerializeField]
		int longestWinningStreak;
		[SerializeField]
		int currentLosingStreak;
		[SerializeField]
		int longestLosingStreak;

		#region Properties
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public int TotalGamesPlayed
		{
			get { return totalGamesPlayed; }
			set { totalGamesPlayed = value; }
		}

		public int GamesWon
		{
			get { return gamesWon; }
			set { gamesWon = value; }
		}

		public int GamesLost
		{
			get { return gamesLost; }
			set { gamesLost = value; }
		}

		public float ShortestWinningTime
		{
			get { return shortestWinningTime; }
			set { shortestWinningTime = value; }
		}

		public float LongestWinningTime
		{
			get { return longestWinningTime; }
			set { longestWinningTime = value; }
		}

		public float CumulativeWinningTime
		{
			get { return cumulativeWinningTime; }
			set { cumulativeWinningTime = value; }
		}

		public float AverageWinningTime
		{
			get { return averageWinningTime; }
			set { averageWinningTime = value; }
		}

		public int LeastWinningMoves
		{
			get { return leastWinningMoves; }
			set { leastWinningMoves = value; }
		}

		public int MostWinningMoves
		{
			get { return mostWinningMoves; }
			set { mostWinningMoves = value; }
		}

		public int CumulativeWinningMoves
		{
			get { return cumulativeWinningMoves; }
			set { cumulativeWinningMoves = value; }
		}

		public int AverageWinningMoves
		{
			get { return averageWinningMoves; }
			set { averageWinningMoves = value; }
		}

		public int HighStandardScore
		{
			get { return highStandardScore; }
			set { highStandardScore = value; }
		}

		public int HighVegasScore
		{
			get { return highVegasScore; }
			set { highVegasScore = value; }
		}

		public int CurrentCumulativeVegasScore
		{
			get { return currentCumulativeVegasScore; }
			set { currentCumulativeVegasScore = value; }
		}

		public int HighCumulativeVegasScore
		{
			get { return highCumulativeVegasScore; }
			set { highCumulativeVegasScore = value; }
		}

		public int CurrentWinningStreak
		{
			get { return currentWinningStreak; }
			set { currentWinningStreak = value; }
		}

		public int LongestWinningStreak
		{
			get { return longestWinningStreak; }
			set { longestWinningStreak = value; }
		}

		public int CurrentLosingStreak
		{
			get { return currentLosingStreak; }
			set { currentLosingStreak = value; }
		}

		public int LongestLosingStreak
		{
			get { return longestLosingStreak; }
			set { longestLosingStreak = value; }
		}

		#endregion

		/// <summary>
		/// Unlike the field initialisers and Reset, this sets shortest time, least moves and both
		/// high Vegas scores to 0. Update treats a shortest time of 0 or less as unset.
		/// </summary>
		public static GameStatistics GetEmptyStatistics(string name)
		{
			return new GameStatistics()
			{
				Name = name,
				TotalGamesPlayed = 0,
				GamesWon = 0,
				GamesLost = 0,
				ShortestWinningTime = 0,
				LongestWinningTime = 0,
				CumulativeWinningTime = 0,
				AverageWinningTime = 0,
				LeastWinningMoves = 0,
				MostWinningMoves = 0,
				CumulativeWinningMoves = 0,
				AverageWinningMoves = 0,
				HighStandardScore = 0,
				HighVegasScore = 0,
				CurrentCumulativeVegasScore = 0,
				HighCumulativeVegasScore = 0,
				CurrentWinningStreak = 0,
				LongestWinningStreak = 0,
				CurrentLosingStreak = 0,
				LongestLosingStreak = 0
			};
		}

		/// <summary>
		/// Lists all twenty properties in declaration order, sentinel values included.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[GameStatistics: Name={0}, TotalGamesPlayed={1}, GamesWon={2}, GamesLost={3}, ShortestWinningTime={4}, LongestWinningTime={5}, CumulativeWinningTime={6}, AverageWinningTime={7}, LeastWinningMoves={8}, MostWinningMoves={9}, CumulativeWinningMoves={10}, AverageWinningMoves={11}, HighStandardScore={12}, HighVegasScore={13}, CurrentCumulativeVegasScore={14}, HighCumulativeVegasScore={15}, CurrentWinningStreak={16}, LongestWinningStreak={17}, CurrentLosingStreak={18}, LongestLosingStreak={19}]", Name, TotalGamesPlayed, GamesWon, GamesLost, ShortestWinningTime, LongestWinningTime, CumulativeWinningTime, AverageWinningTime, LeastWinningMoves, MostWinningMoves, CumulativeWinningMoves, AverageWinningMoves, HighStandardScore, HighVegasScore, CurrentCumulativeVegasScore, HighCumulativeVegasScore, CurrentWinningStreak, LongestWinningStreak, CurrentLosingStreak, LongestLosingStreak);

		}

		/// <summary>
		/// Finds a public property by exact, case-sensitive name through reflection and returns its
		/// ToString text; for 7 wins, "GamesWon" gives "7". An unknown name gives a null
		/// PropertyInfo, and GetValue then throws NullReferenceException.
		/// </summary>
		public string GetPropertyValue(string propertyName)
		{
			Type currentType = GetType();
			var prop = currentType.GetProperty(propertyName);
			var propValue = prop.GetValue(this, null);
			return propValue.ToString();
		}

		/// <summary>
		/// Restores the constructor's sentinels for shortest time, least moves and the high Vegas
		/// scores. Name is kept.
		/// </summary>
		public void Reset()
		{
			TotalGamesPlayed = 0;
			GamesWon = 0;
			GamesLost = 0;
			ShortestWinningTime = float.PositiveInfinity;
			LongestWinningTime = 0;
			CumulativeWinningTime = 0;
			AverageWinningTime = 0;
			LeastWinningMoves = int.MaxValue;
			MostWinningMoves = 0;
			CumulativeWinningMoves = 0;
			AverageWinningMoves = 0;
			HighStandardScore = 0;
			HighVegasScore = int.MinValue;
			CurrentCumulativeVegasScore = 0;
			HighCumulativeVegasScore = int.MinValue;
			CurrentWinningStreak = 0;
			LongestWinningStreak = 0;
			CurrentLosingStreak = 0;
			LongestLosingStreak = 0;
		}

		/// <summary>
		/// Folds one finished game into the counters, streaks and records. The score is compared
		/// only against the high score of the given scoreMode.
		/// </summary>
		public void Update(KlondikeDrawCardMode drawCardMode, KlondikeScoreMode scoreMode, bool isGameWon, bool isWinningDeal, int score, float elapsedTime, int moves, int undosCount)
		{
			// When isWinningDeal is true, the game still moves streaks, records and high scores,
			// but it is left out of the played, won and lost counts and out of the cumulative
			// totals behind the averages.
			if (isWinningDeal == false)
				TotalGamesPlayed += 1;
			if (isGameWon == false)
			{
				if (isWinningDeal == false)
					GamesLost += 1;
				// A loss ends any winning streak. For example, a winning streak of 4 and losing
				// streak of 0 become 0 and 1, and the longest losing streak rises only if 1
				// exceeds it.
				CurrentWinningStreak = 0;
				CurrentLosingStreak += 1;
				if (CurrentLosingStreak > LongestLosingStreak)
					LongestLosingStreak = CurrentLosingStreak;
			}
			else
			{
				if (isWinningDeal == false)
					GamesWon += 1;
				CurrentLosingStreak = 0;
				CurrentWinningStreak += 1;
				if (CurrentWinningStreak > LongestWinningStreak)
					LongestWinningStreak = CurrentWinningStreak;

				// The second test also replaces a stored value of 0 or less, as left by
				// GetEmptyStatistics, so the next win still records its time.
				if (elapsedTime < ShortestWinningTime || ShortestWinningTime <= 0)
					ShortestWinningTime = elapsedTime;
				if (elapsedTime > LongestWinningTime)
					LongestWinningTime = elapsedTime;
				if (isWinningDeal == false)
				{
					CumulativeWinningTime += elapsedTime;
					// GamesWon was just incremented in this branch, so it is at least 1 here and
					// never zero. For example, 300 seconds over 3 wins gives 100.
					AverageWinningTime = CumulativeWinningTime / GamesWon;
				}

				if (moves < LeastWinningMoves)
					LeastWinningMoves = moves;
				if (moves > MostWinningMoves)
					MostWinningMoves = moves;
				if (isWinningDeal == false)
				{
					CumulativeWinningMoves += moves;
					// Integer division truncates: 250 moves over 3 wins gives 83.
					AverageWinningMoves = CumulativeWinningMoves / GamesWon;
				}

				// The standard high score counts only won games, whereas the two Vegas checks
				// below also run after a loss.
				if (scoreMode == KlondikeScoreMode.Standart && score > HighStandardScore)
					HighStandardScore = score;
			}
			if (scoreMode == KlondikeScoreMode.Vegas && score > HighVegasScore)
				HighVegasScore = score;
			// Update does not change CurrentCumulativeVegasScore, so the high mark reflects the
			// running total as the caller left it before this call.
			if (scoreMode == KlondikeScoreMode.VegasCumulative && CurrentCumulativeVegasScore > HighCumulativeVegasScore)
				HighCumulativeVegasScore = CurrentCumulativeVegasScore;
		}

		/// <summary>
		/// Three-way merge in which baseStatistics is the copy that both local and remote started
		/// from. Additive counters become local + remote - base, so each side's new games count
		/// once: base 10 played, local 13 and remote 12 give 15. Records take the better of local
		/// and remote and ignore base. None of the three arguments may be null.
		/// </summary>
		public static GameStatistics MergeStatistics(GameStatistics localStatistics, GameStatistics remoteStatistics, GameStatistics baseStatistics)
		{
			// Every field of the new instance is overwritten below, so its initial sentinels do
			// not reach the result.
			GameStatistics resultStatistics = new GameStatistics();

			// The name always comes from the local copy.
			resultStatistics.Name = localStatistics.Name;
			resultStatistics.TotalGamesPlayed = localStatistics.TotalGamesPlayed + remoteStatistics.TotalGamesPlayed - baseStatistics.TotalGamesPlayed;
			resultStatistics.GamesWon = localStatistics.GamesWon + remoteStatistics.GamesWon - baseStatistics.GamesWon;
			// Losses are derived rather than merged, so the result always has played = won + lost.
			resultStatistics.GamesLost = resultStatistics.TotalGamesPlayed - resultStatistics.GamesWon;
			// A side that has never won still holds positive infinity here, so the other side's
			// time is taken.
			resultStatistics.ShortestWinningTime = localStatistics.ShortestWinningTime < remoteStatistics.ShortestWinningTime ? localStatistics.ShortestWinningTime : remoteStatistics.ShortestWinningTime;
			resultStatistics.LongestWinningTime = localStatistics.LongestWinningTime > remoteStatistics.LongestWinningTime ? localStatistics.LongestWinningTime : remoteStatistics.LongestWinningTime;
			resultStatistics.CumulativeWinningTime = localStatistics.CumulativeWinningTime + remoteStatistics.CumulativeWinningTime - baseStatistics.CumulativeWinningTime;
			// The divisor falls back to 1 when the merged win count is 0 or below, so the average
			// becomes the cumulative total instead of a division by zero.
			resultStatistics.AverageWinningTime = resultStatistics.CumulativeWinningTime / (resultStatistics.GamesWon > 0 ? resultStatistics.GamesWon : 1);
			resultStatistics.LeastWinningMoves = localStatistics.LeastWinningMoves < remoteStatistics.LeastWinningMoves ? localStatistics.LeastWinningMoves : remoteStatistics.LeastWinningMoves;
			resultStatistics.MostWinningMoves = localStatistics.MostWinningMoves > remoteStatistics.MostWinningMoves ? localStatistics.MostWinningMoves : remoteStatistics.MostWinningMoves;
			resultStatistics.CumulativeWinningMoves = localStatistics.CumulativeWinningMoves + remoteStatistics.CumulativeWinningMoves - baseStatistics.CumulativeWinningMoves;
			resultStatistics.AverageWinningMoves = resultStatistics.CumulativeWinningMoves / (resultStatistics.GamesWon > 0 ? resultStatistics.GamesWon : 1);
			resultStatistics.HighStandardScore = localStatistics.HighStandardScore > remoteStatistics.HighStandardScore ? localStatistics.HighStandardScore : remoteStatistics.HighStandardScore;
			resultStatistics.HighVegasScore = localStatistics.HighVegasScore > remoteStatistics.HighVegasScore ? localStatistics.HighVegasScore : remoteStatistics.HighVegasScore;
			// The running Vegas total merges like the counters, e.g. base 100, local 150 and
			// remote 80 give 130.
			resultStatistics.CurrentCumulativeVegasScore = localStatistics.CurrentCumulativeVegasScore + remoteStatistics.CurrentCumulativeVegasScore - baseStatistics.CurrentCumulativeVegasScore;
			resultStatistics.HighCumulativeVegasScore = localStatistics.HighCumulativeVegasScore > remoteStatistics.HighCumulativeVegasScore ? localStatistics.HighCumulativeVegasScore : remoteStatistics.HighCumulativeVegasScore;
			// A current streak survives only if both sides still have one, and then the longer one
			// is kept. Local 3 and remote 5 give 5, but local 0 and remote 5 give 0.
			resultStatistics.CurrentWinningStreak = localStatistics.CurrentWinningStreak == 0 || remoteStatistics.CurrentWinningStreak == 0 ? 0 : localStatistics.CurrentWinningStreak > remoteStatistics.CurrentWinningStreak ? localStatistics.CurrentWinningStreak : remoteStatistics.CurrentWinningStreak;
			resultStatistics.LongestWinningStreak = localStatistics.LongestWinningStreak > remoteStatistics.LongestWinningStreak ? localStatistics.LongestWinningStreak : remoteStatistics.LongestWinningStreak;
			resultStatistics.CurrentLosingStreak = localStatistics.CurrentLosingStreak == 0 || remoteStatistics.CurrentLosingStreak == 0 ? 0 : localStatistics.CurrentLosingStreak > remoteStatistics.CurrentLosingStreak ? localStatistics.CurrentLosingStreak : remoteStatistics.CurrentLosingStreak;
			resultStatistics.LongestLosingStreak = localStatistics.LongestLosingStreak > remoteStatistics.LongestLosingStreak ? localStatistics.LongestLosingStreak : remoteStatistics.LongestLosingStreak;

			return resultStatistics;
		}
	}
}
