/*
 * Builds Move objects for each kind of play and runs them against the card engine while keeping
 * them in a GameHistory. Execute records a move and then runs it. Undo and Redo take a move from
 * the history and apply its Undo or Execute, and successful undos are counted. A saved history can
 * be restored once the moves that carry their own logic are rebuilt as their subclasses.
 */
using LanvaRa.Common;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	public class Mover
	{
		private GameHistory _gameHistory = new GameHistory();
		private CardEngine _cardEngine;
		/// <summary>
		/// Counts successful undos since the last ClearHistory; Redo does not lower it and
		/// RestoreHistory does not reset it.
		/// </summary>
		private int _undoCount = 0;


		public Mover(CardEngine cardEngine)
		{
			_cardEngine = cardEngine;
		}

		public bool HasHistory { get { return _gameHistory.HasHistory; } }
		public int UndoCount => _undoCount;

		/// <summary>
		/// The factories only build a Move; nothing runs or is recorded until Execute is called
		/// with it.
		/// </summary>
		public static Move Stack(DeckModel source, DeckModel target)
		{
			return new Move()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.Stack,
			};
		}

		public static Move DrawToDealer(DeckModel source, DeckModel target)
		{
			return new Move()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.DrawToDealer,
			};
		}

		/// <summary>
		/// CardIndex is -1 when no index is given. IsOnFaceDownCard and SourceDeck are read from
		/// the card's current deck, so the move has to be built before the card changes deck.
		/// </summary>
		public static Move Single(Card card, DeckModel target, int targetIndex = -1)
		{
			Move move = new Move()
			{
				Cards = new List<CardModel>(),
				SourceDeck = card.Deck.DeckModel,
				TargetDeck = target,
				CardIndex = targetIndex,
				Type = MoveType.Single,
				IsOnFaceDownCard = card.Deck.IsOnFaceDownCard(card)
			};

			move.Cards.Add(card.CardModel);

			return move;
		}
		/// <summary>
		/// The second card is optional and is added only when not null, so Cards holds one or two
		/// entries.
		/// </summary>
		public static Move Match(Card card, Card secondCard, DeckModel target, Vector3 discardPointLeft, Vector3 discardPointRight, int firstCardIndex, int secondCardIndex)
		{
			MatchMove move = new MatchMove(discardPointLeft, discardPointRight)
			{
				Cards = new List<CardModel>(),
				SourceDeck = card.Deck.DeckModel,
				TargetDeck = target,
				Type = MoveType.Match,
				CardIndex = firstCardIndex,
				SecondCardIndex = secondCardIndex
			};

			move.Cards.Add(card.CardModel);

			if (secondCard != null)
			{
				move.Cards.Add(secondCard.CardModel);
			}

			return move;
		}

		public static Move Recycle(DeckModel source, DeckModel target)
		{
			return new RecycleMove()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.Recycle,
			};
		}

		public static Move DrawThreeFromDealer(DeckModel source, DeckModel target)
		{
			return new Move()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.DrawThreeFromDealer,
			};
		}

		public static Move DrawSpiderWinStack(DeckModel source, DeckModel target)
		{
			return new Move()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.DrawSpiderWinStack,
			};
		}
		public static Move DrawSpiderDealOne(DeckModel source)
		{
			return new Move()
			{
				SourceDeck = source,
				TargetDeck = source,
				Type = MoveType.DrawSpiderDealOne,
			};
		}

		public static Move DrawOne(DeckModel source, DeckModel target)
		{
			return new DrawMove()
			{
				Cards = new List<CardModel>(),
				SourceDeck = source,
				TargetDeck = target,
				Type = MoveType.DrawOne,
			};
		}

		public bool IsHistoryContains(Move move)
		{
			return _gameHistory.IsHistoryContains(move);
		}

		public Move[] GetUndoHistory()
		{
			return _gameHistory.UndoHistory;
		}

		public void RestoreHistory(Move[] moves)
		{
			// A saved history holds plain Moves, so the kinds that run their own Execute get their
			// class back.
			for (int i = 0; i < moves.Length; i++)
			{
				// Only Match, DrawOne and Recycle moves are rebuilt; other types stay as stored.
				// JsonUtility copies the stored move's serializable fields onto the new instance,
				// which then replaces it in the caller's array in place.
				Move move = moves[i].Type == MoveType.Match ? new MatchMove(MatchMove.DiscardPointLeft, MatchMove.DiscardPointRight)
					: moves[i].Type == MoveType.DrawOne ? new DrawMove()
					: moves[i].Type == MoveType.Recycle ? new RecycleMove() : null;
				if (move != null)
				{
					JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(moves[i]), move);
					moves[i] = move;
				}
			}

			// The order is passed on unchanged, so GameHistory gets the newest-first order that
			// GetUndoHistory returns.
			_gameHistory.RestoreHistory(moves);
		}

		public void ClearHistory()
		{
			_gameHistory.Clear();
			_undoCount = 0;
		}

		public void Execute(Move move)
		{
			// The move is recorded before it runs, so an Execute that throws still leaves it in
			// the history with redo cleared.
			_gameHistory.Move(move);
			move.Execute(_cardEngine);
		}
		public Move Undo()
		{
			Move undo = _gameHistory.Undo();

			// With nothing to undo, the count and the engine are left untouched and null is
			// returned.
			if (undo != null)
			{
				_undoCount++;
				undo.Undo(_cardEngine);
			}

			return undo;
		}
		public Move Redo()
		{
			Move redo = _gameHistory.Redo();

			if (redo != null)
			{
				redo.Execute(_cardEngine);
			}

			return redo;

		}

	}
}
