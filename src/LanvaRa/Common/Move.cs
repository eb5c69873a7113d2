/*
 * A serializable record of one player move. Execute replays it against a CardEngine and Undo
 * reverts it, with the engine turning the stored DeckModel and CardModel references into live Deck
 * and Card objects. Type picks the branch in both methods, and Execute fills OldIndex and
 * CardIndex so Undo can return cards to their old positions. Subclasses override Execute for draw,
 * match and recycle moves, but Undo stays here and handles those types too. CheckHaveWinStack is a
 * separate static test for a complete Ace-to-King run.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using static LanvaRa.Common.Constants;
using LanvaRa.Klondike;

namespace LanvaRa.Common
{
	[System.Serializable]
	public class Move
	{
		/// <summary>
		/// A near-zero duration used in place of animations when they are disabled, so the DOTween
		/// callbacks still run.
		/// </summary>
		protected const float MaxOneFrameDelay = 0.000001f;
		protected const float AnimationsMaxDuration = 0.25f;

		[SerializeField]
		public List<CardModel> Cards;
		[SerializeField]
		public DeckModel SourceDeck;
		[SerializeField]
		public DeckModel TargetDeck;
		[SerializeField]
		public int CardIndex;
		[SerializeField]
		public MoveType Type;
		[SerializeField]
		public int OldIndex;
		[SerializeField]
		public bool IsOnFaceDownCard;

		[SerializeField]
		public DeckModel FirstCardSourceDeck;
		[SerializeField]
		public DeckModel SecondCardSourceDeck;
		[SerializeField]
		public int SecondCardIndex;

		private CardEngine _cardEngine;

		public Move(){}

		/// <summary>
		/// Copies only the core fields: FirstCardSourceDeck, SecondCardSourceDeck and
		/// SecondCardIndex keep their defaults, and Cards refers to the same list as the given
		/// move.
		/// </summary>
		public Move(Move move)
		{
			Cards = move.Cards;
			SourceDeck = move.SourceDeck;
			TargetDeck = move.TargetDeck;
			CardIndex = move.CardIndex;
			Type = move.Type;
			OldIndex = move.OldIndex;
			IsOnFaceDownCard = move.IsOnFaceDownCard;
		}

		public virtual void Execute(CardEngine cardEngine)
		{
			Deck sourceDeck = cardEngine.GetDeck(SourceDeck);
			Deck targetDeck = cardEngine.GetDeck(TargetDeck);

			switch (Type)
			{
				case MoveType.Single:
				case MoveType.Stack:
				{
					CardSuit suit = CardSuit.Hearts;

					int overheadCards = Cards.Count;
					// New sorting orders build on the target's top card, or on 0 if the target is
					// empty. Example: a top order of 40 gives MaxSortingOrder + 40, then
					// MaxSortingOrder + 40 + SortingDistance, and so on.
					int sortingOrder = targetDeck.TopCard != null ? targetDeck.TopCard.SortingOrder : 0;
					for (int i = 0; i < overheadCards; i++)
					{
						Card card = cardEngine.GetCard(Cards[i]);
						// After the loop, suit holds the last moved card's suit, and that is the
						// suit CardsMoveToDeck receives.
						suit = card.Suit;
						card.SortingOrder = Solitaire.MaxSortingOrder + sortingOrder + i * Solitaire.SortingDistance;
						if (Type == MoveType.Single)
						{
							// OldIndex takes the card's current position. A move to another deck
							// also stores that position in CardIndex, while a move within the same
							// deck reinserts the card at the existing CardIndex.
							OldIndex = card.IndexInDeck;

							if (SourceDeck != TargetDeck)
							{
								CardIndex = card.IndexInDeck;
								card.SetDeckWithoutUpdate(targetDeck);
								sourceDeck.UpdateCards(false);
							}
							else if (OldIndex != CardIndex)
							{
								card.Deck.RemoveCard(card);
								sourceDeck.InsertCard(CardIndex, card);
								card.Deck.UpdateCards(false);
							}
						}
						else
						{
							if (i == 0)
							{
								// A stack stores only the first card's index; Undo puts the rest
								// back at OldIndex + i.
								OldIndex = card.IndexInDeck;
							}

							card.SetDeckWithoutUpdate(targetDeck);
						}
					}

					sourceDeck.UpdateCards(false);
					targetDeck.UpdateCards(false);
					targetDeck.CardsMoveToDeck(suit);
					break;
				}
				case MoveType.DrawToDealer:
				{
					// Undo passes the same count of 8 to UndoFromDealerAnimate.
					sourceDeck.DrawToDeckAnimate(targetDeck, 8);
					break;
				}
				case MoveType.DrawThreeFromDealer:
				{
					targetDeck.DrawThreeToDeckAnimate(sourceDeck, Cards);
					break;
				}
				case MoveType.DrawSpiderWinStack:
				{
					// Cleared by the animation when the King lands.
					CardEngine.IsCardAnimated = true;
					sourceDeck.DrawSpiderWinStackAnimate(targetDeck);
					break;
				}
				case MoveType.DrawSpiderDealOne:
				{
					// The engine is kept for the deal-finished callback, which casts it to
					// SpiderCardEngine; sourceDeck must be a DealOneExtraDeck, or the cast throws.
					_cardEngine = cardEngine;
					((LanvaRa.Spider.DealOneExtraDeck)sourceDeck).ExtraDealerDeal(OnExtraDealerDealFinished);
					break;
				}
			}
		}

		private void OnExtraDealerDealFinished()
		{
			((LanvaRa.Spider.SpiderCardEngine)_cardEngine).HandleDealOneFinished();
		}

		public void Undo(CardEngine cardEngine)
		{
			Deck sourceDeck = cardEngine.GetDeck(SourceDeck);
			Deck targetDeck = cardEngine.GetDeck(TargetDeck);

			switch (Type)
			{
				case MoveType.Single:
				case MoveType.Stack:
				{
					// IsOnFaceDownCard marks that the move left a card to restore; the source's
					// top card is rotated back and made non-draggable.
					if (sourceDeck.CardsCount > 0 && IsOnFaceDownCard)
					{
						sourceDeck.TopCard.Rotate(true);
						sourceDeck.TopCard.IsDragable = false;
					}

					// For a move out of a tableau, the target's current top card is also rotated
					// and made non-draggable.
					if (SourceDeck.Type == DeckType.Tableau)
					{
						targetDeck.TopCard.Rotate(false);
						targetDeck.TopCard.IsDragable = false;
					}

					int overheadCards = Cards.Count;
					for (int i = 0; i < overheadCards; i++)
					{
						Card card = cardEngine.GetCard(Cards[i]);
						card.SortingOrder = Solitaire.MaxSortingOrder + i * Solitaire.SortingDistance;
						if (Type == MoveType.Single)
						{
							if (TargetDeck.Type == DeckType.Foundation && targetDeck.CardsCount > 0)
							{
								targetDeck.TopCard.IsVisible = true;
							}

							card.SetDeckWithoutUpdate(sourceDeck, OldIndex);
						}
						else
						{
							// Stack cards return to consecutive indexes starting at OldIndex, so
							// they keep their order.
							card.SetDeckWithoutUpdate(sourceDeck, OldIndex + i);
						}
					}

					sourceDeck.UpdateCards(false);
					targetDeck.UpdateCards(false);

					break;
				}
				case MoveType.DrawToDealer:
				{
					var extraDeck = (ExtraDeck)sourceDeck;
					extraDeck.UndoFromDealerAnimate(targetDeck, 8);
					break;
				}
				case MoveType.DrawThreeFromDealer:
				{
					sourceDeck.DrawThreeToDeckAnimate(targetDeck, Cards);
					break;
				}
				case MoveType.Match:
				{
					Card card = cardEngine.GetCard(Cards[0]);
					card.SetSide(false);
					card.IsOuterMoving = false;
					card.IsInteractableWhileMove = true;
					bool wasCardInTransferState = false;
					// A stored sequence is killed and the spin rotation is reset on both the card
					// and its basis; the flag makes the second card get the same reset.
					if (card.Sequence != null)
					{
						card.Sequence.Kill();
						card.transform.eulerAngles = Vector3Consts.Zero;
						card.Basis.transform.eulerAngles = Vector3Consts.Zero;
						wasCardInTransferState = true;
					}

					// Cards go back to the decks that MatchMove.Execute recorded; if that deck is
					// ExtraDeal and still has cards, its top card is rotated first.
					Deck deck = cardEngine.GetDeck(FirstCardSourceDeck);
					if (deck.HasCards && deck.Type == DeckType.ExtraDeal)
					{
						deck.TopCard.Rotate(true);
					}

					card.Deck = deck;

					if (!CardEngine.AnimationDisabled)
					{
						// Sorting order is rebuilt only when animations are on, as (deck Index +
						// the card's index) * SortingDistance above MaxSortingOrder.
						card.SortingOrder = Solitaire.MaxSortingOrder + (deck.Index + card.IndexInDeck) * Solitaire.SortingDistance;
					}

					if (Cards.Count > 1)
					{
						Card secondCard = cardEngine.GetCard(Cards[1]);
						secondCard.SetSide(false);
						secondCard.IsOuterMoving = false;
						secondCard.IsInteractableWhileMove = true;
						if (wasCardInTransferState)
						{
							secondCard.transform.eulerAngles = Vector3Consts.Zero;
							secondCard.Basis.transform.eulerAngles = Vector3Consts.Zero;
						}

						Deck secondDeck = cardEngine.GetDeck(SecondCardSourceDeck);

						if (secondDeck.HasCards && secondDeck.Type == DeckType.ExtraDeal)
						{
							secondDeck.TopCard.Rotate(true);
						}

						secondCard.Deck = secondDeck;

						if (!CardEngine.AnimationDisabled)
						{
							secondCard.SortingOrder = Solitaire.MaxSortingOrder + (secondDeck.Index + secondCard.IndexInDeck) * Solitaire.SortingDistance;
						}
					}
					break;
				}
				case MoveType.DrawOne:
				{
					// Reverses a draw by putting the target's top card back on the source; when
					// the source holds two or more cards, the card under its top is made visible.
					var card = targetDeck.TopCard;
					card.IsInteractableWhileMove = false;
					card.SortingOrder = Solitaire.MaxSortingOrder + sourceDeck.CardsCount * Solitaire.SortingDistance;

					if (sourceDeck.HasCards)
					{
						if (sourceDeck.CardsCount > 1)
						{
							sourceDeck.GetCardAtIndex(sourceDeck.CardsCount - 2).IsVisible = true;
						}
						sourceDeck.TopCard.Rotate(true);
					}

					targetDeck.Draw(sourceDeck, 1);
					targetDeck.UpdateCards(false);
					var sequence = DOTween.Sequence();
					// The card stays non-interactive for the same delay that DrawMove uses.
					float delay = CardEngine.AnimationDisabled ? MaxOneFrameDelay : AnimationsMaxDuration;
					sequence.AppendInterval(delay);
					sequence.AppendCallback(() =>
						{
							card.IsInteractableWhileMove = true;
						});
					break;
				}
				case MoveType.DrawSpiderDealOne:
				{
					((LanvaRa.Spider.DealOneExtraDeck)sourceDeck).ExtraDealerUndo();
					break;
				}
				case MoveType.DrawSpiderWinStack:
				{
					if (sourceDeck.CardsCount > 0 && IsOnFaceDownCard)
					{
						sourceDeck.TopCard.Rotate(true);
						sourceDeck.TopCard.IsDragable = false;
					}

					// The foundation holds the run Ace first, so taking its top card each time puts
					// the King back on the pile first.
					for (int i = 0; targetDeck.HasCards; i++)
					{
						Card card = targetDeck.TopCard;
						card.SortingOrder = Solitaire.MaxSortingOrder + i * Solitaire.SortingDistance;
						card.SetDeckWithoutUpdate(sourceDeck);
					}

					sourceDeck.UpdateCards(false);
					targetDeck.UpdateCards(false);
					break;
				}
				case MoveType.Recycle:
				{
					// IsCardAnimated stays set until the last card's sequence finishes.
					CardEngine.IsCardAnimated = true;
					// Each pass takes the target's top card and places it at the source offset by
					// Back * i; only the final card animates, and all earlier ones are hidden and
					// placed at once.
					int overheadCards = targetDeck.CardsCount;
					for (int i = 0; i < overheadCards; i++)
					{
						Card card = targetDeck.TopCard;
						card.SetDeckWithoutUpdate(sourceDeck);
						card.transform.SetParent(sourceDeck.transform);
						card.SortingOrder = i * Solitaire.SortingDistance;
						card.SetSide(false);

						if (i == overheadCards - 1)
						{
							card.IsVisible = true;
							Sequence sequence = DOTween.Sequence();
							if (!CardEngine.AnimationDisabled)
							{
								sequence.Append(
									card.transform.DOMove(
										sourceDeck.transform.position + Vector3Consts.Back * i, 
										AnimationsMaxDuration
										)
									);
							}

							sequence.AppendCallback(() =>
							{
								sourceDeck.UpdateCards(false);
								CardEngine.IsCardAnimated = false;
							});
						}
						else
						{
							card.transform.position = sourceDeck.transform.position + Vector3Consts.Back * i;
							card.IsVisible = false;
						}
					}

					break;
				}
			}
		}

		public static bool CheckHaveWinStack(Deck tableau)
		{
			// Fewer than 13 cards cannot hold the run, so the method returns false at once.
			if (tableau.CardsCount <= 12)
			{
				return false;
			}

			CardRank rank = CardRank.Ace;
			// The run must share the top card's suit and start with an Ace on top. Going down the
			// deck, each card must be the next rank after rank++, not dimmed, and face up unless
			// it is the top card. Example: Ace, Two, …, King of one suit down from the top returns
			// true when the King is reached.
			CardSuit suit = tableau.TopCard.Suit;

			bool hasWinStack = false;
			if (tableau.CardsCount >= 12)
			{
				for (int i = tableau.CardsCount - 1; i >= 0; i--)
				{
					Card card = tableau.GetCardAtIndex(i);

					if (card.IsDimmed || card.Rank != rank || card.Suit != suit)
					{
						break;
					}

					if (card.IsFaceDown && card != tableau.TopCard)
					{
						break;
					}

					if (rank == CardRank.King)
					{
						hasWinStack = true;
						break;
					}

					rank++;
				}
			}

			return hasWinStack;
		}
	}
}
