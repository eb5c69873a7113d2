using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanvaRa.Common;
using LanvaRa.Spider;
using Xunit;

namespace Game.Tests
{
	public class SpiderTests
	{
		private static readonly string[] RankNames = { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" };

		/// <summary>A one-suit deal that the plain play of <see cref="PlayOn"/> wins, by rank from the bottom of the dealer.</summary>
		private const string WinningDeal = "TT8443QK48A997JK2765Q23A964A7Q89529A2A677AT58J6A265Q9AJQ874986T76TJJK6K37KTQ4K5K9328Q355834J33Q24KJ5T2TJ";

		private static int Rank(string card) => Array.FindIndex(RankNames, card.EndsWith);

		private static string Suit(string card) => card.TrimStart('#').Substring(0, card.TrimStart('#').Length - RankNames[Rank(card)].Length);

		/// <summary>A card number: Hearts 0, Diamonds 1, Clubs 2, Spades 3; Ace 1 to King 13.</summary>
		private static int Card(int suit, int face) => suit * 13 + face - 1;

		/// <summary>A first run that skips the rules and plays the random one-suit deal.</summary>
		private static HostRun Dealt()
		{
			var run = new HostRun("spider");
			run.Do("click cancelButton", "wait 4");
			return run;
		}

		/// <summary>Deals again the order given, as the saved order of the last deal.</summary>
		private static void Restart(HostRun run, List<int> order)
		{
			SpiderGameSettings.PreviousCardsOrder = order;
			run.Do("click Play", "click Deal.Restart", "wait 4");
		}

		/// <summary>
		/// A deal order with the given cards at a pile and depth (0 the bottom); the rest of the two
		/// decks fill the other places.
		/// </summary>
		private static List<int> Order(params (int pile, int level, int card)[] cards)
		{
			var rest = Enumerable.Range(0, 104).Select(i => i % 52).ToList();
			var order = Enumerable.Repeat(-1, 104).ToList();
			foreach ((int pile, int level, int card) in cards)
			{
				order[103 - pile - 10 * level] = card;
				rest.Remove(card);
			}

			var others = new Queue<int>(rest);
			return order.Select(c => c >= 0 ? c : others.Dequeue()).ToList();
		}

		private static string[][] Tableau(HostRun run)
		{
			Dictionary<string, string[]> board = run.Board;
			return Enumerable.Range(0, 10).Select(i => board["Tableau" + i]).ToArray();
		}

		/// <summary>The dealt cards counted by suit.</summary>
		private static string Suits(HostRun run) => string.Join(" ", run.Board.Where(p => p.Key.StartsWith("Tableau") || p.Key.StartsWith("ExtraDeal"))
			.SelectMany(p => p.Value).GroupBy(Suit).OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Count()));

		private static string Label(HostRun run, string name) => run.Screen.Split('\n').First(l => l.Contains(name + "/value")).Split(": ")[1].Trim();

		private static float X(HostRun run, string pile) =>
			float.Parse(run.Screen.Split('\n').First(l => l.Trim().StartsWith(pile + " (")).Split('(', ',')[1], CultureInfo.InvariantCulture);

