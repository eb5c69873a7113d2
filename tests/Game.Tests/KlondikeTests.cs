using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	public class KlondikeTests
	{
		private static readonly string[] Suits = { "Hearts", "Diamonds", "Clubs", "Spades" };
		private static readonly string[] Ranks = { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" };

		/// <summary>A first run that skips the rules and plays the random deal.</summary>
		private static HostRun Dealt()
		{
			var run = new HostRun("klondike");
			run.Do("click cancelButton", "wait 3");
			return run;
		}

		private static string Label(HostRun run, string name) => run.Screen.Split('\n').First(l => l.Contains(name + "/value")).Split(": ")[1].Trim();

		private static string Pile(HostRun run, string pile) => string.Join(" ", run.Board[pile]);

		/// <summary>The cards of a suit from the Ace up.</summary>
		private static string Up(string suit, int count) => string.Join(" ", Ranks.Take(count).Select(r => suit + r));

		private static JObject Model(string card)
		{
			string name = card.TrimStart('#');
			int suit = Array.FindIndex(Suits, name.StartsWith);
			int rank = Array.IndexOf(Ranks, name.Substring(Suits[suit].Length));
			return new JObject { ["_suit"] = suit, ["_rank"] = rank, ["_isFaceDown"] = card.StartsWith("#"), ["_id"] = suit * 13 + rank };
		}

		private static JObject Models(string cards) => new JObject { ["_cardModelList"] = new JArray(cards.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Model)) };

		/// <summary>
		/// The game in progress laid out as given (# marks a face-down card) and resumed by the
		/// program; the cards not named lie face down in the stock.
		/// </summary>
		private static HostRun Saved(string[] tableau, string[] foundations = null, string waste = "", int score = 100)
		{
			HostRun run = Dealt();
			run.Do("quit");
			string file = Path.Combine(run.Data, "SaveFile.es3");
			JObject save = JObject.Parse(File.ReadAllText(file));
			JObject state = JObject.Parse((string)save["GameCardsState"]["value"]);
			foundations = foundations ?? new string[4];
			state["_tableauModels"] = new JArray(Enumerable.Range(0, 7).Select(i => Models(i < tableau.Length ? tableau[i] : string.Empty)));
			state["_foundationModels"] = new JArray(foundations.Select(f => Models(f ?? string.Empty)));
			state["_extraDealModels"] = Models(waste);
			string named = string.Join(" ", tableau.Concat(foundations).Append(waste));
			state["_dealerModels"] = Models(string.Join(" ", Suits.SelectMany(s => Ranks.Select(r => s + r)).Where(c => !named.Split(' ').Any(n => n.TrimStart('#') == c)).Select(c => "#" + c)));
			state["_undoHistory"] = new JArray();
			state["_score"] = score;
			save["GameCardsState"]["value"] = state.ToString(Newtonsoft.Json.Formatting.None);
			File.WriteAllText(file, save.ToString());
			run.Start("klondike");
			return run;
		}

		/// <summary>Every card home but the Jacks, Queens and Kings; the last face-down card lies under the Jack of Hearts.</summary>
		private static HostRun OneMoveFromAllFaceUp()
		{
			return Saved(new[] { "#HeartsKing HeartsJack", "SpadesKing HeartsQueen", "DiamondsKing SpadesQueen DiamondsJack", "ClubsKing DiamondsQueen ClubsJack", "ClubsQueen", "SpadesJack" },
				Suits.Select(s => Up(s, 10)).ToArray());
		}

		[Fact]
		public void FirstLaunchOffersTheRulesThenDealsSevenPilesAndTheStock()
		{
			using var run = new HostRun("klondike");
			Assert.Contains("Would you like to read the rules first?", run.Screen);

			run.Do("click okButton");
			Assert.Contains("[RulesWindow]", run.Screen);
			run.Do("click Done", "wait 3");

			Dictionary<string, string[]> board = run.Board;
			for (int i = 0; i < 7; i++)
			{
				string[] pile = board["Tableau" + i];
				Assert.Equal(i + 1, pile.Length);
				Assert.Equal(i, pile.Count(c => c.StartsWith("#")));
				Assert.False(pile.Last().StartsWith("#"));
			}

			Assert.Equal(24, board["Stock"].Count(c => c.StartsWith("#")));
			Assert.Empty(board["Waste"]);
		}

		[Fact]
		public void RestartDealsTheSameOrderAndLeavingAGameCountsAsALoss()
		{
			using HostRun run = Dealt();
			string[] tableau = Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray();

			run.Do("click Play", "click Deal.Restart", "wait 3");
			Assert.Equal(tableau, Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray());

			run.Do("click Play", "click Deal.Random", "wait 3");
			Assert.NotEqual(tableau, Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray());
			run.Do("click Settings", "click Statistics", "wait 1");
			Assert.Contains("GamesLost/drawOneValue: 2", run.Screen);
			Assert.Contains("TotalGamesPlayed/drawOneValue: 2", run.Screen);
		}

		[Fact]
		public void DrawThreeInVegasStartsBelowZeroAndAllowsThreePassesThroughTheStock()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle drawThreeToggle on", "toggle vegasModeToggle on", "click Done", "click Play", "click Deal.Random", "wait 3");
			Assert.Equal("-52", Label(run, "score"));

			run.Do("tap Stock");
			Assert.Equal(3, run.Board["Waste"].Length);
			Assert.Equal(21, run.Board["Stock"].Length);
			for (int pass = 0; pass < 3; pass++)
			{
				foreach (string c in Enumerable.Repeat("tap Stock", pass == 0 ? 7 : 9)) { run.Do(c); File.AppendAllText("/tmp/kdbg3.txt", Pile(run, "Stock") + " | " + Pile(run, "Waste") + "\n"); }
				Assert.Equal(24, run.Board["Waste"].Length);
			}

			run.Do("tap Stock");
			run.Do("wait 1");
			Assert.Empty(run.Board["Stock"]);
			Assert.Equal("Cross", RecycleSign());
		}

		private static string RecycleSign()
		{
			var stock = UnityEngine.Object.FindObjectOfType<LanvaRa.Common.KlondikeDealerDeck>();
			return Host.SceneKit.Get<UnityEngine.SpriteRenderer>(stock, "_recycleSign").sprite.name;
		}

		[Fact]
		public void AnEmptyStockTurnsTheWasteOverForItsPenaltyAndUndoGivesItBack()
		{
			string waste = string.Join(" ", Suits.Take(2).SelectMany(s => Ranks.Take(12).Select(r => s + r)));
			using HostRun run = Saved(new[] { "HeartsKing", "DiamondsKing" }, null, waste, 500);
			Assert.Equal("Recycle", RecycleSign());

			File.WriteAllText("/tmp/kdbg1.txt", run.Screen);
			run.Do("tap Stock", "wait 1");
			File.AppendAllText("/tmp/kdbg1.txt", run.Screen + string.Join("\n", UnityEngine.Debug.Exceptions));
			Assert.Empty(run.Board["Waste"]);
			Assert.Equal(waste.Split(' ').Reverse().Select(c => "#" + c), run.Board["Stock"].Skip(26));
			Assert.Equal("400", Label(run, "score"));

			run.Do("click Undo", "wait 1");
			Assert.Equal(waste.Split(' '), run.Board["Waste"]);
			Assert.Equal("498", Label(run, "score"));
		}

		[Fact]
		public void TapsAndDragsFollowTheRulesScoreAndTurnUpTheCardBelow()
		{
			using HostRun run = Saved(new[] { "#SpadesTwo HeartsAce", "ClubsEight", "HeartsNine", "#HeartsTwo SpadesKing", "DiamondsEight" }, null, "DiamondsSeven");

			run.Do("tap HeartsAce");
			Assert.Equal("HeartsAce", Pile(run, "Foundation0"));
			Assert.Equal("SpadesTwo", Pile(run, "Tableau0"));
			Assert.Equal("115", Label(run, "score"));

			run.Do("drag DiamondsEight HeartsNine");
			Assert.Equal("HeartsNine", Pile(run, "Tableau2"));
			run.Do("drag ClubsEight HeartsNine", "tap SpadesKing", "tap DiamondsSeven");
			Assert.Equal("HeartsNine ClubsEight DiamondsSeven", Pile(run, "Tableau2"));
			Assert.Equal("SpadesKing", Pile(run, "Tableau1"));
			Assert.Equal("HeartsTwo", Pile(run, "Tableau3"));
			Assert.Equal("125", Label(run, "score"));
			Assert.Equal("4", Label(run, "moves"));
		}

		[Fact]
		public void UndoPutsAMoveBackWithTheCardBelowFaceDownAndRedoPlaysItAgain()
		{
			using HostRun run = Saved(new[] { "#SpadesTwo HeartsAce", "#ClubsTwo DiamondsFive", "SpadesSix" });
			run.Do("drag DiamondsFive SpadesSix", "tap HeartsAce");
			Assert.Equal("120", Label(run, "score"));

			run.Do("click Undo", "click Undo", "wait 1");
			Assert.Equal("#SpadesTwo HeartsAce", Pile(run, "Tableau0"));
			Assert.Equal("#ClubsTwo DiamondsFive", Pile(run, "Tableau1"));
			Assert.Equal("96", Label(run, "score"));

			run.Do("click Redo");
			Assert.Equal("ClubsTwo", Pile(run, "Tableau1"));
			Assert.Equal("SpadesSix DiamondsFive", Pile(run, "Tableau2"));
			Assert.Equal("101", Label(run, "score"));
		}

		[Fact]
		public void HintShowsEachUsefulMoveElseTheStock()
		{
			using HostRun run = Saved(new[] { "HeartsAce", "SpadesKing" });
			run.Do("click Hint");
			Assert.Contains("HINT 1 OF 1", run.Screen);
			Assert.Equal("HeartsAce", UnityEngine.Object.FindObjectsOfType<UnityEngine.SpriteRenderer>().Single(r => r.name == "HintHighlight").transform.parent.name);

			run.Do("tap HeartsAce", "click Hint");
			Assert.Contains("Draw a card", run.Screen);
		}

		[Fact]
		public void AllCardsFaceUpOffersAutocompleteThatWinsWithBonusWindowAndStatistics()
		{
			using HostRun run = OneMoveFromAllFaceUp();
			run.Do("tap HeartsJack");
			Assert.Contains("Finish the game automatically?", run.Screen);

			run.Do("click okButton", "wait 5");
			File.WriteAllText("/tmp/kdbg2.txt", run.Screen);
			run.Do("tap", "wait 2");
			File.AppendAllText("/tmp/kdbg2.txt", run.Screen);
			string screen = run.Screen;
			Assert.Contains("[WinWindow]", screen);
			Assert.All(Enumerable.Range(0, 4), i => Assert.Empty(run.Board["Foundation" + i]));
			Assert.True(int.Parse(screen.Split('\n').First(l => l.Contains("currentScoreLabel:")).Split(": ")[1]) > 10000, "the time and moves bonus is added");
			Assert.Contains("achievement First Win 100%", screen);
			Assert.Contains("achievement High Score 100%", screen);

			run.Do("click Done", "click Settings", "click Statistics", "wait 1");
			Assert.Contains("GamesWon/drawOneValue: 1 (100.00%)", run.Screen);
		}

		[Fact]
		public void QuittingAndStartingAgainResumesTheGameWithItsUndo()
		{
			using HostRun run = Dealt();
			run.Do("tap Stock", "tap Stock");
			Dictionary<string, string[]> before = run.Board;

			run.Do("quit");
			run.Start("klondike");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
			Assert.Equal(before.Select(p => string.Join(" ", p.Value)), run.Board.Select(p => string.Join(" ", p.Value)));

			run.Do("click Undo", "wait 1");
			Assert.Single(run.Board["Waste"]);
			Assert.StartsWith("#", run.Board["Stock"].Last());
		}
	}
}
