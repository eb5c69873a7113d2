/*
 * Two monetization kinds, with Free at 0 as the default.
 */
namespace LanvaRa.Common
{
    public enum Monetization
    {
        Free,
        Paid
    }
}
