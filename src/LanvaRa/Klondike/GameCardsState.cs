/*
 * Holds one saved Klondike game as serialized fields, which the engine writes to JSON with
 * JsonUtility and reads back on restore. The full constructor fills every field from the live
 * game, and the empty one leaves them all at their defaults. Nothing in this class changes a field
 * after construction; every property only reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Klondike
{
	[System.Serializable]
	public class GameCardsState
	{
		/// <summary>
		/// One card list per foundation, in the engine's foundation order; restore reads them by
		/// the same index, so the count must match the foundations on the table.
		/// </summary>
		[SerializeField] private List<CardModelsList> _foundationModels;
		/// <summary>
		/// One card list per tableau pile, matched to the piles by index in the same way.
		/// </summary>
		[SerializeField] private List<CardModelsList> _tableauModels;
		[SerializeField] private CardModelsList _dealerModels;
        [SerializeField] private CardModelsList _extraDealModels;
		/// <summary>
		/// The undo stack at save time, handed back to the mover on restore so undo still works
		/// after a reload.
		/// </summary>
		[SerializeField] private Common.Move[] _undoHistory;
		[SerializeField] private float _time;
		[SerializeField] private int _score;
		[SerializeField] private int _moves;
		[SerializeField] private Common.KlondikeDrawCardMode _drawCardMode;
		[SerializeField] private Common.KlondikeScoreMode _scoreMode;
        /// <summary>
        /// Times the waste has been turned back into the stock; the Vegas modes compare it with
        /// their pass limit.
        /// </summary>
        [SerializeField] private int _passDeckCount;

        /// <summary>
        /// Set once the player turns autocomplete down, so the prompt is not offered again after a
        /// restore.
        /// </summary>
        [SerializeField] private bool _isAutocompleteCanceling;
        /// <summary>
        /// Set once the autocomplete prompt has been shown.
        /// </summary>
        [SerializeField] private bool _isPromptedForAutocomplete;
        [SerializeField] private Common.DealType _dealType;

        /// <summary>
        /// The daily deal in play; stored with every save, but its results are used only when the
        /// deal type is a daily deal.
        /// </summary>
        [SerializeField] private DailyDeal _dailyDeal;
		
		public GameCardsState()
		{
		}
		
		public GameCardsState(List<CardModelsList> foundationModels,
			List<CardModelsList> tableauModels,
			CardModelsList dealerModels,
            CardModelsList extraDealModels,
			Common.Move[] undoHistory,
			float time,
			int score,
			int moves,
			Common.KlondikeDrawCardMode drawCardMode,
			Common.KlondikeScoreMode scoreMode,
			int passDeckCount,
			bool isAutocompleteCanceling, 
            bool isPromptedForAutocomplete,
            Common.DealType dealType,
            DailyDeal dailyDeal)
		{
			_foundationModels = foundationModels;
			_tableauModels = tableauModels;
			_dealerModels = dealerModels;
            _extraDealModels = extraDealModels;
			_undoHistory = undoHistory;
			_time = time;
			_score = score;
			_moves = moves;
			_drawCardMode = drawCardMode;
			_scoreMode = scoreMode;
            _passDeckCount = passDeckCount;

            _isAutocompleteCanceling = isAutocompleteCanceling;
            _isPromptedForAutocomplete = isPromptedForAutocomplete;
            _dealType = dealType;

            _dailyDeal = dailyDeal;
		}
		
		public List<CardModelsList> FoundationModels
		{
			get { return _foundationModels; }
		}
		
		public List<CardModelsList> TableauModels
		{
			get { return _tableauModels; }
		}
		
		public CardModelsList DealerModels
		{
			get { return _dealerModels; }
		}

        public CardModelsList ExtraDealModels
        {
            get { return _extraDealModels; }
        }
		
		public Common.Move[] UndoHistory
		{
			get { return _undoHistory; }
		}
		
		public float Time
		{
			get { return _time; }
		}
		
		public int Score
		{
			get { return _score; }
		}
		
		public int Moves
		{
			get { return _moves; }
		}
		
		public Common.KlondikeDrawCardMode DrawCardMode
		{
			get { return _drawCardMode; }
		}
		
		public Common.KlondikeScoreMode ScoreMode
		{
			get { return _scoreMode; }
		}
		
		public int PassDeckCount
		{
			get { return _passDeckCount; }
		}

        public bool IsAutocompleteCanceling
        {
            get { return _isAutocompleteCanceling; }
        }

        public bool IsPromptedForAutocomplete
        {
            get { return _isPromptedForAutocomplete; }
        }

        public Common.DealType DealType
        {
            get { return _dealType; }
        }

        public DailyDeal DailyDeal
        {
            get { return _dailyDeal; }
        }
	}
}
