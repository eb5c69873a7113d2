/*
 * A serializable snapshot of a card's suit, rank, face-down state and id, built from values or
 * from a Card. Only IsFaceDown can change afterwards, which lets Card.CardModel refresh a cached
 * instance.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanvaRa.Common
{
	/// <summary>
	/// Data holder class.
	/// Represents card rank, suit, whether the card is face down or up.
	/// </summary>
	[Serializable]
	public class CardModel
	{
		[SerializeField]
		private CardSuit _suit;
		[SerializeField]
		private CardRank _rank;
		[SerializeField]
		private bool _isFaceDown;
		[SerializeField]
		private int _id;
		/// <summary>
		/// Leaves default suit and rank, face up and id 0.
		/// </summary>
		public CardModel() {}
		
		public CardModel(CardSuit suit, CardRank rank, bool isFaceDown, int id)
		{
			this._suit = suit;
			this._rank = rank;
			this._isFaceDown = isFaceDown;
			_id = id;
		}
		
		public CardModel(Card card)
		{
			this._suit = card.Suit;
			this._rank = card.Rank;
			this._isFaceDown = card.IsFaceDown;
			_id = card.CardId;
		}
		
		public CardSuit Suit => _suit;
		public CardRank Rank => _rank;
		public bool IsFaceDown
		{
			get 
				=> _isFaceDown;
			set 
				=> _isFaceDown = value;
		}
		public int Id => _id;
	}
}
