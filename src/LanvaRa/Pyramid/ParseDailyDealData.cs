/*
 * Builds a card order from a daily deal's Hand, two elements per index. A count other than 52 is
 * logged, but the list is still returned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    public static class ParseDailyDealData
    {
        public static List<int> Parse(PyramidDailyData dailyData)
        {
            var cardsOrder = new List<int>(52);
            for (int i = 0; i < dailyData.Hand.Length; i++)
            {
                // For example, '0' and '7' give 7. A pair that fails to parse is dropped.
                string indexValue = $"{dailyData.Hand[i]}{dailyData.Hand[i + 1]}";
                ++i;
                if (int.TryParse(indexValue, out var index))
                {
                    cardsOrder.Add(index);
                }
            }
            if (cardsOrder.Count != 52)
            {
                Debug.LogError("Error! cardsOrder Count != 52 !!!!" + cardsOrder.Count);
            }

            return cardsOrder;
        }
    }
}
