using System;
using System.Collections.Generic;
using System.Linq;
using LanvaRa.Spider;
using Xunit;

namespace Game.Tests
{
	public class SpiderTests
	{
		private static readonly string[] RankNames = { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" };

		private static int Rank(string card) => Array.FindIndex(RankNames, card.EndsWith);

		private static string Suit(string card) => card.TrimStart('#').Substring(0, card.TrimStart('#').Length - RankNames[Rank(card)].Length);

		private static HostRun Dealt()
		{
			var run = new HostRun("spider");
			run.Do("click cancelButton", "wait 4");
			return run;
		}

		/// <summary>
		/// Plays on as a user would: a run that turns a card up or empties a pile first, then any run
		/// onto the card it follows; with none left, a row is dealt. False when stuck.
		/// </summary>
		private static bool PlayOn(HostRun run)
		{
			for (int step = 0; step < 500; step++)
			{
				if (run.Screen.Contains("[AlertWindow]"))
				{
					run.Do("click okButton", "wait 3");
				}

				Dictionary<string, string[]> board = run.Board;
				if (Enumerable.Range(0, 8).All(i => board["Foundation" + i].Length == 13))
				{
					return true;
				}

				string[][] piles = Enumerable.Range(0, 10).Select(i => board["Tableau" + i]).ToArray();
				string best = null;
				int bestPriority = 0;
				bool pending = false;
				for (int i = 0; i < piles.Length; i++)
				{
					string[] pile = piles[i];
					if (pile.Length == 0)
					{
						continue;
					}

					int s = pile.Length - 1;
					while (s > 0 && !pile[s - 1].StartsWith("#") && Rank(pile[s - 1]) == Rank(pile[s]) + 1 && Suit(pile[s - 1]) == Suit(pile[s]))
					{
						s--;
					}

					pending |= pile.Length - s >= 13;
					bool revealing = s > 0 && pile[s - 1].StartsWith("#");
					bool onTarget = piles.Any(p => p.Length > 0 && !p.Last().StartsWith("#") && Rank(p.Last()) == Rank(pile[s]) + 1);
					bool toEmpty = s > 0 && piles.Any(p => p.Length == 0);
					bool freesACard = s > 0 && !revealing && piles.Any(p => p.Length > 0 && !p.Last().StartsWith("#") && Rank(p.Last()) == Rank(pile[s - 1]) + 1);
					int priority = onTarget ? (revealing ? 3 : s == 0 ? 2 : 1) : toEmpty ? (revealing ? 3 : Rank(pile[s]) == 12 ? 2 : freesACard ? 1 : 0) : 0;
					if (priority > bestPriority)
					{
						best = $"tap Tableau{i}:{s}";
						bestPriority = priority;
					}
				}

				if (pending)
				{
					run.Do("wait 1");
					continue;
				}

				if (best == null)
				{
					int row = Enumerable.Range(0, 5).FirstOrDefault(k => board["ExtraDeal" + k].Length > 0, -1);
					if (row < 0)
					{
						// The last run may still be on its way home.
						run.Do("wait 8");
						return run.Screen.Contains("[WinWindow]");
					}

					best = "tap ExtraDeal" + row;
				}

				run.Do(best);
			}

			return false;
		}

		[Fact]
		public void Search()
		{
			using HostRun run = Dealt();
			for (int game = 0; game < 12; game++)
			{
				if (PlayOn(run))
				{
					System.IO.File.WriteAllText("/tmp/spider-order.txt", string.Concat(SpiderGameSettings.PreviousCardsOrder.Select(n => "A23456789TJQK"[n % 13])));
					return;
				}

				System.IO.File.AppendAllText("/tmp/spider-games.txt", run.Screen + "\n\n");
				run.Do("click Play", "click Deal.Random", "wait 4");
			}

			throw new Exception("no win");
		}
	}
}
