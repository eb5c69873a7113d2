using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanvaRa.Common;
using LanvaRa.Klondike;
using UnityEngine;
using Constants = LanvaRa.Common.Constants;

namespace LanvaRa.FreeCell
{
    /// <summary>
    /// FreeCell: 52 cards dealt face up to the tableau, four free cells holding one card each and
    /// four foundations built up by suit from the Ace.
    /// </summary>
    public class FreeCellCardEngine : CardEngine
    {
        [SerializeField] private Deck _freeCellPrefab;
        [SerializeField] private int _freeCellsCount = 4;

        private readonly List<Deck> _freeCells = new List<Deck>();
        private readonly List<Hint> _hints = new List<Hint>();
        private Coroutine _hintsRoutine;
        private bool _isWin;
        private bool _isPromptedForAutocomplete;

        protected override void DoStart()
        {
            CreateCells(_freeCellsCount, _freeCellPrefab, 0f, 1, DeckType.Free, _freeCells);
            _hintHighlight.gameObject.SetActive(false);
            _scoreSystem.Reset();
        }

        protected override void DoChangeOrientation(bool isLandscape)
        {
            _deckPositionManager.SetDecksPositions(DeckType.Free, _freeCells, YStartPoint, isLandscape);
            _deckPositionManager.SetSingleDeckPosition(DeckType.Dealer, _dealer, -(_cameraFit.SizeInUnits.y / 2), isLandscape);
            // The tableau may have got a new height to fit its piles in.
            for (int i = 0; i < _tableauCells.Count; i++)
            {
                _tableauCells[i].UpdateCards(false);
            }
        }

        protected override void DoBeforeDeal(DealType dealType, DailyDeal dailyDeal)
        {
            // Leaving a game in play for a new deal or a restart counts as a loss.
            if (State == GameState.Playing)
            {
                ServiceManager.StatisticsManager.UpdateLose();
            }

            _isWin = false;
            _isPromptedForAutocomplete = false;
            _scoreSystem.Reset();
        }

        protected override IEnumerator DoDealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
        {
            var previousOrder = SettingsResolver.GetSetting<List<int>>(FreeCellConstants.Settings.PreviousCardsOrder, null);
            if (previousOrder != null)
            {
                _previousDealCardsOrder = previousOrder;
            }

            // A restart deals the stored order again; any other deal shuffles and stores a new one.
            if (dealType != DealType.Restart)
            {
                Shuffler.Shuffle(ref _previousDealCardsOrder);
                SettingsResolver.SetSetting(FreeCellConstants.Settings.PreviousCardsOrder, _previousDealCardsOrder);
            }

            _dealer.OrderWithIndexes(_previousDealCardsOrder);

            // Row by row, left to right: the first four piles get 7 cards, the others 6.
            for (int i = 0; _dealer.HasCards; i++)
            {
                Card card = _dealer.TopCard;
                card.Rotate(false);
                _dealer.Draw(_tableauCells[i % _tableauCells.Count], 1);
                if (!AnimationDisabled)
                {
                    yield return new WaitForSeconds(FreeCellConstants.Animations.DelayBetweenCards);
                }
            }

            AudioPlayer.PlaySound("CardOpen", false);
            yield return new WaitForSeconds(Constants.Animations.MoveDuration);
            CalculateDragableCards();
            SaveGameCardState();
        }

        public override Deck GetDeck(DeckModel deckModel)
        {
            switch (deckModel.Type)
            {
                case DeckType.Free:
                    return _freeCells[deckModel.Index];
                case DeckType.Foundation:
                    return _foundationCells[deckModel.Index];
                case DeckType.Tableau:
                    return _tableauCells[deckModel.Index];
                case DeckType.Dealer:
                    return _dealer;
            }

            return null;
        }

        #region Moves

        /// <summary>
        /// A tap sends the card, with the run above it, to a foundation, else onto a tableau pile
        /// it follows, else to an empty pile, else to a free cell. After a win a tap on the
        /// gathered cards asks for the next game.
        /// </summary>
        public override void OnClick(Card card)
        {
            if (card.Deck == _dealer)
            {
                if (State == GameState.Idle)
                {
                    ServiceManager.Communicator.ClickOnDealerInIdle();
                }

                return;
            }

            if (State != GameState.Playing || _isWin)
            {
                return;
            }

            if (card.IsDragable && (_foundationCells.Any(d => TryMove(card, d))
                || _tableauCells.Any(d => d.HasCards && TryMove(card, d))
                || (card.IndexInDeck > 0 || card.Deck.Type != DeckType.Tableau) && _tableauCells.Any(d => !d.HasCards && TryMove(card, d))
                || card.Deck.Type != DeckType.Free && _freeCells.Any(d => TryMove(card, d))))
            {
                return;
            }

            AudioPlayer.PlaySound("WrongMove", false);
            card.WrongMove();
        }

