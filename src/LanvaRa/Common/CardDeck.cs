/*
 * A card design asset, created from the Card Deck/New menu, that holds the face prefabs and the
 * sprite set behind them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	/// <summary>
	/// Deck of cards 
	/// </summary>
	[CreateAssetMenu(menuName = "Card Deck/New")]
	public class CardDeck : ScriptableObject
	{
		[SerializeField]
		private List<CardFace> _prefabs;
		[SerializeField]
		private CardSprites _sprites;

		public List<CardFace> Prefabs
			=> _prefabs;
		
		public CardSprites Sprites
			=> _sprites;
	}
}
