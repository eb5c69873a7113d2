using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using LanvaRa.Klondike;
using DG.Tweening;
using UnityEngine;

namespace LanvaRa.Spider
{
    /// <summary>
    /// Spider engine: two decks dealt to the tableau piles, the rest kept as extra rows that deal a
    /// card onto every pile, and a foundation for each finished King-to-Ace run.
    /// _extraDealerCount sets how many one-deal piles are built from the prefab.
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
        /// <summary>
        /// The card numbers the cards are made from, as the scene gave them, so a card id keeps its
        /// rank and suit whenever the cards are made again.
        /// </summary>
        private List<int> _cardsOrder;
        private bool _isWin;
        private bool _isAutocompleteOffered;

        public List<Deck> TableauCells
        {
            get { return _tableauCells; }
        }

        public List<Deck> ExtraDealerDecks
        {
            get { return _extraDealerDecks; }
        }

        public SpriteRenderer HintHighlight
        {
            get { return _hintHighlight; }
        }

        public bool UnrestrictedDeal
        {
            get { return _unrestrictedDeal; }
        }

        /// <summary>
        /// Any card goes on an empty pile or on a face-up card one rank higher, whatever its suit.
        /// </summary>
        public bool CanPlace(Card card, Deck deck)
        {
            return !deck.HasCards || !deck.TopCard.IsFaceDown && (int)deck.TopCard.Rank == (int)card.Rank + 1;
        }

        protected override void DoStart()
        {
            _cardsOrder = new List<int>(_previousDealCardsOrder);
            CreateCells(_extraDealerCount, _extraDealerPrefab, 0f, 0, DeckType.ExtraDeal, _extraDealerDecks);
            for (var i = 0; i < _extraDealerDecks.Count; i++)
            {
                ((DealOneExtraDeck)_extraDealerDecks[i]).TableauCells = _tableauCells;
            }

            // The foundations and their placeholder are scaled as one group.
            for (var i = 0; i < _foundationCells.Count; i++)
            {
                _foundationCells[i].transform.SetParent(_foundationSpider, false);
            }

            _foundationPlaceHolder.transform.SetParent(_foundationSpider, false);
            _hints = new Hints(this);
        }

        protected override SuitCountMode GetSuitCountMode()
        {
            _suitCountMode = SpiderGameSettings.SuitCountMode;
            return _suitCountMode;
        }

        protected override void DoSetAnimation()
        {
            AnimationDisabled = SpiderGameSettings.IsAnimationDisabled;
        }

        /// <summary>
        /// The foundations fan out from one bottom corner and the extra rows from the other; a
        /// left-handed player has them the other way round.
        /// </summary>
        protected override void DoChangeOrientation(bool isLandscape)
        {
            var leftHanded = SpiderGameSettings.IsLeftHanded;
            _deckPositionManager.SetSingleDeckPosition(DeckType.Dealer, _dealer, -(_cameraFit.SizeInUnits.y / 2), isLandscape);
            _deckPositionManager.SetDecksPositions(DeckType.ExtraDeal, _extraDealerDecks, YStartPoint, isLandscape, leftHanded);

            var offset = _deckPositionManager.GetOffset(DeckType.Foundation, isLandscape, leftHanded);
            _foundationSpider.position = _deckPositionManager.GetPosition(DeckType.Foundation, YStartPoint, isLandscape, leftHanded);
            _foundationSpider.localScale = Vector3.one * (isLandscape ? _foundationSpiderLandscapeScale : _foundationSpiderPortraitScale);
            for (var i = 0; i < _foundationCells.Count; i++)
            {
                _foundationCells[i].transform.localPosition = offset * i;
            }

            var fan = offset * (_foundationCells.Count - 1);
            _foundationPlaceHolder.transform.localPosition = fan / 2f;
            _foundationPlaceHolder.size = _foundationPlaceHolderStartSize + new Vector2(Mathf.Abs(fan.x), Mathf.Abs(fan.y));
            UpdateDecks();
        }

