/*
 * Suit counts whose values equal their names, so casting yields 1, 2 or 4.
 */
namespace LanvaRa.Common
{
    public enum SuitCountMode
    {
        OneSuit = 1,
        TwoSuit = 2,
        FourSuit = 4,
    }
}
