/*
 * Declares the state of a TriPeaks card engine that also implements IHints: a Hints object, a win
 * flag, daily deal data, a WinLevelResults value, an inspector-set deck prefab, a layout mode, a
 * seven-slot Collider2D buffer and a deck list.
 */
using System.Collections.Generic;
using DG.Tweening;
using LanvaRa.Common;
using LanvaRa.Klondike;
using UnityEngine;

namespace LanvaRa.TriPeaks
{
    public class TriPeaksCardEngine : CardEngine, IHints
    {
        #region Fields

        private Hints _hints;
        private bool _isWin;
        private DailyDeal _dailyDeal;
        private WinLevelResults _oldDailyDealResults;

        [SerializeField]
        private TriPeaksDeck _triPeaksDeckPrefab;

        private TriPeaksLayoutMode _triPeaksLayoutMode;

        private readonly Collider2D[] _colliders = new Collider2D[7];
        private List<Deck> _triPeaksDecks = new List<Deck>();

        #endregion
        #region Private Methods
        #endregion
    }
}
