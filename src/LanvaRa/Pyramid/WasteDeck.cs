/*
 * Lays out the waste pile like the tableau, each card offset by the spacers from the card before
 * it, and overrides CheckShowUpper to decide which overlapping cards render. UpdateCards tweens
 * cards that are out of place and blocks interaction until each card's Delay coroutine has waited
 * out the move time. It ends by calling CheckShowUpper. A stacked card counts as resting only if
 * it is at the origin, not dragged, has IsRotate false and has its Basis unrotated.
 */
using System.Collections;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class WasteDeck : Deck
    {
        #region Props

        public override DeckType Type => DeckType.Waste;

        #endregion

        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled)
                return;

            // Stops pending Delay coroutines, so an older layout's sort order and interactability
            // cannot override this one.
            StopAllCoroutines();

            float localCardSpacerX = CardSpacerX;
            LocalCardSpacerY = CardSpacerY;
            if (MaxCardsSpace > 0)
            {
                LocalCardSpacerY = CalcLocalCardSpacerY();
                // The x spacer shrinks only once the cards outnumber the space limit.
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
                // Unlike the tableau, sort order ignores Index: card 3 always gets 60.
                int sortOrder = (i) * 20;
                card.transform.parent = transform;
                Vector3 target = Constants.Vector3Consts.Forward * (-i - 1 - Index) * 0.001f;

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
                    // A move of under about 0.032 units in x/y (0.001 squared) is snapped instead
                    // of tweened.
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

                // Set false from the first tweening card onward; Delay or the no-animation branch
                // below turns it back on.
                card.IsInteractable = !moving;

                faceDown = card.IsFaceDown;
                dimmed = card.IsDimmed;

                // With animation off, every card becomes interactable at once, not only the top
                // one.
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

            // Cards that moved to another deck during the wait are left untouched.
            if (card.Deck == this)
            {
                card.IsInteractable = true;
                card.SortingOrder = sortOrder;
                if (CardSpacerY != 0f)
                    card.IsVisible = true;
            }
        }

        public override void CheckShowUpper()
        {
            
            int length = _cards.Count;
            // Overlapping cards: walking down from the top, cards are shown until the resting one
            // is reached. While searching, each shown card also reveals the card under it and
            // skips it, whether or not it was the resting card. With 6 cards, where 5 and 4 are
            // still rotating and 3 rests: 5 and 4 show as a pair, 3 and 2 show, and 1 and 0 hide.
            if (CardSpacerY == 0f)
            {
                bool upperFound = false;
                if (length > 0)
                {
                    for (int i = length - 1; i >= 0; i--)
                    {
                        var card = _cards[i];
                        if (!upperFound)
                        {
                            if (
                                !card.IsDragging &&
                                card.transform.localPosition.x == 0f &&
                                card.transform.localPosition.y == 0f &&
                                card.Basis.transform.eulerAngles == Constants.Vector3Consts.Zero &&
                                !card.IsRotate
                                )
                                upperFound = true;
                            card.IsVisible = true;
                            
                            if (i > 0)
                            {
                                var otherCard = _cards[i - 1];
                                otherCard.IsVisible = true;

                                i--;
                            }
                        }
                        else
                            card.IsVisible = false;
                    }
                }
            }
            else
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    var card = _cards[i];
                    card.IsVisible = true;
                }
            }
        }
    }
}
