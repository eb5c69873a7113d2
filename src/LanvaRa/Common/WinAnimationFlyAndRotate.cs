/*
 * Plays a win effect that takes cards off the given decks in passes. Each pass takes the top card
 * of every non-empty deck in list order, and waits between cards and between passes. Each card
 * flies along a jittered Catmull-Rom path ending near the target while its DOTween sequence spins
 * it around Z and flips it around Y to show a back. After the last launch it waits half of
 * _allTime, kills the tweens that are still running, and moves every card into the finish deck
 * before calling onFinished. Complete() sets a flag that skips the remaining waits, and an
 * orientation change rebuilds in-flight sequences at their elapsed time. _cards, _sequences and
 * _addedBacks are shared state between the launch coroutine, the tween callbacks and the
 * orientation routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace LanvaRa.Common
{
    public class WinAnimationFlyAndRotate : BaseWinAnimation
    {
        [SerializeField] private float _waitBetweenFly = 0.2f;
        [SerializeField] private float _waitBetweenGroup = 0.5f;

        [SerializeField] private BackView _cardBackgroundPrefab;
        [Header("Animation params")]
        [SerializeField] private float _allTime = 3f;
        [SerializeField] private float _allTimeRandom = 0.5f;
        [SerializeField] private float _rotateAngle = 720f;
        [SerializeField] private float _startMirrorAngle = 160f;
        [SerializeField] private float _startMirrorAngleRandom = 20f;
        [SerializeField] private float _startMirrorTime = 0.5f;
        [SerializeField] private float _startMirrorRandomTime = 0.2f;
        [SerializeField] private float _mirroringTime = 0.4f;

        [SerializeField] private Vector3 _pathRandom = new Vector3(0.3f, 0.3f, 0f);
        [SerializeField] private Vector3 _targetRandom = new Vector3(4f, 0f, 0f);
        [SerializeField] private Vector3 _targetoffset = new Vector3(0f, -4f, 0f);
        
        [SerializeField] private List<Vector3> _pathPoints;

        private List<Card> _cards;
        private List<SequenceParams> _sequences;
        /// <summary>
        /// Only the backs this class instantiated are kept here, so that CardsToFinishDeck destroys
        /// those backs and no others.
        /// </summary>
        private List<BackView> _addedBacks = new List<BackView>();
        private Deck _finishDeck;

        private bool _needComplete;
        private bool _isPlaying;
        
        public override WinAnimationType WinAnimationType => WinAnimationType.FlyAndRotate;
        
        public override void PlayAnimation(List<Deck> decks, Deck finishDeck, Action onFinished, Transform target)
        {
            StartCoroutine(PlayFlyAndRotateAnimationRoutine(decks, finishDeck, onFinished, target));
        }

        /// <summary>
        /// Sets a flag that the running coroutine checks before each wait. The coroutine then
        /// launches the remaining cards in the same frame and kills all sequences.
        /// </summary>
        public override void Complete()
        {
            _needComplete = true;
            
        }

        public override void HandleChangeOrientation()
        {
            if (_isPlaying)
            {
                StartCoroutine(ChangeOrientationRoutine());
            }
        }

        private IEnumerator PlayFlyAndRotateAnimationRoutine(List<Deck> decks, Deck finishDeck, Action onFinished, Transform target)
        {
            _needComplete = false;
            _isPlaying = true;
            _finishDeck = finishDeck;
            _cards = new List<Card>();
            _sequences = new List<SequenceParams>();

            // This value rises by SortingDistance for each card. A card takes it at the midpoint
            // of its flip, so cards launched later get higher orders.
            var sortingOrder = Constants.Solitaire.MaxSortingOrder;
            var haveCards = true;
            
            while (haveCards)
            {
                haveCards = false;
                for (var i = 0; i < decks.Count; i++)
                {
                    var deck = decks[i];
                    if (deck.CardsCount > 0)
                    {
                        haveCards = true;

                        var card = deck.TopCard;
                        // Sets a temporary order before the card is removed from its deck. For
                        // example, the deck at index 2 holding 5 cards gives 5*40 + 2*10 = 220.
                        card.SortingOrder = deck.CardsCount * 40 + i * 10;

                        deck.TopCard.SetDeck(null);
                        deck.RemoveCard(deck.TopCard);
                        if (deck.CardsCount > 0)
                        {
                            // Reveals the card underneath so that the deck does not look face down
                            // during the effect.
                            deck.TopCard.IsVisible = true;
                        }

                        var path = new Vector3[_pathPoints.Count + 1];
                        for (var p = 0; p < _pathPoints.Count; p++)
                        {
                            path[p] = Random(_pathPoints[p], _pathRandom);
                        }

                        // The final point is the target jittered by up to ±_targetRandom and then
                        // shifted by _targetoffset. With the defaults and a target at the origin,
                        // it lands at x between -4 and 4 and y = -4.
                        path[_pathPoints.Count] = Random(target.position, _targetRandom) + _targetoffset;
                        
                        AddCardBack(card);
                        
                        StartMoveCard(card, deck, path, sortingOrder);

                        if (!_needComplete)
                        {
                            yield return new WaitForSeconds(_waitBetweenFly);
                        }

                        sortingOrder += Constants.Solitaire.SortingDistance;
                    }
                }

                if (haveCards && !_needComplete)
                {
                    yield return new WaitForSeconds(_waitBetweenGroup);
                }
            }
            
            // Both branches kill the remaining sequences. Without Complete(), the coroutine first
            // gives flights half of the base _allTime, not their randomized length, so slower
            // cards are stopped mid-path.
            if (_needComplete)
            {
                NeedComplete();
            }
            else
            {
                yield return new WaitForSeconds(_allTime / 2f);
                NeedComplete();
            }

            _isPlaying = false;
            
            CardsToFinishDeck();
            onFinished();
        }

        private void StartMoveCard(Card card, Deck deck, Vector3[] path, int sortingOrder)
        {
            // The card is detached from its deck and parented under this object so that the flight
            // is not tied to the deck's transform.
            _cards.Add(card);
            
            card.Deck = null;
            card.transform.SetParent(transform);
            
            var allTime = Random(_allTime, _allTimeRandom);
            var startmirrorTime = Random(_startMirrorTime, _startMirrorRandomTime);
            var startMirrorAngle = Random(_startMirrorAngle, _startMirrorAngleRandom);
            var sequenceParams = new SequenceParams(DOTween.Sequence(), card, deck, allTime, path, sortingOrder, startmirrorTime, startMirrorAngle);
            CreateSequence(sequenceParams);
            _sequences.Add(sequenceParams);
        }

        /// <summary>
        /// Returns a uniform value in [from - dist, from + dist]. For example, 3 ± 0.5 gives a
        /// value from 2.5 to 3.5.
        /// </summary>
        private float Random(float from, float dist)
        {
            return UnityEngine.Random.Range(from - dist, from + dist);
        }
        
        /// <summary>
        /// Jitters each axis separately. An axis whose dist is 0, such as z in the defaults, stays
        /// exactly at from.
        /// </summary>
        private Vector3 Random(Vector3 from, Vector3 dist)
        {
            return new Vector3(UnityEngine.Random.Range(from.x - dist.x, from.x + dist.x),
                UnityEngine.Random.Range(from.y - dist.y, from.y + dist.y),
                UnityEngine.Random.Range(from.z - dist.z, from.z + dist.z));
        }
        
        /// <summary>
        /// Builds four phases on the sequence. First it spins around Z to startRotateAngle with
        /// InQuart easing. It then turns around Y to 90 while adding Z spin, swaps to the back and
        /// sets the sorting order while the card is edge-on, and turns back to 0. Finally it eases
        /// out around Z to finishAngle. The time is measured against allTime, which CreateSequence
        /// passes in shortened.
        /// </summary>
        private void Rotate(Sequence sequence, Card card, float startTime, float rotateTime, float allTime, float startRotateAngle, float finishAngle, int sortingOrder)
        {
            sequence.Join(card.transform.DORotate(new Vector3(0, 0, startRotateAngle), startTime, RotateMode.FastBeyond360).SetEase(Ease.InQuart));
            // midFlipAngle and endFlipAngle keep the Z spin moving across the flip at the linear
            // rate of the remaining turn. For example, with finish 720, start 160, rotateTime 0.4
            // and 2 s left, midFlipAngle = 160 + 560 * 0.2 / 2 = 216.
            var midFlipAngle = (finishAngle - startRotateAngle) * (rotateTime / 2) / (allTime - startTime) + startRotateAngle;
            var endFlipAngle = (finishAngle - startRotateAngle) * (rotateTime) / (allTime - startTime) + startRotateAngle;

            sequence.Insert(startTime, card.transform.DORotate(new Vector3(0, 90, midFlipAngle), rotateTime / 2).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    ShowCardBack(card);
                    card.SortingOrder = sortingOrder;
                }));
            sequence.Insert(startTime + rotateTime / 2, card.transform.DORotate(new Vector3(0, 0, endFlipAngle), rotateTime / 2).SetEase(Ease.Linear));
            sequence.Insert(startTime + rotateTime, 
                card.transform.DORotate(new Vector3(0, 0, finishAngle), allTime - startTime - rotateTime, RotateMode.FastBeyond360).SetEase(Ease.OutQuart));
        }

        /// <summary>
        /// Rotation is given AllTime / 1.2, so the spinning ends before the flight ends. For
        /// example, a 3 s flight finishes rotating at 2.5 s. When the path tween finishes, it
        /// removes the card's params, so later rebuilds skip landed cards.
        /// </summary>
        private void CreateSequence(SequenceParams param)
        {
            param.Sequence.Append(param.Card.transform.DOPath(param.Path, param.AllTime, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutQuart)
                .OnComplete(() => _sequences.Remove(param)));
            Rotate(param.Sequence, param.Card, param.StartMirrorTime, _mirroringTime, param.AllTime / 1.2f, param.StartMirrorAngle, _rotateAngle, param.SortingOrder);
        }
        
        /// <summary>
        /// Kill(false) stops each sequence where it stands instead of jumping to the end, and it
        /// fires no completion callbacks, so the list is not changed while this loop runs.
        /// </summary>
        private void NeedComplete()
        {
            for (var i = 0; i < _sequences.Count; i++)
            {
                _sequences[i].Sequence.Kill(false);
            }
            _sequences.Clear();
        }

        /// <summary>
        /// Resets each card's rotation and destroys only the backs that AddCardBack created. It
        /// then calls SetSide(false) and SetDeck for each card, and makes one UpdateCards call
        /// after all cards are moved.
        /// </summary>
        private void CardsToFinishDeck()
        {
            for (var i = 0; i < _cards.Count; i++)
            {
                _cards[i].transform.eulerAngles = Vector3.zero;
                if (_cards[i].BackView != null && _addedBacks.Remove(_cards[i].BackView))
                {
                    Destroy(_cards[i].BackView.gameObject);
                }
                
                _cards[i].SetSide(false);
                _cards[i].SetDeck(_finishDeck);
            }
            _finishDeck.UpdateCards(false);
        }

        /// <summary>
        /// Does nothing when the card already has a back. A new back goes under the card's Basis at
        /// the prefab's local position.
        /// </summary>
        private void AddCardBack(Card card)
        {
            if (card.BackView == null)
            {
                var back = Instantiate(_cardBackgroundPrefab);
                back.name = "Back";
                back.transform.SetParent(card.Basis.transform);
                back.transform.localPosition = _cardBackgroundPrefab.transform.localPosition;
                card.BackView = back;
                _addedBacks.Add(back);
            }
        }

        private void ShowCardBack(Card card)
        {
            card.SetSideForAnim();
        }

        /// <summary>
        /// Waits one frame before reading deck positions. For each running sequence it saves the
        /// elapsed time, kills the sequence, and puts the card back at its source deck. It then
        /// rebuilds the sequence from the stored path and random values and seeks to the saved
        /// time.
        /// </summary>
        private IEnumerator ChangeOrientationRoutine()
        {
            yield return null;
            if (_sequences != null && _sequences.Count > 0)
            {
                for (var i = 0; i < _sequences.Count; i++)
                {
                    var param = _sequences[i];
                    var time = param.Sequence.fullPosition;
                    param.Sequence.Kill();
                    param.Card.transform.position = param.Deck.transform.position;
                    param.Sequence = DOTween.Sequence();
                    CreateSequence(param);
                    param.Sequence.fullPosition = time;
                }
            }
        }
        
        /// <summary>
        /// Stores each card's randomized timing, angle and path so that a rebuild reproduces the
        /// same motion. Only Sequence can be replaced.
        /// </summary>
        private class SequenceParams
        {
            public SequenceParams(Sequence sequence, Card card, Deck deck, float allTime, Vector3[] path, int sortingOrder, float startMirrorTime, float startMirrorAngle)
            {
                Sequence = sequence;
                Card = card;
                Deck = deck;
                AllTime = allTime;
                Path = path;
                SortingOrder = sortingOrder;
                StartMirrorTime = startMirrorTime;
                StartMirrorAngle = startMirrorAngle;
            }

            public Sequence Sequence { get; set; }
            public Card Card { get; private set; }
            public Deck Deck { get; private set; }
            public float AllTime { get; private set; }
            public Vector3[] Path { get; private set; }
            public int SortingOrder { get; private set; }
            public float StartMirrorTime { get; private set; }
            public float StartMirrorAngle { get; private set; }
        }
    }
}
