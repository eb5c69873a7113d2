/*
 * Holds one suit mode's counters and records, and derives averages, win rate and formatted strings
 * from them. Reset fills the record fields with sentinels (int.MinValue, int.MaxValue and
 * float.MinValue) instead of zeros. The HighScore, WorstTime, LeastMoves and MostMoves getters
 * turn those sentinels back into 0, which SpiderStatisticsManager.UpdateWin relies on when it
 * compares a new result. BestTime is left unmasked and starts at float.MaxValue.
 */
namespace LanvaRa.Spider
{
	public class SuitStatistics
    {
		private int _totalWins;
        private int _totalWinsWithoutIndo;
		private int _totalLosses;
		private int _highScore;
		private int _totalScore;
		/// <summary>
		/// This is the only record field that starts at a sentinel on construction. The others
		/// start at 0, which their getters and UpdateWin treat the same as a Reset sentinel.
		/// </summary>
		private float _bestTime = float.MaxValue;
		private float _totalTimePlayed;
        private float _worstTime;
		private int _leastMoves;
		private int _totalMoves;
		private int _mostMoves;
		private int _streakCurrent;
		private int _streakBest;
		private bool _wonLastGame;

		public int TotalWins
		{
			get
			{
				return this._totalWins;
			}
			set
			{
				this._totalWins = value;
			}
		}

		public int TotalWinsWithoutUndo
		{
			get
			{
				return this._totalWinsWithoutIndo;
			}
			set
			{
                this._totalWinsWithoutIndo = value;
			}
		}

		public int TotalLosses
		{
			get
			{
				return this._totalLosses;
			}
			set
			{
				this._totalLosses = value;
			}
		}

		public float Rate
		{
			get
			{
				if (this._totalWins + this._totalLosses > 0)
				{
					// Win percentage over all finished games. For example, 3 wins and 1 loss give
					// 75, which FormattedRate shows as 75.00%.
					return this._totalWins * 100f / (this._totalWins + this._totalLosses);
				}
				return 0f;
			}
		}

		public string FormattedRate
		{
			get
			{
				return System.String.Format("{0:0.00}%", this.Rate);
			}
		}

		public int HighScore
		{
			get
			{
                // Only the int.MinValue written by Reset meets this test, so it reads as 0.
                if (this._highScore <= int.MinValue)
				{
					return 0;
				}
				return this._highScore;
			}
			set
			{
				this._highScore = value;
			}
		}

		public int TotalScore
		{
			get
			{
				return this._totalScore;
			}
			set
			{
				this._totalScore = value;
			}
		}

		public int AverageScore
		{
			get
			{
				if (this._totalWins > 0)
				{
					// Integer division over wins: a total of 2500 over 3 wins gives 833.
					return this._totalScore / this._totalWins;
				}
				return 0;
			}
		}

		public float BestTime
		{
			get
			{
				return this._bestTime;
			}
			set
			{
				this._bestTime = value;
			}
		}

		public string FormattedBestTime
		{
			get
			{
				return this.BestTime.GetFormattedTime();
			}
		}

		public float TotalTimePlayed
		{
			get
			{
				return this._totalTimePlayed;
			}
			set
			{
				this._totalTimePlayed = value;
			}
		}

		public float AverageTime
		{
			get
			{
				if (this._totalWins > 0)
				{
					return this._totalTimePlayed / this._totalWins;
				}
				return 0f;
			}
		}

		public string FormattedAverageTime
		{
			get
			{
				return this.AverageTime.GetFormattedTime();
			}
		}

		public float WorstTime
		{
			get
			{
				if (this._worstTime <= float.MinValue)
				{
					return 0f;
				}
				return this._worstTime;
			}
			set
			{
				this._worstTime = value;
			}
		}

		public string FormattedWorstTime
		{
			get
			{
				return this.WorstTime.GetFormattedTime();
			}
		}

		public int LeastMoves
		{
			get
			{
                if (this._leastMoves >= int.MaxValue)
				{
					return 0;
				}
				return this._leastMoves;
			}
			set
			{
				this._leastMoves = value;
			}
		}

		public int TotalMoves
		{
			get
			{
				return this._totalMoves;
			}
			set
			{
				this._totalMoves = value;
			}
		}

		public int AverageMoves
		{
			get
			{
				if (this._totalMoves > 0)
				{
					// Averages moves per win: 300 moves over 2 wins gives 150.
					return this._totalMoves / this._totalWins;
				}
				return 0;
			}
		}

		public int MostMoves
		{
			get
			{
                if (this._mostMoves <= int.MinValue)
				{
					return 0;
				}
				return this._mostMoves;
			}
			set
			{
				this._mostMoves = value;
			}
		}

		public int StreakCurrent
		{
			get
			{
				return this._streakCurrent;
			}
			set
			{
				this._streakCurrent = value;
			}
		}

		public int StreakBest
		{
			get
			{
				return this._streakBest;
			}
			set
			{
				this._streakBest = value;
			}
		}

		public bool WonLastGame
		{
			get
			{
				return this._wonLastGame;
			}
			set
			{
				this._wonLastGame = value;
			}
		}

        public void Reset()
        {
            this._totalWins = 0;
            this._totalWinsWithoutIndo = 0;
            this._totalLosses = 0;
            this._highScore = int.MinValue;
            this._totalScore = 0;
            this._bestTime = float.MaxValue;
            this._worstTime = float.MinValue;
            this._totalTimePlayed = 0f;
            this._leastMoves = int.MaxValue;
            this._mostMoves = int.MinValue;
            this._totalMoves = 0;
            this._streakCurrent = 0;
            this._streakBest = 0;
            this._wonLastGame = false;
        }
    }
}
