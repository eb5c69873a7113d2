/*
 * Serializable pair of a deck type and index; the Deck-based constructor copies both values once,
 * so the model does not follow later changes to the deck.
 */
using System;
using UnityEngine;

namespace LanvaRa.Common
{
	[Serializable]
	public class DeckModel
	{
		[SerializeField] private DeckType _type;
		[SerializeField] private int _index;

		public DeckModel()
		{
		}

		public DeckModel(DeckType type, int index)
		{
			_type = type;
			_index = index;
		}

		public DeckModel(Deck deck)
		{
			_type = deck.Type;
			_index = deck.Index;
		}

		public DeckType Type
		{
			get { return _type; }
		}

		public int Index
		{
			get { return _index; }
		}
	}
}
