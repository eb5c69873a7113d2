/*
 * Contract through which cards report drags and clicks. It exposes a drag container and a Y start
 * point, moves the container with an optional highlight check, and finds a closest deck from a
 * card, deck and index. CardDrag returns a bool for a target deck, and OnDragEnd yields a deck.
 */
using UnityEngine;

namespace LanvaRa.Common
{
    public interface ICardBehaviour
    {
        Transform DragContainer { get; }

        void UpdateDragContainerPosition(Card card, Vector3 position, bool checkHighlight);

        bool CardDrag(Card card, Deck targetDeck);

        void OnClick(Card card);

        void OnClickAtNotDragable(Card card);

        float YStartPoint { get; }

        Deck FindClosestDeck(Card card, Deck deck, int indexInDeck);

        Deck OnDragEnd(Card card);
    }
}
