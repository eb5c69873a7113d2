/*
 * Lays out a foundation's cards the same way DealOneExtraDeck does, each card parented to the one
 * before and tweened or snapped into place, but with sorting orders lifted above zero for each
 * foundation. Cards in flight get their order through Delay; with animation off it is set at once.
 */
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Spider
{
    public class SpiderFoundationDeck : Deck
    {
        /// <summary>
        /// Divides the move duration only when Type is Dealer.
        /// </summary>
        [SerializeField]
        private float _dealerDurationCoeff = 1.5f;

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
                    // On a tableau, a card following a face-down one gets at least
                    // _faceDownCardSpacerY of vertical space.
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
                // Foundation 0 uses orders from 1000 up and foundation 3 from 4000 up, so each
                // later foundation draws over the earlier ones while one foundation's cards span
                // less than 1000.
                var sortingOrder = i * Constants.Solitaire.SortingDistance + SpiderConstants.Solitaire.FoundationMaxSortingOrder * (Index + 1);

                if (Type == DeckType.Dealer)
                {
                    duration /= _dealerDurationCoeff;
                }

                if (!CardEngine.AnimationDisabled)
                {
                    var deltaVector = new Vector2(
                            newPosition.x - card.transform.localPosition.x,
                            newPosition.y - card.transform.localPosition.y);
                    // A card already within about 0.03 units of its place (squared length 0.001)
                    // is set there directly, with no tween.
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
                    StartCoroutine(Delay(card, sortingOrder, duration));
                }
                else
                {
                    // Without animation the card is usable and ordered at once; it is made visible
                    // only when CardSpacerY is not zero.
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
