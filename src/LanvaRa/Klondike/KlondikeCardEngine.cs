/*
 * Runs a Klondike game on top of the shared card engine. It deals a saved, shuffled or parsed card
 * order, checks each tap and drag against the Klondike rules, and turns each legal play into a
 * Move that the mover executes and records for undo. Moves made, undone or redone then go through
 * ApplyMove, which scores them and starts a routine that waits for the cards to land. That routine
 * refreshes draggable cards and the recycle sign, checks for a win, offers autocomplete and saves
 * the game as JSON. Draw and score modes come from settings at each deal and from the save on
 * restore.
 */
using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Klondike
{
    public class KlondikeCardEngine : Common.CardEngine, IHints
    {
        /// <summary>
        /// The waste: cards drawn from the stock land here, and a recycle sends them back.
        /// </summary>
        [SerializeField]
        private Common.Deck _extraDeal;
        [SerializeField]
        private Vector2 _landscapeExtraDealCardSpacer = new Vector2(0, 0.4f);
        [SerializeField]
        private Vector2 _portraitExtraDealCardSpacer = new Vector2(0.4f, 0f);

        private Hints _hints;

        /// <summary>
        /// Score mode of the game in play, set at deal or restore; it chooses the scoring rules,
        /// the penalties and the recycle limit.
        /// </summary>
        private Common.KlondikeScoreMode _scoreMode;

        /// <summary>
        /// Cards drawn per stock tap: 1 in draw one, 3 in draw three.
        /// </summary>
        private int _drawDealerCount;
        /// <summary>
        /// Recycles made in this game; undoing a recycle takes one back.
        /// </summary>
        private int _passDeckCount;
        private bool _isAutocompleteCanceling;
        /// <summary>
        /// Both autocomplete flags are saved and restored, so a game is asked at most once, even
        /// across reloads.
        /// </summary>
        private bool _isPromptedForAutocomplete;

        private DailyDeal _dailyDeal;
		/// <summary>
		/// The daily deal's previous results, read just before a win stores the new ones, and
		/// passed to the win window.
		/// </summary>
		private WinLevelResults _oldDailyDealResults;

        private Common.KlondikeDrawCardMode _drawCardMode;

        public List<Deck> TableauCells
        {
            get { return _tableauCells; }
        }

        public List<Deck> FoundationCells
        {
            get { return _foundationCells; }
        }

        public Deck Dealer
        {
            get { return _dealer; }
        }

        public Deck ExtraDeal
        {
            get { return _extraDeal; }
        }

        public SpriteRenderer HintHighlight
        {
            get { return _hintHighlight; }
        }

        /// <summary>
        /// The stock still holds cards, or the waste may be turned back into it.
        /// </summary>
        public bool CanDraw
        {
            // Hints use this to decide whether to point at the stock. With an empty stock and the
            // Vegas pass limit reached, nothing can be drawn even if the waste holds cards.
            get { return _dealer.HasCards || (_extraDeal.HasCards && CanRecycle()); }
        }

        private KlondikeStatisticsManager Statistics
        {
            // The shared manager is cast on each access, so it must be a KlondikeStatisticsManager
            // or the cast throws.
            get { return (KlondikeStatisticsManager)ServiceManager.StatisticsManager; }
        }

        protected override void DoStart()
        {
            _hints = new Hints(this);
            // The waste joins the shared deck list, so deck-wide updates include it.
            _allDecks.Add(_extraDeal);
            // Taps on the stock deck come to OnDeckClick through this.
            _dealer.DeckClick = this;
        }

        protected override void DoSetAnimation()
        {
            AnimationDisabled = KlondikeGameSettings.IsAnimationDisabled;
        }

        protected override void DoChangeOrientation(bool isLandscape)
        {
            bool leftHanded = KlondikeGameSettings.IsLeftHanded;
            _deckPositionManager.SetSingleDeckPosition(DeckType.Dealer, _dealer, YStartPoint, isLandscape, leftHanded);
            _deckPositionManager.SetSingleDeckPosition(DeckType.ExtraDeal, _extraDeal, YStartPoint, isLandscape, leftHanded);

            Vector2 spacer = isLandscape ? _landscapeExtraDealCardSpacer : _portraitExtraDealCardSpacer;
            _extraDeal.CardSpacerX = spacer.x;
            _extraDeal.CardSpacerY = spacer.y;
            // Redraws the waste cards at once with the new spacing.
            _extraDeal.UpdateCards(true);
        }

        /// <summary>
        /// The tableau is symmetric, so only the foundations change sides with the stock.
        /// </summary>
        protected override bool IsLeftHandedFoundation()
        {
            return KlondikeGameSettings.IsLeftHanded;
        }

        protected override void DoBeforeDeal(DealType dealType, DailyDeal dailyDeal)
        {
            // A new deal while a game is still being played counts as leaving that game; daily
            // deals are not counted in loss statistics.
            if (State == GameState.Playing && _dealType != DealType.DailyDeal)
            {
                Statistics.UpdateLose();
            }

            _drawCardMode = KlondikeGameSettings.IsDrawOne ? KlondikeDrawCardMode.DrawOne : KlondikeDrawCardMode.DrawThree;
            _scoreMode = !KlondikeGameSettings.IsVegasMode ? KlondikeScoreMode.Standart
                : KlondikeGameSettings.IsVegasCumulative ? KlondikeScoreMode.VegasCumulative : KlondikeScoreMode.Vegas;
            // Example: draw three sets 3 here, and DrawThree lists at most that many cards per
            // tap.
            _drawDealerCount = _drawCardMode == KlondikeDrawCardMode.DrawOne ? 1 : 3;
            _passDeckCount = 0;
            _isAutocompleteCanceling = false;
            _isPromptedForAutocomplete = false;

            // The statistics follow the new game's modes from here on.
            Statistics.DrawCardMode = _drawCardMode;
            Statistics.ScoreMode = _scoreMode;
            // The cumulative Vegas carry-over is taken from the new draw mode's statistics, which
            // is why _drawCardMode is set above before this call.
            _scoreSystem.ResetKlondike(_scoreMode, CurrentStatistics().CurrentCumulativeVegasScore);
        }

        protected override IEnumerator DoDealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
        {
            // Read once, so every card of this deal follows the same setting.
            bool animDisabled = AnimationDisabled;
            // A stored order, when there is one, replaces the in-memory order, so an order saved
            // by an earlier session is the one dealt or reshuffled.
            List<int> prevOrder = KlondikeGameSettings.PreviousCardsOrder;
            if (prevOrder != null)
            {
                _previousDealCardsOrder = prevOrder;
            }

            switch (dealType)
            {
                case DealType.Random:
                    // The shuffle works on the previous order in place, and the result is stored
                    // at once for a later restart.
                    Shuffler.Shuffle(ref _previousDealCardsOrder);
                    KlondikeGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;

                case DealType.DailyDeal:
                    _dailyDeal = dailyDeal;
                    // A daily deal's order is parsed from its data, and the DailyDeal is kept for
                    // its results at a win.
                    _previousDealCardsOrder = ParseDailyDealData.Parse(_dailyDeal.Data);
                    KlondikeGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;

                case DealType.Winning:
                    _previousDealCardsOrder = ParseDailyDealData.Parse(winningData);
                    KlondikeGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;
            }

            // A winning deal, restarted too, keeps the win and loss counts as they are.
            Statistics.IsWinningDeal = _dealType == DealType.Winning;

            // The stock is ordered by the saved or shuffled list before a card is dealt, which is
            // what makes Restart repeat the same layout.
            _dealer.OrderWithIndexes(_previousDealCardsOrder);

            // Row by row, left to right: pile i gets i + 1 cards and only its last one face up.
            for (int row = 0; row < _tableauCells.Count; row++)
            {
                // Example with seven piles: row 0 deals one card to each of piles 0 to 6, row 1 to
                // piles 1 to 6, and so on, 28 cards in all, leaving pile 6 with seven.
                for (int i = row; i < _tableauCells.Count; i++)
                {
                    Card card = _dealer.TopCard;
                    _dealer.Draw(_tableauCells[i], 1);
                    if (i == row)
                    {
                        card.Rotate(false);
                    }

                    if (!animDisabled)
                    {
                        AudioPlayer.PlaySound("CardDraw", false);
                        yield return new WaitForSeconds(KlondikeConstants.Animations.DelayBetweenCards);
                    }
                }
            }

            // One more move duration lets the last card land before draggability is computed and
            // the deal is saved.
            yield return new WaitForSeconds(Constants.Animations.MoveDuration);

            CalculateDragableCards();
            UpdateRecycleSign();
            SaveGameCardState();
        }

        /// <summary>
        /// Resolves a recorded deck reference to the live deck; any other deck type gives null.
        /// </summary>
        public override Deck GetDeck(DeckModel deckModel)
        {
            switch (deckModel.Type)
            {
                case DeckType.Tableau:
                    return _tableauCells[deckModel.Index];
                case DeckType.Foundation:
                    return _foundationCells[deckModel.Index];
                case DeckType.Dealer:
                    return _dealer;
                case DeckType.ExtraDeal:
                    return _extraDeal;
            }

            return null;
        }

        #region Rules

        /// <summary>
        /// Klondike rules: a foundation takes the next card of its suit from an Ace up, and only a
        /// pile's top card; a tableau pile takes an alternating-colour card one rank lower, and a
        /// King when empty.
        /// </summary>
        public bool CanMove(Card card, Deck targetDeck)
        {
            // CanMove refuses a move into the card's own deck and any face-down card.
            if (targetDeck == card.Deck || card.IsFaceDown)
            {
                return false;
            }

            Card top = targetDeck.TopCard;
            if (targetDeck.Type == DeckType.Foundation)
            {
                // Example: with the hearts foundation topped by a 4, only the 5 of hearts fits,
                // and only if it is the top card of a deck other than a foundation.
                return card.Deck.TopCard == card && card.Deck.Type != DeckType.Foundation
                    && (top == null ? card.Rank == CardRank.Ace : top.Suit == card.Suit && top.Rank + 1 == card.Rank);
            }

            // Example: a red 6 fits on a face-up black 7. Stock and waste targets always fail
            // here, since only tableau and foundation types can pass.
            return targetDeck.Type == DeckType.Tableau
                && (top == null ? card.Rank == CardRank.King : !top.IsFaceDown && top.Color != card.Color && top.Rank == card.Rank + 1);
        }

        /// <summary>
        /// Where a tapped card goes: a foundation first, then a pile with cards, then an empty pile.
        /// </summary>
        private Deck FindTarget(Card card)
        {
            return _foundationCells.Find(d => CanMove(card, d))
                ?? _tableauCells.Find(d => d.HasCards && CanMove(card, d))
                ?? _tableauCells.Find(d => CanMove(card, d));
        }

        /// <summary>
        /// A top card moves alone; a card inside a pile takes the cards above it along.
        /// </summary>
        private static Move CreateMove(Card card, Deck targetDeck)
        {
            // Example: picking index 3 of a six-card pile builds a stack move of cards 3, 4 and 5,
            // bottom first; it also records whether a face-down card lies under them, for scoring
            // and for turning that card up.
            Deck deck = card.Deck;
            if (deck.TopCard == card)
            {
                return Mover.Single(card, targetDeck.DeckModel);
            }

            Move move = Mover.Stack(deck.DeckModel, targetDeck.DeckModel);
            move.IsOnFaceDownCard = deck.IsOnFaceDownCard(card);
            for (int i = card.IndexInDeck; i < deck.CardsCount; i++)
            {
                move.Cards.Add(deck.GetCardAtIndex(i).CardModel);
            }

            return move;
        }

        /// <summary>
        /// Vegas limits the passes through the stock: one in draw-one, three in draw-three.
        /// </summary>
        private bool CanRecycle()
        {
            // Example: Vegas draw three allows recycling while the count is 0 or 1, so two
            // recycles and three passes; Vegas draw one never recycles. Standard scoring has no
            // limit.
            return _scoreMode == KlondikeScoreMode.Standart || _passDeckCount < (_drawCardMode == KlondikeDrawCardMode.DrawOne ? 0 : 2);
        }

        /// <summary>
        /// The score a move earns when made; undo takes it back.
        /// </summary>
        private int GetMoveScore(Move move)
        {
            bool isVegas = _scoreMode != KlondikeScoreMode.Standart;
            if (move.Type == MoveType.DrawToDealer)
            {
                // Standard scoring charges 100 points per recycle in draw one and 20 in draw
                // three; Vegas charges nothing.
                return isVegas ? 0
                    : _drawCardMode == KlondikeDrawCardMode.DrawOne ? KlondikeConstants.Solitaire.PassDeckInDrawOneMode : KlondikeConstants.Solitaire.PassDeckInDrawThreeMode;
            }

            // Draws and every move type other than single and stack score nothing.
            if (move.Type != MoveType.Single && move.Type != MoveType.Stack)
            {
                return 0;
            }

            // Examples in standard scoring: waste to a pile +5, waste to a foundation +10, a pile
            // card to a foundation that uncovers a face-down card +15, foundation back to a pile
            // -15. In Vegas only foundations count: +5 in, -5 out.
            int score = 0;
            if (move.TargetDeck.Type == DeckType.Foundation)
            {
                score += isVegas ? KlondikeConstants.Solitaire.VegasAddToFoundationScore : KlondikeConstants.Solitaire.CardToFoundation;
            }

            if (move.SourceDeck.Type == DeckType.Foundation)
            {
                score += isVegas ? -KlondikeConstants.Solitaire.VegasAddToFoundationScore : KlondikeConstants.Solitaire.CardFromFoundation;
            }

            if (!isVegas && move.SourceDeck.Type == DeckType.ExtraDeal && move.TargetDeck.Type == DeckType.Tableau)
            {
                score += KlondikeConstants.Solitaire.CardToTableau;
            }

            if (!isVegas && move.IsOnFaceDownCard)
            {
                score += KlondikeConstants.Solitaire.OpenCardInTableau;
            }

            return score;
        }

        #endregion

        #region Input

        public override void OnClick(Card card)
        {
            if (card.Deck == _dealer)
            {
                OnDeckClick(_dealer);
                return;
            }

            // Taps outside play and taps on cards that are not draggable do nothing.
            if (State != GameState.Playing || !card.IsDragable)
            {
                return;
            }

            // The target follows FindTarget's order, so a card that fits both a foundation and a
            // pile goes to the foundation.
            Deck target = FindTarget(card);
            if (target != null)
            {
                DoMove(CreateMove(card, target));
            }
            else
            {
                AudioPlayer.PlaySound("WrongMove", false);
                card.WrongMove();
            }
        }

        /// <summary>
        /// The stock: a tap draws, an empty stock turns the waste back over. With no game running
        /// it opens the pause menu.
        /// </summary>
        public override void OnDeckClick(Deck deck)
        {
            if (deck != _dealer)
            {
                return;
            }

            // Draws and recycles need a game in play and no card animating, so quick repeated taps
            // do not draw again while cards are still flying.
            if (State == GameState.Idle || State == GameState.Default)
            {
                ServiceManager.Communicator.ClickOnDealerInIdle();
            }
            else if (State == GameState.Playing && !IsCardAnimated)
            {
                if (_dealer.HasCards)
                {
                    DoMove(_drawDealerCount == 1
                        ? Mover.DrawOne(_dealer.DeckModel, _extraDeal.DeckModel)
                        : DrawThree());
                }
                else if (_extraDeal.HasCards && CanRecycle())
                {
                    AudioPlayer.PlaySound("StockShift", false);
                    // A recycle is a move like any other: it can be undone, is scored, and counts
                    // as a pass.
                    DoMove(Mover.DrawToDealer(_extraDeal.DeckModel, _dealer.DeckModel));
                }
            }
        }

        /// <summary>
        /// Undo returns as many cards as the move lists, so the drawn ones are recorded.
        /// </summary>
        private Move DrawThree()
        {
            Move move = Mover.DrawThreeFromDealer(_dealer.DeckModel, _extraDeal.DeckModel);
            // Reads from the stock's last index down, top first; with two cards left, the move
            // lists both and stops.
            for (int i = _dealer.CardsCount - 1; i >= 0 && move.Cards.Count < _drawDealerCount; i--)
            {
                move.Cards.Add(_dealer.GetCardAtIndex(i).CardModel);
            }

            return move;
        }

        public override Deck OnDragEnd(Card card)
        {
            // Returns null when the card or its deck is missing; otherwise the deck is chosen by
            // FindClosestDeck from the card's own deck and index.
            return card != null && card.Deck != null ? FindClosestDeck(card, card.Deck, card.IndexInDeck) : null;
        }

        protected override bool DoCardDrag(Card card, Deck targetDeck)
        {
            // A drop is refused, with nothing moved, unless a game is in play and the rules allow
            // it.
            if (State != GameState.Playing || !CanMove(card, targetDeck))
            {
                return false;
            }

            DoMove(CreateMove(card, targetDeck));
            return true;
        }

        #endregion

        #region Moves

        private void DoMove(Move move)
        {
            // The mover runs first, so ApplyMove sees the decks after the move; for example, the
            // source's new top card is the one turned up.
            _mover.Execute(move);
            // Only moves made here add to the count; DoRedo goes straight to ApplyMove.
            _movesCount.Moves += 1;
            ApplyMove(move, 1);
        }

        protected override bool CanUndo()
        {
            return State == GameState.Playing;
        }

        protected override void DoUndo(Move move)
        {
            // The card drawn comes back onto the stock face down.
            if (move.Type == MoveType.DrawOne)
            {
                _dealer.TopCard.Rotate(true);
            }

            if (_scoreMode == KlondikeScoreMode.Standart)
            {
                // Standard scoring takes 2 points for each undo, on top of reversing the move's
                // own score.
                _scoreSystem.Penalty(KlondikeConstants.Solitaire.UndoPenalty);
            }

            // Sign -1 subtracts exactly what the move earned. Undoing a standard move to a
            // foundation costs 10 plus the 2-point penalty, 12 in all.
            ApplyMove(move, -1);
        }

        protected override void DoRedo(Move move)
        {
            if (move != null)
            {
                ApplyMove(move, 1);
            }
        }

        /// <summary>
        /// What follows a move made or redone (sign 1) or undone (sign -1): the card it uncovers
        /// turns face up, the score and passes change, then the board is checked once the cards
        /// have landed.
        /// </summary>
        private void ApplyMove(Move move, int sign)
        {
            // Only forward moves turn the uncovered card. It is found as the source deck's new
            // top, so this must run after the mover.
            if (sign > 0 && move.IsOnFaceDownCard)
            {
                Card card = GetDeck(move.SourceDeck).TopCard;
                card.Rotate(false);
                card.IsDragable = true;
                AudioPlayer.PlaySound("CardOpen", false);
            }

            if (move.Type == MoveType.DrawToDealer)
            {
                // Example: a recycle and then its undo leave the count as it was, giving a Vegas
                // game its pass back.
                _passDeckCount += sign;
            }

            _scoreSystem.AddScore(sign * GetMoveScore(move));
            // Each move starts its own follow-up routine, which waits for animations before doing
            // anything.
            StartCoroutine(AfterMoveRoutine());
        }

        private IEnumerator AfterMoveRoutine()
        {
            // Waiting frame by frame until no card is animated keeps draggability and the save
            // from reading cards still in flight.
            while (IsCardAnimated)
            {
                yield return null;
            }

            CalculateDragableCards();
            UpdateRecycleSign();
            // After a win nothing more is checked or saved, and outside play or autocomplete
            // nothing is saved.
            if (!CheckWin() && (State == GameState.Playing || State == GameState.Autocomplete))
            {
                CheckAutocomplete();
                SaveGameCardState();
            }
        }

        /// <summary>
        /// Face-up tableau cards drag with the cards above them; elsewhere only a top card moves,
        /// and stock cards are only tapped.
        /// </summary>
        private void CalculateDragableCards()
        {
            for (int i = 0; i < _tableauCells.Count; i++)
            {
                for (int j = 0; j < _tableauCells[i].CardsCount; j++)
                {
                    Card card = _tableauCells[i].GetCardAtIndex(j);
                    // Face-down pile cards stay fixed; every face-up one becomes draggable.
                    card.IsDragable = !card.IsFaceDown;
                }
            }

            // A new list is built, so adding the waste and the stock leaves _foundationCells
            // unchanged.
            foreach (Deck deck in new List<Deck>(_foundationCells) { _extraDeal, _dealer })
            {
                deck.MakeAllCardsDragable(false);
                // The stock's top card stays undraggable; it is only tapped, through OnDeckClick.
                if (deck.HasCards && deck != _dealer)
                {
                    deck.TopCard.IsDragable = true;
                }
            }
        }

        private void UpdateRecycleSign()
        {
            // The sign follows the recycle limit only, not whether the waste holds cards.
            if (CanRecycle())
            {
                ((KlondikeDealerDeck)_dealer).ShowRecycleSign();
            }
            else
            {
                ((KlondikeDealerDeck)_dealer).HideRecycleSign();
            }
        }

        protected override void UpdateDecks()
        {
            foreach (Deck deck in _allDecks)
            {
                deck.UpdateCards(false);
            }

            // The stock is updated once more after every deck in the shared list.
            _dealer.UpdateCards(false);
        }

        #endregion

        #region Score and time

        private GameStatistics CurrentStatistics()
        {
            // Each draw mode keeps its own record.
            return _drawCardMode == KlondikeDrawCardMode.DrawOne ? Statistics.DrawOneStatistics : Statistics.DrawThreeStatistics;
        }

        /// <summary>
        /// The cumulative Vegas score follows every change of the game's score.
        /// </summary>
        protected override void DoChangeScores(int scores)
        {
            if (_scoreMode == KlondikeScoreMode.VegasCumulative)
            {
                Statistics.SetCumulativeScore(scores);
            }
        }

        /// <summary>
        /// Standard scoring takes the time penalty every ten seconds of play.
        /// </summary>
        protected override void DoTimerUpdated(float time)
        {
            // Example: ticks at 10.2 and 20.7 seconds read as 10 and 20 and cost 2 points each; a
            // tick at 0.5 reads as 0 and costs nothing.
            if (_scoreMode == KlondikeScoreMode.Standart && State == GameState.Playing && (int)time > 0 && (int)time % 10 == 0)
            {
                _scoreSystem.Penalty(KlondikeConstants.Solitaire.TimePenalty);
            }
        }

        #endregion

        #region Autocomplete and win

        /// <summary>
        /// Once the stock and waste are empty and every card is face up, the player is asked once
        /// whether to finish the game.
        /// </summary>
        private void CheckAutocomplete()
        {
            // Any one of these stops the prompt: already asked, declined, already running, a card
            // in the stock or waste, or a face-down card in a pile.
            if (_isPromptedForAutocomplete || _isAutocompleteCanceling || _isAutocompleteRunning || _dealer.HasCards || _extraDeal.HasCards
                || _tableauCells.Exists(d => d.HaveFaceDownCard))
            {
                return;
            }

            _isPromptedForAutocomplete = true;
            // The flag is set before the prompt opens, so later moves do not open a second prompt
            // while it is up.
            ServiceManager.Communicator.ShowAutocompletePrompt(HandleAutocompletePromptDone);
        }

        private void HandleAutocompletePromptDone(bool isOk)
        {
            if (isOk)
            {
                StartCoroutine(AutocompleteRoutine());
            }
            else
            {
                // The refusal is saved at once, so it still holds after a restore.
                _isAutocompleteCanceling = true;
                SaveGameCardState();
            }
        }

        /// <summary>
        /// With every card face up in the tableau, the lowest card left is always on top of its
        /// pile and fits its foundation, so moving fitting top cards finishes the game.
        /// </summary>
        private IEnumerator AutocompleteRoutine()
        {
            _isAutocompleteRunning = true;
            State = GameState.Autocomplete;
            // The loop ends when no pile top fits a foundation, which returns the game to play, or
            // when State is changed elsewhere, as a win does.
            while (State == GameState.Autocomplete)
            {
                Deck source = _tableauCells.Find(d => d.HasCards && _foundationCells.Exists(f => CanMove(d.TopCard, f)));
                if (source == null)
                {
                    State = GameState.Playing;
                    break;
                }

                // Each move goes through DoMove, so it is counted, scored and saved like a tap.
                DoMove(CreateMove(source.TopCard, _foundationCells.Find(f => CanMove(source.TopCard, f))));
                // Without animation each card takes 0.02 seconds; otherwise it takes three dealing
                // delays, 0.09 seconds.
                yield return new WaitForSeconds(AnimationDisabled ? 0.02f : KlondikeConstants.Animations.DelayBetweenCards * 3);
            }

            _isAutocompleteRunning = false;
        }

        private bool CheckWin()
        {
            // The game is won once every foundation holds Card.TotalRanksCount cards; CheckWin
            // also refuses outside play and autocomplete.
            if ((State != GameState.Playing && State != GameState.Autocomplete) || _foundationCells.Exists(d => d.CardsCount < Card.TotalRanksCount))
            {
                return false;
            }

            Win();
            return true;
        }

        protected override IEnumerator WinRoutine()
        {
            // Set first, so clicks, draws and undo are blocked from this point on.
            State = GameState.WaitWinAnimation;
            _isAutocompleteRunning = false;
            _cardCreator.CancelDragCardAtWin();
            // The saved game is deleted first, so a later restore cannot bring back the finished
            // board.
            GameSettings.DeleteGameCardsState();

            yield return new WaitForSeconds(AnimationDisabled ? 0.25f : 1f);

            State = GameState.PlayWinAnimation;
            _timer.Stop();
            AudioPlayer.PlaySound("Victory", false);

            // Standard scoring pays a bonus for a quick win in few moves.
            if (_scoreMode == KlondikeScoreMode.Standart)
            {
                // The move bonus pairs the move range 52 to 208 with bonuses running from 100000
                // down to 0.
                var movesBonusRanges = new ScoreRanges(new Range(KlondikeConstants.Solitaire.MinMoves, KlondikeConstants.Solitaire.MaxMoves),
                    new Range(KlondikeConstants.Solitaire.MaxMovesBonus, KlondikeConstants.Solitaire.MinMovesBonus));
                // Example: a 140-second win earns 700000 / 140 = 5000 time points, and any win
                // under 30 seconds is divided by 30, giving 23333.
                _scoreSystem.AddScore(KlondikeConstants.Solitaire.TimeBonus / Mathf.Max(30, (int)_timer.ElapsedTime)
                    + movesBonusRanges.CalculateRelation(_movesCount.Moves));
            }

            if (_dealType == DealType.DailyDeal)
            {
                // The old results are read before the new ones are stored, so the win window gets
                // both.
                _oldDailyDealResults = DailyDealManager.Instance.GetWinLevelResults(_dailyDeal.Date);
                DailyDealManager.Instance.SetDailyDealPuzzlePassed(_dailyDeal.Date,
                    new WinLevelResults((int)_timer.ElapsedTime, _scoreSystem.Score, _movesCount.Moves));
            }

            // History is cleared, so the finished game cannot be undone.
            _mover.ClearHistory();
            _winAnimationManager.PlayAnimation(WinAnimationType.Figures, new List<Deck>(_foundationCells), _dealer,
                HandleWinAnimationComplete, _dealer.transform);

            _hints.ShowTapToContinueHint();
        }

        protected override void DoWinAnimationComplete()
        {
            ServiceManager.Communicator.ShowWinWindow(_scoreSystem.Score, _timer.ElapsedTime, _movesCount.Moves, _dealType, _dailyDeal,
                _oldDailyDealResults, _drawCardMode);
        }

        #endregion

        #region Hints

        protected override void ShowHint()
        {
            _hints.ShowHint();
        }

        protected override void CancelHints()
        {
            _hints.CancelHints();
        }

        #endregion

        #region Saved game

        public override void SaveGameCardState(bool forTest = false)
        {
            // Each deck becomes a card model list, in the same order that RestoreGameCardState
            // reads them back.
            var gameCardsState = new GameCardsState(
                _foundationCells.ConvertAll(d => new CardModelsList(d.GetCardModelsList())),
                _tableauCells.ConvertAll(d => new CardModelsList(d.GetCardModelsList())),
                new CardModelsList(_dealer.GetCardModelsList()),
                new CardModelsList(_extraDeal.GetCardModelsList()),
                _mover.GetUndoHistory(),
                _timer.ElapsedTime,
                _scoreSystem.Score,
                _movesCount.Moves,
                _drawCardMode,
                _scoreMode,
                _passDeckCount,
                _isAutocompleteCanceling,
                _isPromptedForAutocomplete,
                _dealType,
                _dailyDeal);

            string json = JsonUtility.ToJson(gameCardsState);
            // A test save goes to its own slot and leaves the player's game untouched.
            if (!forTest)
            {
                GameSettings.GameCardsState = json;
            }
            else
            {
                GameSettings.TestGameCardsState = json;
            }
        }

        protected override bool RestoreGameCardState(bool fromTest = false)
        {
            string json = !fromTest ? GameSettings.GameCardsState : GameSettings.TestGameCardsState;
            // With no saved text there is nothing to restore, and the caller gets false.
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            var gameCardsState = JsonUtility.FromJson<GameCardsState>(json);
            // Animations and deck updates stay off while the cards are laid out again.
            bool animDisabled = AnimationDisabled;
            AnimationDisabled = true;
            Deck.UpdatesDisabled = true;
            CardToStartDeck();
            for (int i = 0; i < _foundationCells.Count; i++)
            {
                RestoreDeck(gameCardsState.FoundationModels[i], _foundationCells[i]);
            }

            for (int i = 0; i < _tableauCells.Count; i++)
            {
                RestoreDeck(gameCardsState.TableauModels[i], _tableauCells[i]);
            }

            // The waste and the stock are refilled after the foundations and piles.
            RestoreDeck(gameCardsState.ExtraDealModels, _extraDeal);
            RestoreDeck(gameCardsState.DealerModels, _dealer);
            _mover.RestoreHistory(gameCardsState.UndoHistory);
            // Updates come back on, and every deck is redrawn once with all cards in place.
            Deck.UpdatesDisabled = false;
            UpdateDecks();
            // Puts back the animation setting that was in force before the restore.
            AnimationDisabled = animDisabled;

            _drawCardMode = gameCardsState.DrawCardMode;
            _scoreMode = gameCardsState.ScoreMode;
            _drawDealerCount = _drawCardMode == KlondikeDrawCardMode.DrawOne ? 1 : 3;
            _passDeckCount = gameCardsState.PassDeckCount;
            _isAutocompleteCanceling = gameCardsState.IsAutocompleteCanceling;
            _isPromptedForAutocomplete = gameCardsState.IsPromptedForAutocomplete;
            _dealType = gameCardsState.DealType;
            Statistics.IsWinningDeal = _dealType == DealType.Winning;
            _dailyDeal = gameCardsState.DailyDeal;
            Statistics.DrawCardMode = _drawCardMode;
            Statistics.ScoreMode = _scoreMode;

            _timer.ElapsedTime = gameCardsState.Time;
            // The timer resumes from the saved time.
            _timer.Run();
            _movesCount.Moves = gameCardsState.Moves;
            // The reset runs with no carry-over, and the saved score then replaces whatever it
            // set.
            _scoreSystem.ResetKlondike(_scoreMode, 0);
            _scoreSystem.Score = gameCardsState.Score;

            CalculateDragableCards();
            UpdateRecycleSign();
            return true;
        }

        private void RestoreDeck(CardModelsList models, Deck deck)
        {
            foreach (CardModel model in models.CardModelList)
            {
                Card card = GetCard(model);
                // Each card goes to the last place in list order, so the deck ends in the list's
                // order, and each card's side comes from its model.
                card.SetDeckInLastPos(deck);
                card.SetSide(model.IsFaceDown);
            }
        }

        #endregion
    }
}
