/*
 * Plain data shapes for a saved Spider game, written and read with Unity's JsonUtility by
 * SpiderCardEngine. CardModelsList wraps one deck's cards so a list of decks can be serialized,
 * since JsonUtility does not serialize a list of lists directly; GameCardsState bundles every
 * deck, the undo history, the game's counters and its rules.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Spider
{
    [System.Serializable]
    public class CardModelsList
    {
        [SerializeField]
        private List<CardModel> _cardModelList;

        public CardModelsList()
        {
        }

        /// <summary>
        /// Stores the given list itself, not a copy.
        /// </summary>
        public CardModelsList(List<CardModel> cardModelList)
        {
            _cardModelList = cardModelList;
        }

        public List<CardModel> CardModelList
        {
            get { return _cardModelList; }
        }

        /// <summary>
        /// Appends in order; needs a wrapped list set through the other constructor.
        /// </summary>
        public void AddList(List<CardModel> cardModelList)
        {
            for (var i = 0; i < cardModelList.Count; i++)
            {
                _cardModelList.Add(cardModelList[i]);
            }
        }
    }

    [System.Serializable]
    public class GameCardsState
    {
        [SerializeField]
        private List<CardModelsList> _foundationModels;
        [SerializeField]
        private List<CardModelsList> _tableauModels;
        /// <summary>
        /// A single entry for the one dealer deck; the other deck fields hold one entry per deck,
        /// in the order of the engine's deck lists, which RestoreDecks relies on to put each entry
        /// back in its deck.
        /// </summary>
        [SerializeField]
        private CardModelsList _dealerModels;
        [SerializeField]
        private List<CardModelsList> _extraDealerModels;
        [SerializeField]
        private SuitCountMode _suitCountMode;
        [SerializeField]
        private bool _unrestrictedUndo;
        [SerializeField]
        private bool _unrestrictedDeal;

        /// <summary>
        /// The undo history as an array, taken from the mover on save and handed back to it on
        /// restore.
        /// </summary>
        [SerializeField]
        private Move[] _undoHistory;
        [SerializeField]
        private float _time;
        [SerializeField]
        private int _score;
        [SerializeField]
        private int _moves;

        public GameCardsState()
        {
        }

        /// <summary>
        /// The argument order differs from the field order; SaveGameCardState passes them in this
        /// order.
        /// </summary>
        public GameCardsState(List<CardModelsList> foundationModels,
            List<CardModelsList> tableauModels, CardModelsList dealerModels,
            List<CardModelsList> extraDealerModels, Move[] undoHistory, float time, int score, int moves,
            SuitCountMode suitCountMode, bool unrestrictedUndo, bool unrestrictedDeal)
        {
            _foundationModels = foundationModels;
            _tableauModels = tableauModels;
            _dealerModels = dealerModels;
            _extraDealerModels = extraDealerModels;

            _undoHistory = undoHistory;
            _time = time;
            _score = score;
            _moves = moves;

            _suitCountMode = suitCountMode;

            _unrestrictedUndo = unrestrictedUndo;
            _unrestrictedDeal = unrestrictedDeal;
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

        public List<CardModelsList> ExtraDealerModels
        {
            get { return _extraDealerModels; }
        }

        public SuitCountMode SuitCountMode
        {
            get { return _suitCountMode; }
        }

        public bool UnrestrictedUndo
        {
            get { return _unrestrictedUndo; }
        }

        public bool UnrestrictedDeal
        {
            get { return _unrestrictedDeal; }
        }

        public Move[] UndoHistory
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
    }
}
