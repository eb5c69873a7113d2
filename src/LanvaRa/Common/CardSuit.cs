/*
 * Serializable suit enum with Hearts 0, Diamonds 1, Clubs 2 and Spades 3.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum CardSuit
    {
        Hearts,
        Diamonds,
        Clubs,
        Spades,
    }
}
