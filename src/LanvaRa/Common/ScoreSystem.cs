namespace LanvaRa.Common
{
	public class ScoreSystem
	{
		private int _score = -1;
		private bool _canBeLessZero;
		private bool _needReset;

		public ScoreSystem()
		{

		}

		public int Score
		{
			get { return _score; }
			set
			{
				// Negative scores are clamped to 0 unless _canBeLessZero is set. Reset clears that
				// flag.
				if (!_canBeLessZero && value < 0)
				{
					value = 0;
				}

				// _needReset makes the next set report the score even when the value is unchanged,
				// so a reset to 0 is always sent.
				if (_score != value || _needReset)
				{
					ServiceManager.Communicator.ChangeScores(value);
					_needReset = false;
				}

				_score = value;
			}
		}

		public void AddScore(int addScore)
		{
			Score += addScore;
		}

		public void Reset()
		{
			_needReset = true;
			_canBeLessZero = false;
			Score = 0;
		}

		/// <summary>
		/// Standard starts at 0; Vegas starts at the stake below zero, and Vegas cumulative carries
		/// the running total on with the new stake taken off.
		/// </summary>
		public void ResetKlondike(KlondikeScoreMode scoreMode, int cumulativeScore)
		{
			_needReset = true;
			_canBeLessZero = scoreMode != KlondikeScoreMode.Standart;
			switch (scoreMode)
			{
				case KlondikeScoreMode.Standart:
					Score = 0;
					break;
				case KlondikeScoreMode.Vegas:
					Score = Klondike.KlondikeConstants.Solitaire.VegasStartScore;
					break;
				case KlondikeScoreMode.VegasCumulative:
					Score = cumulativeScore + Klondike.KlondikeConstants.Solitaire.VegasStartScore;
					break;
			}
		}

		public void Penalty(int penalty)
		{
			Score -= penalty;
		}
	}
}
