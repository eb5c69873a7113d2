using UnityEngine;

namespace LanvaRa.Klondike
{
    /// <summary>
    /// Klondike table engine; also serves hints.
    /// </summary>
    public class KlondikeCardEngine : Common.CardEngine, IHints
    {
        [SerializeField]
        private Common.Deck _extraDeal;
        [SerializeField]
        private Vector2 _landscapeExtraDealCardSpacer = new Vector2(0, 0.4f);
        [SerializeField]
        private Vector2 _portraitExtraDealCardSpacer = new Vector2(0.4f, 0f);

        private Hints _hints;

        private Common.KlondikeScoreMode _scoreMode;

        private int _drawDealerCount;
        private int _passDeckCount;
        private bool _isAutocompleteCanceling;
        private bool _isPromptedForAutocomplete;

        private DailyDeal _dailyDeal;
		/// <summary>
		/// Daily-deal results held back so they can be compared with the new result.
		/// </summary>
		private WinLevelResults _oldDailyDealResults;

        private Common.KlondikeDrawCardMode _drawCardMode;
    }
}
