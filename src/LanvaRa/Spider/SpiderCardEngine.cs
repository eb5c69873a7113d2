using System.Collections.Generic;
using LanvaRa.Common;
using DG.Tweening;
using UnityEngine;

namespace LanvaRa.Spider
{
    /// <summary>
    /// Spider engine state. _extraDealerCount sets how many one-deal piles are built from the
    /// prefab.
    /// </summary>
    public class SpiderCardEngine : CardEngine, IHints
    {
        [SerializeField]
        private int _extraDealerCount = 5;
        [SerializeField]
        private DealOneExtraDeck _extraDealerPrefab;
        [SerializeField]
        private SpriteRenderer _foundationPlaceHolder;
        [SerializeField]
        private Vector2 _foundationPlaceHolderStartSize;
        [SerializeField]
        private Transform _foundationSpider;

        /// <summary>
        /// This header sits on a non-serialized readonly field, so it shows nothing in the
        /// inspector.
        /// </summary>
        [Header("DealOneDecks")]
        private readonly List<Deck> _extraDealerDecks = new List<Deck>();


        [SerializeField]
        private float _foundationSpiderLandscapeScale = 0.6f;
        [SerializeField]
        private float _foundationSpiderPortraitScale = 0.8f;

        private bool _unrestrictedUndo = true;
        private bool _unrestrictedDeal = true;
        private SuitCountMode _suitCountMode = SuitCountMode.OneSuit;
        private Hints _hints;
    }
}