        protected override void DoBeforeDeal(DealType dealType, DailyDeal dailyDeal)
        {
            // A game left unfinished counts as a loss, in the suit mode it was dealt in.
            if (State == GameState.Playing)
            {
                ServiceManager.StatisticsManager.UpdateLose();
            }

            GameSettings.DeleteGameCardsState();
            _isWin = false;
            _isAutocompleteOffered = false;
            _scoreSystem.Reset();
        }

        protected override IEnumerator DoDealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
        {
            var animDisabled = AnimationDisabled;

            // The rules are read at each deal and stay with the game.
            _unrestrictedUndo = SpiderGameSettings.UnrestrictedUndoOn;
            _unrestrictedDeal = SpiderGameSettings.UnrestrictedDealOn;
            if (_suitCountMode != SpiderGameSettings.SuitCountMode)
            {
                _suitCountMode = SpiderGameSettings.SuitCountMode;
                MakeCards();
            }

            ((SpiderStatisticsManager)ServiceManager.StatisticsManager).SuitMode = _suitCountMode;

            var prevOrder = SpiderGameSettings.PreviousCardsOrder;
            if (prevOrder != null)
            {
                _previousDealCardsOrder = prevOrder;
            }

            // Restart deals the saved order again; any other deal shuffles a new one.
            if (dealType != DealType.Restart)
            {
                Shuffler.Shuffle(ref _previousDealCardsOrder);
                SpiderGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
            }

            _dealer.OrderWithIndexes(_previousDealCardsOrder, _suitCountMode);
            for (var i = 0; i < _dealer.CardsCount; i++)
            {
                _dealer.GetCardAtIndex(i).SetSide(true);
            }

            yield return null;

            // 54 cards go round the 10 piles, so the first 4 piles get one card more.
            var tableauCardsCount = _dealer.CardsCount - _extraDealerDecks.Count * _tableauCells.Count;
            for (var i = 0; i < tableauCardsCount; i++)
            {
                _dealer.Draw(_tableauCells[i % _tableauCells.Count], 1);
                if (!animDisabled)
                {
                    if (i % 2 == 0)
                    {
                        AudioPlayer.PlaySound("CardDraw", false);
                    }

                    yield return new WaitForSeconds(SpiderConstants.Animations.DelayBetweenCards);
                }
            }

            // The rest wait face down, a row for each extra pile.
            for (var i = 0; i < _extraDealerDecks.Count; i++)
            {
                _dealer.Draw(_extraDealerDecks[i], _tableauCells.Count, true, true);
            }

            if (!animDisabled)
            {
                yield return new WaitForSeconds(SpiderConstants.Animations.MoveDuration);
            }

            AudioPlayer.PlaySound("CardOpen", false);
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                _tableauCells[i].TopCard.Rotate(false);
            }

