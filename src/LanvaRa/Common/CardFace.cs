/*
 * Holds the sprite views of one card face and an optional overlay, which Card parents under its
 * basis and toggles to show dimming. Setup must run first: it caches the overlay renderer and
 * passes suit, rank and sprites to each view, after which the SortingOrder setter re-layers every
 * view with the overlay offset by OverlaySortingOrder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	public class CardFace : MonoBehaviour
	{
		[SerializeField]
		private List<CardView> _views;

		[SerializeField] 
		private GameObject _overlay;
		private SpriteRenderer _overlaySR;

		public GameObject Overlay { 
			get => _overlay;
			set => _overlay = value;  
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}

		public Transform Parent
		{
			get 
				=> transform.parent;
			set 
				=> transform.parent = value;
		}

		public Vector3 LocalPosition
		{
			get 
				=> transform.localPosition;
			set 
				=> transform.localPosition = value;
		}
		
		public Quaternion LocalRotation
		{
			get 
				=> transform.localRotation;
			set 
				=> transform.localRotation = value;
		}

		public int SortingOrder
		{
			set
			{
				var count = _views.Count;
				for (var i = 0; i < count; i++)
				{
					_views[i].SortingOrder = value;
				}
				// The overlay renderer is known only after Setup; before that the overlay's order
				// is left alone.
				if (_overlaySR != null)
				{
					_overlaySR.sortingOrder = value + Constants.Solitaire.OverlaySortingOrder;
				}
			}
		}

		public void Setup(CardSuit suit, CardRank rank, CardSprites sprites, int sortingOrder)
		{
			if (_overlay != null)
			{
				_overlaySR = _overlay.GetComponent<SpriteRenderer>();
				_overlaySR.sortingOrder = sortingOrder + Constants.Solitaire.OverlaySortingOrder;
			}

			var count = _views.Count;
			for (var i = 0; i < count; i++)
			{
				var view = _views[i];
				view.Prepare(suit, rank);
				view.Setup(sprites);
				view.SortingOrder = sortingOrder;
			}
		}
	}
}
