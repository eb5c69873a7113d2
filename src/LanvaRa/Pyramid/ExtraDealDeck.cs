/*
 * Lays out the extra-deal pile as one stack and tracks how many stock runs remain, switching the
 * counter, arrows and disabled marker to match. UpdateCards parents each card under the previous
 * one and tweens it into place. A Delay coroutine then sets the sort order and lets only the top
 * card be touched. CheckShowUpper hides the cards buried under the resting top pair.
 */
using System.Collections;
using LanvaRa.Common;
using TMPro;
using UnityEngine;

namespace LanvaRa.Pyramid
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class ExtraDealDeck : Deck
    {
        #region Variables

        // stock runs
        private int _currStockRuns;

        [SerializeField] private GameObject _stockRunsDisabled;
        [SerializeField] private GameObject _stockRunsArrows;
        [SerializeField] private TextMeshPro _stockRunsCounter;

        #endregion


        #region Props

        public override DeckType Type => DeckType.ExtraDeal;
        public bool IsCanStockRun => CurrStockRuns > 0;

        /// <summary>
        /// Negative values clamp to 0. For example, setting -1 shows the disabled marker and hides
        /// the arrows and counter.
        /// </summary>
        public int CurrStockRuns
        {
            get => _currStockRuns;
            set
            {
                if (value < 0)
                    _currStockRuns = 0;
                else
                    _currStockRuns = value;

                _stockRunsCounter.text = _currStockRuns.ToString();

                if (_currStockRuns == 0)
                {
                    _stockRunsArrows.SetActive(false);
                    _stockRunsDisabled.SetActive(true);
                    _stockRunsCounter.gameObject.SetActive(false);
                }
                else
                {
                    _stockRunsArrows.SetActive(true);
                    _stockRunsDisabled.SetActive(false);
                    _stockRunsCounter.gameObject.SetActive(true);
                }
            }
        }

        public void SetStockRuns(PyramidStockRuns stockRuns)
        {
            // Remaining runs are one less than the enum's integer value: a value of 3 gives 2
            // runs, and 0 clamps to 0.
            CurrStockRuns = (int) stockRuns - 1;
        }

        #endregion

        public override void UpdateCards(bool instant = false)
        {
            if (UpdatesDisabled)
                return;

            // Cancels Delay coroutines from an earlier layout, so their stale sort orders cannot
            // land after this one.
            StopAllCoroutines();
            Transform parent = transform;

            int length = _cards.Count;
            for (int i = 0; i < length; i++)
            {
                var card = _cards[i];
                int sortOrder = i * 20;
                // Each card is parented to the card below it, so its target is local to that card,
                // and settled cards all sit at local (0,0).
                card.transform.parent = parent;
                parent = card.transform;
                Vector3 target = Constants.Vector3Consts.Forward * (-i - 1 - Index) * 0.001f;
                float time = instant || CardEngine.AnimationDisabled ? .000001f : .25f;
                if (!CardEngine.AnimationDisabled)
                {
                    // The card is tweened only if it is more than about 0.032 units away in x/y
                    // (0.001 squared). A closer card snaps and takes its sort order at once.
                    if (new Vector2(target.x - card.transform.localPosition.x, target.y - card.transform.localPosition.y).sqrMagnitude > .001f)
                    {
                        card.IsVisible = true;
                        card.DOLocalMove(target, time);
                    }
                    else
                    {
                        card.transform.localPosition = target;
                        card.SortingOrder = sortOrder;
                    }
                }
                else
                {
                    card.transform.localPosition = target;
                    card.SortingOrder = sortOrder;
                }
                
                // The card stays non-interactable until Delay runs, and Delay enables only the top
                // card.
                card.IsInteractable = false;

                if (!CardEngine.AnimationDisabled)
                    StartCoroutine(Delay(card, sortOrder, time));
                else
                {
                    if (card.Deck.TopCard == card)
                    {
                        card.IsInteractable = true;
                        card.IsDragable = true;
                        card.IsCanMove = true;
                    }
                    card.SortingOrder = sortOrder;
                }
            }
            
            CheckShowUpper();
        }
                
        public override void CheckShowUpper()
        {
            // With no vertical spacing the cards overlap. Walking down from the top, cards stay
            // visible until one that is resting at the origin and not dragged is found; that card
            // and the one under it stay visible, and every card below is hidden. With 5 cards,
            // where card 4 is mid-tween and card 3 rests: cards 4, 3 and 2 show, and 1 and 0 hide.
            int length = _cards.Count;
            if (CardSpacerY == 0f)
            {
                bool upperFound = false;
                if (length > 0)
                {
                    for (int i = length - 1; i >= 0; i--)
                    {
                        var card = _cards[i];
                        if (!upperFound)
                        {
                            if (
                                !card.IsDragging &&
                                card.transform.localPosition.x == 0f && 
                                card.transform.localPosition.y == 0f
                                ) 
                                upperFound = true;
                            card.IsVisible = true;
                            
                            if (upperFound && i > 0)
                            {   
                                var otherCard = _cards[i - 1];
                                otherCard.IsVisible = true;
                                
                                i--;
                            }
                        }
                        else
                            card.IsVisible = false;
                    }                    
                }
            }
            else
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    var card = _cards[i];
                    card.IsVisible = true;
                }
            }
        }

        protected override IEnumerator Delay(Card card, int sortOrder, float seconds)
        {
            yield return new WaitForSeconds(seconds);

            // If the card moved to another deck during the wait, it is left alone.
            if (card.Deck == this)
            {
                card.IsInteractable = card.Deck.TopCard == card;
                card.SortingOrder = sortOrder;
            }
        }
    }
}
