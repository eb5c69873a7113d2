/*
 * Runs a Pyramid solitaire game on top of CardEngine. It deals, discards pairs accepted by IsPair
 * and lone kings, draws and recycles the stock, scores, detects a win, and saves or restores the
 * board. DoBeforeDeal picks the mode and stock runs, and SetUpDecks rebuilds the mode decks.
 * DoDealRoutine then orders the dealer and spreads its cards over the tableau, the mode decks and
 * the stock. Clicks, drags and the draw button build moves that DoMove executes, scores and saves.
 * CalculateDragableCards must run after every board change, because matching reads the free flags
 * it sets; _isWin, set by CheckWin, stops further clicks, draws and undos.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.Database;
using LanvaRa.Common;
using LanvaRa.Klondike;
using UnityEngine;
using DG.Tweening;
using Vector3Consts = LanvaRa.Common.Constants.Vector3Consts;

namespace LanvaRa.Pyramid
{
    public class PyramidCardEngine : CardEngine, IHints
    {
        /// <summary>
        /// Built in DoStart with this engine; it shows hints and the tap-to-continue prompt after a
        /// win, and CancelHints cancels them.
        /// </summary>
        private Hints _hints;

        #region HIERARCHY

        /// <summary>
        /// Copied into every tableau column on each orientation change; its y also spaces the Giza
        /// mode decks' cards when SetUpDecks creates them.
        /// </summary>
        [SerializeField] private Vector2 _tableauCardSpacer;
        [SerializeField] private Vector3 _drawButtonLandscapeOffset = new Vector3(1, -2.11f, 0);
        /// <summary>
        /// Used as is when right-handed and mirrored in x otherwise, so the default (3, 0, 0)
        /// becomes (-3, 0, 0).
        /// </summary>
        [SerializeField] private Vector3 _drawButtonPortraitOffset = new Vector3(3, 0, 0);
        [SerializeField] private ExtraDealDeck _extraDealerDeck;
        [SerializeField] private WasteDeck _wasteDeck;
        /// <summary>
        /// Rebuilt from _modeDeckPrefab by SetUpDecks on every deal: none in Standart, seven in
        /// Seven, eight in Giza. The old ones are destroyed first.
        /// </summary>
        private List<Deck> _modeDecks = new List<Deck>();
        [SerializeField] private Deck _modeDeckPrefab;
        
        /// <summary>
        /// Stock runs for the current game, taken from a daily deal, from a restarted daily deal or
        /// from the settings. They are passed to the stock deck, logged and saved.
        /// </summary>
        private PyramidStockRuns _pyramidStockRuns;
        /// <summary>
        /// When true, CheckWin also requires the stock, the waste and any mode decks to be empty,
        /// not only the tableau.
        /// </summary>
        private bool _clearAllMode;
        private PyramidMode _pyramidMode;

        /// <summary>
        /// Placed halfway between stock and waste by SetUpArrow; hidden in Giza and after a win.
        /// </summary>
        [SerializeField] private Transform _arrow;
        [SerializeField] private SpriteRenderer _secondHintHighlight;
        /// <summary>
        /// Reparented onto whichever card a drag currently overlaps; see HighlightCard.
        /// </summary>
        [SerializeField] private SpriteRenderer _overlappedCardHighlight;
        [SerializeField] private DrawButton _drawButton;
        /// <summary>
        /// Uploads the card order of a won non-daily deal once the win animation ends.
        /// </summary>
        private PyramidSendWinningDealToServer _sendWinningDealToServer;

        #endregion

        /// <summary>
        /// Expose engine parts read by other classes: the mover, the tableau columns, the
        /// highlights, the stock, the waste, the mode and the mode decks.
        /// </summary>
        public Mover Mover
        {
            get { return _mover; }
        }

        public List<Deck> TableauCells
        {
            get { return _tableauCells; }
        }

        public SpriteRenderer HintHighlight
        {
            get { return _hintHighlight; }
        }

        public SpriteRenderer SecondHintHighlight
        {
            get { return _secondHintHighlight; }
        }

        public ExtraDealDeck ExtraDealDeck
        {
            get { return _extraDealerDeck; }
        }

        public WasteDeck WasteDeck
        {
            get { return _wasteDeck; }
        }

        public PyramidMode PyramidMode
        {
            get { return _pyramidMode; }
        }

        public List<Deck> ModeDecks
        {
            get { return _modeDecks; }
        }

        /// <summary>
        /// Captured in DoStart before the highlight is ever reparented. This lets each
        /// HighlightCard put it back at the same local offset on its new parent card.
        /// </summary>
        private Vector2 _overlappedCardHighlightOffset;
        private Card _overlappedCard;
        /// <summary>
        /// Reused buffer for FindOverlappedCard. OverlapBoxNonAlloc fills at most these 7 slots, so
        /// further overlapping colliders are not considered.
        /// </summary>
        private readonly Collider2D[] _colliders = new Collider2D[7];

        /// <summary>
        /// Set by CheckWin and reset to false in DoBeforeDeal. While it is true, OnClick,
        /// HandleDraw and DoUndo return at once and CanUndo reports false.
        /// </summary>
        private bool _isWin;
        /// <summary>
        /// The daily deal last dealt. DoBeforeDeal's restart branch and the date parameters of the
        /// analytics events read it.
        /// </summary>
        private DailyDeal _dailyDeal;
        /// <summary>
        /// Results stored for the daily deal's date before this win replaced them; handed to the
        /// win window.
        /// </summary>
        private WinLevelResults _oldDailyDealResults;

        protected override void DoStart()
        {
            _overlappedCardHighlightOffset = _overlappedCardHighlight.transform.localPosition;

            _hints = new Hints(this);

            // Stock and waste join _allDecks here so that SetUpDecks sweeps their cards back to
            // the dealer before each deal.
            _allDecks.Add(_extraDealerDeck);
            _allDecks.Add(_wasteDeck);
            

            // The button only routes clicks to HandleDraw, which decides between a draw and a
            // recycle.
            _drawButton.OnClick += HandleDraw;
            _sendWinningDealToServer = new PyramidSendWinningDealToServer();
        }

        protected override void DoSetAnimation()
        {
            AnimationDisabled = PyramidGameSettings.IsAnimationDisabled;
        }

        protected override void DoChangeOrientation(bool isLandscape)
        {
            // Left-handed placement of the mode decks applies only in landscape. In portrait they
            // are always laid out as for the right hand.
            var leftHand = isLandscape && !PyramidGameSettings.RightHandOn;
            
            // The dealer sits half the camera's height below the origin: a view 10 units tall puts
            // it at y = -5.
            _deckPositionManager.SetSingleDeckPosition(DeckType.Dealer, _dealer, -(_cameraFit.SizeInUnits.y / 2), isLandscape);
            _deckPositionManager.SetSingleDeckPosition(DeckType.ExtraDeal, _extraDealerDeck, YStartPoint, isLandscape, !PyramidGameSettings.RightHandOn);
            _deckPositionManager.SetSingleDeckPosition(DeckType.Waste, _wasteDeck, YStartPoint, isLandscape, !PyramidGameSettings.RightHandOn);
            
            // Standart has no mode decks, so only Seven and Giza lay them out.
            if (_pyramidMode == PyramidMode.Seven)
            {
                _deckPositionManager.SetDecksPositions(DeckType.PyramidSevenMode, _modeDecks, YStartPoint, isLandscape , leftHand);
            }
            
            if (_pyramidMode == PyramidMode.Giza)
            {
                _deckPositionManager.SetDecksPositions(DeckType.PyramidGizaMode, _modeDecks, YStartPoint, isLandscape , leftHand);
            }
            
            // The spacer is applied again to every column on each orientation change, so a changed
            // _tableauCardSpacer takes effect at the next layout.
            for (var i = 0; i < _tableauCells.Count; i++)
            {
                _tableauCells[i].CardSpacerX = _tableauCardSpacer.x;
                _tableauCells[i].CardSpacerY = _tableauCardSpacer.y;
                _tableauCells[i].MaxCardsSpace = 0;
            }
            
            var drawButtonPortraitOffset = PyramidGameSettings.RightHandOn ? _drawButtonPortraitOffset : new Vector3(-_drawButtonPortraitOffset.x, _drawButtonPortraitOffset.y, _drawButtonPortraitOffset.z);

            // In landscape the draw button always hangs off the stock. In portrait it goes to the
            // stock when right-handed and to the waste otherwise.
            if (isLandscape)
            {
                _drawButton.transform.SetParent(_extraDealerDeck.transform);
            }
            else
            {
                _drawButton.transform.SetParent(PyramidGameSettings.RightHandOn ? _extraDealerDeck.transform : _wasteDeck.transform);
            }

            // The offset is local to the new parent, so the button moves with that deck.
            _drawButton.transform.localPosition = isLandscape ? _drawButtonLandscapeOffset : drawButtonPortraitOffset;

            // Stock and waste have just been repositioned, so the arrow is centred between them
            // again.
            SetUpArrow();
        }
        
        /// <summary>
        /// Portrait is never treated as left-handed, whatever the hand setting.
        /// </summary>
        protected override bool IsLeftHandedTableau()
        {
            return _cameraFit.IsLandscape && !PyramidGameSettings.RightHandOn;
        }

        protected override void DoBeforeDeal(DealType dealType, DailyDeal dailyDeal)
        {
            // Clears any daily deal hint; DoDealRoutine shows it again at the end of a daily deal.
            ServiceManager.Communicator.ShowDailyDealHint(null);
            
            // Every new deal starts un-won, which re-enables clicks, draws and undo.
            _isWin = false;

            //Set New Mode if need
            if (dailyDeal != null)
            {
                // A daily deal takes its mode and stock runs from its data here; its clear-all
                // flag is set later, in DoDealRoutine.
                _pyramidStockRuns = dailyDeal.PyramidData.StockRuns;
                // The position manager is told about the mode only when the mode actually changes.
                if (_pyramidMode != dailyDeal.PyramidData.Game)
                {
                    _pyramidMode = dailyDeal.PyramidData.Game;
                    ((PyramidDeckPositionManager)_deckPositionManager).SetPyramidMode(_pyramidMode);
                }
            }
            else if (dealType == DealType.Restart && _dealType == DealType.DailyDeal && _dailyDeal != null)
            {
                //Restart DailyDeal
                _pyramidStockRuns = _dailyDeal.PyramidData.StockRuns;
                // A restart of a daily deal gets no dailyDeal argument, so it reloads mode, stock
                // runs and clear-all from the stored _dailyDeal.
                _clearAllMode = _dailyDeal.PyramidData.ClearAll;
                if (_pyramidMode != _dailyDeal.PyramidData.Game)
                {
                    _pyramidMode = _dailyDeal.PyramidData.Game;
                }
            }
            else  //New Game
            {
                // Any other deal, including a restart of a random or winning deal, takes mode and
                // stock runs from the settings.
                _pyramidStockRuns = PyramidGameSettings.PyramidStockRuns;
                if (_pyramidMode != PyramidGameSettings.PyramidMode)
                {
                    _pyramidMode = PyramidGameSettings.PyramidMode;
                    ((PyramidDeckPositionManager)_deckPositionManager).SetPyramidMode(_pyramidMode);
                }
            }

            // SetUpDecks must follow the mode choice: it builds the mode decks for _pyramidMode
            // and repositions every deck. The arrow is then centred between the moved stock and
            // waste.
            SetUpDecks();
            
            SetUpArrow();


            // Score, timer and move count start over with every deal, restarts included.
            _scoreSystem.Reset();
            _timer.Stop();
            _timer.Reset();
            _movesCount.Reset();
            _extraDealerDeck.SetStockRuns(_pyramidStockRuns);
            
            // A game still in play when a new deal begins counts as abandoned. A loss is recorded,
            // except for daily deals, and a loss event is logged for the _dealType being left.
            if (State == GameState.Playing)
            {
                if (_dealType != DealType.DailyDeal)
                {
                    ServiceManager.StatisticsManager.UpdateLose();
                }

                var eventName = string.Empty;
                // The mode is logged by name, the stock runs as their numeric value and the
                // clear-all flag as 1 or 0, since Convert.ToInt64 turns true into 1.
                var parameters = new Dictionary<string, object>
                {
                    {"Mode", _pyramidMode.ToString()},
                    {"StockRuns", System.Convert.ToInt64(_pyramidStockRuns)},
                    {"CA", System.Convert.ToInt64(_clearAllMode) }
                };
                
                // A deal type with no case here, such as Restart, leaves the event name empty.
                switch (_dealType)
                {
                    case DealType.Random:
                        eventName = "Random_Game_Loss";
                        break;
                    case DealType.Winning:
                        eventName = "Winning_Game_Loss";
                        break;
                    case DealType.DailyDeal:
                        eventName = "DailyDeal_Game_Loss";
                        parameters.Add("Date", DailyDealManager.ConvertDateTimeToString(_dailyDeal.Date));
                        break;
                }
                
                ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                {
                    Category = "Game",
                    Name = eventName,
                    Parameters = parameters
                });
                
                
            }
        }

        /// <summary>
        /// Coroutine that fixes the card order, logs the start, then deals. It puts 28 cards into
        /// seven tableau columns, one or three cards into each mode deck, and the rest face down
        /// into the stock. It ends by freeing cards and saving.
        /// </summary>
        protected override IEnumerator DoDealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
        {
            // Read once; every callback below uses this copy, not the live flag.
            var animDisabled = AnimationDisabled;
            var cardAnimationDuration = Constants.Animations.MoveDuration;
            
            var prevOrder = PyramidGameSettings.PreviousCardsOrder;

            // A saved order from the settings replaces the in-memory one. A Restart has no case in
            // the switch below, so it deals this order again.
            if (prevOrder != null)
            {
                _previousDealCardsOrder = prevOrder;
            }

             // For daily deals the clear-all flag comes from the deal's own data in the switch
             // below instead of the settings.
             if (_dealType != DealType.DailyDeal)
             {
                 _clearAllMode = PyramidGameSettings.ClearAllMode;
             }
                
            switch (dealType)
            {
                case DealType.Random:
                    // The shuffled order is stored so that a later restart or restore can deal it
                    // again.
                    Shuffler.Shuffle(ref _previousDealCardsOrder);
                    PyramidGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;

                case DealType.Winning:
                {
                    // One of the deals won in this mode, as PyramidSendWinningDealToServer keeps
                    // them; with none there or no answer within 5 s, a random deal.
                    Task<DataSnapshot> request = FirebaseDatabase.GetInstance(PyramidSendWinningDealToServer.DatabaseUrl).RootReference.Child("WinDeals")
                        .Child(PyramidSendWinningDealToServer.NodeName(_pyramidMode, (int)_pyramidStockRuns, _clearAllMode)).GetValueAsync();
                    // Polls once per frame on unscaled time, so a paused or slowed time scale does
                    // not stretch the 5 second wait.
                    float timeOut = Time.unscaledTime + 5f;
                    while (!request.IsCompleted && Time.unscaledTime < timeOut)
                    {
                        yield return null;
                    }

                    // A faulted or unfinished request, or a node whose value is not a set of
                    // children, gives null and so a shuffled deal.
                    var deals = request.Status == TaskStatus.RanToCompletion ? request.Result.Value as Dictionary<string, object> : null;
                    if (deals != null && deals.Count > 0)
                    {
                        // A won deal's key is its card order, written as a daily deal's hand is.
                        _previousDealCardsOrder = ParseDailyDealData.Parse(new PyramidDailyData { Hand = new List<string>(deals.Keys)[Random.Range(0, deals.Count)] });
                    }
                    else
                    {
                        Shuffler.Shuffle(ref _previousDealCardsOrder);
                    }

                    PyramidGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;
                }
                
                case DealType.DailyDeal:
                    // A daily deal drops any saved board and takes its order, stock runs, mode and
                    // clear-all from its data.
                    GameSettings.DeleteGameCardsState();
                    _dailyDeal = dailyDeal;
                    _previousDealCardsOrder =ParseDailyDealData.Parse(_dailyDeal.PyramidData);
                    _pyramidStockRuns = _dailyDeal.PyramidData.StockRuns;
                    _pyramidMode = _dailyDeal.PyramidData.Game;
                    _clearAllMode = _dailyDeal.PyramidData.ClearAll;
                    PyramidGameSettings.PreviousCardsOrder = _previousDealCardsOrder;
                    break;
            }

            // After a short pause the dealer's cards are arranged in the chosen order, and the
            // draws below take them in that order.
            yield return new WaitForSeconds(0.25f);
            _dealer.OrderWithIndexes(_previousDealCardsOrder);

            // Restarts log a replay event named after _dealType; other deals log a start event.
            if (dealType != DealType.Restart)
            {
                var eventName = string.Empty;
                var parameters = new Dictionary<string, object>
                {
                    {"Mode", _pyramidMode.ToString()},
                    {"StockRuns", System.Convert.ToInt64(_pyramidStockRuns)},
                    {"CA", System.Convert.ToInt64(_clearAllMode) }
                };
                switch (_dealType)
                {
                    case DealType.Random:
                        eventName = "Random_Game_Start";
                        break;
                    case DealType.Winning:
                        eventName = "Winning_Game_Start";
                        break;
                    case DealType.DailyDeal:
                        eventName = "DailyDeal_Game_Start";
                        parameters.Add("Date", DailyDealManager.ConvertDateTimeToString(_dailyDeal.Date));
                        break;
                }
                
                ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                {
                    Category = "Game",
                    Name = eventName,
                    Parameters = parameters
                });
                
            }
            else
            {
               var eventName = string.Empty;
                var parameters = new Dictionary<string, object>
                {
                    {"Mode", _pyramidMode.ToString()},
                    {"StockRuns", System.Convert.ToInt64(_pyramidStockRuns)},
                    {"CA", System.Convert.ToInt64(_clearAllMode) }
                };
                switch (_dealType)
                {
                    case DealType.Random:
                        eventName = "Random_Game_Replay";
                        break;
                    case DealType.Winning:
                        eventName = "Winning_Game_Replay";
                        break;
                    case DealType.DailyDeal:
                        eventName = "DailyDeal_Game_Replay";
                        parameters.Add("Date", DailyDealManager.ConvertDateTimeToString(_dailyDeal.Date));
                        break;
                }
                Debug.Log(eventName+"  " + _dealType);
                ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
                {
                    Category = "Game",
                    Name = eventName,
                    Parameters = parameters
                });
            }
            
            ((PyramidStatisticsManager)ServiceManager.StatisticsManager).PyramidMode = _pyramidMode;
            ((PyramidStatisticsManager)ServiceManager.StatisticsManager).ClearAllMode = _clearAllMode;

            // Every dealer card is turned face down first; cards come face up only as the deal
            // flips them.
            var cardsCount = _dealer.CardsCount;

            //Rotate all Card Down
            for (var i = 0; i < cardsCount; i++)
            {
                _dealer.GetCardAtIndex(i).SetSide(true);
            }

            yield return null;

            //Tableau
            for (var rowsCounter = 1; rowsCounter <= 7; rowsCounter++)
            {
                // Row r deals one card to each of columns r - 1 down to 0. Column c ends with 7 -
                // c cards, and its card at index k lies on row c + k. Row 3, for example, gives
                // columns 2, 1 and 0 their first, second and third card.
                for (var i = rowsCounter; i > 0; i--)
                {
                    var targetTableau = _tableauCells[i - 1];

                    // The card is taken before Draw moves it; afterwards TopCard is already the
                    // next card.
                    var card = _dealer.TopCard;
                    _dealer.Draw(targetTableau, 1);

                    var sequence = DOTween.Sequence();
                    sequence.AppendCallback(() =>
                    {
                        if (!animDisabled)
                        {
                            // Later rows sort above earlier ones. A row-3 card in the column with
                            // Index 1 gets (1 + 2) * 20 = 60.
                            card.SortingOrder = (targetTableau.Index + rowsCounter - 1) * 20;
                        }
                        else
                        {
                            // Without animation the card is simply set face up; with animation it
                            // flips after the move duration.
                            card.SetSide(false);
                        }
                    });
                    sequence.AppendInterval(cardAnimationDuration);
                    sequence.AppendCallback(() =>
                    {
                        if (!animDisabled)
                        {
                            card.Rotate(false);
                        }
                        
                    });

                    if (!animDisabled)
                    {
                        // The draw sound plays on every other card, when the dealer's remaining
                        // count is even.
                        if (_dealer.CardsCount % 2 == 0)
                        {
                            AudioPlayer.PlaySound("CardDraw", false);    
                        }

                        yield return new WaitForSeconds(PyramidConstants.Animations.DelayBetweenCards);
                    }
                }
            }
            
            // Seven gives each mode deck one card and Giza three. In Standart the list is empty
            // and the loops do nothing. Cards go round-robin, one per deck per pass.
            var cardsInStock = _pyramidMode == PyramidMode.Seven ? 1 : 3;
            var deckIndex = 0;

            for (var i = 0; i < cardsInStock; i++)
            {
                for (var j=0; j < _modeDecks.Count; j++)
                {
                    var card = _dealer.TopCard;
                    // Sorting order 1000 keeps these cards above the tableau. With column Index
                    // running 0 to 6, the highest tableau order is (6 + 7 - 1) * 20 = 240.
                    card.SortingOrder = 1000;
                    _dealer.Draw(_modeDecks[j], 1);

                    var sequence = DOTween.Sequence();

                    sequence.AppendCallback(() =>
                    {
                        card.Rotate(false);
                        if (!animDisabled && deckIndex%2==0)
                        {
                            AudioPlayer.PlaySound("CardDraw", false);
                        }
                    });
                    
                    sequence.AppendInterval(cardAnimationDuration);
                    sequence.AppendCallback(() => card.Rotate(false));

                    if (!animDisabled)
                    {
                        yield return new WaitForSeconds(PyramidConstants.Animations.DelayBetweenCards);
                    }

                    deckIndex+=1;
                }
            }

            // The rest of the dealer goes to the stock face down, each card stacked further back.
            // Only every fourth card and the last are animated; the others are placed hidden at
            // once.
            var count = 0;
            while (_dealer.CardsCount > 0)
            {
                var card = _dealer.TopCard;
                // Each card sorts 20 above the one before; the fifth card, count 4, gets 1080.
                card.SortingOrder = 1000 + (20 * count);
                card.SetSide(true);
                
                // Moving the card out of the dealer is what lets the while condition end.
                card.SetDeckWithoutUpdate(_extraDealerDeck);
                card.transform.SetParent(_extraDealerDeck.transform);

                var s = DOTween.Sequence();
                if (!animDisabled)
                {
                    // Animated cards start one after another, each delayed by DelayBetweenCards
                    // times its position.
                    s.AppendInterval(PyramidConstants.Animations.DelayBetweenCards * count);    
                }

                if (count % 4 == 0 || _dealer.CardsCount == 0)
                {
                    s.AppendCallback(() =>
                    {
                        if (!animDisabled)
                        {
                            AudioPlayer.PlaySound("CardDraw", false);
                            card.IsVisible = true;    
                        }
                    });
                    
                    if (!animDisabled)
                    {
                        s.Append(card.transform.DOMove(_extraDealerDeck.transform.position + Vector3Consts.Back * count, cardAnimationDuration));
                        s.AppendInterval(cardAnimationDuration);
                        
                        // An animated card hides again because later cards cover it. The last one
                        // instead refreshes the whole stock.
                        if(_dealer.CardsCount != 0)
                            s.AppendCallback(() => card.IsVisible = false);
                        else
                            s.AppendCallback(() => _extraDealerDeck.UpdateCards(false));
                        
                    }
                    else
                    {
                        card.transform.position = _extraDealerDeck.transform.position + Vector3Consts.Back * count;
                        // Without animation only the final card, the stock's top, stays visible.
                        card.IsVisible = _dealer.CardsCount == 0;
                    }
                }
                else
                {
                    card.transform.position = _extraDealerDeck.transform.position + Vector3Consts.Back * count;
                    card.IsVisible = false;
                }

                count += 1;
            }

            if (!animDisabled)
            {
                // Waits until the last delayed stock animation, started after count - 1 delays,
                // has had time to finish.
                yield return new WaitForSeconds(PyramidConstants.Animations.DelayBetweenCards * count + cardAnimationDuration);
            }

            if (_pyramidMode != PyramidMode.Giza)
            {
                AudioPlayer.PlaySound("CardOpen", false);
            }
            
            _dealer.UpdateCards(false);
            _extraDealerDeck.UpdateCards(false);

            // Freeing the cards also turns the stock's top card face up. With animation off, the
            // coroutine still waits one move duration before saving.
            CalculateDragableCards();
            if (animDisabled)
            {
                yield return new WaitForSeconds(cardAnimationDuration);
            }

            // Saves the new deal for restoring; SaveGameCardState returns early for daily deals.
            SaveGameCardState(false);

            if (_dealType == DealType.DailyDeal)
            {
                ServiceManager.Communicator.ShowDailyDealHint(new object[] { _pyramidMode, _pyramidStockRuns, _clearAllMode });
            }
        }
        

        /// <summary>
        /// Returns every card to the dealer and replaces the mode decks with a fresh set for
        /// _pyramidMode. It shows or hides stock, waste, draw button and arrow to suit the mode,
        /// then repositions everything through the orientation handler.
        /// </summary>
        private void SetUpDecks()
        {
            //Move all cards in Dealer
            for (var i = 0; i < _allDecks.Count; i++)
            {
                // The sweep runs before the mode decks are destroyed, so cards of any mode deck
                // listed in _allDecks reach the dealer first.
                if (_allDecks[i] != _dealer)
                {
                    if (_allDecks[i].HasCards)
                    {
                        _allDecks[i].Draw(_dealer, _allDecks[i].CardsCount);
                    }
                }
            }

            for (var i = 0; i < _modeDecks.Count; i++)
            {
                // Each old mode deck leaves _allDecks before its object is destroyed, so the list
                // keeps no destroyed decks.
                if (_allDecks.Contains(_modeDecks[i]))_allDecks.Remove(_modeDecks[i]);
                Destroy(_modeDecks[i].gameObject);
            }

            _modeDecks.Clear();
            
            //Set Decks Fo Mode
            switch (_pyramidMode)
            {
                case PyramidMode.Standart:
                    _extraDealerDeck.gameObject.SetActive(true);
                    _wasteDeck.gameObject.SetActive(true);
                    _drawButton.gameObject.SetActive(true);
                    _arrow.gameObject.SetActive(true);
                    break;
                case PyramidMode.Seven:
                    _extraDealerDeck.gameObject.SetActive(true);
                    _wasteDeck.gameObject.SetActive(true);
                    CreateCells(7, _modeDeckPrefab, 0f, 1, DeckType.PyramidSevenMode, _modeDecks);
                    _drawButton.gameObject.SetActive(true);
                    _arrow.gameObject.SetActive(true);
                    break;
                case PyramidMode.Giza:
                    // Giza plays without stock or waste, so those decks, the draw button and the
                    // arrow are hidden.
                    CreateCells(8, _modeDeckPrefab, _tableauCardSpacer.y, 3, DeckType.PyramidGizaMode, _modeDecks);
                    _extraDealerDeck.gameObject.SetActive(false);
                    _wasteDeck.gameObject.SetActive(false);
                    _drawButton.gameObject.SetActive(false);
                    _arrow.gameObject.SetActive(false);
                    break;
            }
            
            // Layout runs last so the newly created mode decks get positions too.
            HandleChangeOrientation(_cameraFit.IsLandscape);
        }

        /// <summary>
        /// Hides stock, waste, draw button and arrow after a win; the mode decks are left as they
        /// are.
        /// </summary>
        private void SwitchOffDecks()
        {
            _extraDealerDeck.gameObject.SetActive(false);
            _wasteDeck.gameObject.SetActive(false);
            _drawButton.gameObject.SetActive(false);
            _arrow.gameObject.SetActive(false);
            _arrow.gameObject.SetActive(false);
        }

        private void SetUpArrow()
        {
            // Midpoint of stock and waste: a stock at x = 0 and a waste at x = 2 put the arrow at
            // x = 1.
            _arrow.position = _extraDealerDeck.transform.position+ (_wasteDeck.transform.position - _extraDealerDeck.transform.position)/2f;
        }

        /// <summary>
        /// A click tries to discard the card, with a partner if it needs one. It only tries when
        /// the card is free and on top of its deck, and any failure plays the wrong-move sound and
        /// shake.
        /// </summary>
        public override void OnClick(Card card)
        {
            if (_isWin)
            {
                return;
            }
            if (card.IsDragable && card.Deck.TopCard == card)
            {
                var move = TryMatchMove(card);
                if (move != null)
                {
                    DoMove(move);
                    return;
                }
            }
            
            AudioPlayer.PlaySound("WrongMove", false);
            card.WrongMove();
        }

        /// <summary>
        /// Maps a saved or moved DeckModel back to a deck. Both mode types index into _modeDecks,
        /// and a type with no case here returns null.
        /// </summary>
        public override Deck GetDeck(DeckModel deckModel)
        {
            Deck targetDeck = null;
            switch (deckModel.Type)
            {
                case DeckType.PyramidSevenMode:
                case DeckType.PyramidGizaMode:
                    targetDeck = _modeDecks[deckModel.Index];
                    break;
                
                case DeckType.Tableau:
                    targetDeck = _tableauCells[deckModel.Index];
                    break;
                
                case DeckType.Dealer:
                    targetDeck = _dealer;
                    break;
                
                case DeckType.ExtraDeal:
                    targetDeck = _extraDealerDeck;
                    break;
                
                case DeckType.Waste:
                    targetDeck = _wasteDeck;
                    break;
            }

            return targetDeck;
        }

        //Первая версия, ищу кто на старший ранг
        private Move TryMatchMove(Card card)
        {
            // A king is discarded alone, without a partner.
            if (card.Rank == CardRank.King)
            {
                return Match(card);
            }
            
            // Partners are sought first among free tableau tops, then in the mode decks in order,
            // then on the waste top, then on the stock top. The first place with a pair wins.
            var decksCount = _tableauCells.Count;
            var aceFlag = false;
            var potentialCards = new List<Card>();

            var maxRow = -1;
            var secondIndex = -1;
            
            // Among pairing tableau tops, the card on the deepest row (deck.Index + IndexInDeck)
            // is chosen. With partners on rows 6 and 4, the row-6 card is taken; on a tie, the
            // higher column, scanned first, stays.
            for (var i = decksCount - 1; i >= 0; i--)
            {
                var deck = _tableauCells[i];
                var topCard = deck.TopCard;
                if (topCard != null && topCard.IsDragable && topCard.IsInteractableWhileMove)
                {
                    // The clicked card can't pair with itself: 2 * (rank + 1) is even, never 13.
                    if (IsPair(card, topCard) || aceFlag)
                    {
                        potentialCards.Add(topCard);
                        var row = deck.Index + topCard.IndexInDeck;
                        if (row>maxRow)
                        {
                            maxRow = row;
                            secondIndex = potentialCards.Count - 1;
                        }
                    }
                }
            }

            if (secondIndex >= 0)
            {
                return Match(card, potentialCards[secondIndex]);
            }
            
            decksCount =  _modeDecks.Count;
            for (var i = 0; i < decksCount; i++)
            {
                var deck = _modeDecks[i];
                // Mode, waste and stock tops are tried without an IsDragable check; only
                // IsInteractableWhileMove is required.
                if (deck.HasCards && deck.TopCard.IsInteractableWhileMove)
                {
                    if (IsPair(card, deck.TopCard) || aceFlag)
                    {
                        return Match(card, deck.TopCard);
                    }
                }
            }

            if (_wasteDeck.HasCards && _wasteDeck.TopCard.IsInteractableWhileMove)
            {
                if (IsPair(card, _wasteDeck.TopCard) || aceFlag)
                {
                    return Match(card, _wasteDeck.TopCard);
                }
            }
            if (_extraDealerDeck.HasCards && _extraDealerDeck.TopCard.IsInteractableWhileMove)
            {
                if (IsPair(card, _extraDealerDeck.TopCard) || aceFlag)
                {
                    return Match(card, _extraDealerDeck.TopCard);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a discard move to the dealer's discard points for one or two cards. A call
        /// without a partner passes index 0 for it.
        /// </summary>
        private Move Match(Card card, Card secondCard = null)
        {
            var secondIndex = secondCard != null ? secondCard.IndexInDeck : 0;
            return Mover.Match(card, secondCard, _dealer.DeckModel, MatchMove.DiscardPointLeft, MatchMove.DiscardPointRight, card.IndexInDeck, secondIndex );
        }

        /// <summary>
        /// Adds each rank's enum value plus one and asks for 13: values 3 and 8 give 4 + 9 = 13.
        /// </summary>
        public bool IsPair(Card card_1, Card card_2)
        {
            return (int) card_1.Rank + 1 + (int) card_2.Rank + 1 == 13;
        }

        public void PunchDrawButton()
        {
            _drawButton.Punch();
        }

        public void CompleteHintDrawButton()
        {
            _drawButton.ComleteHint();
        }

        /// <summary>
        /// Recomputes which cards can be played after a board change. A tableau column's top card
        /// is free when the next column holds no card on the same row. In stock, waste and mode
        /// decks, only each deck's top card is free. No card is left frozen.
        /// </summary>
        public void CalculateDragableCards()
        {
            //Tableau
            var count = _tableauCells.Count;
            for (var currentTableauIndex = 0; currentTableauIndex < count; currentTableauIndex++)
            {
                var deck = _tableauCells[currentTableauIndex];
                Deck nextDeck = null;
                if (currentTableauIndex + 1 < count)
                {
                    nextDeck = _tableauCells[currentTableauIndex + 1];
                }

                for (var cardIndex = 0; cardIndex < deck.CardsCount; cardIndex++)
                {
                    var card = deck.GetCardAtIndex(cardIndex);
                    card.IsInteractable = true;
                    card.IsDragable = false;
                    card.IsCanMove = false;
                    card.IsFrozen = false;
                    
                    if (cardIndex == deck.CardsCount - 1)
                    {
                        // The top of column c at index k lies on row c + k and is covered by
                        // column c + 1's card at index k. It is free when that column has k or
                        // fewer cards, and the last column's top is always free (&& binds before
                        // ||). In a fresh deal column 0 has 7 cards and column 1 has 6, so column
                        // 0's top, index 6, is free.
                        if (nextDeck != null && nextDeck.CardsCount <= cardIndex || nextDeck == null)
                        {
                            card.IsDragable = true;    
                            card.IsCanMove = true;
                        }
                    }
                }
            }

            //Extra Deck
            count = _extraDealerDeck.CardsCount;
            // Only the stock's top card can be touched. If it is still face down it is turned up
            // here, and the card beneath is made visible so the stack shows under it.
            for (var cardIndex = 0; cardIndex < count; cardIndex++)
            {
                var card = _extraDealerDeck.GetCardAtIndex(cardIndex);
                card.IsInteractable = false;
                card.IsDragable = false;
                card.IsCanMove = false;
                card.IsFrozen = false;
                
                if (cardIndex == count - 1)
                {
                    card.IsInteractable = true;
                    card.IsDragable = true;
                    card.IsCanMove = true;

                    if (card.IsFaceDown)
                    {
                        card.Rotate(false);
                        if (_extraDealerDeck.CardsCount > 1)
                        {
                            _extraDealerDeck.GetCardAtIndex(_extraDealerDeck.CardsCount - 2).IsVisible = true;    
                        }
                    }
                }
            }
            
            //Waste Deck
            count = _wasteDeck.CardsCount;
            for (var cardIndex = 0; cardIndex < count; cardIndex++)
            {
                var card = _wasteDeck.GetCardAtIndex(cardIndex);
                card.IsInteractable = false;
                card.IsDragable = false;
                card.IsCanMove = false;
                card.IsFrozen = false;
                
                if (cardIndex == count - 1)
                {
                    card.IsInteractable = true;
                    card.IsDragable = true;
                    card.IsCanMove = true;
                }
            }
            
            // Pyramid
            count = _modeDecks.Count;
            // Every mode-deck card is interactable, but only each deck's top is free.
            for (var modeDeckIndex = 0; modeDeckIndex < count; modeDeckIndex++)
            {
                var deck = _modeDecks[modeDeckIndex];

                for (var cardIndex = 0; cardIndex < deck.CardsCount; cardIndex++)
                {
                    var card = deck.GetCardAtIndex(cardIndex);
                    card.IsInteractable = true;
                    card.IsDragable = false;
                    card.IsCanMove = false;
                    card.IsFrozen = false;
                    if (cardIndex == deck.CardsCount - 1)
                    {
                        card.IsDragable = true;    
                        card.IsCanMove = true;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the decks in the list that hold no cards; an empty list gives 0.
        /// </summary>
        private static int CountEmpty(List<Deck> decks)
        {
            var count = 0;
            for (int i = 0, c = decks.Count; i < c; i++)
            {
                var deck = decks[i];
                if (!deck.HasCards)
                {
                    count += 1;
                }
            }

            return count;
        }

        /// <summary>
        /// Undo stays allowed until the game is won.
        /// </summary>
        protected override bool CanUndo()
        {
            return !_isWin;
        }

        /// <summary>
        /// Takes back what DoMove added for a match: the row bonus, found with forUndo, and the
        /// pair or king bonus. Undoing a recycle returns the stock run HandleDraw spent. Free cards
        /// are then recomputed and the board saved.
        /// </summary>
        protected override void DoUndo(Move move)
        {
            if (_isWin)
            {
                return;
            }
            
            if (move.Type == MoveType.Match)
            {
                var rowScore = GetRowScore(move, true);
                if (rowScore > 0)
                {
                    _scoreSystem.Penalty(rowScore);
                }

                // Two cards mean a pair; one means a lone king.
                var moveScore = move.Cards.Count > 1 ? PyramidConstants.Solitaire.DiscardPairBonus : PyramidConstants.Solitaire.DiscardKingBonus;

                _scoreSystem.Penalty(moveScore);
            }

            if (move.Type == MoveType.Recycle)
            {
                _extraDealerDeck.CurrStockRuns += 1;
            }


            CalculateDragableCards();
            SaveGameCardState();
        }

        /// <summary>
        /// Reapplies the score change of a redone match or the stock-run change of a redone
        /// recycle, then recomputes free cards and saves. A null move only does the last two.
        /// </summary>
        protected override void DoRedo(Move move)
        {
            if (move != null && move.Type == MoveType.Match)
            {
                _scoreSystem.AddScore(GetRowScore(move) + (move.Cards.Count > 1 ? PyramidConstants.Solitaire.DiscardPairBonus : PyramidConstants.Solitaire.DiscardKingBonus));
            }

            if (move != null && move.Type == MoveType.Recycle)
            {
                _extraDealerDeck.CurrStockRuns -= 1;
            }

            CalculateDragableCards();
            SaveGameCardState();
        }

        /// <summary>
        /// Draws the stock's top card onto the waste. When the stock is empty and runs remain, it
        /// spends one run and recycles the waste into the stock instead. Nothing happens while
        /// cards animate, outside play, or when neither applies.
        /// </summary>
        public void HandleDraw()
        {
            if (_isWin)
            {
                return;
            }

            if (State == GameState.Playing && !IsCardAnimated)
            {
                if (_extraDealerDeck.HasCards)
                {
                    // With auto hint on, every free tableau top that would have paired with the
                    // stock top shakes before that card is drawn away.
                    for (int i = 0, count = _tableauCells.Count; i < count; i++)
                    {
                        var deck = _tableauCells[i];
                        if (deck.HasCards && deck.TopCard.IsDragable && IsPair(_extraDealerDeck.TopCard, deck.TopCard) && PyramidGameSettings.AutoHintOn)
                        {
                            deck.TopCard.WrongMove(true);
                        }
                    }

                    AudioPlayer.PlaySound("CardDraw", false);
                    DoMove(Mover.DrawOne(_extraDealerDeck.DeckModel, _wasteDeck.DeckModel));
                }
                else if (_extraDealerDeck.IsCanStockRun && _wasteDeck.HasCards)
                {
                    AudioPlayer.PlaySound("StockShift", false);
                    // The run is spent before the move executes; DoUndo gives it back.
                    _extraDealerDeck.CurrStockRuns -= 1;
                    DoMove(Mover.Recycle(_wasteDeck.DeckModel, _extraDealerDeck.DeckModel));
                }
            }
        }

        /// <summary>
        /// While a card is dragged, keeps at most one overlapped card highlighted. A new nearest
        /// card takes the highlight, and no overlap removes it.
        /// </summary>
        public override void UpdateDragContainerPosition(Card card, Vector3 position, bool checkHighlight)
        {
            base.UpdateDragContainerPosition(card, position, checkHighlight);

            if (checkHighlight)
            {
                var overlappedCard = FindOverlappedCard(card, position);
                if (overlappedCard != null)
                {
                    if (overlappedCard != _overlappedCard)
                    {
                        // OnDragEnd reads only _overlappedCard, so this clears the previous
                        // highlight whatever card is passed.
                        OnDragEnd(_overlappedCard);
                        _overlappedCard = overlappedCard;
                        HighlightCard(_overlappedCard, true);
                    }
                }
                else
                {
                    OnDragEnd(_overlappedCard);
                }
            }
        }

        /// <summary>
        /// Returns the deck of the highlighted card as the drop target and clears the highlight;
        /// with nothing highlighted it returns null. The card argument is not read.
        /// </summary>
        public override Deck OnDragEnd(Card card)
        {
            Deck targetDeck = null;
            if (_overlappedCard != null)
            {
                targetDeck = _overlappedCard.Deck;
                HighlightCard(_overlappedCard, false);
                _overlappedCard = null;
            }

            return targetDeck;
        }

        /// <summary>
        /// Parents the highlight to the card so it follows it, and copies the card's sorting order.
        /// It restores the offset saved in DoStart and zeroes the world rotation.
        /// </summary>
        private void HighlightCard(Card card, bool isHighlight)
        {
            if (isHighlight)
            {
                _overlappedCardHighlight.sortingOrder = card.SortingOrder;
                _overlappedCardHighlight.gameObject.SetActive(true);
                _overlappedCardHighlight.transform.SetParent(card.transform);
                _overlappedCardHighlight.transform.localPosition = new Vector3(_overlappedCardHighlightOffset.x, _overlappedCardHighlightOffset.y, 0f);
                _overlappedCardHighlight.transform.eulerAngles = Vector3Consts.Zero;
            }
            else
            {
                _overlappedCardHighlight.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Checks a box the size of the dragged card's collider at its position. Returns the
        /// nearest other free card overlapping it, by 2D distance, or null.
        /// </summary>
        private Card FindOverlappedCard(Card card, Vector3 position)
        {
            var count = Physics2D.OverlapBoxNonAlloc(card.transform.position, card.BoxCollider.size, 0f, _colliders);
            var minDistance = float.PositiveInfinity;
            Card nearestCard = null;

            for (var i = 0; i < count; i++)
            {
                var otherCard = _colliders[i].GetComponent<Card>();
                if (otherCard != null && otherCard.IsDragable && otherCard != card)
                {
                    var distance = Vector2.Distance(card.transform.position, otherCard.transform.position);
                    if (distance < minDistance)
                    {
                        nearestCard = otherCard;
                        minDistance = distance;
                    }
                }
            }

            return nearestCard;
        }

        /// <summary>
        /// A drop matches when the target deck's free top card pairs with the dragged card.
        /// Otherwise the target's top card, if there is one, shakes and false is returned.
        /// </summary>
        protected override bool DoCardDrag(Card card, Deck targetDeck)
        {
            if (targetDeck.HasCards && targetDeck.TopCard.IsDragable && IsPair(card, targetDeck.TopCard))
            {
                var move = Match(card, targetDeck.TopCard);
                if (move != null)
                {
                    DoMove(move);
                    return true;
                }
            }

            if (targetDeck.HasCards)
            {
                AudioPlayer.PlaySound("WrongMove", false);
                targetDeck.TopCard.WrongMove(true);
            }

            return false;
        }

        /// <summary>
        /// Every move adds one to the move total. A match then adds the row bonus, when its row is
        /// now empty, plus the pair or king bonus.
        /// </summary>
        private void DoMove(Move move)
        {
            _mover.Execute(move);
            _movesCount.Moves += 1;

            if (move.Type == MoveType.Match)
            {
                var rowScore = GetRowScore(move);
                if (rowScore > 0)
                {
                    _scoreSystem.AddScore(rowScore);
                }

                var moveScore = move.Cards.Count > 1 ? PyramidConstants.Solitaire.DiscardPairBonus : PyramidConstants.Solitaire.DiscardKingBonus;

                _scoreSystem.AddScore(moveScore);
            }
            
            if (!_isWin)
            {
                // Only non-match moves recalculate free cards here. A match saved the board before
                // its score and move were counted, so it is saved again.
                if (move.Type != MoveType.Match)
                {
                    CalculateDragableCards();
                }
                SaveGameCardState();
            }
        }

        /// <summary>
        /// Returns the bonus for clearing a tableau row. A tableau card's row is its column Index
        /// plus its index in the column; cards in other decks give -1, and the deeper of the two
        /// rows is checked. Cards matched at column 2 index 4 and column 5 index 1 both lie on row
        /// 6; if no column still holds a row-6 card, the result is RowsScores[6].
        /// </summary>
        private int GetRowScore(Move move, bool forUndo = false)
        {
            var score = 0;
            
            var firstCardPos = move.FirstCardSourceDeck.Type == DeckType.Tableau
                ? move.CardIndex + move.FirstCardSourceDeck.Index
                : -1;
            var secondCardPos = move.Cards.Count > 1 && move.SecondCardSourceDeck.Type == DeckType.Tableau
                ? move.SecondCardIndex + move.SecondCardSourceDeck.Index
                : -1;

            // With no tableau card, both positions are -1 and no bonus is given.
            var maxRow = firstCardPos > secondCardPos ? firstCardPos : secondCardPos;

            if (maxRow >= 0)
            {
                var all = 0;
                // This counts how many columns still hold a card in row maxRow. Column i holds that
                // row's card at index maxRow - i.
                for (var i = 0; i < _tableauCells.Count; i++)
                {
                    if (_tableauCells[i].IsExistCardAtIndex(maxRow - _tableauCells[i].Index))
                    {
                        all += 1;
                    }
                }


                // With forUndo, the matched cards are counted as present. The row counts as
                // cleared by this move when only they are there: 2 if both sat on that row, else
                // 1.
                if (forUndo)
                {
                    var extraAll = firstCardPos == secondCardPos ? 2 : 1;
                    if (all == extraAll)
                    {
                        score = PyramidConstants.Solitaire.RowsScores[maxRow];
                    }
                }
                else
                {
                    if (all == 0)
                    {
                        score = PyramidConstants.Solitaire.RowsScores[maxRow];
                    }
                }
            }

            return score;
        }

        /// <summary>
        /// Refreshes every deck's card layout; RestoreGameCardState calls it once deck updates are
        /// on again.
        /// </summary>
        protected override void UpdateDecks()
        {
            var count = _tableauCells.Count;

            //Tableau
            for (var i = 0; i < count; i++)
            {
                var deck = _tableauCells[i];
                deck.UpdateCards(false);
            }

            _dealer.UpdateCards(false);
            _extraDealerDeck.UpdateCards(false);
            _wasteDeck.UpdateCards(false);
            
            count = _modeDecks.Count;
            for (var i = 0; i < count; i++)
            {
                var deck = _modeDecks[i];
                deck.UpdateCards(false);
            }
        }

        /// <summary>
        /// Declares a win when the tableau is empty. In clear-all mode, the stock, the waste and,
        /// outside Standart, every mode deck must be empty too. Returns false while dealing or once
        /// won, so Win runs once per deal.
        /// </summary>
        public bool CheckWin()
        {
            if (_isWin || State == GameState.Dealing)
            {
                return false;
            }
            
            var count = _tableauCells.Count;
            for (var i = 0; i < count; i++)
            {
                var deck = _tableauCells[i];
                if (deck.HasCards)
                {
                    return false;
                }
            }

            var isPyramidMoveHasCards = false;

            if (_clearAllMode && _pyramidMode != PyramidMode.Standart)
            {
                count = _modeDecks.Count;
                for (var i = 0; i < count; i++)
                {
                    var deck = _modeDecks[i];
                    if (deck.HasCards)
                    {
                        isPyramidMoveHasCards = true;
                        break;
                    }
                }
            }

            if (_clearAllMode)
            {
                if (_extraDealerDeck.HasCards || _wasteDeck.HasCards || isPyramidMoveHasCards)
                {
                    return false;
                }
            }

            // _isWin is set before Win so that later clicks, draws and undos are ignored.
            _isWin = true;
            
            Win();

            return true;
        }

        /// <summary>
        /// Plays the win: drops any dragged card and the saved board, waits, then adds time and
        /// moves bonuses capped at MaxPossibleScore. It gathers the remaining cards into the dealer
        /// and waits until none is moving. Then it clears the undo history, hides the play decks,
        /// starts the win animation and logs the win.
        /// </summary>
        protected override IEnumerator WinRoutine()
        {
            ServiceManager.Communicator.ShowDailyDealHint(null);

            _cardCreator.CancelDragCardAtWin();
            OnDragEnd(null);
            
            GameSettings.DeleteGameCardsState();

            // State goes from WaitWinAnimation to PlayWinAnimation. The timer stops only at the
            // second step, so the pause is still timed.
            State = GameState.WaitWinAnimation;
            if (AnimationDisabled)
            {
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }

            State = GameState.PlayWinAnimation;
            _timer.Stop();

            AudioPlayer.PlaySound("Victory", false);

            //BEGIN CALCULATE BONUS SCORE
            var movesBonusInput = new Range(PyramidConstants.Solitaire.BestMovesBonusInput, PyramidConstants.Solitaire.WorstMovesBonusInput);
            // Each bonus comes from a ScoreRanges built from best and worst constants. The time is
            // cast to whole seconds, so 95.8 s counts as 95.
            var movesBonusOutput = new Range(PyramidConstants.Solitaire.BestMovesBonusOutput, PyramidConstants.Solitaire.WorstMovesBonusOutput);
            var movesBonusRanges = new ScoreRanges(movesBonusInput, movesBonusOutput);
            var movesBonus = movesBonusRanges.CalculateRelation(_movesCount.Moves);

            var timeBonusInput = new Range(PyramidConstants.Solitaire.BestTimeBonusInput, PyramidConstants.Solitaire.WorstTimeBonusInput);
            var timeBonusOutput = new Range(PyramidConstants.Solitaire.BestTimeBonusOutput, PyramidConstants.Solitaire.WorstTimeBonusOutput);
            var timeBonusRanges = new ScoreRanges(timeBonusInput, timeBonusOutput);
            var timeBonus = timeBonusRanges.CalculateRelation((int) _timer.ElapsedTime);

            _scoreSystem.AddScore(timeBonus + movesBonus);

            //Check Value

            if (_scoreSystem.Score > PyramidConstants.Solitaire.MaxPossibleScore)
            {
                _scoreSystem.Score = PyramidConstants.Solitaire.MaxPossibleScore;
            }
            //END CALCULATE BONUS SCORE

            if (_extraDealerDeck.HasCards)
            {
                // Cards left in stock, waste or mode decks, possible outside clear-all mode, are
                // gathered into the dealer for the animation.
                _extraDealerDeck.Draw(_dealer, _extraDealerDeck.CardsCount);
            }

            if (_wasteDeck.HasCards)
            {
                _wasteDeck.Draw(_dealer, _wasteDeck.CardsCount);
            }

            for (var i = 0; i < _modeDecks.Count; i++)
            {
                if (_modeDecks[i].HasCards)
                {
                    _modeDecks[i].Draw(_dealer, _modeDecks[i].CardsCount);
                }
            }

            // Checks every frame until no dealer card is moving.
            var hasMovingCard = true;
            while (hasMovingCard)
            {
                hasMovingCard = false;
                for (var i = 0; i < _dealer.CardsCount; i++)
                {
                    if (_dealer.GetCardAtIndex(i).IsOuterMoving)
                    {
                        hasMovingCard = true;
                    }
                }

                yield return null;
            }

            // History is cleared so the finished game can't be undone.
            _mover.ClearHistory();
            var decks = new List<Deck> {_dealer};
            SwitchOffDecks();

            if (!AnimationDisabled)
            {
                yield return new WaitForSeconds(0.25f);
            }

            _winAnimationManager.PlayAnimation(WinAnimationType.Figures, decks, _dealer,
                HandleWinAnimationComplete, _dealer.transform);

            _hints.ShowTapToContinueHint();
            
            LogWin();
        }

        /// <summary>
        /// Logs the win by deal type, with the elapsed time as the summed value. A daily deal first
        /// reads the stored results for its date, then stores this win's time, score and moves.
        /// </summary>
        private void LogWin()
        {
            var eventName = string.Empty;
            var parameters = new Dictionary<string, object>
            {
                {"Mode", _pyramidMode.ToString()},
                {"StockRuns", System.Convert.ToInt64(_pyramidStockRuns)},
                {"CA", System.Convert.ToInt64(_clearAllMode) }
            };
            switch (_dealType)
            {
                case DealType.Restart:
                    eventName = "Restart_Game_Win";
                    break;
                case DealType.Random:
                    eventName = "Random_Game_Win";
                    break;
                case DealType.Winning:
                    eventName = "Winning_Game_Win";
                    break;
                case DealType.DailyDeal:
                    _oldDailyDealResults = DailyDealManager.Instance.GetWinLevelResults(_dailyDeal.Date);
                    DailyDealManager.Instance.SetDailyDealPuzzlePassed(_dailyDeal.Date,
                        new WinLevelResults((int) _timer.ElapsedTime, _scoreSystem.Score,
                            _movesCount.Moves));
                    eventName = "DailyDeal_Game_Win";
                    parameters.Add("Date", DailyDealManager.ConvertDateTimeToString(_dailyDeal.Date));
                    break;
            }

            // Convert.ToInt64 rounds the float time to the nearest whole number, halves to even:
            // 94.5 gives 94 and 95.5 gives 96.
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Name = eventName,
                ValueToSum = System.Convert.ToInt64(_timer.ElapsedTime),
                Parameters = parameters
            });
            
            ServiceManager.AnalyticsManager.LogEvent(new AnalyticsEvent()
            {
                Category = "Game",
                Name = "Game_Win"
            });
            
            ServiceManager.AnalyticsManager.LogFacebookLevelAchieved(0);
        }

        /// <summary>
        /// After the animation, a won non-daily deal's order is uploaded with its mode and stock
        /// settings. Then the win window opens with score, time, moves, mode, deal type and
        /// previous daily results.
        /// </summary>
        protected override void DoWinAnimationComplete()
        {
            if (_dealType != DealType.DailyDeal)
            {
                _sendWinningDealToServer.Send(_pyramidMode, _pyramidStockRuns, _extraDealerDeck.CurrStockRuns, _clearAllMode ,_previousDealCardsOrder);    
            }

            ServiceManager.Communicator.ShowWinWindow(new object[]
                {_scoreSystem.Score, _timer.ElapsedTime, _movesCount.Moves, _pyramidMode, _dealType, _oldDailyDealResults});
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
        /// Writes the whole board as JSON: each deck's card models, the mode, stock runs total and
        /// left, clear-all, undo history, time, score and moves. Daily deals are never saved, and
        /// forTest writes to a separate slot.
        /// </summary>
        public override void SaveGameCardState(bool forTest = false)
        {
            if (_dealType == DealType.DailyDeal)
            {
                return;
            }

            var tableauCardList = new List<CardModelsList>();
            for (int i = 0; i < _tableauCells.Count; i++)
            {
                tableauCardList.Add(new CardModelsList(_tableauCells[i].GetCardModelsList()));
            }

            var dealerCardModelList = new CardModelsList(_dealer.GetCardModelsList());
            var extraDealCardModelList = new CardModelsList(_extraDealerDeck.GetCardModelsList());
            var wasteCardModelList = new CardModelsList(_wasteDeck.GetCardModelsList());
            
            var pyramidCardList = new List<CardModelsList>();
            for (int i = 0; i < _modeDecks.Count; i++)
            {
                pyramidCardList.Add(new CardModelsList(_modeDecks[i].GetCardModelsList()));
            }

            var gameCardsState = new GameCardsState(
                tableauCardList,
                dealerCardModelList,
                extraDealCardModelList,
                wasteCardModelList,
                pyramidCardList,
                _pyramidMode,
                _pyramidStockRuns,
                _extraDealerDeck.CurrStockRuns,
                _clearAllMode,
                _mover.GetUndoHistory(),
                _timer.ElapsedTime,
                _scoreSystem.Score,
                _movesCount.Moves);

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

        /// <summary>
        /// Rebuilds a saved board. With animation and deck updates off, cards go back to their
        /// start deck and the mode and stock settings are restored. Mode decks are rebuilt, and
        /// each saved card is put at the end of its deck in saved order. Then updates, animation,
        /// timer, moves and score resume.
        /// </summary>
        protected override bool RestoreGameCardState(bool fromTest = false)
        {
            var json = !fromTest ? GameSettings.GameCardsState : GameSettings.TestGameCardsState;

            if (!string.IsNullOrEmpty(json))
            {
                var gameCardsState = JsonUtility.FromJson<GameCardsState>(json);
                var animDisabled = AnimationDisabled;
                // Animation and deck updates stay off while cards are placed one by one, and come
                // back on only once all are in place.
                AnimationDisabled = true;
                Deck.UpdatesDisabled = true;

                CardToStartDeck();
                
                // The mode must be set before SetUpDecks so that the right number of mode decks
                // exist for the saved mode-deck cards.
                _pyramidMode = gameCardsState.PyramidMode;
                _pyramidStockRuns = gameCardsState.StockRuns;
                _extraDealerDeck.CurrStockRuns = gameCardsState.CurrStockRuns;
                _clearAllMode = gameCardsState.ClearAllMode;
                // The deal order comes from the settings, so a later restart or win upload uses
                // the deal that was saved.
                _previousDealCardsOrder = PyramidGameSettings.PreviousCardsOrder;
                ((PyramidStatisticsManager)ServiceManager.StatisticsManager).PyramidMode = _pyramidMode;
                ((PyramidStatisticsManager)ServiceManager.StatisticsManager).ClearAllMode = _clearAllMode;
                ((PyramidDeckPositionManager)_deckPositionManager).SetPyramidMode(_pyramidMode);
                
                //Generate decks
                SetUpDecks();

                //GenerateTableau
                for (int i = 0; i < gameCardsState.TableauModels.Count; i++)
                {
                    for (var j = 0; j < gameCardsState.TableauModels[i].CardModelList.Count; j++)
                    {
                        var card = GetCard(gameCardsState.TableauModels[i].CardModelList[j]);
                        card.SetDeckInLastPos(GetDeck(new DeckModel(DeckType.Tableau, i)));
                        // Tableau, stock and waste cards keep their saved side. Dealer cards
                        // always go face down and mode-deck cards face up.
                        card.SetSide(gameCardsState.TableauModels[i].CardModelList[j].IsFaceDown);
                    }
                }
                
                //Generate Dealer
                for (int i = 0; i < gameCardsState.DealerModel.CardModelList.Count; i++)
                {
                    var card = GetCard(gameCardsState.DealerModel.CardModelList[i]);
                    card.SetDeckInLastPos(_dealer);
                    card.SetSide(true);
                }
                
                //Generate ExtraDealer
                for (int i = 0; i < gameCardsState.ExtraDealerDeckModel.CardModelList.Count; i++)
                {
                    var card = GetCard(gameCardsState.ExtraDealerDeckModel.CardModelList[i]);
                    card.SetDeckInLastPos(_extraDealerDeck);
                    card.SetSide(gameCardsState.ExtraDealerDeckModel.CardModelList[i].IsFaceDown);
                }
                
                //Generate Waste
                for (int i = 0; i < gameCardsState.WasteDeckModel.CardModelList.Count; i++)
                {
                    var card = GetCard(gameCardsState.WasteDeckModel.CardModelList[i]);
                    card.SetDeckInLastPos(_wasteDeck);
                    card.SetSide(gameCardsState.WasteDeckModel.CardModelList[i].IsFaceDown);
                }
                
                //Generate Pyramid
                for (int i = 0; i < gameCardsState.ModeDeckModels.Count; i++)
                {
                    for (var j = 0; j < gameCardsState.ModeDeckModels[i].CardModelList.Count; j++)
                    {
                        var card = GetCard(gameCardsState.ModeDeckModels[i].CardModelList[j]);
                        card.SetDeckInLastPos(_modeDecks[i]);
                        card.SetSide(false);
                    }
                }

                // Undo history is restored with the cards, so undo continues from the saved game.
                _mover.RestoreHistory(gameCardsState.UndoHistory);

                Deck.UpdatesDisabled = false;

                UpdateDecks();

                AnimationDisabled = animDisabled;
                //Timer
                _timer.ElapsedTime = gameCardsState.Time;
                _timer.Run();
                _movesCount.Moves = gameCardsState.Moves;
                // The score is reset, then set to the saved value.
                _scoreSystem.Reset();
                _scoreSystem.Score = gameCardsState.Score;

                // Free cards are computed unless the state is already Win.
                if (State != GameState.Win)
                {
                    CalculateDragableCards();
                }
            }

            return json!=string.Empty ? true : false;
        }
    }
}
