/*
 * Equal moves match on deck models, indexes, type and Cards; Cards is compared by reference, and
 * IsOnFaceDownCard is ignored. Contains scans linearly with this test.
 */
using System.Collections.Generic;

namespace LanvaRa.Common
{
	public class MoveComparer
	{
		public MoveComparer()
		{
		}

		public static bool Equals(Move x, Move y)
		{
			return (x.SourceDeck == y.SourceDeck
				&& x.TargetDeck == y.TargetDeck
				&& x.CardIndex == y.CardIndex
				&& x.Type == y.Type
				&& x.OldIndex == y.OldIndex
				&& x.Cards == y.Cards
			);
		}

		public static bool Contains(IEnumerable<Move> moves, Move move)
		{
			foreach (Move curMove in moves)
			{
				if (MoveComparer.Equals(curMove, move))
				{
					return true;
				}
			}

			return false;
		}
	}
}
