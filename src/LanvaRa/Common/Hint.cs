/*
 * Pairs a card with a world position; the constructor alone sets both.
 */
using UnityEngine;

namespace LanvaRa.Common
{
	public class Hint
	{
		public Hint(Card card, Vector3 position)
		{
			Card = card;
			Position = position;
		}

		public Card Card { get; private set; }
		public Vector3 Position { get; private set; }
	}
}