		/// <summary>
		/// Plays on as a user would: a run that turns a card up or empties a pile first, then any run
		/// onto the card it follows, and yes to autocomplete; with no move left, a row is dealt.
		/// True once the win window shows.
		/// </summary>
		private static bool PlayOn(HostRun run, out bool autocompleted)
		{
			autocompleted = false;
			for (int step = 0; step < 500; step++)
			{
				if (run.Screen.Contains("Finish the game automatically?"))
				{
					autocompleted = true;
					run.Do("click okButton", "wait 3");
				}

				string[][] piles = Tableau(run);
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
					Dictionary<string, string[]> board = run.Board;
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
		public void FirstLaunchOffersTheRulesThenDealsTenPilesAndFiveRows()
		{
			using var run = new HostRun("spider");
			Assert.Contains("Would you like to read the rules first?", run.Screen);

			run.Do("click okButton");
			Assert.Contains("Build runs down from King to Ace.", run.Screen);
			run.Do("click Scoring");
			Assert.Contains("Turning a card up scores 10", run.Screen);
			run.Do("click Done", "wait 4");

			string[][] piles = Tableau(run);
			Assert.Equal(new[] { 6, 6, 6, 6, 5, 5, 5, 5, 5, 5 }, piles.Select(p => p.Length));
			Assert.All(piles, p => Assert.Equal(p.Select((c, i) => i < p.Length - 1), p.Select(c => c.StartsWith("#"))));
			Assert.All(Enumerable.Range(0, 5), k => Assert.Equal(10, run.Board["ExtraDeal" + k].Count(c => c.StartsWith("#"))));
			Assert.All(piles.SelectMany(p => p), c => Assert.Equal("Spades", Suit(c)));

			run.Do("click Play", "click Deal.Restart", "wait 4");
			Assert.Equal(piles, Tableau(run));

			// Rules first left with the back key deal no new game at a later Done.
			GameSettings.IsFirstLoad = true;
			run.Do("quit");
			run.Start("spider");
			run.Do("click okButton", "back", "click Play", "click Deal.Random", "wait 4");
			piles = Tableau(run);
			run.Do("click Settings", "click Rules", "click Done", "wait 4");
			Assert.Equal(piles, Tableau(run));
		}

		[Fact]
		public void PlaysAWholeOneSuitGameToTheWinWindow()
		{
			using HostRun run = Dealt();
			Restart(run, WinningDeal.Select(c => "A23456789TJQK".IndexOf(c)).ToList());

			Assert.True(PlayOn(run, out bool autocompleted));
			Assert.True(autocompleted);
			Assert.Contains("WinWindow/suitsMode: One suit", run.Screen);
			Assert.Contains("congratulations: Congratulations!", run.Screen);
			string moves = Label(run, "moves");
			Assert.Contains("currentMovesLabel: " + moves, run.Screen);

			// The random deal restarted unfinished counts as a loss; the win has its moves.
			run.Do("click Done", "click Settings", "click Statistics");
			Assert.Contains("TotalWins/suitOneValue: 1", run.Screen);
			Assert.Contains("TotalLosses/suitOneValue: 1", run.Screen);
			Assert.Contains("AverageMoves/suitOneValue: " + moves, run.Screen);
		}

		[Fact]
		public void TwoAndFourSuitsDealAndPlayByTheirRules()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle suitModeTwoToggle on", "click Done", "click Play", "click Deal.Random", "wait 4");
			Assert.Equal("Hearts:52 Spades:52", Suits(run));

			// Four suits: 5♥ and 6♥, 6♠ and 7♣, 7♦; Kings elsewhere on top and beneath the cards moved.
			run.Do("click Settings", "toggle suitModeFourToggle on", "click Done");
			Restart(run, Order((0, 5, Card(0, 13)), (1, 5, Card(1, 13)), (2, 5, Card(2, 13)), (3, 5, Card(3, 13)), (8, 4, Card(0, 13)),
				(4, 4, Card(0, 5)), (4, 3, Card(1, 13)), (5, 4, Card(3, 6)), (5, 3, Card(2, 13)), (6, 4, Card(2, 7)),
				(7, 4, Card(0, 6)), (7, 3, Card(3, 13)), (9, 4, Card(1, 7))));
			Assert.Equal("Clubs:26 Diamonds:26 Hearts:26 Spades:26", Suits(run));

			run.Do("click Hint");
			Assert.Contains("hintLabel: Hint 1 of ", run.Screen);
			Assert.Contains("HintHighlight at", run.Screen);

			// A card goes on its own suit first, else on any suit one rank higher.
			run.Do("tap Tableau4:-1", "drag Tableau5:-1 Tableau6:-1");
			string[][] piles = Tableau(run);
			Assert.Equal(new[] { "HeartsSix", "HeartsFive" }, piles[7].TakeLast(2));
			Assert.Equal(new[] { "ClubsSeven", "SpadesSix" }, piles[6].TakeLast(2));
			Assert.Equal(new[] { "DiamondsKing", "ClubsKing" }, new[] { piles[4].Last(), piles[5].Last() });

			// Cards of mixed suits stay; a run of one suit moves as one, and comes back on undo.
			run.Do("drag Tableau6:-2 Tableau9:-1", "tap Tableau7:-2");
			piles = Tableau(run);
			Assert.Equal(new[] { "ClubsSeven", "SpadesSix" }, piles[6].TakeLast(2));
			Assert.Equal(new[] { "DiamondsSeven", "HeartsSix", "HeartsFive" }, piles[9].TakeLast(3));
			Assert.Equal("SpadesKing", piles[7].Last());
			run.Do("click Undo", "wait 1");
			Assert.Equal(new[] { "#SpadesKing", "HeartsSix", "HeartsFive" }, Tableau(run)[7].TakeLast(3));
		}

		[Fact]
		public void RowsDealAndUndoAsTheRulesAllow()
		{
			using HostRun run = Dealt();
			string[][] before = Tableau(run);
			run.Do("tap ExtraDeal0");
			string[][] dealt = Tableau(run);
			Assert.Empty(run.Board["ExtraDeal0"]);
			Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(before[i].Append(dealt[i].Last()), dealt[i]));
			Assert.DoesNotContain(dealt, p => p.Last().StartsWith("#"));

			run.Do("click Undo", "wait 1");
			Assert.Equal(before, Tableau(run));
			Assert.Equal(10, run.Board["ExtraDeal0"].Length);
			run.Do("click Redo", "wait 1");
			Assert.Equal(dealt, Tableau(run));

			// Restricted: a move that turned a card up stays, and no row goes onto an empty pile.
			run.Do("click Settings", "toggle unrestrictedUndoToggle off", "toggle unrestrictedDealToggle off", "click Done");
			Restart(run, Order((0, 5, Card(0, 13)), (1, 5, Card(1, 13)), (2, 5, Card(2, 13)), (3, 5, Card(3, 13)),
				(4, 4, Card(1, 2)), (5, 4, Card(1, 3)), (6, 4, Card(1, 4)), (7, 4, Card(1, 5)), (8, 4, Card(1, 6)),
				(9, 0, Card(2, 5)), (9, 1, Card(2, 4)), (9, 2, Card(2, 3)), (9, 3, Card(2, 2)), (9, 4, Card(2, 1))));
			run.Do("tap Tableau9:-1", "tap Tableau9:-1", "tap Tableau9:-1", "tap Tableau9:-1", "tap Tableau9:-1");
			Assert.Empty(run.Board["Tableau9"]);
			Assert.Equal("40", Label(run, "score"));

			run.Do("click Undo", "wait 1");
			Assert.Equal(new[] { "SpadesFive" }, run.Board["Tableau9"]);
			Assert.Equal("35", Label(run, "score"));
			run.Do("click Undo", "wait 1");
			Assert.Equal(new[] { "SpadesFive" }, run.Board["Tableau9"]);

			run.Do("click Redo", "wait 1", "tap ExtraDeal0");
			Assert.Empty(run.Board["Tableau9"]);
			Assert.Equal(10, run.Board["ExtraDeal0"].Length);
			Assert.Contains("hintLabel: Fill every column before dealing", run.Screen);
		}

