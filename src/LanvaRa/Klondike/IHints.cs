using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// Board access that Klondike hints need.
    /// </summary>
    public interface IHints
    {
        List<Deck> TableauCells { get; }

        List<Deck> FoundationCells { get; }

        Deck Dealer { get; }

        Deck ExtraDeal { get; }

        SpriteRenderer HintHighlight { get; }

        /// <summary>
        /// Whether tapping the stock would still bring a card.
        /// </summary>
        bool CanDraw { get; }

        /// <summary>
        /// Whether the rules let the card, with any cards above it, go onto the deck.
        /// </summary>
        bool CanMove(Card card, Deck targetDeck);
    }
}