            CalculateDragableCards();
            SaveGameCardState();
            StartAutoHint();
        }

        /// <summary>
        /// Cards are made for one suit mode, so another mode needs them made again.
        /// </summary>
        private void MakeCards()
        {
            _cardCreator.CreateCards(this, _dealer, _cardsOrder, _suitCountMode);
            _dealer.MakeAllCardsDragable(false);
        }

        /// <summary>
        /// A tap on the extra rows deals one; a tap on a free card moves it, with the cards on it,
        /// to the best pile: its own suit first, then any suit, then an empty pile.
        /// </summary>
        public override void OnClick(Card card)
        {
            if (_isWin || State != GameState.Playing || card.Deck == null)
            {
                return;
            }

            if (card.Deck.Type == DeckType.ExtraDeal)
            {
                DealOne();
            }
            else if (card.IsDragable && card.Deck.Type == DeckType.Tableau)
            {
                var target = FindTarget(card);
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
        }

        public override Deck OnDragEnd(Card card)
        {
            return card != null && card.Deck != null ? FindClosestDeck(card, card.Deck, card.IndexInDeck) : null;
        }

        protected override bool DoCardDrag(Card card, Deck targetDeck)
        {
            if (_isWin || State != GameState.Playing || targetDeck.Type != DeckType.Tableau || !CanPlace(card, targetDeck))
            {
                AudioPlayer.PlaySound("WrongMove", false);
                return false;
            }

            DoMove(CreateMove(card, targetDeck));
            return true;
        }

        public override Deck GetDeck(DeckModel deckModel)
        {
            switch (deckModel.Type)
            {
                case DeckType.Tableau:
                    return _tableauCells[deckModel.Index];
                case DeckType.Foundation:
                    return _foundationCells[deckModel.Index];
                case DeckType.ExtraDeal:
                    return _extraDealerDecks[deckModel.Index];
                default:
                    return _dealer;
            }
        }

        private Deck FindTarget(Card card)
        {
            Deck sameSuit = null;
            Deck otherSuit = null;
            Deck empty = null;
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                var deck = _tableauCells[i];
                if (deck == card.Deck || !CanPlace(card, deck))
                {
                    continue;
                }

                if (!deck.HasCards)
                {
                    // A whole pile gains nothing from another empty pile.
                    if (empty == null && card.IndexInDeck > 0)
                    {
                        empty = deck;
                    }
                }
                else if (deck.TopCard.Suit == card.Suit)
                {
                    if (sameSuit == null)
                    {
                        sameSuit = deck;
                    }
                }
                else if (otherSuit == null)
                {
                    otherSuit = deck;
                }
            }

            return sameSuit != null ? sameSuit : otherSuit != null ? otherSuit : empty;
        }

        private Move CreateMove(Card card, Deck target)
        {
            var source = card.Deck;
            if (card == source.TopCard)
            {
                return Mover.Single(card, target.DeckModel);
            }

            var move = Mover.Stack(source.DeckModel, target.DeckModel);
            move.IsOnFaceDownCard = source.IsOnFaceDownCard(card);
            for (var i = card.IndexInDeck; i < source.CardsCount; i++)
            {
                move.Cards.Add(source.GetCardAtIndex(i).CardModel);
            }

            return move;
        }

        private void DoMove(Move move)
        {
            _mover.Execute(move);
            _movesCount.Moves += 1;
            AfterMove();
        }

        /// <summary>
        /// Turns up the cards left on top and sends a finished run home; with none left to send,
        /// the game is won or saved.
        /// </summary>
        private void AfterMove()
        {
            if (_isWin || State == GameState.Dealing)
            {
                return;
            }

            OpenTopCards();
            CalculateDragableCards();
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                var tableau = _tableauCells[i];
                if (Move.CheckHaveWinStack(tableau))
                {
                    var move = Mover.DrawSpiderWinStack(tableau.DeckModel, GetEmptyFoundationDeck().DeckModel);
                    move.IsOnFaceDownCard = tableau.IsOnFaceDownCard(tableau.GetCardAtIndex(tableau.CardsCount - Card.TotalRanksCount));
                    _mover.Execute(move);
                    _scoreSystem.AddScore(SpiderConstants.Solitaire.FoundationCompleted);
                    StartCoroutine(AfterAnimationRoutine());
                    return;
                }
            }

            if (_foundationCells.TrueForAll(d => d.HasCards))
            {
                _isWin = true;
                Win();
                return;
            }

            SaveGameCardState();
            TryAutocomplete();
            StartAutoHint();
        }

        private IEnumerator AfterAnimationRoutine()
        {
            while (IsCardAnimated)
            {
                yield return null;
            }

            AfterMove();
        }

        private void OpenTopCards()
        {
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                var card = _tableauCells[i].TopCard;
                if (card != null && card.IsFaceDown)
                {
                    card.Rotate(false);
                    _scoreSystem.AddScore(SpiderConstants.Solitaire.CardRevealed);
                }
            }
        }

        /// <summary>
        /// A face-up card is free when the cards on it run down in its suit; a face-up card that
        /// is not free is dimmed.
        /// </summary>
        private void CalculateDragableCards()
        {
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                var deck = _tableauCells[i];
                var isRun = true;
                for (var k = deck.CardsCount - 1; k >= 0; k--)
                {
                    var card = deck.GetCardAtIndex(k);
                    var upper = k < deck.CardsCount - 1 ? deck.GetCardAtIndex(k + 1) : null;
                    isRun = isRun && !card.IsFaceDown && (upper == null || upper.Suit == card.Suit && (int)card.Rank == (int)upper.Rank + 1);
                    card.IsDragable = isRun;
                    card.IsCanMove = isRun || card.IsFaceDown;
                }
            }
        }

        /// <summary>
        /// Deals the front extra row, one card on each pile. Without unrestricted deal every pile
        /// must hold a card first.
        /// </summary>
        private void DealOne()
        {
            var extraDeck = _extraDealerDecks.Find(d => d.HasCards);
            if (extraDeck == null || IsCardAnimated)
            {
                return;
            }

            if (!_unrestrictedDeal && _tableauCells.Exists(d => !d.HasCards))
            {
                AudioPlayer.PlaySound("WrongMove", false);
                ServiceManager.Communicator.ShowHintText(HintType.UnrestrictedDeal);
                return;
            }

            _mover.Execute(Mover.DrawSpiderDealOne(extraDeck.DeckModel));
            _movesCount.Moves += 1;
        }

        /// <summary>
        /// Called by a dealt row once its last card has turned up.
        /// </summary>
        public void HandleDealOneFinished()
        {
            AfterMove();
        }

        /// <summary>
        /// Without unrestricted undo, a dealt row and a move that turned a card up stay done.
        /// </summary>
        protected override bool CanUndo()
        {
            if (_isWin || State != GameState.Playing)
            {
                return false;
            }

            if (_unrestrictedUndo || !_mover.HasHistory)
            {
                return true;
            }

            var move = _mover.GetUndoHistory()[0];
            return move.Type != MoveType.DrawSpiderDealOne && !move.IsOnFaceDownCard;
        }

        /// <summary>
        /// An undo takes back what the move scored and costs a penalty, a dealt row the most.
        /// </summary>
        protected override void DoUndo(Move move)
        {
            switch (move.Type)
            {
                case MoveType.DrawSpiderDealOne:
                    _scoreSystem.Penalty(SpiderConstants.Solitaire.UndoFromStockPenalty);
                    break;
                case MoveType.DrawSpiderWinStack:
                    _scoreSystem.Penalty(SpiderConstants.Solitaire.FoundationCompleted + SpiderConstants.Solitaire.UndoPenalty);
                    break;
                default:
                    _scoreSystem.Penalty(SpiderConstants.Solitaire.UndoPenalty);
                    break;
            }

            if (move.IsOnFaceDownCard)
            {
                _scoreSystem.Penalty(SpiderConstants.Solitaire.CardRevealed);
            }

            CalculateDragableCards();
            SaveGameCardState();
        }

        /// <summary>
        /// A redone row reports through HandleDealOneFinished, a redone run once it is home.
        /// </summary>
        protected override void DoRedo(Move move)
        {
            if (move == null || move.Type == MoveType.DrawSpiderDealOne)
            {
                return;
            }

            if (move.Type == MoveType.DrawSpiderWinStack)
            {
                _scoreSystem.AddScore(SpiderConstants.Solitaire.FoundationCompleted);
                StartCoroutine(AfterAnimationRoutine());
            }
            else
            {
                AfterMove();
            }
        }

        protected override void ShowHint()
        {
            _hints.ShowHint();
        }

        protected override void CancelHints()
        {
            _hints.CancelHints();
        }

        /// <summary>
        /// The hint shows itself after a while without a touch, while auto hints are on.
        /// </summary>
        protected override void DoTouchTimePassed()
        {
            if (SpiderGameSettings.AutoHintOn)
            {
                HandleHint();
                StartAutoHint();
            }
        }

        private void StartAutoHint()
        {
            ServiceManager.Communicator.StartCheckTouchTime(SpiderConstants.Animations.HintAutoShow);
        }

        /// <summary>
        /// Offered once a game, when the rows are all dealt and every pile is a single run.
        /// </summary>
        private void TryAutocomplete()
        {
            if (_isAutocompleteOffered || _isAutocompleteRunning || _extraDealerDecks.Exists(d => d.HasCards)
                || !_tableauCells.TrueForAll(d => !d.HasCards || d.BottomCard.IsDragable))
            {
                return;
            }

            _isAutocompleteOffered = true;
            ServiceManager.Communicator.ShowAutocompletePrompt(HandleAutocompletePrompt);
        }

        private void HandleAutocompletePrompt(bool isAccepted)
        {
            if (isAccepted)
            {
                StartCoroutine(AutocompleteRoutine());
            }
        }

        /// <summary>
        /// Puts whole piles on the card they follow in suit until the runs are home, or until no
        /// such move is left.
        /// </summary>
        private IEnumerator AutocompleteRoutine()
        {
            _isAutocompleteRunning = true;
            State = GameState.Autocomplete;
            var move = FindAutocompleteMove();
            while (move != null && !_isWin)
            {
                DoMove(move);
                yield return new WaitForSeconds(SpiderConstants.Animations.MoveDuration);
                while (IsCardAnimated)
                {
                    yield return null;
                }

                // A frame more lets a run that just went home finish its own follow-up first.
                yield return null;
                move = FindAutocompleteMove();
            }

            _isAutocompleteRunning = false;
            if (!_isWin)
            {
                State = GameState.Playing;
            }
        }

        private Move FindAutocompleteMove()
        {
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                var card = _tableauCells[i].BottomCard;
                if (card == null || card.Rank == CardRank.King)
                {
                    continue;
                }

                for (var j = 0; j < _tableauCells.Count; j++)
                {
                    var target = _tableauCells[j];
                    if (target.HasCards && target != card.Deck && target.TopCard.Suit == card.Suit && CanPlace(card, target))
                    {
                        return CreateMove(card, target);
                    }
                }
            }

            return null;
        }

        protected override IEnumerator WinRoutine()
        {
            _cardCreator.CancelDragCardAtWin();
            // A finished game is not resumed.
            GameSettings.DeleteGameCardsState();
            State = GameState.WaitWinAnimation;
            yield return new WaitForSeconds(AnimationDisabled ? 0.25f : 1f);

            State = GameState.PlayWinAnimation;
            _timer.Stop();
            AudioPlayer.PlaySound("Victory", false);
            _scoreSystem.AddScore(WinBonus());
            _mover.ClearHistory();
            _winAnimationManager.PlayAnimation(WinAnimationType.FlyAndRotate, _foundationCells, _dealer, HandleWinAnimationComplete, _dealer.transform);
            _hints.ShowTapToContinueHint();
        }

        /// <summary>
        /// Fewer moves score more, down to nothing at the suit mode's limit, and the time bonus is
        /// shared out over the seconds played.
        /// </summary>
        private int WinBonus()
        {
            var maxMoves = _suitCountMode == SuitCountMode.OneSuit ? SpiderConstants.Solitaire.MaxMovesOneSuit
                : _suitCountMode == SuitCountMode.TwoSuit ? SpiderConstants.Solitaire.MaxMovesTwoSuits : SpiderConstants.Solitaire.MaxMovesFourSuits;
            var movesBonus = new ScoreRanges(new Range(SpiderConstants.Solitaire.MinMoves, maxMoves),
                new Range(SpiderConstants.Solitaire.MaxMovesBonus, SpiderConstants.Solitaire.MinMovesBonus)).CalculateRelation(_movesCount.Moves);
            return movesBonus + SpiderConstants.Solitaire.TimeBonus / Mathf.Max(1, (int)_timer.ElapsedTime);
        }

        protected override void DoWinAnimationComplete()
        {
            // The flight took the cards' backs away, so the cards are made again.
            MakeCards();
            ServiceManager.Communicator.ShowWinWindow(_scoreSystem.Score, _timer.ElapsedTime, _movesCount.Moves, _suitCountMode);
        }

        protected override void UpdateDecks()
        {
            for (var i = 0; i < _allDecks.Count; i++)
            {
                _allDecks[i].UpdateCards(false);
            }

            _dealer.UpdateCards(false);
        }

        public override void SaveGameCardState(bool forTest = false)
        {
            var gameCardsState = new GameCardsState(
                ModelsOf(_foundationCells),
                ModelsOf(_tableauCells),
                new CardModelsList(_dealer.GetCardModelsList()),
                ModelsOf(_extraDealerDecks),
                _mover.GetUndoHistory(),
                _timer.ElapsedTime,
                _scoreSystem.Score,
                _movesCount.Moves,
                _suitCountMode,
                _unrestrictedUndo,
                _unrestrictedDeal);

            var json = JsonUtility.ToJson(gameCardsState);
            if (!forTest)
            {
                GameSettings.GameCardsState = json;
            }
            else
            {
                GameSettings.TestGameCardsState = json;
            }
        }

        private static List<CardModelsList> ModelsOf(List<Deck> decks)
        {
            var models = new List<CardModelsList>();
            for (var i = 0; i < decks.Count; i++)
            {
                models.Add(new CardModelsList(decks[i].GetCardModelsList()));
            }

            return models;
        }

        protected override bool RestoreGameCardState(bool fromTest = false)
        {
            var json = !fromTest ? GameSettings.GameCardsState : GameSettings.TestGameCardsState;
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            var gameCardsState = JsonUtility.FromJson<GameCardsState>(json);
            var animDisabled = AnimationDisabled;
            AnimationDisabled = true;
            if (_suitCountMode != gameCardsState.SuitCountMode)
            {
                _suitCountMode = gameCardsState.SuitCountMode;
                MakeCards();
            }

            Deck.UpdatesDisabled = true;
            CardToStartDeck();
            _unrestrictedUndo = gameCardsState.UnrestrictedUndo;
            _unrestrictedDeal = gameCardsState.UnrestrictedDeal;
            ((SpiderStatisticsManager)ServiceManager.StatisticsManager).SuitMode = _suitCountMode;

            RestoreDecks(gameCardsState.FoundationModels, _foundationCells);
            RestoreDecks(gameCardsState.TableauModels, _tableauCells);
            RestoreDecks(gameCardsState.ExtraDealerModels, _extraDealerDecks);
            RestoreDecks(new List<CardModelsList> { gameCardsState.DealerModels }, new List<Deck> { _dealer });
            _mover.RestoreHistory(gameCardsState.UndoHistory);

            Deck.UpdatesDisabled = false;
            UpdateDecks();
            AnimationDisabled = animDisabled;

            _timer.ElapsedTime = gameCardsState.Time;
            _timer.Run();
            _movesCount.Moves = gameCardsState.Moves;
            _scoreSystem.Reset();
            _scoreSystem.Score = gameCardsState.Score;
            CalculateDragableCards();
            StartAutoHint();
            return true;
        }

        private void RestoreDecks(List<CardModelsList> models, List<Deck> decks)
        {
            for (var i = 0; i < models.Count; i++)
            {
                var cardModels = models[i].CardModelList;
                for (var j = 0; j < cardModels.Count; j++)
                {
                    var card = GetCard(cardModels[j]);
                    card.SetDeckInLastPos(decks[i]);
                    card.SetSide(cardModels[j].IsFaceDown);
                }
            }
        }
    }
}
