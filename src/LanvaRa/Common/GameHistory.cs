/*
 * Keeps two stacks of moves for undo and redo. Recording a move pushes it onto the undo stack and
 * drops all redo moves, while Undo and Redo pop one stack, push onto the other and return null
 * when there is nothing to pop.
 */
using System.Collections.Generic;

namespace LanvaRa.Common
{
    internal class GameHistory
    {

        private readonly Stack<Move> _undoHistory = new Stack<Move>();
        private readonly Stack<Move> _redoHistory = new Stack<Move>();

        public GameHistory()
        {

        }

        public bool HasHistory { get { return _undoHistory.Count > 0; } }

        public Move[] UndoHistory { get { return _undoHistory.ToArray(); } }

        public void Move(Move move)
        {
            _undoHistory.Push(move);
            // A new move makes the undone moves unreachable, so redo starts over from here.
            _redoHistory.Clear();

        }
        public Move Undo()
        {
            Move undoMove = null;

            if (_undoHistory.Count > 0)
            {
                undoMove = _undoHistory.Pop();
                _redoHistory.Push(undoMove);
            }

            return undoMove;
        }

        public Move Redo()
        {
            Move redoMove = null;

            if (_redoHistory.Count > 0)
            {
                redoMove = _redoHistory.Pop();
                _undoHistory.Push(redoMove);
            }

            return redoMove;
        }
        public void Clear()
        {
            _undoHistory.Clear();
            _redoHistory.Clear();
        }

        public bool IsHistoryContains(Move move)
        {
            return MoveComparer.Contains(_undoHistory, move);
        }

        public void RestoreHistory(Move[] moves)
        {
            Clear();
            // UndoHistory lists moves newest first, so pushing from the end backwards restores the
            // same top: a saved [C, B, A] pushes A, B, then C, leaving C on top.
            for (int i = moves.Length - 1; i >= 0; i--)
            {
                _undoHistory.Push(moves[i]);
            }
        }
    }
}
