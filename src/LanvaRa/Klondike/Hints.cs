/*
 * Shows the player hints. After the frame ends, it scans the waste top card and each tableau pile
 * for useful moves, then plays them one by one, flying each card toward its target under a
 * highlight with numbered text. With no move found, it points to the stock or reports that no
 * useful move is left. ShowHint always cancels first; cancelling stops the routine, lands any
 * flying card back and clears the highlight and text.
 */
using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Klondike
{
    public class Hints
    {
        /// <summary>
        /// Hints already played by the running routine, kept so cancelling can finish each card's
        /// simulated flight.
        /// </summary>
        private readonly List<Hint> _hints = new List<Hint>();

        private readonly IHints _engine;

        private Coroutine _hintsRoutine;

        public Hints(IHints engine)
        {
            _engine = engine;
            // The highlight starts hidden and shows only while a hint card is moving.
            _engine.HintHighlight.gameObject.SetActive(false);
        }

        private MonoBehaviour Behaviour
        {
            // The engine must also be a MonoBehaviour, or this cast throws: coroutines run on it,
            // and the highlight returns under its transform.
            get { return (MonoBehaviour)_engine; }
        }

        public void ShowHint()
        {
            // Any running hint is stopped first, so two routines never move the same cards.
            CancelHints();
            _hintsRoutine = Behaviour.StartCoroutine(HintRoutine());
        }

        public void ShowTapToContinueHint()
        {
            CancelHints();
            ServiceManager.Communicator.ShowHintText(HintType.TapToContinue);
        }

        public void CancelHints()
        {
            if (_hintsRoutine != null)
            {
                Behaviour.StopCoroutine(_hintsRoutine);
                _hintsRoutine = null;
            }

            // A card still flying to show its hint lands back in its place.
            for (int i = 0; i < _hints.Count; i++)
            {
                _hints[i].Card.CompleteSimulateMovement();
            }

            _hints.Clear();
            _engine.HintHighlight.gameObject.SetActive(false);
            _engine.HintHighlight.transform.SetParent(Behaviour.transform);
            ServiceManager.Communicator.ShowHintText(HintType.Clear);
        }

        private IEnumerator HintRoutine()
        {
            // The scan reads the table after this frame's moves have settled.
            yield return new WaitForEndOfFrame();

            List<Hint> hints = FindHints();
            for (int i = 0; i < hints.Count; i++)
            {
                AudioPlayer.PlaySound("Hint", false);
                Card card = hints[i].Card;
                _hints.Add(hints[i]);
                // Parented to the card, the highlight moves with the simulated flight.
                _engine.HintHighlight.transform.SetParent(card.transform, false);
                _engine.HintHighlight.gameObject.SetActive(true);
                // The card flies for half the step's duration, and the step then waits the full
                // duration before the next hint.
                card.SimulateMovement(hints[i].Position, Constants.Animations.SimulateDuration / 2);
                ServiceManager.Communicator.ShowHintText(HintType.Move, i + 1, hints.Count);
                yield return new WaitForSeconds(Constants.Animations.SimulateDuration);
                _engine.HintHighlight.gameObject.SetActive(false);
            }

            if (hints.Count == 0)
            {
                AudioPlayer.PlaySound("Hint", false);
                // The stock is highlighted when a tap can still draw or recycle.
                if (_engine.CanDraw)
                {
                    _engine.Dealer.Highlight(Constants.Animations.HighlightDuration);
                    ServiceManager.Communicator.ShowHintText(HintType.DrawDealer);
                }
                else
                {
                    ServiceManager.Communicator.ShowHintText(HintType.NoUsefulMoves);
                }

                yield return new WaitForSeconds(Constants.Animations.HintTextDuration);
            }

            ServiceManager.Communicator.ShowHintText(HintType.Clear);
        }

        /// <summary>
        /// Useful moves only: a top card or the waste card to a foundation, the waste card to a
        /// pile, and the lowest face-up card of a pile to another pile, unless that only moves a
        /// King from one empty place to another.
        /// </summary>
        private List<Hint> FindHints()
        {
            var hints = new List<Hint>();
            // The waste top card comes first; a null top from an empty deck is skipped below.
            var cards = new List<Card> { _engine.ExtraDeal.TopCard };
            foreach (Deck deck in _engine.TableauCells)
            {
                cards.Add(deck.TopCard);
                // Besides its top card, each pile offers the first face-up card among its
                // draggable cards.
                cards.Add(deck.GetDragableCards().Find(c => !c.IsFaceDown));
            }

            foreach (Card card in cards)
            {
                // A pile with one face-up card offers that card twice; the second time is skipped.
                if (card == null || hints.Exists(h => h.Card == card))
                {
                    continue;
                }

                bool isWaste = card.Deck == _engine.ExtraDeal;
                Deck target = _engine.FoundationCells.Find(d => _engine.CanMove(card, d));
                // A pile card is hinted to another pile only if moving it empties its pile (index
                // 0) or uncovers a face-down card; other shifts between piles gain nothing.
                if (target == null && (isWaste || card.IndexInDeck == 0 || card.Deck.IsOnFaceDownCard(card)))
                {
                    // An empty pile counts only for the waste card or a card lying on face-down
                    // cards. A King already at the bottom of its pile would only move from one
                    // empty place to another.
                    target = _engine.TableauCells.Find(d => (d.HasCards || isWaste || card.IndexInDeck > 0) && _engine.CanMove(card, d));
                }

                if (target != null)
                {
                    // The card aims one spacer below a tableau pile's top card, onto a
                    // foundation's top card, or at an empty deck's own position.
                    Vector3 position = target.HasCards ? target.TopCard.transform.position + new Vector3(0, target.Type == DeckType.Tableau ? target.CardSpacerY : 0)
                        : target.transform.position;
                    hints.Add(new Hint(card, position));
                }
            }

            return hints;
        }
    }
}
