/*
 * Serializable two-value card colour enum in which Red is 0 and Black is 1.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum CardColor
    {
        Red,
        Black
    }
}
