/*
 * Contract the Pyramid hints read from. It exposes extra deal, waste, mode and tableau decks, a
 * Mover, and two highlight sprites. It also offers a pair test for two cards and calls to punch or
 * complete the draw button hint.
 */
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    public interface IHints
    {
        ExtraDealDeck ExtraDealDeck { get; }

        Mover Mover { get; }

        WasteDeck WasteDeck { get; }

        List<Deck> ModeDecks { get; }

        List<Deck> TableauCells { get; }

        SpriteRenderer HintHighlight { get; }
        SpriteRenderer SecondHintHighlight { get; }

        bool IsPair(Card card_1, Card card_2);

        void PunchDrawButton();

        void CompleteHintDrawButton();
    }
}
