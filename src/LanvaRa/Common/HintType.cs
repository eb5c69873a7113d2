/*
 * Serializable hint kinds, eleven in all, with NoUsefulMoves at 0 as the default value.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum HintType
    {
        NoUsefulMoves,
        Move,
        FillEmpty,
        Clear,
        Limit,
        TapToContinue,
        DrawDealer,
        Recycle,
        MoveToEmpty,
        DealCard,
        UnrestrictedDeal,
    }
}
