/*
 * Base for one sprite renderer on a card face. Prepare must run before Setup or SortingOrder,
 * since it caches the renderer and its editor sorting order, which each later order is added to,
 * e.g. base 2 plus card order 30 gives 32.
 */
using UnityEngine;

namespace LanvaRa.Common
{
	[RequireComponent(typeof(SpriteRenderer))]
	public abstract class CardView : MonoBehaviour
	{
		 protected CardSuit _suit;
		 protected CardRank _rank;
		 protected SpriteRenderer _spriteRenderer;

		 protected int _startSortingOrder;
		 
		 public int SortingOrder
		 {
			 set => _spriteRenderer.sortingOrder = _startSortingOrder + value;
		 }

		 public void SetActive(bool value)
		 {
			 gameObject.SetActive(value);
		 }

		 public void Prepare(CardSuit suit, CardRank rank)
		 {
			 _spriteRenderer = GetComponent<SpriteRenderer>();
			 _startSortingOrder = _spriteRenderer.sortingOrder;
			 _suit = suit;
			 _rank = rank;
		 }
		 
		 public abstract void Setup(CardSprites sprites);
	}
}
