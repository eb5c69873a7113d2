/*
 * Serializable move kinds with Single at 0; the names cover stack moves, draws, matches and
 * recycling.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum MoveType
    {
        Single,
        Stack,
        DrawToDealer,
        DrawThreeFromDealer,
        DrawSpiderWinStack,
        DrawSpiderDealOne,
        Match,
        DrawOne,
        Recycle
    }
}
