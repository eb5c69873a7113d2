using System;
using System.Collections.Generic;
using System.Linq;
using LanvaRa.Common;
using LanvaRa.FreeCell;
using Xunit;

namespace Game.Tests
{
	public class FreeCellTests
	{
		private static readonly string[] Suits = { "Hearts", "Diamonds", "Clubs", "Spades" };
		private static readonly string[] Ranks = { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" };
		private static readonly string[] Deck = Suits.SelectMany(s => Ranks.Select(r => s + r)).ToArray();

		/// <summary>A first run: the tutorial closed with "let's play", then its random deal.</summary>
		private static HostRun Dealt()
		{
			var run = new HostRun("freecell");
			run.Do("click LetsPlay", "wait 3");
			return run;
		}

		/// <summary>
		/// Restarts on the deal whose piles end with the cards given (each from the bottom); the
		/// other cards fill the piles under them, Kings first. The order is the stored previous deal.
		/// </summary>
		private static void Restart(HostRun run, params string[] tops)
		{
			var rest = new Queue<string>(Deck.Except(tops.SelectMany(t => t.Split(' '))).OrderByDescending(c => Array.FindIndex(Ranks, c.EndsWith)));
			List<string>[] piles = tops.Select(t => t.Split(' ').ToList()).ToArray();
			for (int i = 0; i < 8; i++)
			{
				while (piles[i].Count < (i < 4 ? 7 : 6))
				{
					piles[i].Insert(0, rest.Dequeue());
				}
			}

			// The deal takes the last card of the order first, to pile 0, then pile 1, row by row.
			var order = Enumerable.Range(0, 52).Select(k => Array.IndexOf(Deck, piles[(51 - k) % 8][(51 - k) / 8])).ToList();
			SettingsResolver.SetSetting(FreeCellConstants.Settings.PreviousCardsOrder, order);
			run.Do("click Restart", "wait 3");
		}

		/// <summary>Each pile in descending order, the Aces and Twos on top.</summary>
		private static void RestartSorted(HostRun run)
		{
			string[] byRank = Deck.OrderByDescending(c => Array.FindIndex(Ranks, c.EndsWith)).ToArray();
			Restart(run, Enumerable.Range(0, 8).Select(p => string.Join(" ", byRank.Where((c, j) => j % 8 == p))).ToArray());
		}

		private static string Value(HostRun run, string name) => run.Screen.Split('\n').First(l => l.Contains(name + "/value")).Split(": ")[1].Trim();

		private static string Pile(HostRun run, string pile) => string.Join(" ", run.Board[pile]);

		[Fact]
		public void FirstLaunchShowsTheTutorialThenDealsARandomGameThatRestartKeeps()
		{
			using var run = new HostRun("freecell");
			Assert.Contains("[TutorialWindow]", run.Screen);
			Assert.Contains("controls: LetsPlay", run.Screen);

			run.Do("click LetsPlay", "wait 3");
			Dictionary<string, string[]> board = run.Board;
			Assert.Equal(new[] { 7, 7, 7, 7, 6, 6, 6, 6 }, Enumerable.Range(0, 8).Select(i => board["Tableau" + i].Length));
			Assert.Equal(52, board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value).Distinct().Count(c => !c.StartsWith("#")));

			run.Do("click Restart", "wait 3");
			Assert.Equal(board["Tableau0"], run.Board["Tableau0"]);
			run.Do("click Play", "click Deal.Restart", "wait 3");
			Assert.Equal(board["Tableau0"], run.Board["Tableau0"]);
			run.Do("click Play", "click Deal.Random", "wait 3");
			Assert.NotEqual(board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value), run.Board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value));
			run.Do("click NewGame", "wait 3");
			Assert.DoesNotContain("[TutorialWindow]", run.Screen);
		}

		[Fact]
		public void TapsAndDragsFollowTheRulesAndLongRunsNeedFreeSpace()
		{
			using HostRun run = Dealt();
			Restart(run, "HeartsTwo HeartsAce", "SpadesNine", "ClubsFive HeartsTen", "DiamondsEight", "SpadesQueen ClubsKing", "ClubsJack", "DiamondsKing", "HeartsKing");

			// Undo takes back the foundation points and costs the penalty; redo gives the points again.
			run.Do("tap HeartsAce", "tap HeartsTwo", "click Undo");
			Assert.EndsWith("HeartsTwo", Pile(run, "Tableau0"));
			Assert.Equal("5", Value(run, "score"));
			run.Do("click Redo", "tap SpadesNine", "drag DiamondsEight SpadesNine", "drag ClubsKing DiamondsEight");
			Assert.Equal("HeartsAce HeartsTwo", Pile(run, "Foundation0"));
			Assert.EndsWith("ClubsFive HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau2"));
			Assert.EndsWith("SpadesQueen ClubsKing", Pile(run, "Tableau4"));
			Assert.Equal("15", Value(run, "score"));

			// Kings go to the free cells; with one left a run of three is too long.
			run.Do("tap ClubsKing", "tap DiamondsKing", "tap HeartsKing", "tap HeartsTen");
			Assert.Equal(new[] { "ClubsKing", "DiamondsKing", "HeartsKing", "" }, Enumerable.Range(0, 4).Select(i => Pile(run, "Free" + i)));
			Assert.Contains("ONLY 2 CARDS CAN MOVE WITH 1 FREE CELLS AND 0 EMPTY COLUMNS", run.Screen);
			Assert.EndsWith("HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau2"));

			// With a cell freed the run moves, and undo and redo take it back and forth.
			run.Do("click Undo", "tap HeartsTen");
			Assert.Equal("", Pile(run, "Free2"));
			Assert.EndsWith("ClubsJack HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau5"));
			run.Do("click Undo");
			Assert.EndsWith("ClubsFive HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau2"));
			run.Do("click Redo");
			Assert.EndsWith("ClubsJack HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau5"));
			Assert.Equal("5", Value(run, "score"));
			Assert.Equal("13", Value(run, "moves"));
		}
	}
}