		[Fact]
		public void AFinishedRunGoesHomeAndComesBackOnUndo()
		{
			using HostRun run = Dealt();
			run.Do("quit");
			// A saved game: King down to Two on the first pile, the Ace on the second, the other
			// cards face down under one on the other piles.
			CardModelsList pile(IEnumerable<int> ids) => new CardModelsList(ids.Select((id, i) => new CardModel(CardSuit.Spades, (CardRank)(id % 13), i < ids.Count() - 1 && id > 12, id)).ToList());
			var empty = new CardModelsList(new List<CardModel>());
			var tableau = new[] { pile(Enumerable.Range(1, 12).Reverse()), pile(new[] { 0 }) }.Concat(Enumerable.Range(0, 8).Select(p => pile(Enumerable.Range(13, 91).Where(id => id % 8 == p)))).ToList();
			GameSettings.GameCardsState = UnityEngine.JsonUtility.ToJson(new GameCardsState(Enumerable.Repeat(empty, 8).ToList(), tableau, empty,
				Enumerable.Repeat(empty, 5).ToList(), new Move[0], 60, 500, 40, SuitCountMode.OneSuit, true, true));
			run.Start("spider");

			run.Do("tap Tableau1:-1", "wait 2");
			Assert.Empty(run.Board["Tableau0"]);
			Assert.Equal(13, run.Board["Foundation0"].Length);
			Assert.Equal("630", Label(run, "score"));

			run.Do("click Undo", "wait 1");
			Assert.Equal(RankNames.Reverse().Select(r => "Spades" + r), run.Board["Tableau0"]);
			Assert.Empty(run.Board["Foundation0"]);
			Assert.Equal("495", Label(run, "score"));

			run.Do("click Redo", "wait 2");
			Assert.Equal(13, run.Board["Foundation0"].Length);
			Assert.Equal("625", Label(run, "score"));
		}

