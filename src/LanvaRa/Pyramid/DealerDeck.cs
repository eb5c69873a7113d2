/*
 * Lays out the dealer pile's cards in a stepped row and moves them into place. UpdateCards
 * computes every card's local position and sorting order from its index. It tweens cards that must
 * move and snaps the rest, and through the Delay coroutine it applies the sorting order only after
 * the tween time has passed. Cards that are already moving are left alone.
 */
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using UnityEngine;
using System.Collections;

namespace LanvaRa.Pyramid
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DealerDeck : Deck
    {
        #region Properties

        /// <summary>
        /// Gets the type of the deck.
        /// </summary>
        /// <value>The type of the deck.</value>
        public override DeckType Type { get { return DeckType.Dealer; } }

        #endregion Properties
        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled)
                return;

            // Cancels pending Delay coroutines from an earlier layout so that their older sorting
            // orders are not applied after this one.
            StopAllCoroutines();
            float cardSpacerX = CardSpacerX;
            // LocalCardSpacerY is reset from CardSpacerY on every call and replaced by
            // CalcLocalCardSpacerY only when MaxCardsSpace is positive.
            LocalCardSpacerY = CardSpacerY;

            if (MaxCardsSpace > 0)
            {
                LocalCardSpacerY = CalcLocalCardSpacerY();
                // Horizontal spacing shrinks by Min(1, MaxCardsSpace / card count), so it is never
                // widened beyond CardSpacerX.
                cardSpacerX = CardSpacerX * Mathf.Min(1f, MaxCardsSpace / _cards.Count);
            }

            int count = _cards.Count;

            float localCardSpacerY;

            Vector3 prevVerticalMove = Vector3.zero;
            for (int i = 0; i < count; i++)
            {
                Card card = _cards[i];
                // Orders step by 20 per card, so the third card gets 40.
                int sortingOrder = i * 20;

                card.transform.parent = transform;

                Vector3 move = Vector3Consts.Forward * (-i - 1 - Index) * 0.001f; //offset z

                // Each position is the previous card's full position plus this card's depth offset
                // and, after the first card, one spacing step. With Index 0, card i therefore sits
                // i steps along, and the depth offsets also add up.
                move += prevVerticalMove;
                    
                localCardSpacerY = LocalCardSpacerY;
                if (i != 0)
                {
                    move += new Vector3(cardSpacerX, localCardSpacerY);
                }
                prevVerticalMove = move;

                // The near-zero time keeps the same code path when animation is off or an instant
                // layout is asked for.
                var animTime = instant || CardEngine.AnimationDisabled ? 1e-06f : 0.25f;
                if (card.IsMoving == false && card.IsOuterMoving == false)
                {
                    if (!CardEngine.AnimationDisabled)
                    {
                        // Cards closer than about 0.03 units in x and y to their target are
                        // snapped instead of tweened; depth is ignored in this test.
                        if (new Vector2(move.x - card.transform.localPosition.x,
                                        move.y - card.transform.localPosition.y).sqrMagnitude > 0.001f)
                        {
                            card.IsVisible = true;
                            card.DOLocalMove(move, animTime);
                        }
                        else
                        {
                            card.transform.localPosition = move;
                            card.SortingOrder = sortingOrder;
						}
                    }
                    else
                    {
                        card.transform.localPosition = move;
                        card.SortingOrder = sortingOrder;
                    }

                    if (!CardEngine.AnimationDisabled)
                    {
                        StartCoroutine(Delay(card, sortingOrder, animTime));
                    }
                    else
                    {
                        card.IsInteractable = true;
                        card.SortingOrder = sortingOrder;

                        // When animation is off, cards become visible only if the deck has
                        // vertical spacing.
                        if (CardSpacerY != 0)
                        {
                            card.IsVisible = true;
                        }
                    }
                }
            }

            CheckShowUpper();
        }

        /// <summary>
        /// The wait runs in scaled time. The deck check skips cards that moved to another deck
        /// meanwhile, so a stale order is not written onto them.
        /// </summary>
        protected override IEnumerator Delay(Card card, int sortOrder, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (card.Deck == this)
            {
                card.SortingOrder = sortOrder;
            }
        }
    }
}
