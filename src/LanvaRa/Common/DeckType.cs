/*
 * Serializable deck kinds numbered 0 to 11 in declaration order, with Dealer at 0; the Pyramid
 * entries name separate mode, tableau, extra deal and waste decks per variant.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    [Flags]
    public enum DeckType
    {
        Dealer,
        Free,
        Foundation,
        Tableau,
        Waste,
        ExtraDeal,
        PyramidSevenMode,
        PyramidGizaMode,
        PyramidSevenTableau,
        PyramidGizaTableau,
        PyramidExtraDealSeven,
        PyramidWasteSeven,
    }
}
