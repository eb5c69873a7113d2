/*
 * Serializable card ranks with explicit zero-based values, each one below the card's pip count, so
 * Ace is 0 and King is 12.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum CardRank
    {
        Ace = 0,
        Two = 1,
        Three = 2,
        Four = 3,
        Five = 4,
        Six = 5,
        Seven = 6,
        Eight = 7,
        Nine = 8,
        Ten = 9,
        Jack = 10,
        Queen = 11,
        King = 12
    }
}
