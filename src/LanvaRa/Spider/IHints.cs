using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Spider
{
    /// <summary>
    /// Board access that Spider hints need.
    /// </summary>
    public interface IHints
    {
        List<Deck> TableauCells { get; }

        List<Deck> ExtraDealerDecks { get; }

        SpriteRenderer HintHighlight { get; }

        /// <summary>
        /// Whether a row may be dealt while a tableau pile is empty.
        /// </summary>
        bool UnrestrictedDeal { get; }

        /// <summary>
        /// Whether the card, with the cards on it, may be put on the pile.
        /// </summary>
        bool CanPlace(Card card, Deck deck);
    }
}
