/*
 * Moves every card from the source deck to the target deck, each on its own DOTween sequence,
 * stacking them at the target's position offset by Back * i. IsCardAnimated stays set until the
 * last card's sequence ends.
 */
using UnityEngine;
using DG.Tweening;
using static LanvaRa.Common.Constants;

namespace LanvaRa.Common
{
	[System.Serializable]
	public class RecycleMove: Move
	{
		public RecycleMove(){}

		public override void Execute(CardEngine cardEngine)
		{
			CardEngine.IsCardAnimated = true;
			Deck sourceDeck = cardEngine.GetDeck(SourceDeck);
			Deck targetDeck = cardEngine.GetDeck(TargetDeck);
			int overheadCards = sourceDeck.CardsCount;
			float delay = 0.04f;
			float animationDuration = CardEngine.AnimationDisabled ? MaxOneFrameDelay : AnimationsMaxDuration;

			for (int i = 0; i < overheadCards; i++)
			{
				Card card = sourceDeck.TopCard;
				card.SetDeckWithoutUpdate(targetDeck);
				Sequence sequence = DOTween.Sequence();

				card.SortingOrder = i * Solitaire.SortingDistance;

				if (!CardEngine.AnimationDisabled)
				{
					// The start delay grows with i: card 10 starts after 10 * 0.04 / 5 = 0.08 s.
					sequence.AppendInterval(delay / 5 * i);
				}

				sequence.AppendCallback(() =>
					{
						card.IsVisible = true;
						card.SetSide(true);
					});
				sequence.Append(card.transform.DOMove(targetDeck.transform.position + Vector3Consts.Back * i, animationDuration));

				// All cards but the last two are hidden after they land; the second to last stays
				// visible, and the last one is rotated with the open sound, after which the target
				// is refreshed following a pause.
				if (i < overheadCards - 2)
				{
					sequence.AppendCallback(() =>
						{
							card.IsVisible = false;
						});
				}
				else if (i == overheadCards - 1)
				{
					sequence.AppendCallback(() =>
						{
							AudioPlayer.PlaySound("CardOpen");
							card.Rotate(false);
						});

					if (!CardEngine.AnimationDisabled)
					{
						sequence.AppendInterval(AnimationsMaxDuration);
					}

					sequence.AppendCallback(() =>
						{
							targetDeck.UpdateCards(false);

							CardEngine.IsCardAnimated = false;
							card.IsDragable = true;
						});
				}
			}
		}
	}
}
