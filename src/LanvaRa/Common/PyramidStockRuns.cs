/*
 * Stock run counts whose values equal their names, so casting yields 1, 3 or 5.
 */
namespace LanvaRa.Common
{
    public enum PyramidStockRuns
    {
        One = 1,
        Three = 3,
        Five = 5,
    }
}
