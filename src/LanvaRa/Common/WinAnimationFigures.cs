/*
 * Plays a win animation in which the cards follow a figure path. All cards are stripped from the
 * given decks, and a capped set of them runs along the waypoints of a randomly chosen WinAnimation
 * asset. Each card gets its own DOTween sequence, kept in _sequences. The last card's sequence
 * starts a scale-back phase, and the last sequence of that phase places every card in the finish
 * deck and invokes the callback. Complete kills the running sequences and jumps straight to that
 * placement. Temporary card backs are added when a card lacks one and are removed at the end.
 */
using DG.Tweening;
using LanvaRa.Klondike;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace LanvaRa.Common
{
    public class WinAnimationFigures : BaseWinAnimation
    {
        [SerializeField]
        private List<WinAnimation> _winAnimations;

        [SerializeField]
        private float _wayPointsScale = 0.7f;

        [SerializeField]
        private float _yWayPointsOffset = 0.5f;

        /// <summary>
        /// The first loop lets through at most this value minus 4 non-ace cards (36 by default),
        /// plus every ace.
        /// </summary>
        [SerializeField]
        private int _maxCardsCount = 40;

        /// <summary>
        /// Cloned onto the animated cards when any removed card has no back; if it is null, no
        /// backs are created.
        /// </summary>
        [SerializeField]
        private BackView _cardBackPrefab;

        /// <summary>
        /// Running sequences; each one removes itself when it finishes, and a null or empty list
        /// means Complete has nothing to cut short.
        /// </summary>
        private List<Sequence> _sequences;
        private Deck _finishDeck;
        private Action _onFinished;
        private List<Card> _cards;
        /// <summary>
        /// Cards beyond the cap: hidden during the animation but still moved to the finish deck.
        /// </summary>
        private List<Card> _notAnimateCards;
        
        private bool _haveBackView;

        public override WinAnimationType WinAnimationType => WinAnimationType.Figures;

        public override void PlayAnimation(List<Deck> decks, Deck finishDeck, Action onFinished, Transform target)
        {
            _finishDeck = finishDeck;
            _onFinished = onFinished;
            PlayRandomAnimation(decks);
        }

        /// <summary>
        /// Kill(false) stops each tween where it is without running its remaining callbacks, so
        /// CardsToFinishDeck is called here instead. Once the final phase has cleared the list,
        /// this does nothing, so _onFinished is not called a second time.
        /// </summary>
        public override void Complete()
        {
            if (_sequences != null && _sequences.Count > 0)
            {
                for (int i = 0; i < _sequences.Count; i++)
                {
                    _sequences[i].Kill(false);
                }

                _sequences.Clear();
                _sequences = null;
                CardsToFinishDeck();

                if (!_haveBackView)
                {
                    RemoveCardsBack();
                }
            }
        }

        public override void HandleChangeOrientation()
        {

        }
        private void PlayRandomAnimation(List<Deck> decks)
        {
            _cards = new List<Card>();
            _notAnimateCards = new List<Card>();
            bool haveCards = true;
            int maxCards = _maxCardsCount - 4;
            
            _haveBackView = true;

            // Round robin: each pass takes the top card of every non-empty deck, until a pass
            // finds all decks empty.
            while (haveCards)
            {
                haveCards = false;
                for (int i = 0; i < decks.Count; i++)
                {
                    Deck deck = decks[i];
                    if (deck.CardsCount > 0)
                    {
                        haveCards = true;
                        Card card = deck.TopCard;

                        // Any tween still running on the card is stopped before the card is
                        // reparented and animated.
                        if (card.Sequence != null)
                        {
                            card.Sequence.Kill(false);
                        }
                        
                        if (_cards.Count < maxCards || card.Rank == CardRank.Ace)
                        {
                            // An ace taken while the count is under the cap raises the cap by one,
                            // so aces do not use up non-ace slots. Aces taken after the cap is
                            // reached are still animated, without raising it.
                            if (_cards.Count < maxCards && card.Rank == CardRank.Ace)
                            {
                                maxCards++;
                            }
                            card.IsVisible = true;
                            card.SetDeck(null);
                            deck.RemoveCard(card);
                            card.transform.SetParent(transform);
                            card.IsDragable = false;
                            _cards.Add(card);
                        }
                        else
                        {
                            card.IsVisible = false;
                            card.SetDeck(null);
                            deck.RemoveCard(card);
                            card.transform.SetParent(transform);
                            card.IsDragable = false;
                            _notAnimateCards.Add(card);
                        }

                        // Hidden cards are checked too, so a single card without a back anywhere
                        // makes backs get created for all animated cards.
                        if (card.BackView == null)
                        {
                            _haveBackView = false;
                        }
                    }
                }
            }

            for (int i = 0; i < decks.Count; i++)
            {
                Deck deck = decks[i];
                deck.UpdateCards();
            }

            if (_cardBackPrefab != null && !_haveBackView)
            {
                CreateCardsBack();
            }

            // Any entry can be chosen, since the upper bound is exclusive; the list must not be
            // empty.
            WinAnimation winAnimation = _winAnimations[UnityEngine.Random.Range(0, _winAnimations.Count)];
            Vector3[] waypoints = new Vector3[winAnimation.Waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++)
            {
                // Waypoints are scaled about the origin, shifted up and given z 0. For example,
                // (1, -2) with a scale of 0.7 and an offset of 0.5 becomes (0.7, -0.9).
                waypoints[i] = new Vector3(winAnimation.Waypoints[i].x * _wayPointsScale, winAnimation.Waypoints[i].y * _wayPointsScale + _yWayPointsOffset, 0);
            }
            float duration = winAnimation.Duration;
            Vector3 scale = winAnimation.CardScale;
            Vector3 endPosition = waypoints[waypoints.Length - 1];

            int cardsCount = _cards.Count;

            _sequences = new List<Sequence>();
            for (int i = 0; i < cardsCount; i++)
            {
                Sequence sequence = DOTween.Sequence();
                Card card = _cards[i];

                card.SortingOrder = i * Constants.Solitaire.SortingDistance;
                sequence.AppendCallback(() => card.Rotate(true, 1.0f, true));
                sequence.Append(card.transform.DOScale(scale, 0.25f));
                sequence.Append(card.transform.DOMove(endPosition, 0.25f, false));

                bool last = i == cardsCount - 1;
                
                // The cards are stacked at the gathering point, so only the last card stays shown
                // while they wait.
                if(!last)
                    sequence.AppendCallback(() => card.IsVisible = false);

                sequence.AppendInterval(0.25f);
                // Together the two intervals come to duration * i / (cardsCount - 1). For example,
                // with a duration of 4 and 5 cards, card 2 waits 2 seconds, so the cards set off
                // one after another and trail each other along the path.
                sequence.AppendInterval((duration / (cardsCount - 1)) * i - 0.25f);
                sequence.AppendCallback(() => card.IsVisible = true);
                sequence.AppendInterval(0.25f);

                sequence.AppendCallback(() => card.Rotate(false, 1.0f, true));
                // Join starts the path at the same time as the preceding callback. The path is
                // linear, closed and played twice, so it lasts twice the duration.
                sequence.Join(card.transform.DOPath(waypoints, duration, PathType.Linear, PathMode.Full3D, 10, default)
                    .SetEase(Ease.Linear).SetLoops(2).SetOptions(true, AxisConstraint.None, AxisConstraint.None));

                sequence.AppendCallback(() => card.Rotate(true, 1.0f, true));

                // Every card waits the same tail, so the last sequence ends last. Only the last
                // card stays visible at the end.
                sequence.AppendInterval(0.25f);
                sequence.AppendInterval(0.25f);
                if (i != cardsCount - 1)
                {
                    sequence.AppendCallback(() => card.IsVisible = false);
                }

                // Each sequence drops itself from _sequences when it is done, so Complete only
                // kills what is still running.
                sequence.AppendCallback(() =>
                {
                    _sequences.Remove(sequence);
                });
                // The last card starts latest, so its end begins the scale-back phase; the list is
                // cleared first so that it holds only the new sequences.
                if (i == cardsCount - 1)
                {
                    sequence.AppendCallback(() =>
                    {
                        _sequences.Clear();
                        MoveCardsToFinishDeck();
                    });
                }
                _sequences.Add(sequence);
            }
        }
        /// <summary>
        /// Every card scales back to one over 0.25 seconds, all in parallel. The last sequence then
        /// hands over to CardsToFinishDeck and removes the backs if they were added.
        /// </summary>
        private void MoveCardsToFinishDeck()
        {
            int cardsCount = _cards.Count;
            for (int i = 0; i < cardsCount; i++)
            {
                Sequence sequence = DOTween.Sequence();
                Card card = _cards[i];

                sequence.Append(card.transform.DOScale(Constants.Vector3Consts.One, 0.25f));
                sequence.AppendCallback(() =>
                {
                    _sequences.Remove(sequence);
                });
                if (i == cardsCount - 1)
                {
                    sequence.AppendCallback(() =>
                    {
                        _sequences.Clear();
                        CardsToFinishDeck();

                        if (!_haveBackView)
                        {
                            RemoveCardsBack();
                        }
                    });
                }
                _sequences.Add(sequence);
            }
        }
        /// <summary>
        /// This end state is shared by the normal finish and by Complete. Animated and hidden cards
        /// alike get their visibility, side, scale and rotation reset and are assigned to the
        /// finish deck without per-card updates. The finish deck is then refreshed once, and
        /// _onFinished is called.
        /// </summary>
        private void CardsToFinishDeck()
        {
            for (int i = 0; i < _cards.Count; i++)
            {
                _cards[i].IsVisible = true;
                _cards[i].SetSide(true);
                _cards[i].transform.localScale = Vector3.one;
                _cards[i].transform.eulerAngles = Vector3.zero;
                _cards[i].SetDeckWithoutUpdate(_finishDeck);
            }
            for (int i = 0; i < _notAnimateCards.Count; i++)
            {
                _notAnimateCards[i].IsVisible = true;
                _notAnimateCards[i].SetSide(true);
                _notAnimateCards[i].transform.localScale = Vector3.one;
                _notAnimateCards[i].transform.eulerAngles = Vector3.zero;
                _notAnimateCards[i].SetDeckWithoutUpdate(_finishDeck);
            }

            _finishDeck.UpdateCards();

            _onFinished();
        }

        /// <summary>
        /// Gives each animated card a new back under its Basis, at the prefab's local position;
        /// hidden cards get none.
        /// </summary>
        private void CreateCardsBack()
        {
            for (int i = 0; i < _cards.Count; i++)
            {
                Card card = _cards[i];
                BackView backView = Instantiate(_cardBackPrefab);
                backView.name = "Back";
                backView.transform.SetParent(card.Basis.transform);
                backView.transform.localPosition = _cardBackPrefab.transform.localPosition;
                card.BackView = backView;
                card.IsDimmed = false;
            }
        }

        /// <summary>
        /// Destroys the backs made by CreateCardsBack and sets every card's side to false, showing
        /// the hidden cards again.
        /// </summary>
        private void RemoveCardsBack()
        {
            for (int i = 0; i < _cards.Count; i++)
            {
                Card card = _cards[i];
                card.SetSide(false);
                BackView backView = card.BackView;
                Destroy(backView.gameObject);
                card.BackView = null;
            }
            for (int i = 0; i < _notAnimateCards.Count; i++)
            {
                _notAnimateCards[i].IsVisible = true;
                _notAnimateCards[i].SetSide(false);
            }
        }
    }
}