        public override Deck OnDragEnd(Card card)
        {
            return card != null ? FindClosestDeck(card, card.Deck, card.IndexInDeck) : null;
        }

        protected override bool DoCardDrag(Card card, Deck targetDeck)
        {
            return State == GameState.Playing && !_isWin && card.IsDragable && TryMove(card, targetDeck);
        }

        /// <summary>
        /// Moves the card and the cards above it onto the deck if the rules allow. A run is limited
        /// to (free cells + 1) * 2^(empty piles other than the target); a longer one shows the
        /// limit hint instead.
        /// </summary>
        private bool TryMove(Card card, Deck target)
        {
            if (target == card.Deck || !CanPlace(card, target))
            {
                return false;
            }

            Deck source = card.Deck;
            int count = source.CardsCount - card.IndexInDeck;
            int emptyFreeCells = _freeCells.Count(d => !d.HasCards);
            int emptyTableauCells = _tableauCells.Count(d => !d.HasCards && d != target);
            int limit = (emptyFreeCells + 1) << emptyTableauCells;
            if (count > limit)
            {
                CancelHints();
                _hintsRoutine = StartCoroutine(HintLimitRoutine(limit, emptyFreeCells, emptyTableauCells));
                return false;
            }

            Move move = count == 1 ? Mover.Single(card, target.DeckModel) : Mover.Stack(source.DeckModel, target.DeckModel);
            for (int i = card.IndexInDeck; count > 1 && i < source.CardsCount; i++)
            {
                move.Cards.Add(source.GetCardAtIndex(i).CardModel);
            }

            _mover.Execute(move);
            _movesCount.Moves++;
            if (target.Type == DeckType.Foundation)
            {
                _scoreSystem.AddScore(FreeCellConstants.Solitaire.CardToFoundation);
            }

            UpdateBoard();
            return true;
        }

        private bool CanPlace(Card card, Deck target)
        {
            bool isSingle = card.Deck.TopCard == card;
            switch (target.Type)
            {
                case DeckType.Free:
                    return isSingle && !target.HasCards;
                case DeckType.Foundation:
                    return isSingle && (target.HasCards
                        ? target.TopCard.Suit == card.Suit && target.TopCard.Rank + 1 == card.Rank
                        : card.Rank == CardRank.Ace);
                case DeckType.Tableau:
                    return !target.HasCards || IsSequence(target.TopCard, card);
            }

            return false;
        }

        /// <summary>
        /// The upper card goes on the lower one: one rank lower and of the other colour.
        /// </summary>
        private static bool IsSequence(Card lower, Card upper)
        {
            return lower.Rank == upper.Rank + 1 && lower.Color != upper.Color;
        }

        /// <summary>
        /// Only the top card and the run in sequence under it can move; the rest are dimmed when
        /// card highlighting is on. Foundation cards stay put but are not dimmed.
        /// </summary>
        private void CalculateDragableCards()
        {
            for (int d = 0; d < _allDecks.Count; d++)
            {
                Deck deck = _allDecks[d];
                bool isInRun = deck.Type != DeckType.Foundation;
                for (int i = deck.CardsCount - 1; i >= 0; i--)
                {
                    Card card = deck.GetCardAtIndex(i);
                    isInRun = isInRun && (i == deck.CardsCount - 1 || IsSequence(card, deck.GetCardAtIndex(i + 1)));
                    card.IsDragable = isInRun;
                    card.IsCanMove = isInRun || deck.Type == DeckType.Foundation;
                }
            }
        }

        /// <summary>
        /// After every move, undo and redo: the win, the saved game and the autocomplete prompt.
        /// </summary>
        private void UpdateBoard()
        {
            CalculateDragableCards();
            if (CheckWin())
            {
                return;
            }

            SaveGameCardState();
            if (GameSettings.IsAutoCompleteOn && !_isPromptedForAutocomplete && _tableauCells.All(IsOrdered))
            {
                // Asked once a game: with every pile in descending order all cards can go up.
                _isPromptedForAutocomplete = true;
                ServiceManager.Communicator.ShowAutocompletePrompt(isOk =>
                {
                    if (isOk)
                    {
                        StartCoroutine(AutocompleteRoutine());
                    }
                });
            }
        }

