/*
 * Finds possible moves on the Pyramid board and shows them one at a time as card highlights with
 * counted hint text. When there are none, it shows a draw prompt or a no-moves message instead.
 * Every Show method first calls CancelHints, which stops the running coroutine, drains _hints,
 * hides both highlight sprites, puts them back under the engine and clears the hint text. The
 * coroutines run on the engine cast to PyramidCardEngine, so the IHints passed in must be that
 * type. The constructor records the highlight's starting local position and height, and
 * HintRoutine restores them each time it moves a highlight onto a card.
 */
using LanvaRa.Common;
using static LanvaRa.Common.Constants;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LanvaRa.Pyramid
{
    internal class Hints
    {
        #region Private classes

        /// <summary>
        /// One suggested move: two cards that pair, or a single card with SecondCard null when it
        /// can be removed alone, as with a king.
        /// </summary>
        private class CardsPair
        {
            public CardsPair(Card firstCard, Card secondCard)
            {
                FirstCard = firstCard;
                SecondCard = secondCard;
            }

            public Card FirstCard { get; private set; }
            public Card SecondCard { get; private set; }
        }

        #endregion Private classes

        #region Private variables

        /// <summary>
        /// Hint entries that CancelHints finishes and removes.
        /// </summary>
        private readonly List<Hint> _hints = new List<Hint>();

        /// <summary>
        /// Handle of the running HintRoutine or HintLimitRoutine, kept so CancelHints can stop it;
        /// null when none is running.
        /// </summary>
        private Coroutine _hintsRoutine = null;

        private IHints _engine = null;

        /// <summary>
        /// Taken from the highlight's local position in the constructor. Assigning that Vector3 to
        /// a Vector2 drops z, which HintRoutine sets to 0 when it places a highlight.
        /// </summary>
        private Vector2 _hintHighlightOffset;
        private float _hintHighlightYSize;

        #endregion Private variables

        #region Constructors

        public Hints(IHints engine)
        {
            _engine = engine;
            _hintHighlightOffset = _engine.HintHighlight.transform.localPosition;
            _hintHighlightYSize = _engine.HintHighlight.size.y;
            // Both highlights start hidden, and HintRoutine turns them on for each pair.
            _engine.HintHighlight.gameObject.SetActive(false);
            _engine.SecondHintHighlight.gameObject.SetActive(false);
        }

        #endregion Constructors

        #region Public methods

        public void ShowHint()
        {
            CancelHints();
            // The previous routine is stopped first, so at most one hint routine runs at a time.
            _hintsRoutine = ((PyramidCardEngine)_engine).StartCoroutine(HintRoutine());
        }

        public void ShowHintTextLimit(int limit, int emptyFreeCell, int emptyTableauCell)
        {
            CancelHints();
            _hintsRoutine = ((PyramidCardEngine)_engine).StartCoroutine(HintLimitRoutine(limit, emptyFreeCell, emptyTableauCell));
        }

        public void ShowTapToContinueHint()
        {
            CancelHints();
            // No coroutine is started, so this text stays until the next CancelHints clears it.
            // Calling CancelHints first keeps its Clear from wiping this text.
            ServiceManager.Communicator.ShowHintText(HintType.TapToContinue);
        }

        public void CancelHints()
        {
            if (_hintsRoutine != null)
            {
                ((PyramidCardEngine)_engine).StopCoroutine(_hintsRoutine);
                _hintsRoutine = null;
            }

            // Drains _hints from the front, finishing each hint card's simulated movement before
            // dropping the entry.
            while (_hints.Count > 0)
            {
                Hint hint = _hints[0];
                Card card = hint.Card;
                card.CompleteSimulateMovement();
                _hints.Remove(hint);
            }

            _engine.HintHighlight.gameObject.SetActive(false);
            // HintRoutine parents the highlights to cards, and moving them back under the engine
            // keeps them from staying attached to a card after the hint ends.
            _engine.HintHighlight.transform.SetParent(((PyramidCardEngine)_engine).transform);
            _engine.SecondHintHighlight.gameObject.SetActive(false);
            _engine.SecondHintHighlight.transform.SetParent(((PyramidCardEngine)_engine).transform);
            _engine.CompleteHintDrawButton();
            ServiceManager.Communicator.ShowHintText(HintType.Clear, 0, 0);
        }

        #endregion Public methods

        #region Private methods

        private IEnumerator HintRoutine()
        {
            // Scanning is deferred to the end of the frame in which the hint was started.
            yield return new WaitForEndOfFrame();

            // Candidate moves in display order. The sections below add them by priority, with two
            // reorderings that favour the highest rows.
            List<CardsPair> cardsPairs = new List<CardsPair>();
            int maxRowIndex = -1;
            int maxMatchRowIndex = -1;
            List<Deck> tableauDecks = _engine.TableauCells;
            int cardsPairCount = 0;

            int decksCount = tableauDecks.Count;
            for (int i = decksCount - 1; i >= 0; i--)
            {
                Deck deck1 = tableauDecks[i];

                // Deck 0 is never deck1 because it has no lower-index deck to pair with, so each
                // pair of tableau tops is found once, from the higher index.
                if (i > 0 && deck1.HasCards && deck1.TopCard.IsDragable)
                {
                    maxRowIndex = -1;
                    // This deck's pair group starts at cardsPairCount. A partner whose row (deck
                    // Index plus the card's IndexInDeck) beats the best so far for this deck1 goes
                    // to the front of the group, and the others go to its end. Example: partners
                    // at rows 3, 5, 4 in scan order put 3 first, then 5 before it, then 4 at the
                    // end, giving 5, 3, 4.
                    cardsPairCount = cardsPairs.Count;

                    for (int j = i - 1; j >= 0; j--)
                    {
                        Deck deck2 = tableauDecks[j];

                        if (deck2.HasCards && deck2.TopCard.IsDragable)
                        {
                            if (_engine.IsPair(deck1.TopCard, deck2.TopCard))
                            {
                                int deck2Row = deck2.Index + deck2.TopCard.IndexInDeck;
                                if (deck2Row > maxRowIndex)
                                {
                                    maxRowIndex = deck2Row;
                                    cardsPairs.Insert(cardsPairCount, new CardsPair(deck1.TopCard, deck2.TopCard));
                                }
                                else
                                {
                                    cardsPairs.Add(new CardsPair(deck1.TopCard, deck2.TopCard));
                                }
                            }
                        }
                    }
                }
            }

            // cardsPairCount now marks where the tableau-to-tableau pairs end. Tableau tops are
            // next paired with the stock, waste and mode-deck tops, all appended.
            cardsPairCount = cardsPairs.Count;
            maxRowIndex = -1;
            maxMatchRowIndex = -1;
            for (int i = decksCount - 1; i >= 0; i--)
            {
                Deck tableauDeck = tableauDecks[i];

                if (tableauDeck.HasCards && tableauDeck.TopCard.IsDragable)
                {
                    Card tableau = tableauDeck.TopCard;
                    int tableauDeckRow = tableauDeck.Index + tableau.IndexInDeck;

                    Deck deck = _engine.ExtraDealDeck;
                    if (deck.HasCards)
                    {
                        if (_engine.IsPair(tableau, deck.TopCard))
                        {
                            cardsPairs.Add(new CardsPair(tableau, deck.TopCard));
                            // maxMatchRowIndex keeps the list position of the pair whose tableau
                            // card sits on the highest row. Only a strictly higher row replaces
                            // it, so on a tie the deck met first in this descending scan wins.
                            if (tableauDeckRow > maxRowIndex)
                            {
                                maxRowIndex = tableauDeckRow;
                                maxMatchRowIndex = cardsPairs.Count - 1;
                            }
                        }
                    }

                    deck = _engine.WasteDeck;
                    if (deck.HasCards)
                    {
                        if (_engine.IsPair(tableau, deck.TopCard))
                        {
                            cardsPairs.Add(new CardsPair(tableau, deck.TopCard));
                            if (tableauDeckRow > maxRowIndex)
                            {
                                maxRowIndex = tableauDeckRow;
                                maxMatchRowIndex = cardsPairs.Count - 1;
                            }
                        }
                    }

                    List<Deck> modeDecks = _engine.ModeDecks;
                    int modeDecksCount = modeDecks.Count;
                    for (int j = 0; j < modeDecksCount; j++)
                    {
                        deck = modeDecks[j];

                        if (deck.HasCards)
                        {
                            if (_engine.IsPair(tableau, deck.TopCard))
                            {
                                cardsPairs.Add(new CardsPair(tableau, deck.TopCard));
                                if (tableauDeckRow > maxRowIndex)
                                {
                                    maxRowIndex = tableauDeckRow;
                                    maxMatchRowIndex = cardsPairs.Count - 1;
                                }
                            }
                        }
                    }
                }
            }

            // That pair is moved to cardsPairCount, just after the tableau-to-tableau pairs.
            // Removing it first can't shift that position, since the pair's index is at least
            // cardsPairCount.
            if (maxMatchRowIndex >= 0)
            {
                CardsPair pair = cardsPairs[maxMatchRowIndex];
                cardsPairs.Remove(pair);
                cardsPairs.Insert(cardsPairCount, pair);
            }

            decksCount = _engine.TableauCells.Count;

            // Draggable tableau kings become single-card hints.
            for (int i = 0; i < decksCount; i++)
            {
                Deck deck = _engine.TableauCells[i];

                if (deck.HasCards)
                {
                    if (deck.TopCard.IsDragable)
                    {
                        if (deck.TopCard.Rank == CardRank.King)
                        {
                            cardsPairs.Add(new CardsPair(deck.TopCard, null));
                        }
                    }
                }
            }

            // Pairs the stock top with the waste top.
            if (_engine.ExtraDealDeck.HasCards)
            {
                if (_engine.WasteDeck.HasCards)
                {
                    if (_engine.IsPair(_engine.ExtraDealDeck.TopCard, _engine.WasteDeck.TopCard))
                    {
                        cardsPairs.Add(new CardsPair(_engine.ExtraDealDeck.TopCard, _engine.WasteDeck.TopCard));
                    }
                }
            }

            // Stock and waste kings are added without the IsDragable check used for tableau kings.
            if (_engine.ExtraDealDeck.HasCards)
            {
                if (_engine.ExtraDealDeck.TopCard.Rank == CardRank.King)
                {
                    cardsPairs.Add(new CardsPair(_engine.ExtraDealDeck.TopCard, null));
                }
            }

            if (_engine.WasteDeck.HasCards)
            {
                if (_engine.WasteDeck.TopCard.Rank == CardRank.King)
                {
                    cardsPairs.Add(new CardsPair(_engine.WasteDeck.TopCard, null));
                }
            }

            List<Deck> modeDecks2 = _engine.ModeDecks;
            decksCount = modeDecks2.Count;

            // For each mode-deck top, a king becomes a single hint. Any other top is paired with
            // the stock and waste tops, then with each later mode deck's draggable top, so each
            // pair of mode decks is added once.
            for (int i = 0; i < decksCount; i++)
            {
                Deck deck1 = modeDecks2[i];

                if (deck1.HasCards)
                {
                    if (deck1.TopCard.Rank == CardRank.King)
                    {
                        cardsPairs.Add(new CardsPair(deck1.TopCard, null));
                    }
                    else
                    {
                        foreach (Deck deck2 in new Deck[] { _engine.ExtraDealDeck, _engine.WasteDeck })
                        {
                            if (deck2.HasCards && _engine.IsPair(deck1.TopCard, deck2.TopCard))
                            {
                                cardsPairs.Add(new CardsPair(deck1.TopCard, deck2.TopCard));
                            }
                        }

                        if (i != decksCount - 1)
                        {
                            for (int j = i + 1; j < decksCount; j++)
                            {
                                Deck deck2 = modeDecks2[j];

                                if (deck2.HasCards)
                                {
                                    if (deck2.TopCard.IsDragable)
                                    {
                                        if (_engine.IsPair(deck1.TopCard, deck2.TopCard))
                                        {
                                            cardsPairs.Add(new CardsPair(deck1.TopCard, deck2.TopCard));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            int pairsCount = cardsPairs.Count;
            if (pairsCount > 0)
            {
                // Each hint stays on screen for one second. The sound plays, the first highlight
                // is parented to the first card, and its local offset, height and rotation are
                // reset so it sits the same way on every card, whatever card it was on before.
                for (int i = 0; i < pairsCount; i++)
                {
                    AudioPlayer.PlaySound("Hint", false);

                    CardsPair cardsPair = cardsPairs[i];

                    _engine.HintHighlight.gameObject.SetActive(true);
                    _engine.HintHighlight.transform.SetParent(cardsPair.FirstCard.transform);
                    _engine.HintHighlight.transform.localPosition = new Vector3(_hintHighlightOffset.x, _hintHighlightOffset.y, 0f);
                    // Keeps the current width and restores the height recorded in the constructor.
                    _engine.HintHighlight.size = new Vector2(_engine.HintHighlight.size.x, _hintHighlightYSize);
                    _engine.HintHighlight.transform.eulerAngles = Vector3Consts.Zero;

                    if (cardsPair.SecondCard != null)
                    {
                        _engine.SecondHintHighlight.gameObject.SetActive(true);
                        _engine.SecondHintHighlight.transform.SetParent(cardsPair.SecondCard.transform);
                        _engine.SecondHintHighlight.transform.localPosition = new Vector3(_hintHighlightOffset.x, _hintHighlightOffset.y, 0f);
                        // The second highlight takes the first highlight's width and the recorded
                        // height.
                        _engine.SecondHintHighlight.size = new Vector2(_engine.HintHighlight.size.x, _hintHighlightYSize);
                        _engine.SecondHintHighlight.transform.eulerAngles = Vector3Consts.Zero;
                    }

                    // Passes the 1-based position and the total, e.g. 2 and 5 for the second of
                    // five hints.
                    ServiceManager.Communicator.ShowHintText(HintType.Move, i + 1, pairsCount);
                    yield return new WaitForSeconds(1f);

                    _engine.HintHighlight.gameObject.SetActive(false);
                    _engine.SecondHintHighlight.gameObject.SetActive(false);
                }
            }
            else
            {
                // Suggests drawing when stock runs are allowed and either the stock or the waste
                // has cards, or when they aren't allowed but the stock still has cards. Example:
                // runs not allowed, an empty stock and cards in the waste lead to the
                // no-useful-moves message.
                if (_engine.ExtraDealDeck.IsCanStockRun && (_engine.ExtraDealDeck.HasCards || _engine.WasteDeck.HasCards) || _engine.ExtraDealDeck.IsCanStockRun == false && _engine.ExtraDealDeck.HasCards)
                {
                    _engine.PunchDrawButton();
                    ServiceManager.Communicator.ShowHintText(HintType.DrawDealer);
                    yield return new WaitForSeconds(Constants.Animations.HintTextDuration);
                }
                else
                {
                    AudioPlayer.PlaySound("Hint", false);
                    ServiceManager.Communicator.ShowHintText(HintType.NoUsefulMoves, 0, 0);
                    yield return new WaitForSeconds(Constants.Animations.HintTextDuration);
                }
            }

            // Clears whatever text is left when the routine ends: the last Move text, the draw
            // prompt or the no-moves message.
            ServiceManager.Communicator.ShowHintText(HintType.Clear, 0, 0);
        }

        /// <summary>
        /// Shows the limit message with its three numbers for HintLimitTextDuration, then clears
        /// it. CancelHints can stop it early.
        /// </summary>
        private IEnumerator HintLimitRoutine(int limit, int emptyFreeCell, int emptyTableauCell)
        {
            ServiceManager.Communicator.ShowHintText(HintType.Limit, limit, emptyFreeCell, emptyTableauCell);

            yield return new WaitForSeconds(Constants.Animations.HintLimitTextDuration);

            ServiceManager.Communicator.ShowHintText(HintType.Clear, 0, 0);
        }

        #endregion Private methods
    }
}
