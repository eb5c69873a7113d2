/*
 * Drives the Klondike game end to end through HostRun and checks what it shows on screen, in the
 * board listing and in the files it saves. Most tests start from Dealt, which skips the rules
 * offer, or from Saved, which quits the run, rewrites the saved game state as JSON and starts the
 * program again so that it resumes a chosen layout. Card names join a suit and a rank, such as
 * HeartsAce, and a leading # marks a face-down card, both in the board listing and in the piles
 * given to Saved. A save can only be edited after quit and is read back only by the next Start.
 */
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
		/// <summary>
		/// The array positions give the suit and rank numbers stored in a saved card, so this order
		/// must match the game's; Model computes SpadesJack as suit 3, rank 10, id 3 * 13 + 10 =
		/// 49.
		/// </summary>
		private static readonly string[] Suits = { "Hearts", "Diamonds", "Clubs", "Spades" };
		private static readonly string[] Ranks = { "Ace", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King" };

		/// <summary>A first run that skips the rules and plays the random deal.</summary>
		private static HostRun Dealt()
		{
			var run = new HostRun("klondike");
			run.Do("click cancelButton", "wait 3");
			return run;
		}

		/// <summary>
		/// Takes the first screen line containing name + "/value" and returns what follows its ":
		/// ", so a line such as "score/value: 115" gives "115".
		/// </summary>
		private static string Label(HostRun run, string name) => run.Screen.Split('\n').First(l => l.Contains(name + "/value")).Split(": ")[1].Trim();

		/// <summary>
		/// The pile's cards are joined with single spaces and keep their # marks, so a result can
		/// be compared straight with the strings given to Saved.
		/// </summary>
		private static string Pile(HostRun run, string pile) => string.Join(" ", run.Board[pile]);

		/// <summary>The cards of a suit from the Ace up.</summary>
		private static string Up(string suit, int count) => string.Join(" ", Ranks.Take(count).Select(r => suit + r));

		/// <summary>
		/// Turns a card name into the card record of the saved game. The name must begin with one
		/// of the four suit names, and the rest must be a rank name.
		/// </summary>
		private static JObject Model(string card)
		{
			string name = card.TrimStart('#');
			// StartsWith is passed as the match predicate, so the first suit whose name begins the
			// card name is picked.
			int suit = Array.FindIndex(Suits, name.StartsWith);
			int rank = Array.IndexOf(Ranks, name.Substring(Suits[suit].Length));
			// The id numbers the 52 cards suit by suit: HeartsAce is 0 and SpadesKing is 3 * 13 +
			// 12 = 51.
			return new JObject { ["_suit"] = suit, ["_rank"] = rank, ["_isFaceDown"] = card.StartsWith("#"), ["_id"] = suit * 13 + rank };
		}

		/// <summary>
		/// Empty entries are dropped when splitting, so an empty or null-replaced string gives a
		/// pile with no cards.
		/// </summary>
		private static JObject Models(string cards) => new JObject { ["_cardModelList"] = new JArray(cards.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Model)) };

		/// <summary>
		/// The game in progress laid out as given (# marks a face-down card) and resumed by the
		/// program; the cards not named lie face down in the stock. Its clock starts at 0, so the
		/// first time penalty comes 10 seconds into the run.
		/// </summary>
		private static HostRun Saved(string[] tableau, string[] foundations = null, string waste = "", int score = 100, HostRun run = null)
		{
			// With no run given, the layout replaces a fresh random deal. With a run given, that
			// run's settings, such as draw three or animations off, are kept for the resumed game.
			run = run ?? Dealt();
			// The session is quit before the save is read, so the file holds the game of that run;
			// only the Start at the end reads the rewritten file.
			run.Do("quit");
			string file = Path.Combine(run.Data, "SaveFile.es3");
			JObject save = JObject.Parse(File.ReadAllText(file));
			// The game state is a JSON string inside the save's value and not a nested object. It
			// is parsed here and written back as compact text.
			JObject state = JObject.Parse((string)save["GameCardsState"]["value"]);
			// With no foundations given, four empty piles are written.
			foundations = foundations ?? new string[4];
			// Seven tableau piles are always written; any that are not given are left empty.
			state["_tableauModels"] = new JArray(Enumerable.Range(0, 7).Select(i => Models(i < tableau.Length ? tableau[i] : string.Empty)));
			state["_foundationModels"] = new JArray(foundations.Select(f => Models(f ?? string.Empty)));
			state["_extraDealModels"] = Models(waste);
			string named = string.Join(" ", tableau.Concat(foundations).Append(waste));
			// The stock is every one of the 52 cards whose name, with its # removed, appears
			// nowhere in the named piles, all face down and in suit-then-rank order. For example,
			// a layout naming only HeartsAce leaves 51 cards in the stock.
			state["_dealerModels"] = Models(string.Join(" ", Suits.SelectMany(s => Ranks.Select(r => s + r)).Where(c => !named.Split(' ').Any(n => n.TrimStart('#') == c)).Select(c => "#" + c)));
			// The undo history is emptied, so undo cannot step back into the deal that was
			// replaced.
			state["_undoHistory"] = new JArray();
			state["_score"] = score;
			save["GameCardsState"]["value"] = state.ToString(Newtonsoft.Json.Formatting.None);
			File.WriteAllText(file, save.ToString());
			run.Start("klondike");
			return run;
		}

		/// <summary>Every card home but the Jacks, Queens and Kings; the last face-down card lies under the Jack of Hearts.</summary>
		private static HostRun OneMoveFromAllFaceUp(HostRun run = null)
		{
			// Foundations Ace to Ten make 40 cards and the six tableau piles hold 12, so the stock
			// and waste are empty. Tapping HeartsJack moves it and turns up the last face-down
			// card, HeartsKing.
			return Saved(new[] { "#HeartsKing HeartsJack", "SpadesKing HeartsQueen", "DiamondsKing SpadesQueen DiamondsJack", "ClubsKing DiamondsQueen ClubsJack", "ClubsQueen", "SpadesJack" },
				Suits.Select(s => Up(s, 10)).ToArray(), run: run);
		}

		[Fact]
		public void FirstLaunchOffersTheRulesThenDealsSevenPilesAndTheStock()
		{
			using var run = new HostRun("klondike");
			Assert.Contains("Would you like to read the rules first?", run.Screen);

			// okButton answers yes to the rules question and opens the rules window; the game is
			// dealt after its Done.
			run.Do("click okButton");
			Assert.Contains("[RulesWindow]", run.Screen);
			run.Do("click Done", "wait 3");

			Dictionary<string, string[]> board = run.Board;
			// A Klondike deal puts i + 1 cards on pile i with only the top one face up. The seven
			// piles hold 1 + 2 + ... + 7 = 28 cards, which leaves 52 - 28 = 24 in the stock.
			for (int i = 0; i < 7; i++)
			{
				string[] pile = board["Tableau" + i];
				Assert.Equal(i + 1, pile.Length);
				Assert.Equal(i, pile.Count(c => c.StartsWith("#")));
				Assert.False(pile.Last().StartsWith("#"));
			}

			Assert.Equal(24, board["Stock"].Count(c => c.StartsWith("#")));
			Assert.Empty(board["Waste"]);

			// Rules first left with the back key deal no new game at a later Done.
			LanvaRa.Common.GameSettings.IsFirstLoad = true;
			run.Do("quit");
			run.Start("klondike");
			// The rules are left with back instead of Done, and a random game is dealt before the
			// rules are opened again from Settings.
			run.Do("click okButton", "back", "click Play", "click Deal.Random", "wait 3");
			string tableau = Pile(run, "Tableau6");
			// Done in the rules window must leave this game in place, so Tableau6, the pile with
			// seven cards, stays the same.
			run.Do("click Settings", "click Rules", "click Done", "wait 3");
			Assert.Equal(tableau, Pile(run, "Tableau6"));
		}

		[Fact]
		public void RestartDealsTheSameOrderAndLeavingAGameCountsAsALoss()
		{
			using HostRun run = Dealt();
			string[] tableau = Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray();

			// Restart deals the cards again in the same order as the game it replaces, so every
			// pile is unchanged.
			run.Do("click Play", "click Deal.Restart", "wait 3");
			Assert.Equal(tableau, Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray());

			run.Do("click Play", "click Deal.Random", "wait 3");
			Assert.NotEqual(tableau, Enumerable.Range(0, 7).Select(i => Pile(run, "Tableau" + i)).ToArray());
			run.Do("click Settings", "click Statistics", "wait 1");
			// Two games were left unfinished, the first deal and the restarted one, so both count
			// as played and lost.
			Assert.Contains("GamesLost/drawOneValue: 2", run.Screen);
			Assert.Contains("TotalGamesPlayed/drawOneValue: 2", run.Screen);
		}

		[Fact]
		public void DrawThreeInVegasStartsBelowZeroAndAllowsThreePassesThroughTheStock()
		{
			using HostRun run = Dealt();
			// With Vegas scoring a game starts at -52.
			run.Do("click Settings", "toggle drawThreeToggle on", "toggle vegasModeToggle on", "click Done", "click Play", "click Deal.Random", "wait 3");
			Assert.Equal("-52", Label(run, "score"));

			// A tap in draw three moves three cards from the stock, so 24 becomes 3 in the waste
			// and 21 in the stock.
			run.Do("tap Stock");
			Assert.Equal(3, run.Board["Waste"].Length);
			Assert.Equal(21, run.Board["Stock"].Length);
			// Each pass after the first starts by turning the waste over.
			for (int pass = 0; pass < 3; pass++)
			{
				// The first pass needs 7 more taps of three to empty the stock. Each later pass
				// takes one tap to turn the waste over and then 8 taps of three, again 24 cards.
				run.Do((pass == 0 ? new string[0] : new[] { "tap Stock", "wait 1" }).Concat(Enumerable.Repeat("tap Stock", pass == 0 ? 7 : 8)).ToArray());
				Assert.Equal(24, run.Board["Waste"].Length);
			}

			// After three passes the tap turns nothing over, and the stock shows a cross instead
			// of the recycle sign.
			run.Do("tap Stock", "wait 1");
			Assert.Equal(24, run.Board["Waste"].Length);
			Assert.Contains("Stock/RecycleSign: image Cross", run.Screen);
		}

		[Fact]
		public void UndoOfAShortLastDrawOfThreeGivesBackOnlyItsCardsWithAnimationsOff()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle drawThreeToggle on", "toggle animationToggle off", "click Done", "click Play", "click Deal.Random", "wait 3");
			// Hearts, Diamonds and Clubs are home and Spades up to Ten, with SpadesJack in the
			// waste, so the stock holds only SpadesQueen and SpadesKing.
			Saved(new string[0], Suits.Take(3).Select(s => Up(s, 13)).Append(Up("Spades", 10)).ToArray(), "SpadesJack", run: run);

			// The draw of three finds only two cards, and undo must give back just those two while
			// leaving SpadesJack in the waste.
			run.Do("tap Stock", "click Undo", "wait 1");
			Assert.Equal(2, run.Board["Stock"].Length);
			Assert.Equal("SpadesJack", Pile(run, "Waste"));
		}

		[Fact]
		public void AnEmptyStockTurnsTheWasteOverForItsPenaltyAndUndoGivesItBack()
		{
			// The waste holds Hearts and Diamonds Ace to Queen, 24 cards. Clubs and Spades are
			// home and the two Kings lie on the tableau, so the stock is empty.
			string waste = string.Join(" ", Suits.Take(2).SelectMany(s => Ranks.Take(12).Select(r => s + r)));
			using HostRun run = Saved(new[] { "HeartsKing", "DiamondsKing" }, new[] { Up("Clubs", 13), Up("Spades", 13), null, null }, waste, 500);
			Assert.Contains("Stock/RecycleSign: image Recycle", run.Screen);

			// Turning the waste over puts its cards in the stock face down in reverse order and
			// takes 100 points, from 500 to 400.
			run.Do("tap Stock", "wait 1");
			Assert.Empty(run.Board["Waste"]);
			Assert.Equal(waste.Split(' ').Reverse().Select(c => "#" + c), run.Board["Stock"]);
			Assert.Equal("400", Label(run, "score"));

			run.Do("click Undo", "wait 1");
			Assert.Equal(waste.Split(' '), run.Board["Waste"]);
			// Undo restores the 100 points but takes 2, giving 498, just as each undo in
			// UndoPutsAMoveBack costs 2.
			Assert.Equal("498", Label(run, "score"));
		}

		[Fact]
		public void TapsAndDragsFollowTheRulesScoreAndTurnUpTheCardBelow()
		{
			using HostRun run = Saved(new[] { "#SpadesTwo HeartsAce", "ClubsEight", "HeartsNine", "#HeartsTwo SpadesKing", "DiamondsEight" }, null, "DiamondsSeven");

			// Moving HeartsAce home gives 10 and turning up SpadesTwo gives 5: 100 + 15 = 115.
			run.Do("tap HeartsAce");
			Assert.Equal("HeartsAce", Pile(run, "Foundation0"));
			Assert.Equal("SpadesTwo", Pile(run, "Tableau0"));
			Assert.Equal("115", Label(run, "score"));

			// DiamondsEight and HeartsNine are both red, so this drag is refused and counts as no
			// move.
			run.Do("drag DiamondsEight HeartsNine");
			Assert.Equal("HeartsNine", Pile(run, "Tableau2"));
			// ClubsEight onto HeartsNine turns nothing up and gives no points. SpadesKing then
			// fills the emptied Tableau1 and turns up HeartsTwo (+5), and DiamondsSeven from the
			// waste onto ClubsEight gives +5, making 125 after four moves.
			run.Do("drag ClubsEight HeartsNine", "tap SpadesKing", "tap DiamondsSeven");
			Assert.Equal("HeartsNine ClubsEight DiamondsSeven", Pile(run, "Tableau2"));
			Assert.Equal("SpadesKing", Pile(run, "Tableau1"));
			Assert.Equal("HeartsTwo", Pile(run, "Tableau3"));
			Assert.Equal("125", Label(run, "score"));
			Assert.Equal("4", Label(run, "moves"));
		}

		[Fact]
		public void AnAceAloneOnAFoundationStaysThere()
		{
			using HostRun run = Saved(new[] { "SpadesKing" }, new[] { "HeartsAce", null, null, null });
			// A tap on an Ace that is already alone on its foundation moves nothing and scores
			// nothing.
			run.Do("tap HeartsAce");
			Assert.Equal("HeartsAce", Pile(run, "Foundation0"));
			Assert.Equal("100", Label(run, "score"));
		}

		[Fact]
		public void UndoPutsAMoveBackWithTheCardBelowFaceDownAndRedoPlaysItAgain()
		{
			using HostRun run = Saved(new[] { "#SpadesTwo HeartsAce", "#ClubsTwo DiamondsFive", "SpadesSix" });
			// The drag turns up ClubsTwo (+5) and HeartsAce going home with SpadesTwo turned up
			// gives +15, so 100 + 5 + 15 = 120.
			run.Do("drag DiamondsFive SpadesSix", "tap HeartsAce");
			Assert.Equal("120", Label(run, "score"));

			// Each undo takes back its points and 2 more: 120 - 15 - 5 - 2 - 2 = 96, and the
			// undone cards lie face down again.
			run.Do("click Undo", "click Undo");
			Assert.Equal("#SpadesTwo HeartsAce", Pile(run, "Tableau0"));
			Assert.Equal("#ClubsTwo DiamondsFive", Pile(run, "Tableau1"));
			Assert.Equal("96", Label(run, "score"));

			// Redo plays the drag again and gives its 5 points back: 96 + 5 = 101.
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
			// The hint marker is a sprite found in the scene, and its parent object is the card it
			// points at.
			Assert.Equal("HeartsAce", UnityEngine.Object.FindObjectsOfType<UnityEngine.SpriteRenderer>().Single(r => r.name == "HintHighlight").transform.parent.name);

			run.Do("tap HeartsAce", "click Hint");
			Assert.Contains("Draw a card", run.Screen);

			// Standard scoring loses 2 points every 10 seconds of play, and none while paused.
			int score = int.Parse(Label(run, "score"));
			// Play opens the pause window, so the 20 seconds after it take no points.
			run.Do("wait 10");
			Assert.Equal(score - 2, int.Parse(Label(run, "score")));
			run.Do("click Play", "wait 20");
			Assert.Equal(score - 2, int.Parse(Label(run, "score")));
		}

		[Fact]
		public void AllCardsFaceUpOffersAutocompleteThatWinsWithBonusWindowAndStatistics()
		{
			using HostRun run = OneMoveFromAllFaceUp();
			// The signed-in player's achievements load a while after the start.
			run.Do("wait 10", "tap HeartsJack");
			Assert.Contains("Finish the game automatically?", run.Screen);

			// okButton accepts the autocomplete, the wait lets it play the cards home, and the
			// bare tap moves on to the win window.
			run.Do("click okButton", "wait 5", "tap", "wait 2");
			string screen = run.Screen;
			Assert.Contains("[WinWindow]", screen);
			Assert.All(Enumerable.Range(0, 4), i => Assert.Empty(run.Board["Foundation" + i]));
			// The win window's score line must be over 10000, far more than the cards alone give,
			// so the time and moves bonus is counted.
			Assert.True(int.Parse(screen.Split('\n').First(l => l.Contains("currentScoreLabel:")).Split(": ")[1]) > 10000, "the time and moves bonus is added");
			Assert.Contains("achievement First Win 100%", screen);
			Assert.Contains("achievement High Score 100%", screen);
			Assert.Contains("score DrawOneBestTime", screen);

			run.Do("click Done", "click Settings", "click Statistics", "wait 1");
			Assert.Contains("GamesWon/drawOneValue: 1 (100.00%)", run.Screen);
		}

		[Fact]
		public void StatisticsOfTheOldFilesAreTakenInAndTheFirstWinIsTheBestTime()
		{
			using HostRun run = Dealt();
			// An older version kept the statistics in files: draw one played without a win, draw three empty.
			ES3.DeleteKey("Draw1TotalGamesPlayed");
			ES3.DeleteKey("Draw3TotalGamesPlayed");
			File.WriteAllText(Path.Combine(run.Data, "Draw1.txt"), "{\"Name\":\"Draw1\",\"TotalGamesPlayed\":2,\"GamesLost\":2,\"ShortestWinningTime\":0}");
			// An empty draw three file stands for a mode with no games played.
			File.WriteAllText(Path.Combine(run.Data, "Draw3.txt"), string.Empty);
			// The same run is reused, so the rewritten game is resumed with the old files present.
			OneMoveFromAllFaceUp(run);
			run.Do("wait 10", "tap HeartsJack", "click okButton", "wait 5", "tap", "wait 2");
			Assert.Contains("score DrawOneBestTime", run.Screen);

			run.Do("click Done", "click Settings", "click Statistics", "wait 1");
			Assert.Contains("GamesLost/drawOneValue: 2", run.Screen);
			// The old file's shortest time of 0 must not stay; the first win gives a real time
			// instead of "-".
			Assert.DoesNotContain("ShortestWinningTime/drawOneValue: -", run.Screen);
		}

		[Fact]
		public void QuittingAndStartingAgainResumesTheGameWithItsUndo()
		{
			using HostRun run = Dealt();
			// Two draws in draw one leave two cards in the waste.
			run.Do("tap Stock", "tap Stock");
			Dictionary<string, string[]> before = run.Board;

			run.Do("quit");
			run.Start("klondike");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
			// The piles are compared by their cards in board order; the pile names are not
			// compared.
			Assert.Equal(before.Select(p => string.Join(" ", p.Value)), run.Board.Select(p => string.Join(" ", p.Value)));

			// One undo gives back the second draw: one card stays in the waste, and the card back
			// on top of the stock is face down.
			run.Do("click Undo", "wait 1");
			Assert.Single(run.Board["Waste"]);
			Assert.StartsWith("#", run.Board["Stock"].Last());
		}

		[Fact]
		public void TheDailyDealWindowDealsTodaysLevelAndAWinKeepsItsResult()
		{
			using HostRun run = Dealt();
			run.Do("click Play", "click DailyDeal", "click Play", "wait 3");
			// Today's level is read from the program's daily deal resource, keyed by the date as
			// year_month_day.
			string file = Path.Combine(UnityEngine.Simulation.ResourcesPath, "KlondikeDailyDeals.bytes");
			string level = (string)JObject.Parse(File.ReadAllText(file))["DailyDealsDatas"]["value"][DateTime.Now.ToString("yyyy_MM_dd")]["Level"];
			// Each card of the level is a suit letter followed by a rank; the rank is "10" or a
			// single character. That character's place in "A23456789_JQK" gives the rank index,
			// and "10" maps straight to index 9. For example, "SQ" gives SpadesQueen and "H10"
			// gives HeartsTen.
			string[] cards = System.Text.RegularExpressions.Regex.Matches(level, "([DHCS])(10|.)").Select(m => Suits.First(n => n[0] == m.Groups[1].Value[0])
				+ Ranks[m.Groups[2].Value == "10" ? 9 : "A23456789_JQK".IndexOf(m.Groups[2].Value[0])]).ToArray();
			// The level's first card lies alone on Tableau0, and the next two make Tableau1 with
			// the first of them face down.
			Assert.Equal(cards[0], Pile(run, "Tableau0"));
			Assert.Equal($"#{cards[1]} {cards[2]}", Pile(run, "Tableau1"));

			// The daily deal run is given the one-move layout, so the win below is a win of
			// today's deal.
			OneMoveFromAllFaceUp(run);
			run.Do("tap HeartsJack", "click okButton", "wait 5", "tap", "wait 2");
			// The cup counts today's win as one out of the days of the current month.
			Assert.Contains($"dailyDealCupProgressLabel: 1 / {DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)}", run.Screen);
			Assert.Contains(DateTime.Now.ToString("yyyy_MM_dd"), JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "SaveFile.es3")))["DailyDealsPassedLevelsEasySave3"].ToString());
		}

		[Fact]
		public void VegasCumulativeCarriesTheScoreAndStatisticsShowEachDrawModeUntilReset()
		{
			using HostRun run = Dealt();
			// With cumulative Vegas each new game takes 52 from the carried score, so it reads -52
			// after one deal and -104 after the next.
			run.Do("click Settings", "toggle vegasCumulativeToggle on", "click Done", "click Play", "click Deal.Random", "wait 3");
			Assert.Equal("-52", Label(run, "score"));
			run.Do("click Play", "click Deal.Random", "wait 3");
			Assert.Equal("-104", Label(run, "score"));

			run.Do("click Settings", "click Statistics", "wait 1");
			Assert.Contains("GamesLost/drawOneValue: 2", run.Screen);
			Assert.Contains("CurrentCumulativeVegasScore/drawOneValue: -104$", run.Screen);
			// The highest cumulative score stays at the first game's -52.
			Assert.Contains("HighCumulativeVegasScore/drawOneValue: -52$", run.Screen);
			// Draw three keeps its own statistics, which are untouched by these draw one games.
			run.Do("click DrawThree", "wait 1");
			Assert.Contains("GamesLost/drawThreeValue: 0", run.Screen);

			run.Do("click Reset", "click okButton", "click DrawOne", "wait 1");
			Assert.Contains("GamesLost/drawOneValue: 0", run.Screen);
			// After a reset the high cumulative score shows "-" at the end of its line.
			Assert.Contains("HighCumulativeVegasScore/drawOneValue: -\n", run.Screen);
		}

		[Fact]
		public void SettingsTurnTheLayoutTheCardBackAndOpenTheLinks()
		{
			using HostRun run = Dealt();
			// Left-handed play moves the stock's x position to 2.3.
			run.Do("click Settings", "toggle leftHandedToggle on");
			Assert.Contains("Stock (2.3,", run.Screen);

			run.Do("click CardBack", "pick 3", "click Done");
			Assert.Contains("back CardBack_3", run.Screen);
			run.Do("click VideoTutorial", "click RemoveAds", "click Buy");
			Assert.Contains("opened https://example.com/klondike/video", run.Screen);
			Assert.Contains("opened https://example.com/klondike/remove-ads", run.Screen);

			run.Do("toggle orientationLandscapeToggle on");
			Assert.Contains("screen 1920x1080", run.Screen);
			// The first back closes Settings and the second, on the game screen, asks whether to
			// quit.
			run.Do("back", "back");
			Assert.Contains("Do you want to quit the game?", run.Screen);
			run.Do("click cancelButton");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
		}
	}
}
