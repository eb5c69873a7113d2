/*
 * Moves the source deck's top card onto the target deck and keeps it non-interactive until a delay
 * passes: near-zero with animations off, AnimationsMaxDuration otherwise.
 */
using UnityEngine;
using DG.Tweening;
using static LanvaRa.Common.Constants;

namespace LanvaRa.Common
{
	[System.Serializable]
	public class DrawMove: Move
	{
		public DrawMove(){}

		public override void Execute (CardEngine cardEngine)
		{
			Deck sourceDeck = cardEngine.GetDeck(SourceDeck);
			Deck targetDeck = cardEngine.GetDeck(TargetDeck);

			Card card = sourceDeck.TopCard;
			card.CompleteWrongMove();
			// Gives the card an order above every card already in the target deck, so it draws
			// over them while it moves.
			card.SortingOrder = Solitaire.MaxSortingOrder + targetDeck.CardsCount * Solitaire.SortingDistance;
			card.IsInteractableWhileMove = false;

			sourceDeck.Draw(targetDeck, 1);
			sourceDeck.UpdateCards(false);
			var sequence = DOTween.Sequence();
			float delay = CardEngine.AnimationDisabled ? MaxOneFrameDelay : AnimationsMaxDuration;
			sequence.AppendInterval(delay);
			sequence.AppendCallback(() =>
				{
					card.IsInteractableWhileMove = true;
				});
		}
	}
}
