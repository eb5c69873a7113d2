/*
 * A MonoBehaviour playing card that ties a suit and rank to its sprites, collider and deck
 * membership, and turns touch input into drag, click and drop calls on the ICardBehaviour it is
 * given. SortingOrder fans out to the basis, face and back view, and the Deck setter and SetDeck
 * variants keep the card's deck reference and the deck's card list in step. Move, flip, wrong-move
 * and simulated-move tweens are kept in fields so that a new animation can kill or complete the
 * old one first. Touch handling relies on OnTouchDown, OnTouchDrag and OnTouchUp arriving in that
 * order, and the static IsDragNow is shared by every card.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine.Serialization;

namespace LanvaRa.Common
{
	/// <summary>
	/// Representation of playing card 
	/// </summary>
	[RequireComponent(typeof(BoxCollider2D))]
	public class Card : MonoBehaviour, ITouchInput
	{	
		/// <summary>
		/// Counted from the enum names; Index uses the rank count as the stride between suits.
		/// </summary>
		public static int TotalRanksCount = Enum.GetNames(typeof(CardRank)).Length;
		public static int TotalSuitsCount = Enum.GetNames(typeof(CardSuit)).Length;
		
		/// <summary>
		/// True only while an animated flip runs; RotateFinished or SetSide(bool) clears it.
		/// </summary>
		public bool IsRotate { get; private set; }
		
		public Sequence Sequence { get; set; }

		[SerializeField] 
		private SpriteRenderer _basis;
		[SerializeField] 
		private CardFace _face;
		
		[SerializeField] 
		private CardRank _rank;
		[SerializeField] 
		private CardSuit _suit;
		
		private bool _isDragable = true;
		private bool _isVisible;
		private bool _isDimmed;
		private bool _isCanMove = true;
		private bool _isInteractableWhileMove = true;
		
		private int _sortingOrder;

		/// <summary>
		/// Non-null while a DOLocalMove tween runs, which is what IsMoving reports; _localPos holds
		/// that tween's target.
		/// </summary>
		private Tweener _localMove;
		private Vector3 _localPos;

		private Deck _deck;
		private Sequence _rotateSequence;
		
		
		/// <summary>
		/// Created lazily by the CardModel property, which refreshes only IsFaceDown on each read.
		/// </summary>
		private CardModel _cardModel;

		public Vector3 Position
		{
			get 
				=> _position;
			set 
				=> _position = value;
		}
		
		public int SortingOrder
		{
			get 
				=> _sortingOrder;
			set
			{
				// Back view and face sit at fixed offsets above the basis, so their layering holds
				// when the card is re-stacked; the face is not null-checked, so a face must
				// already be assigned.
				_sortingOrder = value;
				_basis.sortingOrder = value;
				if(BackView != null)
					BackView.SortingOrder = value + Constants.Solitaire.BackSortingOrder;
				
				Face.SortingOrder = value + Constants.Solitaire.FaceSortingOrder;
			}
		}
		
		public SpriteRenderer Basis
			=> _basis;

		public bool IsVisible
		{
			get 
				=> _isVisible;
			set
			{
				// Skips the SetActive call when nothing changes.
				if (_isVisible == value)
					return;

				_isVisible = value;
				_basis.gameObject.SetActive(_isVisible);
			}
		}

		public bool IsDimmed
		{
			get 
				=> _isDimmed;
			set
			{
				if (_isDimmed == value)
					return;

				_isDimmed = value;
				// The overlay shows only when the card is dimmed and highlighting is on; the Face
				// setter and SetUpOverlay apply the same rule.
				if (_face.Overlay != null)
				{
                    if (GameSettings.IsCardHighlightingOn)
                    {
                        _face.Overlay.SetActive(_isDimmed);
                    }
                    else
                    {
                        _face.Overlay.SetActive(false);
                    }
                }
            }
		}

		Tweener _simulateTweener;

		public CardFace Face
		{
			get 
				=> _face;
			set
			{
				// The card owns its face: the old face GameObject is destroyed, and the new one
				// (which must not be null) is parented under the basis with zero local position
				// and rotation.
				if (_face != null)
				{
					Destroy(_face.gameObject);
					_face = null;
				}
				
				_face = value;
				_face.Parent = _basis.transform;
				_face.LocalPosition = Vector3.zero;
				_face.LocalRotation = Quaternion.identity;
				if (_face.Overlay != null)
				{
                    if (GameSettings.IsCardHighlightingOn)
                    {
                        _face.Overlay.SetActive(_isDimmed);
                    }
                    else
                    {
                        _face.Overlay.SetActive(false);
                    }
                }
			}
		}

		public CardModel CardModel
		{
			get
			{
				// Suit, rank and id are captured once when the model is created, so later changes
				// to them do not reach the cached model.
				if (_cardModel == null)
					_cardModel = new CardModel(this);
				_cardModel.IsFaceDown = IsFaceDown;
				return _cardModel;
			}
		}

		public bool IsInteractable
		{
			get 
				=> IsCollider;
			set
			{
				// While IsInteractableWhileMove is false this setter does nothing, so the collider
				// stays off until IsInteractableWhileMove is set true again.
				if (_isInteractableWhileMove == false) return;
				
				IsCollider = value;
			}
		}
		
		public bool IsInteractableWhileMove
		{
			get => IsCollider;
			set
			{
				_isInteractableWhileMove = value;
				IsCollider = value;
			}
		}
		
		public BoxCollider2D BoxCollider { get; private set; }

		public bool IsCollider
		{
			// BoxCollider is assigned in Awake, so this needs Awake to have run.
			get 
				=> BoxCollider.enabled;
			set
				=> BoxCollider.enabled = value;
		}
		
		public CardRank Rank
		{
			get 
				=> _rank;
			set
				=> _rank = value;
		}

		public CardSuit Suit
		{
			get 
				=> _suit;
			set
				=> _suit = value;
		}
		
		public BackView BackView { get; set; }
		
		public bool IsFaceDown { get; private set; }
		
		public int CardId { get; set; }

		public CardColor Color
		{
			get
			{
				// Spades and Clubs give CardColor value 1; every other suit gives 0.
				var result = (Suit == CardSuit.Spades || Suit == CardSuit.Clubs) ? 1 : 0;
				return (CardColor) result;
			}
		}

		public int Number
		{
			// The raw enum value of Rank; the setter casts back with no range check.
			get 
				=> (int) Rank;
			set
				=> Rank = (CardRank) value;
		}

		public Deck Deck
		{
			get 
				=> _deck;
			set
			{
				// Setting the same deck does nothing; otherwise the card leaves the old deck and
				// joins the new one, and only the new deck runs UpdateCards.
				if (_deck == value)
					return;
				
				if (_deck != null)
					_deck.RemoveCard(this);

				_deck = value;
				
				if (_deck != null)
				{
					_deck.AddCard(this);
					_deck.UpdateCards();
				}
			}
		}

		public bool IsDragable
		{
			get 
				=> _isDragable;
			set 
				=> _isDragable = value;
		}
		
		public bool IsFrozen { get; set; }

		public bool IsCanMove
		{
			get 
				=> _isCanMove;
			set
			{
				_isCanMove = value;
				IsDimmed = !_isCanMove;
			}
		}

		/// <summary>
		/// Tracks only DOLocalMove, not simulated moves, wrong-move shakes or extension tweens.
		/// </summary>
		public bool IsMoving
			=> _localMove != null;

		public bool IsOuterMoving { get; set; }

		public int IndexInDeck
			=> Deck.GetCardIndex(this);

		/// <summary>
		/// Example: suit value 1, 13 rank names and rank value 4 give 1 * 13 + 4 = 17.
		/// </summary>
		public int Index
			=> (int) Suit * TotalRanksCount + (int) Rank;
		
		public ICardBehaviour ICardBehaviour { get; set; }
		
		public bool IsDragging { get; private set; }

		/// <summary>
		/// Static and shared by every card; set on the first real drag step and cleared by
		/// CompleteDragRoutine after release.
		/// </summary>
		public static bool IsDragNow { get; private set; }
		
		void Awake()
		{
			BoxCollider = GetComponent<BoxCollider2D>();
		}
		
		public override string ToString()
		{
			return string.Format("{0} of {1}", Rank, Suit);
		}

		public void DOLocalMove(Vector3 localPos, float duration)
		{
			// A running shake is stopped where it is and its sorting order restored before the
			// card moves.
			CompleteWrongMove(false);
			
			// A move still running toward a different target is killed before the new one starts.
			if (_localMove != null && _localPos != localPos)
				_localMove.Kill();
			
			_localPos = localPos;

			_localMove = transform
				.DOLocalMove(_localPos, duration)
				.SetEase(Ease.OutSine)
				.OnComplete(() => 
				{
					// Clearing the field makes IsMoving false before the deck is asked to check
					// its upper cards.
					_localMove = null;
					if(_deck != null)
						_deck.CheckShowUpper();
				});
		}

		public void SetUpOverlay()
		{
			if (_face.Overlay != null)
			{
				if (GameSettings.IsCardHighlightingOn)
				{
					_face.Overlay.SetActive(_isDimmed);
				}
				else
				{
					_face.Overlay.SetActive(false);
				}
			}
		}

		public void SetDeck(int newPosition, Deck deck = null)
		{
			// Needs either a current deck or a non-null deck argument: the card is inserted at
			// newPosition into the new deck, or back into the current one when deck is null, and
			// that deck is updated.
			if(_deck != null)
				Deck.RemoveCard(this);
				
			if (deck != null)
			{
				if (_deck != null)
					Deck.UpdateCards();
				_deck = deck;

			}
			Deck.InsertCard(newPosition, this);
			Deck.UpdateCards();
		}

		public void SetDeck(Deck deck)
		{
			// Does not remove the card from any previous deck and does not call UpdateCards.
			_deck = deck;
			if (_deck != null)
			{
				_deck.AddCard(this);
			}
		}
		
		public void SetDeckWithoutUpdate(Deck deck)
		{
			// Same as the Deck setter but without UpdateCards, so the caller refreshes the decks.
			if (_deck == deck)
				return;
			
			if (_deck != null)
				_deck.RemoveCard(this);
			
			_deck = deck;
			if	(_deck != null)
				_deck.AddCard(this);
		}

		public void SetDeckInLastPos(Deck deck)
		{
			// Unlike SetDeckWithoutUpdate there is no same-deck check, so passing the current deck
			// removes the card and adds it again.
			if (_deck != null)
				_deck.RemoveCard(this);

			_deck = deck;
			if (_deck != null)
				_deck.AddCard(this);
		}
		
		public void SetDeckWithoutUpdate(Deck deck, int newPosition)
		{
			if (_deck == deck)
				return;
			
			if (_deck != null)
				_deck.RemoveCard(this);
			
			_deck = deck;
			
			// Inserts at newPosition instead of adding.
			if	(_deck != null)
				_deck.InsertCard(newPosition, this);
		}

		public void SetSide(bool isFaceDown)
		{
			// Stops any flip in progress, resets the basis rotation and applies the side at once.
			IsFaceDown = isFaceDown;
			
			_rotateSequence.Kill();
			IsRotate = false;
			_basis.transform.eulerAngles = Vector3.zero;
			SetSide();
		}

		public void SetSideForAnim()
		{
			// Shows the back without touching rotation or the flip sequence.
			IsFaceDown = true;
			SetSide();
		}
		
		public void Rotate(bool isFaceDown, float speedCoeff = 1, bool ignoreDisabled = false)
		{
			if(_face.gameObject == null)
				return;
			
			if (IsFaceDown == isFaceDown)
				return;

			// Set before the animation, so IsFaceDown already reports the target side while the
			// flip plays.
			IsFaceDown = isFaceDown;

			if (CardEngine.AnimationDisabled == false || ignoreDisabled)
			{
				IsRotate = true;
				_rotateSequence = DOTween
					.Sequence();

				// Each half takes RotationDuration / (2 * speedCoeff), e.g. speedCoeff 2 makes
				// each half a quarter and the whole flip half of RotationDuration; sprites swap at
				// 90 degrees, when the card is edge-on.
				_rotateSequence
					.Append(
						_basis.transform
							.DORotate(new Vector3(0, 90, 0), Constants.Animations.RotationDuration / (2 * speedCoeff))
							.OnComplete(SetSide));

				_rotateSequence
					.Append(
						_basis.transform
							.DORotate(new Vector3(0, 0, 0), Constants.Animations.RotationDuration / (2 * speedCoeff)))
					.OnComplete(RotateFinished);
			}
			else
			{
				SetSide();
			}
		}

		/// <summary>
		/// Slides the card to a world position, then snaps it back and restores sorting; returns
		/// how many cards run from this one to the top of the deck, e.g. 5 cards with this at index
		/// 2 gives 3.
		/// </summary>
		public int SimulateMovement(Vector3 position, float duration)
		{
			// Finishing an earlier simulation first puts the card back at rest, so original is its
			// real position.
			CompleteSimulateMovement();
			CompleteWrongMove();
			var original = transform.position;
			var savedSortingOrder = _sortingOrder;
			SortingOrder = Constants.Solitaire.MaxSortingOrder;
			if (IndexInDeck + 1 < Deck.CardsCount)
			{
				for (var i = IndexInDeck + 1; i < Deck.CardsCount; i++)
				{
					var card = Deck.GetCardAtIndex(i);
					// Cards above this one are lifted with it so they keep drawing over it.
					card.SortingOrder = Constants.Solitaire.MaxSortingOrder + (i * Constants.Solitaire.SortingDistance - IndexInDeck);
				}
			}

			_simulateTweener = transform
				.DOMove(position, duration)
				.SetEase(Ease.OutCubic)
				.OnComplete(() =>
				{
					SortingOrder = savedSortingOrder;
					
					if (IndexInDeck + 1 < Deck.CardsCount)
					{
						for (var i = IndexInDeck + 1; i < Deck.CardsCount; i++)
						{
							var card = Deck.GetCardAtIndex(i);
							// Example: saved order 10, SortingDistance 2, this card at index 3 and
							// a card at index 5 gives 10 + 2 * 2 = 14.
							card.SortingOrder = savedSortingOrder + (i - IndexInDeck) * Constants.Solitaire.SortingDistance;
						}
					}
					transform.position = original;
					_simulateTweener = null;
				});

			return Deck.CardsCount - IndexInDeck;
		}

		public void CompleteSimulateMovement()
		{
			if (_simulateTweener != null)
				_simulateTweener.Kill(true);
		}
		
		public void WrongMove(bool ignoreDisabledAnimation = false)
		{
			CompleteWrongMove();
			
			if (CardEngine.AnimationDisabled == false || ignoreDisabledAnimation)
			{
				// Saved so that CompleteWrongMove can restore it if the shake is cut short.
				_saveSortOrder = SortingOrder;
				SortingOrder += Constants.Solitaire.WrongMoveSortingDistance;
				_wrongMove = transform
					.DOPunchPosition(
						Constants.Vector3Consts.WrongMove,
						Constants.Animations.WrongMoveDuration, 10)
					.OnComplete(() =>
					{
						_wrongMove = null;
						SortingOrder = _saveSortOrder;
					});
			}
		}

		public void CompleteWrongMove(bool isComplete = true)
		{
			if (_wrongMove != null)
			{
				// With isComplete the punch jumps to its end, otherwise it stops mid-shake;
				// sorting is restored either way.
				_wrongMove.Kill(isComplete);
				_wrongMove = null;
				SortingOrder = _saveSortOrder;
			}
		}
		
		void RotateFinished()
		{
			IsRotate = false;
		}

		void SetSide()
		{
			// Used at the midpoint of a flip and for instant side changes.
			if(BackView != null)
				BackView.gameObject.SetActive(IsFaceDown);
			
			_face.gameObject.SetActive(!IsFaceDown);
		}
		
		Vector3 _position;
		
		private int _saveSortOrder;

		private Tweener _wrongMove;

		/// <summary>
		/// Set on touch-down of a card that cannot be dragged and consumed on touch-up to fire
		/// OnClickAtNotDragable.
		/// </summary>
		bool _isTouchOnNotDragable;
		
		public void OnTouchDown(Vector3 position)
		{
			// Touches are ignored while autocomplete or a card animation runs.
			if(CardEngine.IsAutocompleteRunning || CardEngine.IsCardAnimated)
				return;
			
			CompleteWrongMove();
			
			if (IsDragable)
			{
				ICardBehaviour.UpdateDragContainerPosition(this, position + Constants.Vector3Consts.Forward * 1000, false);
			}
			else
			{
				_isTouchOnNotDragable = true;
			}
		}

		public void OnTouchDrag(Vector3 position, Vector3 offset, Action onDragOverBoard)
		{
			if (CardEngine.IsAutocompleteRunning || CardEngine.IsCardAnimated)
				return;

			if (IsDragable == false)
				return;
			
			// Moves within DragDeadDistance are ignored so a jittery tap stays a click, e.g. dead
			// distance 0.1 and offset 0.05 gives 0.0025 <= 0.01.
			if (offset.sqrMagnitude <= Constants.Solitaire.DragDeadDistance * Constants.Solitaire.DragDeadDistance)
				return;
			
			// The first step past the dead zone starts the drag: the card goes above everything,
			// moves under the drag container with world z set to 0, its collider turns off, and
			// the cards above it are lifted too.
			if (IsDragging == false)
			{
				
				IsDragging = true;
				IsDragNow = true;
				
				SortingOrder = Constants.Solitaire.MaxSortingOrder;
				
				transform.parent = ICardBehaviour.DragContainer;
				transform.position += new Vector3(0, 0, -transform.position.z);
				
				IsCollider = false;

				for (var i = Deck.GetCardIndex(this) + 1; i < Deck.CardsCount; i++)
				{
					var card = Deck.GetCardAtIndex(i);
					card.SortingOrder = Constants.Solitaire.MaxSortingOrder + i * Constants.Solitaire.SortingDistance;
				}
				Deck.CheckShowUpper();
			}
			else
			{
				SortingOrder = Constants.Solitaire.MaxSortingOrder;
				ICardBehaviour.UpdateDragContainerPosition(this, position + Constants.Vector3Consts.Forward * 1000, true);
				
				// Fires once the card's top edge, less 0.3, rises above YStartPoint.
				if (transform.position.y + Basis.size.y / 2 - 0.3f > ICardBehaviour.YStartPoint)
				{
					onDragOverBoard.Invoke();
				}
			}
		}

		public void OnTouchUp(Vector3 position)
		{
			if(CardEngine.IsAutocompleteRunning || CardEngine.IsCardAnimated)
				return;
			
			// On a drag release the collider comes back, the drop target is asked for, and the
			// card returns to its deck layout unless CardDrag accepts the drop.
			if (IsDragging)
			{
				IsDragging = false;
				IsCollider = true;
				
				var dropTarget = ICardBehaviour.OnDragEnd(this);
				// Started before the drop result so that IsDragNow also clears when the drop is
				// accepted.
				StartCoroutine(CompleteDragRoutine());

				if (dropTarget != null && ICardBehaviour.CardDrag(this, dropTarget)) 
				{
					return;
				}
				
				Deck.UpdateCards();
			}
			else
			{
				// Frozen cards get no click, but the not-draggable click still fires if the card
				// has a deck.
				if(IsFrozen == false)
				{
					ICardBehaviour.OnDragEnd(this);
					ICardBehaviour.OnClick(this);
				}

				if (!_isTouchOnNotDragable || Deck == null) return;
				
				_isTouchOnNotDragable = false;
				ICardBehaviour.OnClickAtNotDragable(this);
			}
		}

		public void CancelDragAtWin()
		{
			// Clears the drag flags only; parent, collider and sorting stay as they are.
			IsDragable = false;
			IsDragging = false;
		}

		IEnumerator CompleteDragRoutine()
		{
			// IsDragNow stays true for 0.25 s after release when animations are on; otherwise it
			// clears during StartCoroutine.
			if(CardEngine.AnimationDisabled == false)
				yield return new WaitForSeconds(0.25f);
			IsDragNow = false;
		}
	}
}