        private static bool IsOrdered(Deck deck)
        {
            for (int i = 1; i < deck.CardsCount; i++)
            {
                if (deck.GetCardAtIndex(i).Rank > deck.GetCardAtIndex(i - 1).Rank)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the lowest card that fits to its foundation, one at a time, until the game is won
        /// or a new deal begins.
        /// </summary>
        private IEnumerator AutocompleteRoutine()
        {
            _isAutocompleteRunning = true;
            while (!_isWin && State == GameState.Playing)
            {
                Card card = _freeCells.Concat(_tableauCells).Where(d => d.HasCards).Select(d => d.TopCard)
                    .Where(c => _foundationCells.Any(f => CanPlace(c, f))).OrderBy(c => c.Rank).FirstOrDefault();
                if (card == null)
                {
                    break;
                }

                _foundationCells.First(f => TryMove(card, f));
                yield return new WaitForSeconds(AnimationDisabled ? Constants.Animations.MinimumDuration : 0.1f);
            }

            _isAutocompleteRunning = false;
        }

        protected override bool CanUndo()
        {
            return !_isWin;
        }

        /// <summary>
        /// An undo takes back the foundation points of the move and costs the undo penalty.
        /// </summary>
        protected override void DoUndo(Move move)
        {
            if (move.TargetDeck.Type == DeckType.Foundation)
            {
                _scoreSystem.Penalty(FreeCellConstants.Solitaire.CardToFoundation);
            }

            _scoreSystem.Penalty(FreeCellConstants.Solitaire.UndoPenalty);
            UpdateBoard();
        }

        protected override void DoRedo(Move move)
        {
            if (move == null)
            {
                return;
            }

            _movesCount.Moves++;
            if (move.TargetDeck.Type == DeckType.Foundation)
            {
                _scoreSystem.AddScore(FreeCellConstants.Solitaire.CardToFoundation);
            }

            UpdateBoard();
        }

        #endregion

        #region Hints

        protected override void ShowHint()
        {
            CancelHints();
            _hintsRoutine = StartCoroutine(HintRoutine());
        }

        protected override void CancelHints()
        {
            if (_hintsRoutine != null)
            {
                StopCoroutine(_hintsRoutine);
                _hintsRoutine = null;
            }

            ClearHints();
        }

        private void ClearHints()
        {
            for (int i = 0; i < _hints.Count; i++)
            {
                _hints[i].Card.CompleteSimulateMovement();
            }

            _hints.Clear();
            _hintHighlight.gameObject.SetActive(false);
            _hintHighlight.transform.SetParent(transform);
            ServiceManager.Communicator.ShowHintText(HintType.Clear);
        }

        /// <summary>
        /// Each useful move in turn: the card is highlighted and flies to where it would go.
        /// Useful are moves to a foundation and moves of a run onto another pile that free a
        /// pile or the card under the run.
        /// </summary>
        private IEnumerator HintRoutine()
        {
            yield return new WaitForEndOfFrame();

            foreach (Deck source in _freeCells.Concat(_tableauCells).Where(d => d.HasCards))
            {
                Card top = source.TopCard;
                Deck foundation = _foundationCells.FirstOrDefault(f => CanPlace(top, f));
                if (foundation != null)
                {
                    _hints.Add(new Hint(top, foundation.HasCards ? foundation.TopCard.transform.position : foundation.transform.position));
                }

                Card card = source.GetDragableCards().First();
                if (source.Type == DeckType.Free || card.IndexInDeck == 0 || !IsSequence(source.GetCardAtIndex(card.IndexInDeck - 1), card))
                {
                    int count = source.CardsCount - card.IndexInDeck;
                    int limit = (_freeCells.Count(d => !d.HasCards) + 1) << _tableauCells.Count(d => !d.HasCards);
                    foreach (Deck target in _tableauCells.Where(d => d.HasCards && d != source && count <= limit && IsSequence(d.TopCard, card)))
                    {
                        _hints.Add(new Hint(card, target.TopCard.transform.position + new Vector3(0f, target.LocalCardSpacerY)));
                    }
                }
            }

            if (_hints.Count == 0)
            {
                AudioPlayer.PlaySound("Hint", false);
                ServiceManager.Communicator.ShowHintText(HintType.NoUsefulMoves);
                yield return new WaitForSeconds(Constants.Animations.HintTextDuration);
            }

            for (int i = 0; i < _hints.Count; i++)
            {
                AudioPlayer.PlaySound("Hint", false);
                Hint hint = _hints[i];
                _hintHighlight.transform.SetParent(hint.Card.transform, false);
                _hintHighlight.transform.localPosition = Vector3.zero;
                _hintHighlight.gameObject.SetActive(true);
                hint.Card.SimulateMovement(hint.Position, Constants.Animations.SimulateDuration);
                ServiceManager.Communicator.ShowHintText(HintType.Move, i + 1, _hints.Count);
                yield return new WaitForSeconds(2f);
            }

            _hintsRoutine = null;
            ClearHints();
        }

        private IEnumerator HintLimitRoutine(int limit, int emptyFreeCells, int emptyTableauCells)
        {
            ServiceManager.Communicator.ShowHintText(HintType.Limit, limit, emptyFreeCells, emptyTableauCells);
            yield return new WaitForSeconds(Constants.Animations.HintLimitTextDuration);
            _hintsRoutine = null;
            ClearHints();
        }

        #endregion

        #region Win

        private bool CheckWin()
        {
            if (_isWin || _foundationCells.Any(d => d.CardsCount < Card.TotalRanksCount))
            {
                return false;
            }

            _isWin = true;
            Win();
            return true;
        }

        /// <summary>
        /// Adds the time bonus (TimeBonus over the seconds played) and the moves bonus, which falls
        /// from MaxMovesBonus at MinMoves to MinMovesBonus at MaxMoves, then flies the cards off.
        /// </summary>
        protected override IEnumerator WinRoutine()
        {
            _cardCreator.CancelDragCardAtWin();
            GameSettings.DeleteGameCardsState();
            _timer.Stop();
            State = GameState.WaitWinAnimation;
            yield return new WaitForSeconds(AnimationDisabled ? 0.25f : 1f);

            State = GameState.PlayWinAnimation;
            AudioPlayer.PlaySound("Victory", false);
            int timeBonus = FreeCellConstants.Solitaire.TimeBonus / Mathf.Max(1, (int)_timer.ElapsedTime);
            var movesBonus = new ScoreRanges(new Range(FreeCellConstants.Solitaire.MinMoves, FreeCellConstants.Solitaire.MaxMoves),
                new Range(FreeCellConstants.Solitaire.MaxMovesBonus, FreeCellConstants.Solitaire.MinMovesBonus));
            _scoreSystem.AddScore(timeBonus + movesBonus.CalculateRelation(_movesCount.Moves));
            _mover.ClearHistory();
            _winAnimationManager.PlayAnimation(WinAnimationType.FlyAndRotate, _foundationCells, _dealer, HandleWinAnimationComplete, _dealer.transform);
        }

        protected override void DoWinAnimationComplete()
        {
            ServiceManager.Communicator.ShowWinWindow(_scoreSystem.Score, _timer.ElapsedTime, _movesCount.Moves);
        }

        #endregion

        #region Saved game

        public override void SaveGameCardState(bool forTest = false)
        {
            var state = new GameCardsState(Models(_tableauCells), Models(_freeCells), Models(_foundationCells),
                _mover.GetUndoHistory(), _timer.ElapsedTime, _scoreSystem.Score, _movesCount.Moves);
            GameSettings.GameCardsState = JsonUtility.ToJson(state);
        }

        private static List<CardModelsList> Models(List<Deck> decks)
        {
            return decks.Select(d => new CardModelsList(d.GetCardModelsList())).ToList();
        }

        protected override bool RestoreGameCardState(bool fromTest = false)
        {
            string json = GameSettings.GameCardsState;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            var state = JsonUtility.FromJson<GameCardsState>(json);
            Restore(state.TableauModels, _tableauCells);
            Restore(state.FreeCellModels, _freeCells);
            Restore(state.FoundationModels, _foundationCells);
            _dealer.UpdateCards(true);
            _mover.RestoreHistory(state.UndoHistory);
            _timer.ElapsedTime = state.Time;
            _timer.Run();
            _movesCount.Moves = state.Moves;
            _scoreSystem.Reset();
            _scoreSystem.Score = state.Score;
            CalculateDragableCards();
            return true;
        }

        private void Restore(List<CardModelsList> models, List<Deck> decks)
        {
            for (int i = 0; i < decks.Count; i++)
            {
                foreach (CardModel model in models[i].CardModelList)
                {
                    Card card = GetCard(model);
                    card.SetDeckInLastPos(decks[i]);
                    card.SetSide(model.IsFaceDown);
                }

                decks[i].UpdateCards(true);
            }
        }

        #endregion
    }
}
