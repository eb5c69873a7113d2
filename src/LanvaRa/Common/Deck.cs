/*
 * Holds an ordered list of cards, index 0 at the bottom and the last entry on top, and lays them
 * out as a chain in which each card's transform is parented to the card below it and offset by the
 * spacing values. Cards enter and leave through AddCard and RemoveCard or by reassigning a card's
 * deck. UpdateCards then repositions them, tweening any that moved and restoring sorting order and
 * interactability later from a coroutine. The animated draw methods build DOTween sequences kept
 * in _sequencesList until each finishes, so KillAllsequences can end them together. The static
 * UpdatesDisabled switch suppresses layout for every deck, and a touch on an empty deck is
 * reported to DeckClick.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;

namespace LanvaRa.Common
{
	/// <summary>
	/// Deck - cards container
	/// </summary>
	[RequireComponent(typeof(BoxCollider2D))]
	public class Deck : MonoBehaviour, ITouchInput
	{
		/// <summary>
		/// Sprite faded in and out by Highlight.
		/// </summary>
		[SerializeField] private SpriteRenderer _highlight;
		/// <summary>
		/// Running highlight tween, or null once none is pending; CompleteHighlight ends it and
		/// clears the reference.
		/// </summary>
		private Sequence _highlightSequence;

		[SerializeField] private SuitEffect _suitEffect;

		/// <summary>
		/// Sequences started by the animated draw methods; each removes itself in its last
		/// callback, and KillAllsequences ends and clears whatever is left.
		/// </summary>
		protected List<Sequence> _sequencesList = new List<Sequence>();

		/// <summary>
		/// Vertical offset used after a face-down card. Offsets are negative, so this caps the gap:
		/// with the default -0.18 and LocalCardSpacerY at -0.3, the gap after a face-down card
		/// becomes -0.18.
		/// </summary>
		[SerializeField] protected float _faceDownCardSpacerY = -0.18f;
		/// <summary>
		/// Same cap as the face-down offset, applied after a dimmed card, but only while the deck
		/// is compressed.
		/// </summary>
		[SerializeField] protected float _dimmedCompressCardSpacerY = -0.2f;

		/// <summary>
		/// Order matters: TopCard is the last element, and UpdateCards gives each card a higher
		/// sorting order than the one before and parents it to that card.
		/// </summary>
		protected List<Card> _cards = new List<Card>();

		/// <summary>
		/// Toggled by Compress; selects CalcCompressLocalCardSpacerY and the dimmed-card cap in
		/// UpdateCards.
		/// </summary>
		private bool _isCompressed;

		/// <summary>
		/// Click event handler
		/// </summary>
		public IDeckClick DeckClick { get; set; }

		/// <summary>
		/// Deck type
		/// </summary>
		public virtual DeckType Type { get; set; }

		/// <summary>
		/// Deck index
		/// </summary>
		public int Index { get; set; }

		private DeckModel _deckModel;

		/// <summary>
		/// Set by OnTouchDown only outside autocomplete, so OnTouchUp acts only on a press that
		/// began on this deck.
		/// </summary>
		private bool _isTouchDown;

		/// <summary>
		/// Shared by every deck: while true, UpdateCards returns without moving anything.
		/// </summary>
		public static bool UpdatesDisabled { get; set; }

		public DeckModel DeckModel
		{
			get
			{
				// The model copies Type and Index when first built, so later changes to them are
				// not reflected in it.
				if (_deckModel == null)
				{
					_deckModel = new DeckModel(this);
				}
				return _deckModel;
			}
		}

		/// <summary>
		/// Get last card
		/// </summary>
		public Card TopCard
		{
			get { return (_cards.Count > 0) ? _cards[_cards.Count - 1] : null; }
		}

		/// <summary>
		/// Get first card
		/// </summary>
		public Card BottomCard
		{
			get { return (_cards.Count > 0) ? _cards[0] : null; }
		}

		/// <summary>
		/// Contains any cards
		/// </summary>
		public bool HasCards
		{
			get { return (_cards.Count > 0); }
		}

		/// <summary>
		/// Get count cards
		/// </summary>
		public int CardsCount
		{
			get { return _cards.Count; }
		}

		/// <summary>
		/// Count active cards (without ace)
		/// </summary>
		public int ActiveCardsCount { get; set; }

		/// <summary>
		/// Card position x spacer
		/// </summary>
		public float CardSpacerX { get; set; }

		/// <summary>
		/// Card position y spacer
		/// </summary>
		public float CardSpacerY { get; set; }

		/// <summary>
		/// Spacing used by the last UpdateCards pass; each pass starts it at CardSpacerY, and the
		/// Calc methods shrink it when the cards would exceed MaxCardsSpace.
		/// </summary>
		public float LocalCardSpacerY { get; protected set; }

		/// <summary>
		/// Max cards position width
		/// </summary>
		public float MaxCardsSpace { get; set; }

		/// <summary>
		/// Have face down Card
		/// </summary>
		public bool HaveFaceDownCard
		{
		    get
		    {
		        bool haveFaceDownCard = false;
		        // Scans from the bottom and stops at the first face-down card; an empty deck gives
		        // false.
		        for (int index = 0; index < CardsCount; index++)
		        {
                    if (_cards[index].IsFaceDown)
                    {
                        haveFaceDownCard = true;
                        break;
                    }
                }

		        return haveFaceDownCard;
		    }
		}

		public void Highlight(float duration)
		{
			// Finishing any earlier highlight first keeps two fades from acting on the same
			// sprite's alpha.
			CompleteHighlight();

			// The time is split into thirds for fade in, hold and fade out; a duration of 0.9
			// gives 0.3 seconds each.
			duration /= 3f;

			_highlightSequence = DOTween.Sequence();
			_highlightSequence.Append(_highlight.DOFade(1f, duration));
			_highlightSequence.AppendInterval(duration);
			_highlightSequence.Append(_highlight.DOFade(0f, duration));
		}

		public void CompleteHighlight()
		{
			if (_highlightSequence != null)
			{
				// Jumps the sequence to its end with callbacks, leaving the sprite faded out.
				_highlightSequence.Complete(true);

				_highlightSequence = null;
			}
		}

		public void CardsMoveToDeck(CardSuit suit)
		{
			// Foundation moves get the suit effect and their own sound, passing whether
			// autocomplete is running; every other deck plays the plain move sound.
			if (Type == DeckType.Foundation)
			{
				PlayEffect(suit, Constants.Animations.SuitEffectDelay);

				AudioPlayer.PlaySound("MoveFoundation", CardEngine.IsAutocompleteRunning);
			}
			else
			{
				AudioPlayer.PlaySound("CardMove", false);
			}
		}

		/// <summary>
		/// Have card with the rank and suit
		/// </summary>
		public bool Has(CardRank rank, CardSuit suit)
		{
			return (GetCard(rank, suit) != null);
		}

		/// <summary>
		/// Have card with the rank and color
		/// </summary>
		public bool Has(CardRank rank, CardColor color)
		{
			// Black checks clubs and spades; any other colour checks hearts and diamonds.
			if (color == CardColor.Black)
				return (Has(rank, CardSuit.Clubs) || Has(rank, CardSuit.Spades));
			else
				return (Has(rank, CardSuit.Hearts) || Has(rank, CardSuit.Diamonds));
		}

		/// <summary>
		/// Get card by rank and suit
		/// </summary>
		public Card GetCard(CardRank rank, CardSuit suit)
		{
			int count = _cards.Count;
			// Linear scan from the bottom that returns the first match, or null when none is
			// present.
			for (int index = 0; index < count; ++index)
			{
				Card card = _cards[index];
				if ((card.Rank == rank) && (card.Suit == suit))
				{
					return card;
				}
			}

			return null;
		}

		/// <summary>
		/// Add card
		/// </summary>
		public void AddCard(Card card)
		{
			// AddCard, RemoveCard and InsertCard change only the list; positions, parents and
			// sorting order stay stale until UpdateCards runs.
			_cards.Add(card);
		}

		/// <summary>
		/// Remove card
		/// </summary>
		public void RemoveCard(Card card)
		{
			// Does nothing when the card is not in this deck.
			_cards.Remove(card);
		}

		/// <summary>
		/// Insert card
		/// </summary>
		public void InsertCard(int index, Card card)
		{
			_cards.Insert(index, card);
		}

		/// <summary>
		/// Get card position
		/// </summary>
		public int GetCardIndex(Card card)
		{
			// Returns -1 when the card is not in this deck.
			return _cards.IndexOf(card);
		}

		/// <summary>
		/// Get card by index position
		/// </summary>
		public Card GetCardAtIndex(int index)
		{
			// Throws for an index outside 0..CardsCount-1; IsExistCardAtIndex checks that range.
			return _cards[index];
		}

		/// <summary>
		/// Is position exist of deck
		/// </summary>
		public bool IsExistCardAtIndex(int index)
		{
			return (index >= 0 && index < _cards.Count);
		}

		/// <summary>
		/// Get cards set that it is possible to move
		/// </summary>
		public virtual List<Card> GetDragableCards()
		{
			// Sorted by each card's own IndexInDeck rather than by list position.
			return _cards.Where(c => c.IsDragable).OrderBy(o => o.IndexInDeck).ToList();
		}

		public void OrderWithIndexes(List<int> indexesOrder)
		{
            // indexesOrder holds card Index values in the wanted order, and the dictionary maps
            // each value to its position: [7, 2, 5] gives {7:0, 2:1, 5:2}, so the card with Index
            // 7 comes first. A repeated value makes ToDictionary throw, and so does the lookup for
            // a card whose Index is not listed.
            var keyDict = indexesOrder
		        .Select((v, i) => new { v, i })
		        .ToDictionary(p => p.v, p => p.i);

            _cards = _cards.OrderBy(s => keyDict[s.Index]).ToList();

		    // Instant layout, so the new order shows without tweens.
		    UpdateCards(true);
        }

		public void OrderWithIndexes(List<int> indexesOrder, SuitCountMode suitCountMode)
		{
            // Each entry is a card number, suit times Card.TotalRanksCount plus rank, remapped
            // first for the suit mode. For each position the matching card is searched only from
            // that position upward and moved down to it, so cards already placed are never picked
            // again and duplicate cards each fill their own slot. A number with no match leaves
            // that position unchanged.
            for (int index = 0; index < indexesOrder.Count; index++)
            {
                int cardNumber = ChangeIndexWithSuitCount(suitCountMode, indexesOrder[index]);
                CardSuit suit = (CardSuit)(cardNumber / Card.TotalRanksCount);
                CardRank rank = (CardRank)(cardNumber % Card.TotalRanksCount);

                for (int cardIndex = index; cardIndex < _cards.Count; cardIndex++)
                {
                    if (_cards[cardIndex].Suit == suit && _cards[cardIndex].Rank == rank)
                    {
                        Card card = _cards[cardIndex];

                        _cards.Remove(card);
                        _cards.Insert(index, card);
                        
                        break;
                    }
                }
            }

            UpdateCards(true);
        }

	    /// <summary>
	    /// Folds a card number onto the suits a reduced-suit game uses. OneSuit keeps the rank r
	    /// and forces suit 3, giving 3 * Card.TotalRanksCount + r. TwoSuit turns Diamonds into
	    /// Hearts and Clubs into Spades, keeping the rank. Any other mode returns the number
	    /// unchanged.
	    /// </summary>
	    private int ChangeIndexWithSuitCount(SuitCountMode suitCountMode, int index)
	    {
	        switch (suitCountMode)
	        {
	            case SuitCountMode.OneSuit:
                    index -= (index / Card.TotalRanksCount) * Card.TotalRanksCount;
                    index += 3 * Card.TotalRanksCount;
	                break;
                case SuitCountMode.TwoSuit:
                    CardSuit suit = (CardSuit)(index / Card.TotalRanksCount);
                    CardRank rank = (CardRank)(index % Card.TotalRanksCount);

                    if (suit == CardSuit.Diamonds)
	                {
	                    suit = CardSuit.Hearts;
	                }

                    if (suit == CardSuit.Clubs)
                    {
                        suit = CardSuit.Spades;
                    }

                    index = ((int)suit) * Card.TotalRanksCount + (int) rank;
                    break;
            }

	        return index;
	    }


        public List<CardModel> GetCardModelsList()
		{
			// Models come in list order, bottom card first.
			List<CardModel> cardModels = new List<CardModel>();

			for (int index = 0; index < _cards.Count; index++)
			{
				cardModels.Add(_cards[index].CardModel);
			}

			return cardModels;
		}

		/// <summary>
		/// Draw
		/// </summary>
		/// <param name="toDeck">To deck</param>
		/// <param name="count">Cards count</param>
		public void Draw(Deck toDeck, int count)
		{
			// TopCard is read afresh on every pass, so count distinct cards move only if assigning
			// Deck takes the card out of this list; count must not exceed CardsCount, or TopCard
			// is null.
			for (int index = 0; index < count; ++index)
			{
				TopCard.IsDimmed = false;

				TopCard.Deck = toDeck;
			}
		}

		public void Draw(Deck toDeck, int count, bool isFaceDown, bool fastRotate = false)
		{
			for (int index = 0; index < count; ++index)
			{
				TopCard.IsDimmed = false;

				// Only cards with a back view are turned; fastRotate sets the side at once instead
				// of calling Rotate.
				if (TopCard.BackView != null)
				{
					if (fastRotate)
					{
						TopCard.SetSide(isFaceDown);
					}
					else
					{
						TopCard.Rotate(isFaceDown, 1f, false);
					}
				}

				// Moving without an update and laying out toDeck once after the loop avoids a
				// layout pass per card; this deck itself is not laid out here.
				TopCard.SetDeckWithoutUpdate(toDeck);
			}

			toDeck.UpdateCards();
		}
        
		/// <summary>
		/// Moves cards from the top down to foundation until a king has been moved, using one
		/// sequence per card. The first move fires after 0.35 s and each later one 0.1 s after the
		/// previous, at 0.35, 0.45, 0.55 and so on. A king must lie in the deck, or index drops
		/// below zero and GetCardAtIndex throws.
		/// </summary>
		public void DrawSpiderWinStackAnimate(Deck foundation)
		{
			float delay = 0.35f;

			// card position
			int index = CardsCount - 1;

			// cards to move
			int movedCards = 0;

			while (true)
			{
				Sequence sequency = DOTween.Sequence();
				_sequencesList.Add(sequency);

				Card card = GetCardAtIndex(index);
				--index;

				sequency.AppendInterval(delay);

				// Copied because movedCards is shared across iterations and would hold its final
				// value by the time the callback runs.
				int movedIndex = movedCards;
				sequency.AppendCallback(() =>
				{
					AudioPlayer.PlaySound("MoveFoundation", true);

					card.Deck = foundation;
					// Sorting rises with foundation index and move order: foundation 2 and the
					// third card moved (movedIndex 2) give 3000 + 2 * SortingDistance.
					card.SortingOrder = (foundation.Index + 1) * 1000 + movedIndex * Constants.Solitaire.SortingDistance;
				});

				++movedCards;

				sequency.AppendInterval(0.25f);

				delay += 0.1f;

				bool isLast = card.Rank == CardRank.King;
				sequency.AppendCallback(() =>
				{
					// Only the king's sequence lays out this deck again and ends the animated
					// state.
					if (isLast)
					{
						UpdateCards();

						CardEngine.IsCardAnimated = false;
					}

					_sequencesList.Remove(sequency);
				});

				if (isLast)
					break;
			}
		}

		/// <summary>
		/// Moves every card from extraDeal onto this deck, or stops after cardModels.Count cards.
		/// With animation disabled, it skips all tweens.
		/// </summary>
		public virtual void DrawThreeToDeckAnimate(Deck extraDeal, List<CardModel> cardModels)
		{
			if (CardEngine.AnimationDisabled)
			{
				// Without animation the whole move happens at once, with no tweens.
				DrawThreeUnvisible(extraDeal, cardModels.Count);
			}
			else
			{
				// Stays set until the last card's final callback clears it.
				CardEngine.IsCardAnimated = true;

				int index = 0;
				while (extraDeal.CardsCount > 0)
				{
					Card card = extraDeal.TopCard;
					card.IsDimmed = false;
					// The card joins this deck and is reparented at once, so the tween below
					// slides it to this deck's origin; its final place comes from UpdateCards when
					// the last card lands.
					card.SetDeckWithoutUpdate(this);
					card.transform.SetParent(transform);

					Sequence sequency = DOTween.Sequence();
					_sequencesList.Add(sequency);

					if (index != 0)
					{
						// Staggered starts: card 0 moves at once, card 1 after 0.0625 s and card 2
						// after 0.125 s, each for 0.25 s, so the last card lands last.
						sequency.AppendInterval(((index - 1) * 0.25f / 4f));
						sequency.AppendCallback(() =>
						{
							card.IsVisible = true;
						});
						sequency.AppendInterval(0.25f / 4f);
					}

					int localIndex = index;
					++index;
					bool isLast = (index == cardModels.Count || extraDeal.CardsCount == 0);
					sequency.AppendCallback(() =>
					{

						card.IsVisible = true;
						card.Rotate(true, 1.5f, false);

						// Sorting from 900 upward keeps the moving cards in draw order.
						card.SortingOrder = 900 + localIndex * Constants.Solitaire.SortingDistance;


						if (isLast)
						{
							// The source deck is laid out as soon as its last card leaves; this
							// deck waits until that card has finished moving.
							extraDeal.UpdateCards();
						}
					});

					sequency.Append(card.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.Linear));

					sequency.AppendCallback(() =>
					{
						if (isLast)
						{
							UpdateCards();

							CardEngine.IsCardAnimated = false;
						}

						_sequencesList.Remove(sequency);
					});

					if (isLast)
					{
						// Reveals the card now on top of the remaining source pile.
						if (extraDeal.HasCards)
						{
							extraDeal.TopCard.IsVisible = true;
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Sends up to visibleCount cards from the top of this deck to deck with animation, then
		/// moves the rest instantly through DrawToDealerUnvisible. Each card is detached with a
		/// null deck at the start and joins deck only when its tween ends, so the loop relies on
		/// that detach shrinking CardsCount. Start times are index * 0.125 s: 0, 0.125, 0.25.
		/// </summary>
		public void DrawToDeckAnimate(Deck deck, int visibleCount)
		{
			if (CardEngine.AnimationDisabled)
			{
				DrawToDealerUnvisible(deck, true);
			}
			else
			{
				int index = 0;

				CardEngine.IsCardAnimated = true;

				while (CardsCount > 0)
				{
					if (index < visibleCount)
					{
						Card card = TopCard;
						card.IsDimmed = false;
						card.SetDeckWithoutUpdate(null);
						card.transform.SetParent(deck.transform);

						Sequence sequency = DOTween.Sequence();
						_sequencesList.Add(sequency);

						if (index != 0)
						{
							sequency.AppendInterval(((index - 1) * 0.25f / 2f));
							sequency.AppendCallback(() =>
							{
								card.IsVisible = true;
							});
							sequency.AppendInterval(0.125f);
						}


						int localIndex = index;
						sequency.AppendCallback(() =>
						{
							card.IsVisible = true;
							card.Rotate(true, 1.5f, false);

							// Sorting from MaxSortingOrder upward keeps the moving cards above the
							// rest of the table.
							card.SortingOrder = Constants.Solitaire.MaxSortingOrder + localIndex * Constants.Solitaire.SortingDistance;
						});


						

						sequency.Append(card.transform.DOLocalMove(Vector3.zero, 0.25f).SetEase(Ease.Linear));

						// CardsCount is read after the detach above, so an emptied deck also marks
						// this card as last.
						bool isLast = (index == visibleCount - 1 || CardsCount == 0);
						sequency.AppendCallback(() =>
						{
							card.SetDeckWithoutUpdate(deck);

							if (isLast)
							{
								// The last card to land moves whatever is still here instantly,
								// which also lays out deck and makes its cards undraggable.
								DrawToDealerUnvisible(deck, true);

								CardEngine.IsCardAnimated = false;
							}
							else
							{
								// Earlier cards lay out deck again as each one lands.
								deck.UpdateCards();
							}

							_sequencesList.Remove(sequency);
						});
					}
					else
					{
						break;
					}

					++index;
				}
			}
		}

		public void KillAllsequences()
		{
			for (int index = 0; index < _sequencesList.Count; index++)
			{
				if (_sequencesList[index] != null)
				{
					// Kill(true) brings each sequence to its end state before killing it.
					_sequencesList[index].Kill(true);
				}
			}

			_sequencesList.Clear();
		}

		/// <summary>
		/// Moves cards from the top of this deck to dealerDeck with no tweens, at most drawCount
		/// (default 25). The limit is checked after each move, so at least one card goes over
		/// whenever any remain, even for a drawCount of zero. dealerDeck is laid out instantly, and
		/// all its cards become undraggable.
		/// </summary>
		protected void DrawToDealerUnvisible(Deck dealerDeck, bool isFaceDown, int drawCount = 25)
		{
		    int counter = 0;
			while (CardsCount > 0)
			{
				Card card = TopCard;
				card.IsDimmed = false;
				card.SetSide(isFaceDown);
				card.SetDeckWithoutUpdate(dealerDeck);
				card.transform.SetParent(dealerDeck.transform);
				card.transform.localPosition = Constants.Vector3Consts.Zero;
				

				++counter;
				if (counter >= drawCount)
					break;
			}

			dealerDeck.UpdateCards(false);
			dealerDeck.MakeAllCardsDragable(false);
		}

		/// <summary>
		/// Pulls at most count cards from extraDeck onto this deck instantly, with no tweens.
		/// </summary>
		protected void DrawThreeUnvisible(Deck extraDeck, int count)
		{
			// The limit is tested after each move, so at least one card is pulled whenever
			// extraDeck has any. Cards get SetSide(true), the same argument the animated path
			// passes to Rotate. Both decks are laid out instantly before this deck's cards are
			// made undraggable.
			int counter = 0;
			while (extraDeck.CardsCount > 0)
			{
				Card card = extraDeck.TopCard;
				card.IsDimmed = false;
				card.SetSide(true);
				card.SetDeckWithoutUpdate(this);
				card.transform.SetParent(transform);
				card.transform.localPosition = Constants.Vector3Consts.Zero;
				
				counter++;
				if (counter >= count)
					break;
			}

			extraDeck.UpdateCards(false);
			UpdateCards(false);
			MakeAllCardsDragable(false);
		}

		/// <summary>
		/// Make all cards dragable status
		/// </summary>
		public void MakeAllCardsDragable(bool isDragable)
		{
			int count = _cards.Count;
			for (int index = 0; index < count; ++index)
			{
				_cards[index].IsDragable = isDragable;
			}
		}

		/// <summary>
		/// Is card above deck - previous card is facedown
		/// </summary>
		public bool IsOnFaceDownCard(Card card)
		{
			bool result = false;

			// Uses the card's IndexInDeck as its position in this list; the bottom card, with
			// nothing beneath it, gives false.
			if (card.IndexInDeck > 0)
			{
				result = _cards[card.IndexInDeck - 1].IsFaceDown;
			}

			return result;
		}

		public void Compress()
		{
			// Spacing values are negative, so LocalCardSpacerY > CardSpacerY means the last layout
			// had to shrink the gaps: CardSpacerY -0.4 with LocalCardSpacerY -0.25 switches
			// compression on. A compressed deck always switches off; otherwise the flag stays
			// false and no layout pass runs.
			if (_isCompressed || LocalCardSpacerY > CardSpacerY)
			{
				_isCompressed = !_isCompressed;

				UpdateCards();
			}
			else
			{
				_isCompressed = false;
			}
		}
        
        /// <summary>
        /// Update cards position
        /// </summary>
        public virtual void UpdateCards(bool instant = false)
		{
			Debug.Log("Update cards " + gameObject.name + "  " + Index);

			if (UpdatesDisabled)
				return;

			// Stops pending Delay coroutines from an earlier pass so their old sorting order and
			// interactability do not land after this pass.
			StopAllCoroutines();

			float localCardSpacerX = CardSpacerX;

			LocalCardSpacerY = CardSpacerY;

			if (MaxCardsSpace > 0)
			{
				// The vertical spacing shrinks only when a maximum is set; zero or below keeps
				// CardSpacerY.
				LocalCardSpacerY = _isCompressed ? CalcCompressLocalCardSpacerY() : CalcLocalCardSpacerY();

				// Horizontal spread is shared among the cards once they outnumber the limit. With
				// zero cards the loop below does nothing.
				localCardSpacerX = CardSpacerX * Mathf.Min(1f, MaxCardsSpace / _cards.Count);
			}

			Transform parentTranform = transform;
			int count = _cards.Count;

			bool lastIsFaceDown = false;
			bool lastIsdimmed = false;

			float localSpacer = LocalCardSpacerY;

			bool breakFlag = false;

			for (int index = 0; index < count; ++index)
			{
				Card card = _cards[index];

				int sortOrder = index * Constants.Solitaire.SortingDistance;

				// Each card is parented to the one below, so its position is an offset from that
				// card rather than from the deck.
				card.transform.parent = parentTranform;
				parentTranform = card.transform;

				// Every card, the bottom one included, gets a depth offset that grows with its
				// index; only cards above the bottom also get the x and y spacing.
				Vector3 cardPos = (Constants.Vector3Consts.Forward * (-index - 1)) * 0.001f;

				if (_isCompressed)
				{
					// Compressed mode caps the gap after face-down and after dimmed cards; normal
					// mode caps it only after face-down cards in a tableau.
					if (lastIsFaceDown)
					{
						localSpacer = LocalCardSpacerY < _faceDownCardSpacerY ? _faceDownCardSpacerY : LocalCardSpacerY;
					}
					else if (lastIsdimmed)
					{
						localSpacer = LocalCardSpacerY < _dimmedCompressCardSpacerY ? _dimmedCompressCardSpacerY : LocalCardSpacerY;
					}
					else
					{
						localSpacer = LocalCardSpacerY;
					}
				}
				else
				{
					if (Type == DeckType.Tableau && lastIsFaceDown)
					{
						localSpacer = LocalCardSpacerY < _faceDownCardSpacerY ? _faceDownCardSpacerY : LocalCardSpacerY;
					}
					else
					{
						localSpacer = LocalCardSpacerY;
					}
				}

				if (index != 0)
				{
					cardPos += new Vector3(localCardSpacerX, localSpacer);
				}

				// Tableau moves run faster, taking two thirds of the chosen duration.
				float time = instant || CardEngine.AnimationDisabled ? Constants.Animations.MinimumDuration : Constants.Animations.MoveDuration;
				if (Type == DeckType.Tableau)
				{
					time = time / 1.5f;
				}

				bool isMoving = false;
				if (!CardEngine.AnimationDisabled)
				{
					Vector2 differenceVector = new Vector2(cardPos.x - card.transform.localPosition.x, cardPos.y - card.transform.localPosition.y);
					// Cards already within MinMovingDist, squared, of their target are snapped
					// instead of tweened.
					if (differenceVector.sqrMagnitude > Constants.Animations.MinMovingDist)
					{
						card.IsVisible = true;
						card.DOLocalMove(cardPos, time);

						// Once any card has to move, it and every card above it stay
						// non-interactable until their Delay coroutine ends: if card 3 of 6 moves,
						// cards 0-2 stay interactable and 3-5 are locked.
						breakFlag = true;
						isMoving = true;
					}
				}

				if (!isMoving)
				{
					card.transform.localPosition = cardPos;
				}

				// drag and drop fixed
				card.IsInteractable = (!breakFlag);
				lastIsFaceDown = card.IsFaceDown;
				lastIsdimmed = card.IsDimmed;

				if (!CardEngine.AnimationDisabled)
				{
					// Sorting order is applied only after the move time, so a card keeps its old
					// order while moving.
					StartCoroutine(Delay(card, sortOrder, time));
				}
				else
				{
					card.IsInteractable = true;
					card.SortingOrder = sortOrder;

					if (CardSpacerY != 0)
					{
						card.IsVisible = true;
					}
				}
			}

			// Visibility is settled after all positions are set or their tweens started.
			CheckShowUpper();
		}

		/// <summary>
		/// Total height is the face-down gaps plus the open gaps at CardSpacerY, and if it fits,
		/// the value UpdateCards just set is kept. Otherwise the room left after the face-down gaps
		/// is shared by the open gaps; if that share is not wider than the face-down gap, every gap
		/// is made equal. Example: MaxCardsSpace 3 with 5 face-down cards at -0.18 and 8 open ones
		/// at -0.4 gives a height of 3.7, so open gaps become -(3 - 0.9) / 7 = -0.3.
		/// </summary>
		protected float CalcLocalCardSpacerY()
		{
			int cardsCount = _cards.Count;
			int countFaceDown = 0;
			int countOpen = 0;

			for (int index = 0; index < cardsCount; index++)
			{
				Card card = _cards[index];

				if (card.IsFaceDown)
				{
					countFaceDown++;
				}
				else
				{
					countOpen++;
				}
			}

			var deckWidth = Mathf.Abs((countFaceDown * _faceDownCardSpacerY) + ((countOpen - 1) * CardSpacerY));
			if (deckWidth < MaxCardsSpace)
				return LocalCardSpacerY;

			float value;
			if (-((MaxCardsSpace + (countFaceDown * _faceDownCardSpacerY)) / (countOpen - 1)) < _faceDownCardSpacerY)
			{
				value = -((MaxCardsSpace + (countFaceDown * _faceDownCardSpacerY)) / (countOpen - 1));
				// Also stored in LocalCardSpacerY, which Compress later compares with CardSpacerY.
				LocalCardSpacerY = value;

				return value;
			}

			value = -(MaxCardsSpace / (_cards.Count - 1));
			LocalCardSpacerY = value;

			return value;
		}

		/// <summary>
		/// Same fit as CalcLocalCardSpacerY, but dimmed cards are counted apart at
		/// _dimmedCompressCardSpacerY, and the room left after face-down and dimmed gaps goes to
		/// the open gaps with no equal-spacing fallback.
		/// </summary>
		protected float CalcCompressLocalCardSpacerY()
		{
			int cardsCount = _cards.Count;
			int countFaceDown = 0;
			int countOpen = 0;
			int countDimmed = 0;

			for (int index = 0; index < cardsCount; index++)
			{
				Card card = _cards[index];

				if (card.IsFaceDown)
				{
					++countFaceDown;
				}
				else if (card.IsDimmed)
				{
					++countDimmed;
				}
				else
				{
					++countOpen;
				}
			}

			var deckWidth = Mathf.Abs((countFaceDown * _faceDownCardSpacerY) + ((countOpen - 1) * CardSpacerY) + (countDimmed * _dimmedCompressCardSpacerY));
			if (deckWidth < MaxCardsSpace)
				return LocalCardSpacerY;

			var value = -((MaxCardsSpace + (countFaceDown * _faceDownCardSpacerY) + (countDimmed * _dimmedCompressCardSpacerY)) / (countOpen - 1));

			LocalCardSpacerY = value;

			return value;
		}

		protected virtual IEnumerator Delay(Card card, int sortOrder, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			card.IsInteractable = true;
			card.SortingOrder = sortOrder;

			if (CardSpacerY != 0)
			{
				card.IsVisible = true;
			}
		}

		/// <summary>
		/// A spacing of zero means cards sit exactly on top of each other. Walking down from the
		/// top, cards stay visible until one is found at rest on its parent, not dragged and with
		/// no rotation; that card stays visible and every card below it is hidden as fully covered.
		/// With any other spacing all cards are shown.
		/// </summary>
		public virtual void CheckShowUpper()
		{
			int count = _cards.Count;

			if (CardSpacerY == 0)
			{
				bool isFaceUpper = false;
				if (count > 0)
				{
					for (int i = count - 1; i >= 0; i--)
					{
						Card card = _cards[i];
						if (!isFaceUpper)
						{
							if (!card.IsDragging)
							{
								if ((card.transform.localPosition.x == 0f) && (card.transform.localPosition.y == 0f))
								{
									if ((card.Basis.transform.eulerAngles == Constants.Vector3Consts.Zero) && card.IsRotate == false)
									{
										isFaceUpper = true;
									}
								}
							}

							card.IsVisible = true;
						}
						else
						{
							card.IsVisible = false;
						}
					}
				}
			}
			else
			{
				for (int i = count - 1; i >= 0; i--)
				{
					Card card = _cards[i];
					card.IsVisible = true;
				}
			}
		}

		public override string ToString()
		{
			// One card per line, bottom first, wrapped in brackets.
			StringBuilder builder = new StringBuilder();

			builder.Append("[" + Environment.NewLine);

			int count = _cards.Count;
			for (int index = 0; index < count; ++index)
			{
				builder.Append(_cards[index].ToString() + Environment.NewLine);
			}

			builder.Append("]" + Environment.NewLine);

			return builder.ToString();
		}

		public void OnTouchDown(Vector3 pos)
		{
			// Presses during autocomplete are ignored.
			if (!CardEngine.IsAutocompleteRunning)
			{
				_isTouchDown = true;
			}
		}

		public void OnTouchDrag(Vector3 pos, Vector3 offset, Action onDragOverBoard)
		{
		}

		public void OnTouchUp(Vector3 pos)
		{
			if (_isTouchDown)
			{
				// Only an empty deck reports a click; the press flag clears either way.
				if ((DeckClick != null) && (CardsCount == 0))
				{
					DeckClick.OnDeckClick(this);
				}

				_isTouchDown = false;
			}
		}

		private void PlayEffect(CardSuit suit, float delay = Constants.Animations.SuitEffectDelay)
		{
			// The suit effect is optional; when it is unassigned, nothing plays.
			if (_suitEffect != null)
			{
				_suitEffect.Play(suit, delay);
			}
		}
	}
}
