/*
 * Klondike scoring modes numbered from 1, so the default value 0 matches no member.
 */
namespace LanvaRa.Common
{
    public enum KlondikeScoreMode
    {
        Standart = 1,
        Vegas = 2,
        VegasCumulative = 3
    }
}
