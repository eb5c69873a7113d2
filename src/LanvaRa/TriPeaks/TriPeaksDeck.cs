/*
 * Places the first card of a TriPeaks deck at the deck's local origin, either with a timed move or
 * at once, and sets its sorting order from the deck's Level. While a move runs the card is not
 * interactable; a coroutine waits out the move, then restores interactability and the sorting
 * order. On either path, the card is then rotated according to whether any deck in UpperDecks
 * still holds cards.
 */
using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.TriPeaks
{
    public class TriPeaksDeck : Deck
    {
        public int Level { get; set; }
        public List<Deck> UpperDecks { get; private set; }

        public override void UpdateCards(bool instant = false)
        {
            if(UpdatesDisabled)
            {
                return;
            }

            // Cancels a pending Delay from an earlier update, so it cannot later set an outdated
            // sorting order or interactability.
            StopAllCoroutines();
            
            if (HasCards)
            {
                bool needAnimate = false;
                Card cardToMove = _cards[0];

                cardToMove.transform.SetParent(transform);

                // With animation disabled this duration goes unused, because the animated branch
                // also requires animation to be on. The instant flag only shortens the move.
                float duration = instant || CardEngine.AnimationDisabled ? Constants.Animations.MinimumDuration : Constants.Animations.MoveDuration;
                Vector3 destination = Vector3.zero;
                int sortingOrder = Level * Constants.Solitaire.SortingDistance;
                
                // Compares only x and y. A squared distance above 0.001, about 0.03 units, counts
                // as worth animating.
                if(!CardEngine.AnimationDisabled && (new Vector2(destination.x - cardToMove.transform.localPosition.x, destination.y - cardToMove.transform.localPosition.y)).sqrMagnitude > 0.001f)
                {
                    cardToMove.IsVisible = true;
                    cardToMove.DOLocalMove(destination, duration);
                    needAnimate = true;
                
                    StartCoroutine(Delay(cardToMove, sortingOrder, duration));
                }
                else
                {
                    cardToMove.transform.localPosition = destination;
                    cardToMove.IsInteractable = true;
                    cardToMove.SortingOrder = sortingOrder;
                    cardToMove.IsVisible = true;
                    CheckFaceDown(cardToMove);
                }

                // Runs after StartCoroutine, but Delay yields before touching the card, so this
                // false holds until the wait ends.
                cardToMove.IsInteractable = !needAnimate;
            }
        }
        
        protected override IEnumerator Delay(Card card, int sortOrder, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            card.IsInteractable = true;
            card.SortingOrder = sortOrder;

            CheckFaceDown(card);
        }

        private void CheckFaceDown(Card card)
        {
            bool hasCardInUpperDeck = false;
            for (int i = 0; i < UpperDecks.Count; i++)
            {
                if(UpperDecks[i].HasCards)
                {
                    hasCardInUpperDeck = true;
                    break;
                }
            }

            card.Rotate(hasCardInUpperDeck);
        }
    }
}
