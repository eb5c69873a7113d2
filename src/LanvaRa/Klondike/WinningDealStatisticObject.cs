/*
 * Holds the deal numbers reached in draw-one and draw-three games, serialized as one JSON part of
 * a statistics record.
 */
using System;
using UnityEngine;

namespace LanvaRa.Klondike
{
    [Serializable]
    public class WinningDealStatisticObject
    {
        /// <summary>
        /// When two devices' records are merged, the larger of each number is kept.
        /// </summary>
        [SerializeField] private int _drawOneDealNumber;
        [SerializeField] private int _drawThreeDealNumber;
        public WinningDealStatisticObject()
        {
            
        }

        public WinningDealStatisticObject(int drawOneDealNumber, int drawThreeDealNumber)
        {
            _drawOneDealNumber = drawOneDealNumber;
            _drawThreeDealNumber = drawThreeDealNumber;
        }

        public int DrawOneDealNumber { get { return _drawOneDealNumber; } set { _drawOneDealNumber = value; } }
        public int DrawThreeDealNumber { get { return _drawThreeDealNumber; } set { _drawThreeDealNumber = value; } }
    }
}
