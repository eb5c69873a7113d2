/*
 * Serializable record of a daily deal's mode (Giza by default), stock runs, clear-all flag and
 * Hand string.
 */
using LanvaRa.Common;
using System;


namespace LanvaRa.Pyramid
{
    [Serializable]
    public class PyramidDailyData
    {
        public PyramidMode Game = PyramidMode.Giza;
        public PyramidStockRuns StockRuns;
        public bool ClearAll = false;
        public string Hand;
    }
}