		[Fact]
		public void HintComesByItselfWhileAutoHintsAreOn()
		{
			using HostRun run = Dealt();
			// Kings and Aces on top: no move, so the hint points at the next row.
			Restart(run, Order((0, 5, Card(0, 13)), (1, 5, Card(1, 13)), (2, 5, Card(2, 13)), (3, 5, Card(3, 13)), (4, 4, Card(0, 13)),
				(5, 4, Card(1, 13)), (6, 4, Card(2, 13)), (7, 4, Card(3, 13)), (8, 4, Card(0, 1)), (9, 4, Card(1, 1))));
			run.Do("tap", "wait 14.5");
			Assert.Contains("hintLabel: Deal a new row", run.Screen);

			run.Do("click Settings", "toggle autoHintsToggle off", "click Done", "tap", "wait 14.5");
			Assert.DoesNotContain("hintLabel:", run.Screen);
		}

		[Fact]
		public void ResumesTheGameInProgressInItsSuitMode()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle suitModeTwoToggle on", "click Done", "click Play", "click Deal.Random", "wait 4", "tap ExtraDeal0");
			string before = string.Join("\n", run.Board.Select(p => p.Key + ": " + string.Join(" ", p.Value)));

			run.Do("quit");
			run.Start("spider");
			Assert.Equal(before, string.Join("\n", run.Board.Select(p => p.Key + ": " + string.Join(" ", p.Value))));
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
			Assert.Equal("1", Label(run, "moves"));

			// Leaving the resumed game counts as a two-suit loss.
			run.Do("click Play", "click Deal.Random", "wait 4", "click Settings", "click Statistics");
			Assert.Contains("TotalLosses/suitTwoValue: 1", run.Screen);
		}

		[Fact]
		public void LayoutFollowsTheHandTheScreenAndTheAnimationSetting()
		{
			using HostRun run = Dealt();
			Assert.True(X(run, "ExtraDeal0") > 0 && X(run, "Foundation0") < 0);

			run.Do("click Settings", "toggle leftHandedToggle on", "click Done");
			Assert.True(X(run, "ExtraDeal0") < 0 && X(run, "Foundation0") > 0);
			Assert.Contains("MoreGames, Redo, Undo, Hint, Play, RemoveAds, Settings, Hide", run.Screen);
			run.Do("quit");
			run.Start("spider");
			Assert.True(X(run, "ExtraDeal0") < 0);

			float portrait = X(run, "Tableau0");
			run.Do("click Settings", "click OrientationTypeChange.Landscape", "click Done");
			Assert.Contains("screen 1920x1080", run.Screen);
			Assert.NotEqual(portrait, X(run, "Tableau0"));

			// Without animations a deal is laid at once.
			run.Do("click Settings", "toggle animationToggle off", "click Done", "click Play", "click Deal.Random");
			Assert.Equal(54, Tableau(run).Sum(p => p.Length));
		}

		[Fact]
		public void SettingsPickersStatisticsAndBack()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "click CardFace", "pick 2", "click Done", "click BackgroundChange", "pick 2", "click Done");
			Assert.Contains("cards: face Face_2", run.Screen);
			Assert.Contains("background: Background_2", run.Screen);
			Assert.Contains("SettingsWindow/cardFaceIcon: image Face_2", run.Screen);

			run.Do("click Done", "click Play", "click Deal.Random", "wait 4", "click Settings", "click Statistics");
			Assert.Contains("TotalLosses/suitOneValue: 1", run.Screen);
			run.Do("click SuitCountModeChange.TwoSuit");
			Assert.Contains("TotalLosses/suitTwoValue: 0", run.Screen);
			run.Do("click Reset", "click okButton", "click SuitCountModeChange.OneSuit");
			Assert.Contains("TotalLosses/suitOneValue: 0", run.Screen);

			run.Do("click Done", "click Done", "back");
			Assert.Contains("Do you want to quit the game?", run.Screen);
			run.Do("click cancelButton");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
		}
	}
}
