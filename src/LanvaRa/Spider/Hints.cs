/*
 * Hints is made by the engine and runs its routine as a coroutine on that engine, cast to
 * SpiderCardEngine, so the object behind IHints must be of that type. ShowHint cancels any running
 * hint first; CancelHints stops the routine, completes every card still in a simulated flight
 * through _simulatedCards, returns the highlight sprite to the engine and clears the hint text.
 * For each hint the highlight is parented to the moving card so it travels with it.
 */
using System.Collections;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Spider
{
    /// <summary>
    /// Finds the useful moves on the table and shows them one at a time: the card flies toward its
    /// target and back. With none, it points at the next row to deal.
    /// </summary>
    public class Hints
    {
        private readonly IHints _engine;
        /// <summary>
        /// Cards whose simulated flight is under way, so CancelHints can complete them if the
        /// routine is stopped early.
        /// </summary>
        private readonly List<Card> _simulatedCards = new List<Card>();
        /// <summary>
        /// The running hint coroutine, or null when none; the routine nulls it itself when it ends.
        /// </summary>
        private Coroutine _hintsRoutine;

        public Hints(IHints engine)
        {
            _engine = engine;
            // The highlight starts hidden and only shows while a hinted card is flying.
            _engine.HintHighlight.gameObject.SetActive(false);
        }

        public void ShowHint()
        {
            CancelHints();
            _hintsRoutine = ((SpiderCardEngine)_engine).StartCoroutine(HintRoutine());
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
                ((SpiderCardEngine)_engine).StopCoroutine(_hintsRoutine);
                _hintsRoutine = null;
            }

            for (var i = 0; i < _simulatedCards.Count; i++)
            {
                _simulatedCards[i].CompleteSimulateMovement();
            }

            _simulatedCards.Clear();
            _engine.HintHighlight.gameObject.SetActive(false);
            _engine.HintHighlight.transform.SetParent(((SpiderCardEngine)_engine).transform);
            ServiceManager.Communicator.ShowHintText(HintType.Clear);
        }

        /// <summary>
        /// Moves onto a card of the same suit come first, then onto other suits, then into empty
        /// piles. A run already sitting on the card it follows moves only to join its own suit.
        /// </summary>
        private List<Hint> FindMoves()
        {
            var sameSuit = new List<Hint>();
            var otherSuit = new List<Hint>();
            var toEmpty = new List<Hint>();
            var tableau = _engine.TableauCells;
            for (var i = 0; i < tableau.Count; i++)
            {
                var deck = tableau[i];
                for (var k = 0; k < deck.CardsCount; k++)
                {
                    var card = deck.GetCardAtIndex(k);
                    if (!card.IsDragable)
                    {
                        continue;
                    }

                    // below is the card this one rests on; onFollower is true when that card is
                    // face up and one rank higher, whatever its suit. Example: a 7 resting on a
                    // face-up 8 is already on a follower.
                    var below = k > 0 ? deck.GetCardAtIndex(k - 1) : null;
                    var onFollower = below != null && !below.IsFaceDown && (int)below.Rank == (int)card.Rank + 1;
                    // Limits each card to one empty-pile hint, however many piles are empty.
                    var emptyAdded = false;
                    for (var j = 0; j < tableau.Count; j++)
                    {
                        var target = tableau[j];
                        if (target == deck || !_engine.CanPlace(card, target))
                        {
                            continue;
                        }

                        if (!target.HasCards)
                        {
                            // A pile's bottom card (k = 0, so no below) and a card already on its
                            // follower get no empty-pile hint.
                            if (below != null && !onFollower && !emptyAdded)
                            {
                                toEmpty.Add(new Hint(card, target.transform.position));
                                emptyAdded = true;
                            }
                        }
                        else if (target.TopCard.Suit == card.Suit)
                        {
                            // Example: a 7 of spades resting on an 8 of hearts is hinted onto a
                            // top 8 of spades, since that joins its suit; resting on an 8 of
                            // spades it is not.
                            if (!onFollower || below.Suit != card.Suit)
                            {
                                // The hint target is the target pile's top card shifted by that
                                // pile's CardSpacerY.
                                sameSuit.Add(new Hint(card, target.TopCard.transform.position + new Vector3(0, target.CardSpacerY)));
                            }
                        }
                        else if (!onFollower)
                        {
                            otherSuit.Add(new Hint(card, target.TopCard.transform.position + new Vector3(0, target.CardSpacerY)));
                        }
                    }
                }
            }

            sameSuit.AddRange(otherSuit);
            sameSuit.AddRange(toEmpty);
            return sameSuit;
        }

        private IEnumerator HintRoutine()
        {
            // The scan waits for the end of the frame, so it reads the table after this frame's
            // moves.
            yield return new WaitForEndOfFrame();

            var hints = FindMoves();
            if (hints.Count > 0)
            {
                for (var i = 0; i < hints.Count; i++)
                {
                    AudioPlayer.PlaySound("Hint", false);
                    var card = hints[i].Card;
                    _engine.HintHighlight.gameObject.SetActive(true);
                    _engine.HintHighlight.transform.SetParent(card.transform);
                    _engine.HintHighlight.transform.localPosition = Vector3.zero;
                    _simulatedCards.Add(card);
                    card.SimulateMovement(hints[i].Position, SpiderConstants.Animations.SimulateDuration);
                    ServiceManager.Communicator.ShowHintText(HintType.Move, i + 1, hints.Count);
                    // Each hint holds for SimulateDuration plus 0.25 s, 1.25 s in all, before the
                    // next one starts.
                    yield return new WaitForSeconds(SpiderConstants.Animations.SimulateDuration + 0.25f);

                    _simulatedCards.Remove(card);
                    _engine.HintHighlight.gameObject.SetActive(false);
                    _engine.HintHighlight.transform.SetParent(((SpiderCardEngine)_engine).transform);
                }
            }
            else
            {
                // The first extra row still holding cards is the one the next deal would use.
                var extraDeck = _engine.ExtraDealerDecks.Find(d => d.HasCards);
                AudioPlayer.PlaySound("Hint", false);
                // No extra row left means nothing to suggest; with one left but deals blocked by
                // an empty pile, the unrestricted-deal message is shown instead of pointing at the
                // row.
                if (extraDeck == null)
                {
                    ServiceManager.Communicator.ShowHintText(HintType.NoUsefulMoves);
                }
                else if (!_engine.UnrestrictedDeal && _engine.TableauCells.Exists(d => !d.HasCards))
                {
                    ServiceManager.Communicator.ShowHintText(HintType.UnrestrictedDeal);
                }
                else
                {
                    extraDeck.Highlight(Constants.Animations.HighlightDuration);
                    ServiceManager.Communicator.ShowHintText(HintType.DealCard);
                }

                yield return new WaitForSeconds(Constants.Animations.HintTextDuration);
            }

            ServiceManager.Communicator.ShowHintText(HintType.Clear);
            _hintsRoutine = null;
        }
    }
}
