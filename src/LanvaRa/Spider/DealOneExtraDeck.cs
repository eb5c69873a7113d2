/*
 * Holds one face-down row of extra cards that deals a card onto each tableau pile and can take
 * those cards back on undo. Both directions build DOTween sequences, keep them in _sequencesList
 * until they end, and hold CardEngine.IsCardAnimated true while cards are in flight. TableauCells
 * must be set before either runs; SpiderCardEngine assigns it after building the rows.
 */
using LanvaRa.Common;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Spider
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DealOneExtraDeck : Deck
    {
        /// <summary>
        /// Divides the move duration when this deck's Type is Dealer; a factor of 1.5 makes those
        /// moves take two thirds as long.
        /// </summary>
        [SerializeField]
        private float _dealerDurationCoeff = 1.5f;
        /// <summary>
        /// Speed factor handed to Rotate when undo turns a card face down again.
        /// </summary>
        [SerializeField]
        private float _rotateSpeedCoeff = 3f;

        public List<Deck> TableauCells { get; set; }

        /// <summary>
        /// Pile i starts after i times DealOnePause, 0.02 s apart, and its new card turns up one
        /// MoveDuration later. With 10 piles the last sequence starts at 0.18 s, and only that one
        /// clears IsCardAnimated and calls dealFinished.
        /// </summary>
        public void ExtraDealerDeal(Action dealFinished)
        {
            CardEngine.IsCardAnimated = true;

            var seqDelay = 0f;

            for (var i = 0; i < TableauCells.Count; i++)
            {
                var seq = DOTween.Sequence();
                _sequencesList.Add(seq);
                seq.AppendInterval(seqDelay);
                var deck = TableauCells[i];
                // The card is picked by its offset from the top before anything moves: pile 0
                // takes the top card, pile 1 the next, matching the order in which the delayed
                // callbacks fire and draw.
                var card = GetCardAtIndex(CardsCount - i - 1);
                // A copy for the closure: a for-loop variable is shared by all iterations, so
                // capturing i would give every callback its final value.
                var index = i;
                seq.AppendCallback(() =>
                {
                    // Lifts the flying card above the rows, each pile's card one SortingDistance
                    // above the previous pile's.
                    card.SortingOrder = SpiderConstants.Solitaire.DealOneMaxSortingOrder + index * Constants.Solitaire.SortingDistance;
                    Draw(deck, 1);
                    UpdateCards(false);
                });
                seqDelay += SpiderConstants.Animations.DealOnePause;
                var isLast = i == TableauCells.Count - 1;
                seq.AppendInterval(Constants.Animations.MoveDuration);
                seq.AppendCallback(() =>
                {
                    if (deck.TopCard != null && deck.TopCard.IsFaceDown)
                    {
                        deck.TopCard.Rotate(false, 1f, false);
                    }

                    if (isLast)
                    {
                        AudioPlayer.PlaySound("CardOpen");
                        CardEngine.IsCardAnimated = false;
                        dealFinished();
                    }

                    _sequencesList.Remove(seq);
                });
            }
        }

        /// <summary>
        /// Walks the piles from last to first, so cards come back in reverse of the deal and pile
        /// 0's card, dealt first from the top, is put back last. Only pile 0's sequence waits
        /// MoveDuration before clearing IsCardAnimated; the others just leave _sequencesList.
        /// </summary>
        public void ExtraDealerUndo()
        {
            CardEngine.IsCardAnimated = true;

            for (var i = TableauCells.Count - 1; i >= 0; i--)
            {
				var seq = DOTween.Sequence();
				_sequencesList.Add(seq);

                var deck = TableauCells[i];
                var card = TableauCells[i].TopCard;
                var isLast = i == 0;
                
                card.SetDeckWithoutUpdate(this);
                card.Rotate(true, _rotateSpeedCoeff);
                deck.UpdateCards();
                card.IsDragable = false;

                if (isLast)
                {
                    UpdateCards();
                    seq.AppendInterval(Constants.Animations.MoveDuration);
                }

                seq.AppendCallback(() =>
                {
                    if (isLast)
                    {
                        CardEngine.IsCardAnimated = false;
                    }

					_sequencesList.Remove(seq);
				});
            }
        }

        /// <summary>
        /// Each card becomes the child of the one before it, so its position is a local offset from
        /// that card.
        /// </summary>
        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled) return;
            StopAllCoroutines();

            var spaceX = CardSpacerX;

            LocalCardSpacerY = CardSpacerY;

            if (MaxCardsSpace > 0)
            {
                LocalCardSpacerY = CalcLocalCardSpacerY();
                spaceX = CardSpacerX * Mathf.Min(1f, MaxCardsSpace / _cards.Count);
            }

            var parent = transform;
            var cardsCount = _cards.Count;
            var nextFaceDown = false;
            var spaceY = LocalCardSpacerY;

            for (var i = 0; i < cardsCount; i++)
            {
                var card = _cards[i];

                card.transform.parent = parent;
                parent = card.transform;

                var newPosition = Constants.Vector3Consts.Forward * (-i - 1) * 0.001f;

                if (Type == DeckType.Tableau && nextFaceDown)
                {
                    spaceY = LocalCardSpacerY < _faceDownCardSpacerY ? _faceDownCardSpacerY : LocalCardSpacerY;
                }
                else
                {
                    spaceY = LocalCardSpacerY;
                }

                if (i != 0)
                {
                    newPosition += new Vector3(spaceX, spaceY);
                }

                var duration = instant || CardEngine.AnimationDisabled ? Constants.Animations.MinimumDuration : Constants.Animations.MoveDuration;
                // Each row gets its own band below zero: with Index 2, card i gets i times
                // SortingDistance minus 2000, so a later row draws under an earlier one while a
                // row spans less than 1000.
                var sortingOrder = i * Constants.Solitaire.SortingDistance - SpiderConstants.Solitaire.DealOneMaxSortingOrder * Index;

                if (Type == DeckType.Dealer)
                {
                    duration /= _dealerDurationCoeff;
                }

                if (!CardEngine.AnimationDisabled)
                {
                    var deltaVector = new Vector2(
                            newPosition.x - card.transform.localPosition.x,
                            newPosition.y - card.transform.localPosition.y);
                    if (deltaVector.sqrMagnitude > 0.001f)
                    {
                        card.IsVisible = true;
                        card.DOLocalMove(newPosition, duration);
                    }
                    else
                    {
                        card.transform.localPosition = newPosition;
                    }
                }
                else
                {
                    card.transform.localPosition = newPosition;
                }

                card.IsInteractable = false;
                nextFaceDown = card.IsFaceDown;

                if (!CardEngine.AnimationDisabled)
                {
                    // The sorting order is handed to Delay along with the move duration, rather
                    // than set at once as in the branch below.
                    StartCoroutine(Delay(card, sortingOrder, duration));
                }
                else
                {
                    card.IsInteractable = true;
                    card.SortingOrder = sortingOrder;
                    if (CardSpacerY != 0)
                    {
                        card.IsVisible = true;
                    }
                }
            }

            CheckShowUpper();
        }
    }
}
