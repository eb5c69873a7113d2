/*
 * Records a won deal in the Firebase Realtime Database under WinDeals. The path is keyed first by
 * a mode node name, then by the deal's card order written as digits. The stored value is the
 * clear-all flag as 0 or 1. The database reference is fetched on the first Send and kept for later
 * calls.
 */
using Firebase.Database;
using LanvaRa.Common;
using System.Collections.Generic;


namespace LanvaRa.Pyramid
{
    public class PyramidSendWinningDealToServer
    {
        public const string DatabaseUrl = "https://solitaire-deals.example";

        /// <summary>
        /// Set on the first Send; if it is still null after that, Send returns without writing.
        /// </summary>
        private DatabaseReference _databaseReference;

        /// <summary>
        /// Send data if game were win.
        /// </summary>
        public void Send(PyramidMode pyramidMode, PyramidStockRuns pyramidStockRuns, int currStockRuns, bool clearAllMode, List<int> previousDealCardsOrder)
        {
            if (_databaseReference == null)
            {
                _databaseReference = FirebaseDatabase.GetInstance(DatabaseUrl).RootReference;
            }

            if (_databaseReference == null)
            {
                return;
            }

            // Get current deal serialize to string
            string cardsOrder = string.Empty;
            int previousCardsOrderCount = previousDealCardsOrder.Count;
            for (int i = 0; i < previousCardsOrderCount; ++i)
            {
                // Indexes below 10 get a leading zero, so 5 becomes "05" and 12 stays "12".
                string cardIndex = previousDealCardsOrder[i] < 10 ? "0" + previousDealCardsOrder[i]
                    : previousDealCardsOrder[i].ToString();
                cardsOrder += cardIndex;
            }

            // Need value, which showed at label text (MAX - rest StockRuns)
            string modeName = NodeName(pyramidMode, (int)pyramidStockRuns - currStockRuns, clearAllMode);

            // Get ClearAll state
            int clearAllIndex = (clearAllMode) ? 1 : 0;

            // Only a 104-character order is sent; with every index below 100, that is 52 two-digit
            // indexes. The write is not awaited.
            if (cardsOrder.Length == 104)
            {
                _databaseReference.Child("WinDeals").Child(modeName).Child(cardsOrder).SetValueAsync(clearAllIndex);
            }
        }

        /// <summary>
        /// The node under WinDeals that keeps the deals won in a mode with so many stock runs used.
        /// </summary>
        public static string NodeName(PyramidMode pyramidMode, int currStockRunStateIndex, bool clearAllMode)
        {
            // Get deal StockRuns state
            string stockRunsName = string.Empty;
            // Giza gets no stock-runs suffix. Other modes round the used count up to 1, 3 or 5,
            // turn anything below 1 into 1, and leave values above 5 as they are. Example: Seven
            // mode, 2 runs used and clear-all gives "Seven3_CA".
            if (pyramidMode != PyramidMode.Giza)
            {
                // normalize values
                if (currStockRunStateIndex <= 1)
                {
                    currStockRunStateIndex = 1;
                }
                else
                {
                    if (currStockRunStateIndex <= 3)
                    {
                        currStockRunStateIndex = 3;
                    }
                    else
                    {
                        if (currStockRunStateIndex <= 5)
                        {
                            currStockRunStateIndex = 5;
                        }
                    }
                }

                stockRunsName = currStockRunStateIndex.ToString();
            }

            // Get target Mode name
            string modeName = (pyramidMode == PyramidMode.Giza) ? "Standard" : pyramidMode.ToString();
            modeName += stockRunsName;

            if (clearAllMode)
            {
                modeName += "_CA";
            }

            return modeName;
        }
    }
}
