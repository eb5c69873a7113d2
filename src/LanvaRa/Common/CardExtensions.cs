/*
 * Rank rules for solitaire placement, plus factories that build DOTween tweens and sequences for a
 * card for callers to chain or play. Callback tweens set sorting order or visibility only when
 * their sequence reaches them, and MoveTween and JumpTween store the end point in Card.Position
 * before tweening.
 */
using DG.Tweening;
using UnityEngine;

namespace LanvaRa.Common
{
	public static class CardExtensions
	{
		/// <summary>
		/// Adjacents rule. Used to verify the valid placement of cards in a Solitaire game.
		/// </summary>
		/// <returns>Returns true if the ranks of both cards differ by exactly one. 
		/// An Ace is adjacent to a King.</returns>
		public static bool IsAdjacentTo(this CardRank thisCard, CardRank otherCard)
		{
			// Equal ranks are never adjacent, while Ace and King wrap around.
			if (thisCard == otherCard)
				return false;

			if ((thisCard == CardRank.Ace && otherCard == CardRank.King) || 
			    (thisCard == CardRank.King && otherCard == CardRank.Ace))
				return true;

			short thisRank = (short) thisCard;
			short otherRank = (short) otherCard;
			
			// Otherwise the raw enum values must differ by exactly one.
			return (thisRank == otherRank + 1) || (otherRank == thisRank + 1);
		}

		/// <summary>
		/// Matching rule. Used to verify if the rank values of two playing cards add up to 11.
		/// </summary>
		public static bool DoesMatches(this CardRank thisCard, CardRank otherCard)
		{
			// Uses raw enum values, so it depends on CardRank's numbering: values 4 and 7 match, 5
			// and 5 do not.
			return (short) thisCard + (short) otherCard == 11;
		}

		public static Tween SortingOrderTween(this Card thisCard, int sortingOrder)
		{
			var sequence = DOTween.Sequence();
			// Runs when the sequence reaches this point, not when the tween is built.
			sequence.AppendCallback(() => thisCard.SortingOrder = sortingOrder);
			return sequence;
		}

		public static Tween VisibilityTween(this Card thisCard, bool isVisible)
		{
			var sequence = DOTween.Sequence();
			sequence.AppendCallback(() => thisCard.IsVisible = isVisible);
			return sequence;
		}

		public static Tween MoveTween(this Card thisCard, Vector3 endPoint, float duration = 0.25f)
		{
			// Position holds the destination at once, while the card is still moving.
			thisCard.Position = endPoint;
			return thisCard.transform.DOLocalMove(endPoint, duration);
		}
		public static Tween JumpTween(this Card thisCard, Vector3 endPoint, float duration = 0.5f)
		{
			thisCard.Position = endPoint;
			return thisCard.transform.DOLocalJump(endPoint, 5, 1, duration);
		}
		
		public static Tween RotateTween(this Card thisCard, int loops, float duration = 0.5f)
		{
			// Each loop spins 360 degrees in duration / loops, e.g. 4 loops over 0.5 s take 0.125
			// s each.
			return thisCard.transform.DORotate(new Vector3(0, 0, 360), duration / loops, RotateMode.FastBeyond360).SetLoops(loops);
		}
		
		public static Tween ScaleTween(this Card thisCard, Vector3 endValue, float duration = 0.25f)
		{
			return thisCard.transform.DOScale(endValue, duration);
		}
		
		public static Tween PunchPositionTween(this Card thisCard, Vector3 punch, float duration = 0.5f)
		{
			return thisCard.transform.DOPunchPosition(punch, duration, 10);
		}

		public static Tween PunchRotationTween(this Card thisCard, Vector3 punch, float duration = 0.4f)
		{
			return thisCard.transform.DOPunchRotation(punch, duration, 10, 1);
		}

		public static Tween PunchScaleTween(this Card thisCard, Vector3 punch, float duration = 0.2f)
		{
			return thisCard.transform.DOPunchScale(punch, duration, 10, 0);
		}

		public static Sequence FaceDownTween(this Card thisCard, bool faceDown, float duration = 0.25f)
		{
			// Returns null when the card already shows that side, so callers must check before
			// appending.
			if (thisCard.IsFaceDown == faceDown)
				return null;
			
			var sequence = DOTween.Sequence();
			sequence.Append(thisCard.transform.DORotate(new Vector3(0, 90, 0), duration / 2));
			sequence.Append(thisCard.transform.DORotate(new Vector3(0, faceDown ? 180 : 0, 0), duration / 2));
			// The side swaps halfway, when the card is edge-on; SetSide(bool) also kills any
			// Card.Rotate flip and resets the basis rotation.
			sequence.InsertCallback(duration / 2, () => thisCard.SetSide(faceDown));

			return sequence;
		}
		
		public static Tween PathTween(this Card thisCard, Vector3[] waypoints, float duration)
		{
			// Follows a closed Catmull-Rom path at constant speed, twice.
			return thisCard.transform.DOLocalPath(waypoints, duration, PathType.CatmullRom)
				.SetEase(Ease.Linear)
				.SetLoops(2)
				.SetOptions(true);
		}
	}
}
