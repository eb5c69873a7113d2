/*
 * Holds one FreeCell game snapshot: the tableau, free-cell and foundation piles as lists of
 * CardModelsList, the undo history as an array of Move, and the elapsed time, score and move
 * count. The second constructor fills every field at once, and the class has no setters, so a
 * state is only read after it is built.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using LanvaRa.Klondike;
using UnityEngine;

namespace LanvaRa.FreeCell
{
    /// <summary>
    /// A game in progress, saved after every move so it resumes after a restart of the program.
    /// </summary>
    [System.Serializable]
    public class GameCardsState
    {
        [SerializeField] private List<CardModelsList> _tableauModels;
        [SerializeField] private List<CardModelsList> _freeCellModels;
        [SerializeField] private List<CardModelsList> _foundationModels;
        [SerializeField] private Move[] _undoHistory;

        [SerializeField] private float _time;
        [SerializeField] private int _score;
        [SerializeField] private int _moves;

        /// <summary>
        /// Leaves the three lists and the undo history null and the time, score and moves at zero
        /// until something fills the serialized fields.
        /// </summary>
        public GameCardsState()
        {
        }

        /// <summary>
        /// The lists and the array are kept by reference, not copied, so changes the caller makes
        /// to them afterwards also show in this state.
        /// </summary>
        public GameCardsState(List<CardModelsList> tableauModels, List<CardModelsList> freeCellModels, List<CardModelsList> foundationModels,
            Move[] undoHistory, float time, int score, int moves)
        {
            _tableauModels = tableauModels;
            _freeCellModels = freeCellModels;
            _foundationModels = foundationModels;
            _undoHistory = undoHistory;
            _time = time;
            _score = score;
            _moves = moves;
        }

        public List<CardModelsList> TableauModels => _tableauModels;
        public List<CardModelsList> FreeCellModels => _freeCellModels;
        public List<CardModelsList> FoundationModels => _foundationModels;
        public Move[] UndoHistory => _undoHistory;

        public float Time => _time;
        public int Score => _score;
        public int Moves => _moves;
    }
}
