/*
 * A serializable snapshot of a game in progress: the card models of every pile, the mode and
 * stock-run settings, the undo history, and the time, score and move counters. Both classes keep
 * private [SerializeField] fields behind getter-only properties, so a snapshot is filled through
 * its constructor or by Unity deserialization and has no setters.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    /// <summary>
    /// Wraps one pile's list so that a list of piles can be serialized, since Unity's serializer
    /// does not handle directly nested lists.
    /// </summary>
    [System.Serializable]
    public class CardModelsList
    {
        [SerializeField] private List<CardModel> _cardModelList;

        public CardModelsList()
        {
        }

        public CardModelsList(List<CardModel> cardModelList)
        {
            // Keeps the caller's list itself, not a copy, so later changes to either list are
            // shared.
            _cardModelList = cardModelList;
        }

        public List<CardModel> CardModelList => _cardModelList;

        /// <summary>
        /// Appends the given models in order. The wrapped list must already exist, which the
        /// parameterless constructor does not ensure.
        /// </summary>
        public void AddList(List<CardModel> cardModelList)
        {
            for (int i = 0; i < cardModelList.Count; i++)
            {
                _cardModelList.Add(cardModelList[i]);
            }
        }
    }

    [System.Serializable]
    public class GameCardsState
    {
        #region Variables

        /// <summary>
        /// One wrapped list per tableau pile; _modeDeckModels uses the same wrapping.
        /// </summary>
        [SerializeField] private List<CardModelsList> _tableauModels;

        [SerializeField] private CardModelsList _dealerModel;
        [SerializeField] private CardModelsList _extraDealerDeckModel;
        [SerializeField] private CardModelsList _wasteDeckModel;
        [SerializeField] private List<CardModelsList> _modeDeckModels;

        [SerializeField] private PyramidMode _pyramidMode;
        [SerializeField] private PyramidStockRuns _stockRuns;
        /// <summary>
        /// Remaining stock runs when the snapshot was taken, kept apart from the configured
        /// _stockRuns setting.
        /// </summary>
        [SerializeField] private int _currStockRuns;
        [SerializeField] private bool _clearAllMode;
        [SerializeField] private Move[] _undoHistory;
        
        [SerializeField] private float _time;
        [SerializeField] private int _score;
        [SerializeField] private int _moves;

        #endregion

        public GameCardsState()
        {
        }

        /// <summary>
        /// Stores every argument as given; none of the lists and not the undo array are copied.
        /// </summary>
        public GameCardsState(List<CardModelsList> tableauModels, CardModelsList dealerModels, CardModelsList extraDealerDeckModel,
            CardModelsList wasteDeckModel, List<CardModelsList> modeDeckModels, PyramidMode pyramidMode, PyramidStockRuns stockRuns,
            int currStockRuns, bool clearAllMode, Move[] undoHistory, float time, int score, int moves)
        {
            _tableauModels = tableauModels;
            _dealerModel = dealerModels;
            _extraDealerDeckModel = extraDealerDeckModel;
            _wasteDeckModel = wasteDeckModel;
            _modeDeckModels = modeDeckModels;
            
            _pyramidMode = pyramidMode;
            _stockRuns = stockRuns;
            _currStockRuns = currStockRuns;
            _clearAllMode = clearAllMode;
            _undoHistory = undoHistory;
            
            _time = time;
            _score = score;
            _moves = moves;
        }

        #region Props

        public List<CardModelsList> TableauModels => _tableauModels;

        public CardModelsList DealerModel => _dealerModel;
        public CardModelsList ExtraDealerDeckModel => _extraDealerDeckModel;
        public CardModelsList WasteDeckModel => _wasteDeckModel;
        public List<CardModelsList> ModeDeckModels => _modeDeckModels;

        public PyramidMode PyramidMode => _pyramidMode;
        public PyramidStockRuns StockRuns => _stockRuns;
        public int CurrStockRuns => _currStockRuns;
        
        public bool ClearAllMode => _clearAllMode;
        
        public Move[] UndoHistory => _undoHistory;
        
        public float Time => _time;
        public int Score => _score;
        public int Moves => _moves;

        #endregion

    }
}
