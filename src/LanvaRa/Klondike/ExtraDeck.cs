/*
 * Lays out and animates the deck that takes cards from a dealer deck: UndoFromDealerAnimate brings
 * the dealer's cards back, DrawThreeToDeckAnimate moves up to three, and both end in UpdateCards,
 * which places the cards for good. In that layout each card is parented to the one below, so
 * offsets are relative to the previous card and add up. Only the top card is left interactable,
 * and CheckShowUpper hides cards lying fully under others. KlondikeGameSettings.IsLeftHanded
 * mirrors the fan of the top three cards. CardEngine.IsCardAnimated is raised while tweens run and
 * cleared by the last card's final callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using UnityEngine;

namespace LanvaRa.Klondike
{
    public class ExtraDeck : Common.Deck
    {
        /// <summary>
        /// Extra slots UpdateCards counts above the real cards; set only around the pre-layout in
        /// DrawThreeToDeckAnimate, so the resting cards make room for cards still in flight.
        /// </summary>
        private int _addCardCount;
        private const int _drawCardsCount = 3;
        
        /// <summary>
        /// Base sorting order of the current three-card draw; each draw raises it by
        /// _drawThreeSortingDistance and it wraps to _startDrawThreeSortingOrder once it reaches
        /// _maxDrawThreeSortingOrder, so with the defaults it runs 580, 660, ... 980, then 500.
        /// </summary>
        [SerializeField] private int _drawThreeSortingOrder = 500;
        [SerializeField] private int _startDrawThreeSortingOrder = 500;
        [SerializeField] private int _maxDrawThreeSortingOrder = 1000;
        [SerializeField] private int _drawThreeSortingDistance = 80;

        public override DeckType Type { get { return DeckType.ExtraDeal; } }

        /// <summary>
        /// Moves every dealer card into this deck: all but visibleCount go across at once and
        /// hidden, then the rest fly over one by one. Example: 10 dealer cards with visibleCount 3
        /// move 7 hidden cards, then tween 3 to fan slots of 2, 1 and 0 spacers.
        /// </summary>
        public void UndoFromDealerAnimate(Deck dealerDeck, int visibleCount)
        {
            if (CardEngine.AnimationDisabled)
            {
                DrawAllFromDealerUnvisible(dealerDeck);
                return;
            }

            var dealerCardCount = dealerDeck.CardsCount;
            var unvisibleCount = DrawFromDealerUnvisible(dealerDeck, visibleCount);
            var i = 0;
            CardEngine.IsCardAnimated = true;
            var isLeftHanded = KlondikeGameSettings.IsLeftHanded;
            var moveCardsCount = dealerDeck.CardsCount;
                    
            // The loop relies on SetDeckWithoutUpdate taking each card out of the dealer; cards
            // are parented straight to this deck, not chained, until the final UpdateCards.
            while (dealerDeck.CardsCount > 0)
            {
                var card = dealerDeck.TopCard;
                card.IsDimmed = false;
                card.SetDeckWithoutUpdate(this);
                card.transform.SetParent(transform);

                var sequence = DOTween.Sequence();
                _sequencesList.Add(sequence);

                if (i != 0)
                {
                    // Card i is shown at (i-1)*0.125 s and starts turning 0.0625 s later, so card
                    // 1 turns at 0.0625 s, card 2 at 0.1875 s; card 0 starts at once.
                    sequence.AppendInterval((i - 1)*0.25f/2);
                    sequence.AppendCallback(() =>
                    {
                        card.IsVisible = true;
                    });
                    sequence.AppendInterval(0.25f/2/2);                        
                }

                var index = i;
                    
                sequence.AppendCallback(() =>
                {
                    card.IsVisible = true;
                    card.Rotate(false, 1.5f);
                    // Starting at 1000 draws the tweened cards above the cards already resting
                    // here; UpdateCards later sets the final order.
                    card.SortingOrder = 1000 + index*Constants.Solitaire.SortingDistance;
                });

                var localPosition = Vector3Consts.Forward*(-i - 1)*0.001f;
                
                // The card's index in the dealer, unvisibleCount + i, picks the slot it will hold
                // once all are in: third from last and deeper go to 2 spacers, second to last to
                // 1, the last to the origin, as UpdateCards lays them.
                if (!isLeftHanded || (CardSpacerX == 0f))
                {
                    if (unvisibleCount + i < dealerCardCount - 2 && dealerCardCount > 2)
                    {
                        localPosition += new Vector3(2f*CardSpacerX, 2f*LocalCardSpacerY);
                    }
                    else if (unvisibleCount + i < dealerCardCount - 1 && dealerCardCount > 1)
                    {
                        localPosition += new Vector3(1f*CardSpacerX, 1f*LocalCardSpacerY);                            
                    }
                }
                else
                {
                    // Mirrored fan: deeper cards keep x at 0, the second to last goes to -1 spacer
                    // and, with more than one card, the last to -2, matching the left-handed
                    // layout of UpdateCards.
                    if (unvisibleCount + i < dealerCardCount - 3 && dealerCardCount > 3)
                    {
                        localPosition += new Vector3(0f, 2f*LocalCardSpacerY);
                    }
                    else if (unvisibleCount + i == dealerCardCount - 3)
                    {
                        localPosition += new Vector3(0f, 2f*LocalCardSpacerY);
                    }
                    else if (unvisibleCount + i == dealerCardCount - 2 && dealerCardCount > 2)
                    {
                        localPosition += new Vector3(-1f*CardSpacerX, 1f*LocalCardSpacerY);
                    }
                    else if (dealerCardCount > 1)
                    {
                        localPosition += new Vector3(-2f * CardSpacerX, 0f);
                    }
                }
                        
                sequence.Append(card.transform.DOLocalMove(localPosition, Constants.Animations.MoveDuration)
                    .SetEase(Ease.InOutQuad));

                var isLast = dealerDeck.CardsCount == 0;
                    
                // Only the final three cards stay visible; each earlier one is hidden 0.25 s after
                // it lands in the shared 2-spacer slot.
                if (index < moveCardsCount - 3)
                {
                    sequence.AppendInterval(0.25f);
                }

                sequence.AppendCallback(() =>
                {
                    if (index < moveCardsCount - 3)
                    {
                        card.IsVisible = false;
                    }
                    // Only the last card's callback re-lays both decks and clears the animation
                    // flag.
                    if (isLast)
                    {
                        dealerDeck.UpdateCards();
                        UpdateCards();
                        CardEngine.IsCardAnimated = false;
                    }
                    _sequencesList.Remove(sequence);
                });
                i++;                
            }
        }

        /// <summary>
        /// Only the top card can be dragged from this deck; an empty deck gives null, not an empty
        /// list.
        /// </summary>
        public override List<Card> GetDragableCards()
        {
            List<Card> cards = null;
            if (CardsCount > 0)
            {
                cards = new List<Card>(1) {_cards[CardsCount - 1]};
            }
            return cards;
        }

        /// <summary>
        /// The resting cards are first laid out as if the drawn cards were already on top, then
        /// each drawn card flies to its slot; the last one's sequence ends in an instant re-layout.
        /// </summary>
        public override void DrawThreeToDeckAnimate(Deck dealer, List<CardModel> cardModels)
        {
            AudioPlayer.PlaySound("CardMove");
            if (CardEngine.AnimationDisabled)
            {
                DrawAllFromDealerUnvisible(dealer, _drawCardsCount);
                return;
            }

            CardEngine.IsCardAnimated = true;
            _drawThreeSortingOrder += _drawThreeSortingDistance;
            if (_drawThreeSortingOrder >= _maxDrawThreeSortingOrder)
            {
                _drawThreeSortingOrder = _startDrawThreeSortingOrder;
            }
            var i = 0;
            var dealerCardCount = dealer.CardsCount;
            var isLeftHanded = KlondikeGameSettings.IsLeftHanded;

            // Number of cards this draw takes: 3, or fewer when the dealer runs low.
            var dealerCardCountAfterAnim = dealer.CardsCount > _drawCardsCount ? _drawCardsCount : dealer.CardsCount;

            if (dealerCardCount > 0)
            {
                // With 5 resting cards and 3 coming, UpdateCards works as if 8 were here, so all 5
                // gather at the 2-spacer slot and none stays interactable.
                _addCardCount = dealerCardCountAfterAnim;
                UpdateCards();
                _addCardCount = 0;                
            }
            while (dealer.CardsCount > 0)
            {
                var card = dealer.TopCard;
                card.IsDimmed = false;
                card.SetDeckWithoutUpdate(this);
                card.transform.SetParent(transform);

                var sequence = DOTween.Sequence();
                _sequencesList.Add(sequence);

                if (i != 0)
                {
                    // Card i is shown, along with the dealer's next card, at (i-1)*0.0625 s and
                    // starts turning 0.0625 s later.
                    sequence.AppendInterval((i - 1)*0.25f/4);
                    sequence.AppendCallback(() =>
                    {
                        card.IsVisible = true;
                        if (dealer.HasCards)
                        {
                            dealer.TopCard.IsVisible = true;
                        }
                    });
                    sequence.AppendInterval(0.25f/4);                        
                }

                var index = i;
                    
                sequence.AppendCallback(() =>
                {
                    card.Rotate(false, 1.2f);
                    // Each draw's cards sort above the previous draw's until the base wraps; index
                    // keeps the drawn cards in order.
                    card.SortingOrder = _drawThreeSortingOrder + index*Constants.Solitaire.SortingDistance;
                });

                var localPosition = Vector3Consts.Forward*(-i - 1)*0.001f;
                if (!isLeftHanded || (CardSpacerX == 0f))
                {
                    // Slots are n-1-i spacers with n the drawn count: for n = 3 the cards land at
                    // 2, 1 and 0, so the last drawn sits on top at the origin.
                    localPosition += new Vector3((dealerCardCountAfterAnim - i - 1)*CardSpacerX, (dealerCardCountAfterAnim - i - 1)*LocalCardSpacerY);
                }
                else
                {
                    // The extra shifts make the last drawn card land at -2 spacers: n = 1 puts it
                    // at -2, n = 2 puts the cards at -1 and -2, n = 3 at 0, -1 and -2.
                    localPosition += new Vector3(-i*CardSpacerX, (dealerCardCountAfterAnim - i - 1)*LocalCardSpacerY);
                    if (dealerCardCountAfterAnim == 1)
                    {
                        localPosition += new Vector3(-CardSpacerX*2f, (dealerCardCountAfterAnim - i - 1)*LocalCardSpacerY);
                    }
                    if (dealerCardCountAfterAnim == 2)
                    {
                        localPosition += new Vector3(-CardSpacerX, (dealerCardCountAfterAnim - i - 1)*LocalCardSpacerY);
                    }
                }
                        
                sequence.Append(card.transform.DOLocalMove(localPosition, Constants.Animations.MoveDuration)
                    .SetEase(Ease.InOutQuad));
                i++;
                // Stops after three cards or an empty dealer; the dealer is re-laid at once, while
                // this deck waits for the last tween before UpdateCards(true) snaps every card
                // into place.
                var isLast = i == _drawCardsCount || dealer.CardsCount == 0;
                sequence.AppendCallback(() =>
                {
                    if (isLast)
                    {
                        UpdateCards(true);
                        CardEngine.IsCardAnimated = false;
                    }
                    _sequencesList.Remove(sequence);
                });
                if (isLast)
                {
                    dealer.UpdateCards();
                    break;
                }
            }
        }

        /// <summary>
        /// Right-handed with 5 cards, card 0 gets +2 spacers, cards 1 and 2 add nothing, cards 3
        /// and 4 each add -1, so they end at 2, 2, 2, 1 and 0 spacers from the deck; with 2 cards
        /// the offsets give 1 and 0.
        /// </summary>
        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled)
            {
                return;
            }
            // Drops pending Delay coroutines from an earlier layout, so their sort orders and
            // interactable flags can't land after this one's.
            StopAllCoroutines();
            var cardSpacerX = CardSpacerX;
            LocalCardSpacerY = CardSpacerY;
            var isLeftHanded = KlondikeGameSettings.IsLeftHanded;
            
            var parent = transform;
            var cardCount = _cards.Count + _addCardCount;
            if (cardCount > 0)
            {
                for (var i = 0; i < cardCount; i++)
                {
                    if (i >= _cards.Count)
                    {
                        break;
                    }
                    var card = _cards[i];
                    card.transform.parent = parent;
                    parent = card.transform;
                    var localPosition = Vector3Consts.Forward*(-i - 1)*0.001f;

                    if (!isLeftHanded || (cardSpacerX == 0f))
                    {
                        if (i == 0 && cardCount > 1)
                        {
                            localPosition += new Vector3(2f*cardSpacerX, 2f*LocalCardSpacerY);
                        }
                        if (cardCount > 1 && cardCount - 1 - i < 2)
                        {
                            localPosition += new Vector3(-cardSpacerX, -LocalCardSpacerY);
                        }
                    }
                    else
                    {
                        // The two top cards each move -1 spacer from the card below, so 5 cards
                        // sit at x 0, 0, 0, -1 and -2; each card up to the third from top adds 2 y
                        // spacers.
                        if (i <= cardCount - 3)
                        {
                            localPosition += new Vector3(0f, 2f*LocalCardSpacerY);
                        }
                        else if (i >= 1 && cardCount > 1 && cardCount - 1 - i < 2)
                        {
                            localPosition += new Vector3(-cardSpacerX, -LocalCardSpacerY);
                        }
                    }

                    var sortOrder = i*Constants.Solitaire.SortingDistance;
                    var duration = instant || CardEngine.AnimationDisabled ? Constants.Animations.MinimumDuration : Constants.Animations.MoveDuration;
                    // Tweens only when animation is on, the layout isn't instant and the card must
                    // move more than 0.1 units in x and y; otherwise it snaps and takes its sort
                    // order at once.
                    if (CardEngine.AnimationDisabled == false && !instant &&
                        (new Vector2(localPosition.x - card.transform.localPosition.x, localPosition.y - card.transform.localPosition.y).sqrMagnitude > 0.01f))
                    {
                        card.IsVisible = true;
                        card.DOLocalMove(localPosition, duration);
                    }
                    else
                    {
                        card.transform.localPosition = localPosition;
                        card.SortingOrder = sortOrder;
                    }

                    // Only index cardCount - 1 is interactable, so while _addCardCount is above
                    // zero none of the resting cards is.
                    card.IsInteractable = i == cardCount - 1;
                    if (!CardEngine.AnimationDisabled)
                    {
                        // The sort order is applied after the move's duration, so a moving card
                        // keeps its old order until it lands.
                        StartCoroutine(Delay(card, sortOrder, duration));
                    }
                    else
                    {
                        card.SortingOrder = sortOrder;
                    }
                    card.Rotate(false, 1f);
                }
                CheckShowUpper();
            }
        }
        
        /// <summary>
        /// Walks down from the top; the first still card at local x and y of 0 fully covers the
        /// card below, so every card under it is hidden. In the 5-card right-handed layout that is
        /// card 2, hiding cards 1 and 0.
        /// </summary>
        public override void CheckShowUpper()
        {
            var cardCount = _cards.Count;
            var isCovered = false;
            if (cardCount <= 0) return;
            for (var i = cardCount - 1; i >= 0; i--)
            {
                var card = _cards[i];
                if (isCovered)
                {
                    card.IsVisible = false;
                    continue;
                }
                if (!card.IsDragging && !card.IsMoving && card.transform.localPosition.x == 0f
                    && card.transform.localPosition.y == 0f)
                {
                    isCovered = true;
                }
                card.IsVisible = true;
            }
        }

        /// <summary>
        /// After the move time, re-enables interaction only if the card is still this deck's top,
        /// then applies the sort order.
        /// </summary>
        protected override System.Collections.IEnumerator Delay(Card card, int sortOrder, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (TopCard == card)
            {
                card.IsInteractable = true;
            }
            card.SortingOrder = sortOrder;
        }
        
        /// <summary>
        /// Moves up to drawCount cards from the dealer's top without animation, stacking them at
        /// this deck's origin, then re-lays both decks.
        /// </summary>
        private void DrawAllFromDealerUnvisible(Deck dealerDeck, int drawCount = 25)
        {
            var i = 0;
            while (dealerDeck.CardsCount > 0)
            {
                var card = dealerDeck.TopCard;
                card.IsDimmed = false;
                card.SetSide(false);
                card.SetDeckWithoutUpdate(this);
                card.transform.SetParent(transform);
                
                card.transform.localPosition = Vector3Consts.Zero;

                i++;
                if (i >= drawCount)
                {
                    break;
                }
            }
            
            dealerDeck.UpdateCards();
            UpdateCards();
        }

        /// <summary>
        /// Moves dealer cards, hidden and at the origin, until only dontMoveCount remain, shows the
        /// dealer's new top card and returns how many moved.
        /// </summary>
        private int DrawFromDealerUnvisible(Deck dealerDeck, int dontMoveCount)
        {
            var i = 0;
            while (dealerDeck.CardsCount > dontMoveCount)
            {
                var card = dealerDeck.TopCard;
                card.IsVisible = false;
                card.IsDimmed = false;
                card.SetSide(false);
                card.SetDeckWithoutUpdate(this);
                card.transform.SetParent(transform);
                
                card.transform.localPosition = Vector3Consts.Zero;

                i++;
            }
            dealerDeck.TopCard.IsVisible = true;
            return i;
        }
    }
}
