/*
 * Lays out a tableau pile as a fan in which each card sits one spacer step from the card before
 * it, then animates the cards into place. A card stays non-interactable while its tween runs. A
 * Delay coroutine restores interactability, sort order and visibility once the move time has
 * passed, and CheckShowUpper runs at the end.
 */
using System.Collections;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class TableauDeck : Deck
    {
        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled)
                return;

            StopAllCoroutines();

            float localCardSpacerX = CardSpacerX;
            LocalCardSpacerY = CardSpacerY;
            // With a space limit set, the x spacer shrinks once the pile outgrows it; e.g. spacer
            // 0.3, limit 5 and 10 cards give 0.15 per card. An empty pile would divide by zero.
            if (MaxCardsSpace > 0)
            {
                LocalCardSpacerY = CalcLocalCardSpacerY();
                localCardSpacerX = CardSpacerX * Mathf.Min(1f, MaxCardsSpace / _cards.Count);
            }

            Transform parent = transform;

            int length = _cards.Count;
            bool faceDown = false;
            bool dimmed = false;
            float spacer = LocalCardSpacerY;
            bool moving = false;
            Vector3 prevPos = Vector3.zero;
            for (int i = 0; i < length; i++)
            {
                var card = _cards[i];
                // Sort order includes the deck's Index: Index 2 with card 1 gives 60.
                int sortOrder = (Index + i) * 20;
                card.transform.parent = transform;
                Vector3 target = Constants.Vector3Consts.Forward * (-i - 1 - Index) * 0.001f;
                
                // Offsets add up through prevPos, and so does the depth term, so card i sits i
                // spacer steps from card 0, and each card's z moves one step further than the
                // last.
                target += prevPos;

                spacer = LocalCardSpacerY;

                if (i != 0)
                    target += new Vector3(localCardSpacerX, spacer);
                
                prevPos = target;

                float time = instant || CardEngine.AnimationDisabled ? .000001f : .25f;
                if (Type == DeckType.Tableau)
                    time /= 1.5f;
                
                if (!CardEngine.AnimationDisabled)
                {
                    if (new Vector2(target.x - card.transform.localPosition.x, target.y - card.transform.localPosition.y).sqrMagnitude > .001f)
                    {
                        card.IsVisible = true;
                        card.DOLocalMove(target, time);
                        moving = true;
                    }
                    else
                    {
                        card.transform.localPosition = target;
                        card.SortingOrder = sortOrder;
                    }
                }
                else
                {
                    card.transform.localPosition = target;
                    card.SortingOrder = sortOrder;
                }

                // Once one card needs a tween, that card and every later card in the loop stay
                // non-interactable until their Delay runs.
                card.IsInteractable = !moving;
                
                faceDown = card.IsFaceDown;
                dimmed = card.IsDimmed;

                if (!CardEngine.AnimationDisabled)
                    StartCoroutine(Delay(card, sortOrder, time));
                else
                {
                    card.IsInteractable = true; 
                    card.SortingOrder = sortOrder;
                    if (CardSpacerY != 0f)
                        card.IsVisible = true; 
                }
            }
            
            CheckShowUpper();
        }
    
        protected override IEnumerator Delay(Card card, int sortOrder, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            
            // Skips cards that left this deck during the wait. Visibility is forced only when the
            // pile is fanned vertically.
            if (card.Deck == this)
            {
                card.IsInteractable = true;
                card.SortingOrder = sortOrder;
                if (CardSpacerY != 0f)
                    card.IsVisible = true;
            }
        }
    }
}
