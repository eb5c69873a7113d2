/*
 * Two TriPeaks layouts, with Standard at 0 and Modern at 1.
 */
namespace LanvaRa.Common
{
    public enum TriPeaksLayoutMode
    {
        Standard,
        Modern,
    }
}
