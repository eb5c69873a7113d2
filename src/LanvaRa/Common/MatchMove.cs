/*
 * Discards one or two matched cards into the target deck, animating them with a jump and spin
 * toward two discard points. It casts the engine to PyramidCardEngine, so it only works with a
 * Pyramid engine. Execute records each card's original deck in FirstCardSourceDeck and
 * SecondCardSourceDeck, and the Match case of Move.Undo uses these to put the cards back. Deck
 * membership changes right away while the animation plays, and a final sequence callback clears
 * the moving flags and refreshes the target deck.
 */
using DG.Tweening;
using UnityEngine;
using static LanvaRa.Common.Constants;

namespace LanvaRa.Common
{
	[System.Serializable]
	public class MatchMove : Move
	{
		/// <summary>
		/// Default left and right discard points; an instance uses whatever points its constructor
		/// receives.
		/// </summary>
		public static readonly Vector3 DiscardPointLeft = new Vector3(-5f, -14f, 0f), DiscardPointRight = new Vector3(5f, -14f, 0f);

		private Vector3 _discardPointLeft, _discardPointRight;

		public MatchMove(Vector3 discardPointLeft, Vector3 discardPointRight)
		{
			_discardPointLeft = discardPointLeft;
			_discardPointRight = discardPointRight;
		}

		public override void Execute(CardEngine cardEngine)
		{
			Card firstCard = cardEngine.GetCard(Cards[0]);
			firstCard.IsInteractableWhileMove = false;
			Deck firstCardSourceDeck = firstCard.Deck;
			FirstCardSourceDeck = firstCardSourceDeck.DeckModel;
			Deck targetDeck = cardEngine.GetDeck(TargetDeck);
			firstCard.transform.SetParent(targetDeck.transform);
			// The sequence is stored on the card so that Move.Undo can kill it if the undo comes
			// while the card is still flying.
			firstCard.Sequence = DOTween.Sequence();
			Sequence cardSequence = firstCard.Sequence;
			// A fixed sorting order for the flying first card; the second card gets
			// Solitaire.MaxSortingOrder instead.
			firstCard.SortingOrder = 1020;
			float flyDuration = 0.75f;
			// Five full spins over the 0.75 s flight, each spin lasting 0.15 s.
			int loops = 5;
			float firstCardJumpForce = 5f;
			firstCard.IsOuterMoving = true;
			if (Cards.Count > 1)
			{
				Card secondCard = cardEngine.GetCard(Cards[1]);
				secondCard.CompleteWrongMove();
				secondCard.IsInteractableWhileMove = false;
				Deck sourceSecondCardDeck = secondCard.Deck;
				SecondCardSourceDeck = sourceSecondCardDeck.DeckModel;
				secondCard.transform.SetParent(targetDeck.transform);
				secondCard.SetDeckWithoutUpdate(targetDeck);
				secondCard.SortingOrder = Solitaire.MaxSortingOrder;
				secondCard.IsOuterMoving = true;
				if (!CardEngine.AnimationDisabled)
				{
					AudioPlayer.PlaySound("CardMove");
					// The approach time grows with distance and is capped. Example: distance 1.2
					// gives 0.4 * 0.25 = 0.1 s, while any distance of 3 or more gives 0.25 s.
					float distance = (secondCard.transform.position - firstCard.transform.position).magnitude;
					float firstCardMoveTime = distance / 3f;
					float animationTime = firstCardMoveTime < 1.0f ? firstCardMoveTime * 0.25f : 0.25f;
					cardSequence.Append(firstCard.transform.DOMove(secondCard.transform.position, animationTime));
					cardSequence.AppendCallback(() =>
					{
						AudioPlayer.PlaySound("CardRun");
						// When the second card came from the ExtraDeal deck, the draggable
						// recalculation, the save and the win check wait until the first card
						// reaches it.
						if (sourceSecondCardDeck.Type == DeckType.ExtraDeal)
						{
							((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CalculateDragableCards();
							cardEngine.SaveGameCardState(false);
							((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CheckWin();
						}
						sourceSecondCardDeck.UpdateCards(false);
					});
					// Both cards jump at the same time, the first to the left point and the second
					// to the right, each spinning on the way.
					cardSequence.Append(firstCard.transform.DOJump(_discardPointLeft, firstCardJumpForce, 1, flyDuration));
					cardSequence.Join(secondCard.transform.DOJump(_discardPointRight, firstCardJumpForce, 1, flyDuration));
					cardSequence.Join(firstCard.transform.DORotate(new Vector3(0f, 0f, 360f), flyDuration / loops, RotateMode.FastBeyond360).SetLoops(loops));
					cardSequence.Join(secondCard.transform.DORotate(new Vector3(0f, 0f, 360f), flyDuration / loops, RotateMode.FastBeyond360).SetLoops(loops));
				}
				else
				{
					// With animations off, both cards snap to their points in one tiny tween, and
					// all bookkeeping for this path runs in the callback after it.
					cardSequence.Append(firstCard.transform.DOMove(_discardPointLeft, MaxOneFrameDelay));
					cardSequence.Join(secondCard.transform.DOMove(_discardPointRight, MaxOneFrameDelay));
					cardSequence.AppendCallback(() =>
					{
						((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CalculateDragableCards();
						cardEngine.SaveGameCardState(false);
						((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CheckWin();
						sourceSecondCardDeck.UpdateCards(false);
						AudioPlayer.PlaySound("CardRun");
					});
				}
				cardSequence.AppendCallback(() =>
				{
					firstCard.IsOuterMoving = false;
					secondCard.IsOuterMoving = false;
					targetDeck.UpdateCards(false);
					firstCard.IsInteractableWhileMove = true;
					secondCard.IsInteractableWhileMove = true;
				});

				// The first card's deck is set now, before the synchronous save below, not at the
				// end of the animation.
				firstCard.SetDeckWithoutUpdate(targetDeck);

				// This branch covers the animated path for cards not from ExtraDeal; the other two
				// cases were scheduled in callbacks above, so each path runs the bookkeeping
				// exactly once.
				if (sourceSecondCardDeck.Type != DeckType.ExtraDeal && !CardEngine.AnimationDisabled)
				{
					((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CalculateDragableCards();
					cardEngine.SaveGameCardState(false);
					((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CheckWin();
				}

				firstCardSourceDeck.UpdateCards(false);
			}
			else
			{
				// A lone card goes only to the left point, and its bookkeeping runs synchronously
				// whether or not animations are on.
				if (!CardEngine.AnimationDisabled)
				{
					cardSequence.Append(firstCard.transform.DOJump(_discardPointLeft, firstCardJumpForce, 1, flyDuration));
					cardSequence.Join(firstCard.transform.DORotate(new Vector3(0f, 0f, 360f), flyDuration / loops, RotateMode.FastBeyond360).SetLoops(loops));
				}
				else
				{
					cardSequence.Append(firstCard.transform.DOMove(_discardPointLeft, MaxOneFrameDelay));
				}

				AudioPlayer.PlaySound("CardRun");
				cardSequence.AppendCallback(() =>
				{
					firstCard.IsOuterMoving = false;
					targetDeck.UpdateCards(false);
					firstCard.IsInteractableWhileMove = true;
				});
				firstCard.SetDeckWithoutUpdate(targetDeck);
				((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CalculateDragableCards();
				cardEngine.SaveGameCardState(false);
				((LanvaRa.Pyramid.PyramidCardEngine)cardEngine).CheckWin();
				firstCardSourceDeck.UpdateCards(false);
			}
		}
	}
}
