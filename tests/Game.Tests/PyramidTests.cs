/*
 * Drives the Pyramid game end to end through HostRun and checks the screen, the board listing and
 * the files it writes. Cards are removed when two of them add up to 13 or when a King is taken
 * alone, and rank values from Ranks are used to find such moves in the dealt cards. DealUntil
 * deals again until the uncovered cards hold what a test needs. OneMoveFromWin and the Seven-mode
 * hint test instead quit, rewrite the saved game state and start again to resume a chosen layout.
 * WinnableDailyDeal points the program at a copied resources folder while it starts, and PlayOut
 * then plays that deal to its end.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class PyramidTests
	{
		/// <summary>
		/// These values are the card ranks counted from 1, so a pair such as Six and Seven adds up
		/// to 13 and a King is worth 13 alone.
		/// </summary>
		private static readonly Dictionary<string, int> Ranks = new Dictionary<string, int>
		{
			{ "Ace", 1 }, { "Two", 2 }, { "Three", 3 }, { "Four", 4 }, { "Five", 5 }, { "Six", 6 }, { "Seven", 7 },
			{ "Eight", 8 }, { "Nine", 9 }, { "Ten", 10 }, { "Jack", 11 }, { "Queen", 12 }, { "King", 13 },
		};

		/// <summary>
		/// The rank is found from the end of the card name, so a leading # or the suit do not
		/// matter: SpadesQueen gives 12.
		/// </summary>
		private static int Rank(string card) => Ranks.First(r => card.EndsWith(r.Key)).Value;

		private static HostRun Dealt()
		{
			var run = new HostRun("pyramid");
			// Done closes the tutorial shown on first launch, and StandartMode then deals that
			// mode from the pause window.
			run.Do("click Done", "click StandartMode", "wait 4");
			return run;
		}

		/// <summary>The uncovered cards: the last of each pyramid column at the start.</summary>
		private static string[] BottomRow(HostRun run)
		{
			// Takes the last card of each pyramid pile in board order.
			return run.Board.Where(p => p.Key.StartsWith("Tableau")).Select(p => p.Value.Last()).ToArray();
		}

		[Fact]
		public void FirstLaunchShowsTheTutorialThenDealsTheChosenMode()
		{
			using var run = new HostRun("pyramid");
			Assert.Contains("[TutorialWindow]", run.Screen);

			run.Do("click Done");
			Assert.Contains("[PauseWindow]", run.Screen);
			run.Do("click StandartMode", "wait 4");

			Dictionary<string, string[]> board = run.Board;
			// The pyramid holds 28 cards and the stock 24, and all the pyramid cards lie face up.
			Assert.Equal(28, board.Where(p => p.Key.StartsWith("Tableau")).Sum(p => p.Value.Length));
			Assert.Equal(24, board["Stock"].Length);
			Assert.DoesNotContain(board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value), c => c.StartsWith("#"));
		}
	
		/// <summary>Deals again until the free cards hold what the test needs.</summary>
		private static T DealUntil<T>(HostRun run, System.Func<string[], T> find) where T : class
		{
			// The find callback returns null when the current deal lacks what is wanted, and
			// another game is dealt. It is tried on at most 40 deals before the test fails.
			for (int i = 0; i < 40; i++)
			{
				T found = find(BottomRow(run));
				if (found != null)
				{
					return found;
				}

				run.Do("click NewGame", "wait 4");
			}

			throw new Xunit.Sdk.XunitException("no such deal in 40 tries");
		}

		/// <summary>
		/// Splits on the first ':' instead of ": ", so the value is trimmed afterwards.
		/// </summary>
		private static string Score(HostRun run) => run.Screen.Split('\n').First(l => l.Contains("score/value")).Split(':')[1].Trim();

		/// <summary>
		/// Gives the first ordered pair of uncovered cards whose ranks sum to 13, or null if there
		/// is none. A card can never pair with itself, since no rank doubled makes 13.
		/// </summary>
		private static string[] FreePair(string[] row) => row.SelectMany(a => row.Where(b => Rank(a) + Rank(b) == 13).Select(b => new[] { a, b })).FirstOrDefault();

		[Fact]
		public void DraggingACardOntoItsPartnerRemovesBoth()
		{
			using HostRun run = Dealt();
			string[] pair = DealUntil(run, FreePair);

			// Dragging one card of the pair onto the other removes both from the pyramid.
			run.Do($"drag {pair[0]} {pair[1]}", "wait 2");

			string[] tableau = run.Board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value).ToArray();
			Assert.DoesNotContain(pair[0], tableau);
			Assert.DoesNotContain(pair[1], tableau);
		}
	
		private static string Label(HostRun run, string name) => run.Screen.Split('\n').First(l => l.Contains(name + "/value")).Split(": ")[1].Trim();

		/// <summary>
		/// The pyramid piles and the waste as strings, so two states can be compared pile by pile.
		/// </summary>
		private static IEnumerable<string> Played(HostRun run) => run.Board.Where(p => p.Key.StartsWith("Tableau") || p.Key == "Waste").Select(p => string.Join(" ", p.Value));

		[Fact]
		public void QuittingAndStartingAgainResumesTheGameInProgress()
		{
			using HostRun run = Dealt();
			string[] pair = DealUntil(run, FreePair);
			// A draw followed by the pair's removal gives two steps for undo and redo to walk
			// through.
			run.Do("tap DrawButton", $"drag {pair[0]} {pair[1]}", "wait 2");
			string[] before = Played(run).ToArray();
			string score = Score(run);

			run.Do("quit");
			run.Start("pyramid");

			Assert.Equal(before, Played(run));
			Assert.Equal(score, Score(run));
			Assert.DoesNotContain("[TutorialWindow]", run.Screen);

			// The first undo restores the pair and the second takes back the draw, which leaves
			// the waste empty.
			run.Do("click Undo", "wait 2", "click Undo", "wait 2");
			Assert.Empty(run.Board["Waste"]);
			run.Do("click Redo", "wait 2", "click Redo", "wait 2");
			Assert.Equal(before, Played(run));
			Assert.Equal(score, Score(run));
		}

		[Fact]
		public void ClockRunsWhilePlayingAndStopsOnPause()
		{
			using HostRun run = Dealt();
			run.Do("tap DrawButton", "wait 5");
			// After a draw and five seconds the clock has moved off 00:00.
			string running = Label(run, "timer");
			Assert.NotEqual("00:00", running);

			// Play opens the pause window, and the clock keeps its reading through the wait.
			run.Do("click Play", "wait 5");
			Assert.Contains("[PauseWindow]", run.Screen);
			Assert.Equal(running, Label(run, "timer"));
		}

		[Fact]
		public void RotatingTheScreenLaysTheBoardOutAgain()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle orientationAutoToggle on", "click Done");
			// The text before the first ':' on the stock line holds the stock's position, so
			// comparing it shows whether the layout moved.
			string portrait = run.Screen.Split('\n').First(l => l.Contains("Stock ("));

			run.Do("rotate");

			Assert.Contains("screen 1920x1080", run.Screen);
			Assert.NotEqual(portrait.Split(':')[0], run.Screen.Split('\n').First(l => l.Contains("Stock (")).Split(':')[0]);
		}

		[Fact]
		public void TapOnTheEmptyBoardHidesAndShowsTheHudButtons()
		{
			using HostRun run = Dealt();
			// A tap on no card hides the HUD, and a second tap shows it again.
			run.Do("tap");
			Assert.DoesNotContain("NewGame", run.Screen);

			run.Do("tap");
			Assert.Contains("NewGame", run.Screen);
		}
	
		/// <summary>
		/// A saved game one move from the win: a lone King on the pyramid, every other card in the
		/// waste, after the seconds and moves given; the program then resumes it.
		/// </summary>
		private static HostRun OneMoveFromWin(HostRun run = null, int played = 0)
		{
			run = run ?? Dealt();
			// Quitting first means the save holds the game that was dealt, and the Start at the
			// end resumes from the rewritten file.
			run.Do("quit");
			string file = System.IO.Path.Combine(run.Data, "SaveFile.es3");
			var save = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
			var state = Newtonsoft.Json.Linq.JObject.Parse((string)save["GameCardsState"]["value"]);
			// The recursive path collects every card record from every pile of the saved state, 52
			// in all.
			var cards = state.SelectTokens("$.._cardModelList[*]").Cast<Newtonsoft.Json.Linq.JObject>().ToList();
			// Rank 12 counted from 0 is a King; the first one found is kept on the pyramid.
			var king = cards.First(c => (int)c["_rank"] == 12);
			king["_isFaceDown"] = false;
			foreach (var pile in state["_tableauModels"])
			{
				pile["_cardModelList"] = new Newtonsoft.Json.Linq.JArray();
			}

			// Only the first pile holds the King, so the board shows it alone on Tableau0.
			state["_tableauModels"][0]["_cardModelList"] = new Newtonsoft.Json.Linq.JArray(king);
			state["_extraDealerDeckModel"]["_cardModelList"] = new Newtonsoft.Json.Linq.JArray();
			// The other 51 cards all go to the waste, and the stock is emptied, so only the King
			// is left to play.
			state["_wasteDeckModel"]["_cardModelList"] = new Newtonsoft.Json.Linq.JArray(cards.Where(c => c != king));
			state["_undoHistory"] = new Newtonsoft.Json.Linq.JArray();
			// The given number is used both as the seconds played and as the moves made.
			state["_time"] = played;
			state["_moves"] = played;
			save["GameCardsState"]["value"] = state.ToString(Newtonsoft.Json.Formatting.None);
			System.IO.File.WriteAllText(file, save.ToString());
			run.Start("pyramid");
			return run;
		}

		[Fact]
		public void ClearingThePyramidWinsWithBonusAnimationWindowAndStatistics()
		{
			using HostRun run = OneMoveFromWin();
			string king = run.Board["Tableau0"].Single();
			// Removing the last King clears the pyramid; the wait lets the win animation end
			// before the window is read.
			run.Do("tap " + king, "wait 10");

			string screen = run.Screen;
			Assert.Contains("[WinWindow]", screen);
			Assert.Contains("achievement First Win 100%", screen);
			Assert.Contains("score High Score", screen);
			Assert.True(int.Parse(Line(run, "WinWindow/currentScoreLabel").Split(": ")[1]) > 200, "the time and moves bonus is added");

			var save = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "SaveFile.es3")));
			// A won game leaves no game state in the save.
			Assert.Null(save["GameCardsState"]);
			var order = save["PyramidPreviousCardsOrder"]["value"];
			// The won deal's card order is written as two-digit numbers run together, such as 5
			// and 12 giving "0512". It must then appear in the database file the program writes.
			string deal = string.Concat(order.Select(i => ((int)i).ToString("00")));
			Assert.Contains(deal, System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "firebase-database.json")));

			run.Do("click Share");
			Assert.Contains("achievement Share The Fun 100%", run.Screen);
			Assert.Contains("intent", run.Screen);

			run.Do("click Done");
			Assert.DoesNotContain("[WinWindow]", run.Screen);

			// A slower win with more moves beats neither record.
			run.Do("click NewGame", "wait 4");
			OneMoveFromWin(run, 100);
			run.Do("tap " + run.Board["Tableau0"].Single(), "wait 10");
			Assert.Contains("score Total Wins 2", run.Screen);
			Assert.DoesNotContain("score Best Time", run.Screen);
			Assert.DoesNotContain("score Least Moves", run.Screen);
		}

		[Fact]
		public void SolvableOnlyDealsADealWonInTheModeElseARandomOne()
		{
			using var run = new HostRun("pyramid");
			// Solvable-only is turned on before the mode is chosen, so this first deal comes from
			// a random order.
			run.Do("click Done", "toggle solvableOnlyPortrait on", "click StandartMode", "wait 4");
			string[] dealt = Played(run).ToArray();
			Assert.Equal(28, run.Board.Where(p => p.Key.StartsWith("Tableau")).Sum(p => p.Value.Length));

			var order = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "SaveFile.es3")))["PyramidPreviousCardsOrder"]["value"];
			string deal = string.Concat(order.Select(i => ((int)i).ToString("00")));
			// This deal's order is written as the only won deal for the Standart5 key, so the next
			// solvable deal in this mode has just this one to pick.
			System.IO.File.WriteAllText(System.IO.Path.Combine(run.Data, "firebase-database.json"), $"{{\"WinDeals\":{{\"Standart5\":{{\"{deal}\":0}}}}}}");
			// The same deal must come back when the mode is dealt again.
			run.Do("click NewGame", "wait 4", "click Play", "click StandartMode", "wait 4");
			Assert.Equal(dealt, Played(run));
		}
	
		/// <summary>
		/// Gives the first trimmed screen line starting with the text, or null if there is none.
		/// </summary>
		private static string Line(HostRun run, string start) => run.Screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(start));

		[Fact]
		public void EachModeDealsItsOwnLayout()
		{
			using var run = new HostRun("pyramid");
			run.Do("click Done", "click GizaMode", "wait 4");
			Dictionary<string, string[]> board = run.Board;
			// Giza mode lays out eight piles of three cards and has no stock.
			Assert.Equal(8, board.Count(p => p.Key.StartsWith("PyramidGizaMode") && p.Value.Length == 3));
			Assert.False(board.ContainsKey("Stock"));

			run.Do("click Play", "click SevenMode", "wait 4");
			board = run.Board;
			// Seven mode lays out seven single cards and leaves 17 cards in the stock.
			Assert.Equal(7, board.Count(p => p.Key.StartsWith("PyramidSevenMode") && p.Value.Length == 1));
			Assert.Equal(17, board["Stock"].Length);
		}

		[Fact]
		public void StockRunsAndClearAllFromSettingsChangeTheNextDeal()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle stockRunsOneToggle on", "toggle clearAllModesToggle on", "click Done", "click NewGame", "wait 4");

			Assert.Contains("no more runs", run.Screen);
			// The state is a JSON string inside the save, so its quotes appear escaped with a
			// backslash in the file text.
			Assert.Contains("_clearAllMode\\\":true", System.IO.File.ReadAllText(System.IO.Path.Combine(run.Data, "SaveFile.es3")));
		}

		[Fact]
		public void DrawButtonDrawsThenRecyclesWhileStockRunsRemain()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle stockRunsThreeToggle on", "click Done", "click NewGame", "wait 4");
			// With three stock runs the counter starts at 2.
			Assert.Equal("2", Line(run, "Stock/stockRunsCounter").Split(": ")[1]);

			// The 24 draws move the whole stock to the waste; the next tap turns it back over, and
			// the counter goes down to 1.
			for (int i = 0; i < 24; i++)
			{
				run.Do("tap DrawButton");
			}

			Assert.Equal(24, run.Board["Waste"].Length);
			run.Do("tap DrawButton", "wait 2");
			Assert.Equal(24, run.Board["Stock"].Length);
			Assert.Equal("1", Line(run, "Stock/stockRunsCounter").Split(": ")[1]);
		}
	
		[Fact]
		public void UndoGivesBackAMatchAndRedoTakesItAgainWithItsScore()
		{
			using HostRun run = Dealt();
			// Deals until an uncovered King is found; tapping it removes it alone and scores.
			string king = DealUntil(run, row => row.FirstOrDefault(c => Rank(c) == 13));
			run.Do("tap " + king, "wait 2");
			string scored = Score(run);
			Assert.NotEqual("0", scored);

			// Undo puts the King back on the board and the score back to 0, and redo takes it
			// again with the same score.
			run.Do("click Undo", "wait 2");
			Assert.Contains(king, run.Board.Values.SelectMany(p => p));
			Assert.Equal("0", Score(run));

			run.Do("click Redo", "wait 2");
			Assert.DoesNotContain(king, run.Board.Where(p => p.Key.StartsWith("Tableau")).SelectMany(p => p.Value));
			Assert.Equal(scored, Score(run));
		}

		[Fact]
		public void HintHighlightsAFreePairWithItsCount()
		{
			using HostRun run = Dealt();
			// Dealing until a free pair exists ensures the hint has at least one move to show.
			DealUntil(run, FreePair);
			run.Do("click Hint");
			string screen = run.Screen;
			Assert.Contains("hintHighlight at", screen);
			Assert.Contains("HINT 1 OF", screen);
		}

		[Fact]
		public void StatisticsCountTheWinPerModeAndResetClearsThem()
		{
			using HostRun run = OneMoveFromWin();
			// Win statistics are kept per mode, so the Standart mode page is opened to read the
			// win.
			run.Do("tap " + run.Board["Tableau0"].Single(), "wait 10", "click Done", "click Settings", "click Statistics", "click PyramidMode.Standart");
			Assert.Equal("1", Line(run, "TotalWins/value").Split(": ")[1]);

			run.Do("click Reset", "click okButton");
			Assert.Equal("0", Line(run, "TotalWins/value").Split(": ")[1]);

			// A statistics reset leaves the achievements and leaderboard scores alone.
			run.Do("click Done", "click Achievements", "click Leaderboards");
			Assert.Contains("achievement First Win 100%", run.Screen);
			Assert.Contains("score Total Wins 1", run.Screen);
		}

		[Fact]
		public void SettingsTakeEffectAndAreKeptAfterARestart()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle timeMovesToggle off", "toggle soundsToggle off", "click Done");
			// Turning the time and moves display off removes the timer line from the screen.
			Assert.DoesNotContain("timer/value", run.Screen);

			run.Do("quit");
			run.Start("pyramid");
			// The toggles are read back after a restart, so they must be kept in the saved
			// settings.
			run.Do("click Settings");
			Assert.Contains("timeMovesToggle=off", run.Screen);
			Assert.Contains("soundsToggle=off", run.Screen);
		}

		[Fact]
		public void LanguagePickerSwitchesTheOpenWindows()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "click Flag", "pick 2", "click Done");
			Assert.Contains("score/title: Puntos", run.Screen);
		}

		[Fact]
		public void SettingsLinksReachTheirServices()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "click Like", "click Follow", "click PrivacyPolicy", "click CustomerSupport", "click MoreGames", "click Invite", "click Rate");
			string screen = run.Screen;
			foreach (string expected in new[] { "/facebook", "/twitter", "/privacy", "mailto:support@example.com", "/publisher", "EXTRA_TEXT", "[Dialog] Rate" })
			{
				Assert.Contains(expected, screen);
			}

			// A positive answer to the rate dialog opens the store page.
			run.Do("answer positive");
			Assert.Contains("opened https://example.com/store/pyramid", run.Screen);
		}

		[Fact]
		public void BackClosesTheTopWindowAndOnTheHudAsksToQuit()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "back");
			Assert.DoesNotContain("[SettingsWindow]", run.Screen);

			run.Do("back");
			Assert.Contains("Do you want to quit the game?", run.Screen);
			run.Do("click cancelButton");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
		}
	
		/// <summary>
		/// Today's daily deal made plain to win: Kings and the low cards on the pyramid, their
		/// partners in the stock.
		/// </summary>
		private static HostRun WinnableDailyDeal()
		{
			// A private copy of the resource files is made, so the daily deal file can be replaced
			// without touching the shipped ones.
			string resources = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lanvara-resources-" + System.Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(resources);
			foreach (string file in System.IO.Directory.GetFiles(UnityEngine.Simulation.ResourcesPath))
			{
				System.IO.File.Copy(file, System.IO.Path.Combine(resources, System.IO.Path.GetFileName(file)));
			}

			IEnumerable<int> cards = Enumerable.Range(0, 52);
			// The hand lists card ids as two-digit numbers. First come the 24 cards of ranks Seven
			// to Queen, then the 28 Aces to Sixes and Kings, matching the 24-card stock and the
			// 28-card pyramid. Each low card has its partner in the stock: Ace (1) with Queen
			// (12), Six (6) with Seven (7).
			string hand = string.Concat(cards.Where(c => c % 13 >= 6 && c % 13 <= 11).Concat(cards.Where(c => c % 13 < 6 || c % 13 == 12)).Select(c => c.ToString("00")));
			string deal = "{\"DailyDealsDatas\":{\"value\":{\"" + System.DateTime.Now.ToString("yyyy_MM_dd") + "\":{\"Game\":\"Standart\",\"StockRuns\":\"Five\",\"ClearAll\":false,\"Hand\":\"" + hand + "\"}}}}";
			System.IO.File.WriteAllText(System.IO.Path.Combine(resources, "PyramidDailyDeals.bytes"), deal);
			string shipped = UnityEngine.Simulation.ResourcesPath;
			// The program reads resources from the copy only while this run starts and deals the
			// daily deal. The finally block puts the shipped path back even when the start fails.
			UnityEngine.Simulation.ResourcesPath = resources;
			try
			{
				HostRun run = Dealt();
				run.Do("click Play", "click DailyDeals", "click PlayDailyDeal", "wait 4");
				return run;
			}
			finally
			{
				UnityEngine.Simulation.ResourcesPath = shipped;
			}
		}

		/// <summary>Plays the pyramid out: Kings alone, a free card onto its partner on the stock or waste, else draws.</summary>
		private static void PlayOut(HostRun run)
		{
			// It plays at most 300 steps before the test fails, enough to draw through and clear
			// the winnable deal.
			for (int step = 0; step < 300; step++)
			{
				Dictionary<string, string[]> board = run.Board;
				string[][] columns = Enumerable.Range(0, 7).Select(c => board["Tableau" + c]).ToArray();
				if (columns.All(c => c.Length == 0))
				{
					return;
				}

				// A column's last card counts as free when it is the last column or the next
				// column holds fewer cards. For example, with 3 cards in column 2 and 2 in column
				// 3, column 2's last card is free.
				string[] free = Enumerable.Range(0, 7).Where(c => columns[c].Length > 0 && (c == 6 || columns[c + 1].Length < columns[c].Length)).Select(c => columns[c].Last()).ToArray();
				// Only the face-up top cards of the stock and waste can take part in a pair.
				string[] tops = new[] { board["Stock"].LastOrDefault(), board["Waste"].LastOrDefault() }.Where(t => t != null && !t.StartsWith("#")).ToArray();
				string king = free.FirstOrDefault(c => Rank(c) == 13);
				string card = free.FirstOrDefault(f => tops.Any(t => Rank(f) + Rank(t) == 13));
				// A free King is taken first, then a free card with a partner on top of the stock
				// or waste, and otherwise a card is drawn.
				run.Do(king != null ? "tap " + king : card != null ? $"drag {card} {tops.First(t => Rank(card) + Rank(t) == 13)}" : "tap DrawButton");
			}

			throw new Xunit.Sdk.XunitException("the pyramid was not cleared");
		}

		[Fact]
		public void DailyDealPlaysTheDayAndAWinMarksItPassed()
		{
			using HostRun run = WinnableDailyDeal();
			// The window shows the mode and stock runs written into the replaced daily deal.
			Assert.Contains("Game mode: Standard, Stock runs: 5", run.Screen);

			PlayOut(run);
			run.Do("wait 10");
			Assert.Contains("[WinWindow]", run.Screen);

			run.Do("click Done", "click Play", "click DailyDeals");
			Assert.Contains("[passed]", run.Screen);
		}
	
		[Fact]
		public void PickersChangeTheCardFaceBackAndBackground()
		{
			using HostRun run = Dealt();
			Assert.Contains("background: Background_4 leaves", run.Screen);

			run.Do("click Settings", "click CardFace", "pick 2", "click Done", "click CardBack", "pick 3", "click Done", "click BackgroundChange", "pick 2", "click Done");
			Assert.Contains("cards: face Face_2Red_1, back CardBack_3", run.Screen);
			// The background line ends right after its name, with no leaves word as in the default
			// Background_4.
			Assert.Contains("background: Background_2 \n", run.Screen);

			// Back leaves the background picker without a choice, so Background_2 stays while the
			// card back changes to 4.
			run.Do("click BackgroundChange", "back", "click CardBack", "pick 4", "click Done");
			Assert.Contains("back CardBack_4", run.Screen);
			Assert.Contains("background: Background_2 \n", run.Screen);
		}

		[Fact]
		public void ScoringAndTutorialOpenFromSettings()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "click Rules");
			Assert.Contains("Body: ", run.Screen);
			run.Do("back", "click Tutorial", "click NextPage");
			Assert.Contains("2/2", run.Screen);
		}

		[Fact]
		public void DailyDealsCalendarTurnsMonthsAndItsPushToggleSetsTheTag()
		{
			using HostRun run = Dealt();
			run.Do("click Play", "click DailyDeals");
			string month = Line(run, "calendar/monthText");
			run.Do("click PreviousMonth", "wait 1");
			// One step back changes the calendar's month text.
			Assert.NotEqual(month, Line(run, "calendar/monthText"));

			run.Do("toggle portraitPushToggle on");
			Assert.Contains("push tag", run.Screen);
		}

		[Fact]
		public void StatisticsOfTheOldSaveFormatAreKeptOnUpgrade()
		{
			using var run = new HostRun("pyramid");
			run.Do("quit");
			// The new statistics file is deleted so that the program falls back to statistics
			// stored in the old format.
			System.IO.File.Delete(System.IO.Path.Combine(run.Data, "ES3PyramidStatistics"));
			// Standard mode is saved with 7 wins in the old format and clear-all mode with empty
			// statistics; the 7 must show up after the restart.
			ES2.Save(new LanvaRa.Pyramid.ModeStatistics { TotalWins = 7 }, "Statistics.txt?tag=StandardMode");
			ES2.Save(new LanvaRa.Pyramid.ModeStatistics(), "Statistics.txt?tag=ClearAllMode");

			run.Start("pyramid");
			run.Do("click Done", "click StandartMode", "wait 4", "click Settings", "click Statistics", "click PyramidMode.Standart");
			Assert.Equal("7", Line(run, "TotalWins/value").Split(": ")[1]);
		}

		[Fact]
		public void AlertCancelsOnBackAfterAnEarlierButtonPress()
		{
			using HostRun run = Dealt();
			// Back opens the quit alert and cancel closes it, so the next back opens it again.
			run.Do("back", "click cancelButton", "back");
			Assert.Contains("[AlertWindow]", run.Screen);

			// The first back cancels the open alert and the second opens it once more, so it is
			// still shown.
			run.Do("back", "back");
			Assert.Contains("[AlertWindow]", run.Screen);
		}
	
		[Fact]
		public void OrientationAndHandSettingsLayTheBoardOut()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle orientationLandscapeToggle on", "wait 1");
			Assert.Contains("screen 1920x1080", run.Screen);
			string stock = Line(run, "Stock (");

			// Turning the right-hand layout off moves the stock, so the position before its ':'
			// changes.
			run.Do("toggle rightHandOnToggle off", "wait 1");
			Assert.NotEqual(stock.Split(':')[0], Line(run, "Stock (").Split(':')[0]);
		}
	
		[Fact]
		public void HintOffersAModeDeckCardWithTheStockTopInSeven()
		{
			using var run = new HostRun("pyramid");
			run.Do("click Done", "click SevenMode", "wait 4", "quit");
			string file = System.IO.Path.Combine(run.Data, "SaveFile.es3");
			var save = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
			var state = Newtonsoft.Json.Linq.JObject.Parse((string)save["GameCardsState"]["value"]);
			// Ids are built as suit * 13 + rank, with the rank counted from 0.
			Newtonsoft.Json.Linq.JObject model(int id, bool faceDown = false) => new Newtonsoft.Json.Linq.JObject { ["_suit"] = id / 13, ["_rank"] = id % 13, ["_isFaceDown"] = faceDown, ["_id"] = id };
			Newtonsoft.Json.Linq.JObject pile(params Newtonsoft.Json.Linq.JObject[] cards) => new Newtonsoft.Json.Linq.JObject { ["_cardModelList"] = new Newtonsoft.Json.Linq.JArray(cards) };
			// Queen of Hearts is id 11, Six of Clubs 2 * 13 + 5 and Seven of Clubs 2 * 13 + 6.
			int queenOfHearts = 11, sixOfClubs = 26 + 5, sevenOfClubs = 26 + 6;
			// The Queen is alone on the pyramid, the Six on the first mode deck and the Seven on
			// the stock. Six and Seven make 13, and the Queen has no Ace to pair with, so exactly
			// one hint exists.
			state["_tableauModels"] = new Newtonsoft.Json.Linq.JArray(Enumerable.Range(0, 7).Select(i => i == 0 ? pile(model(queenOfHearts)) : pile()));
			state["_modeDeckModels"] = new Newtonsoft.Json.Linq.JArray(Enumerable.Range(0, 7).Select(i => i == 0 ? pile(model(sixOfClubs)) : pile()));
			state["_extraDealerDeckModel"] = pile(model(sevenOfClubs));
			state["_wasteDeckModel"] = pile();
			// The other 49 cards go face down into the dealer pile.
			state["_dealerModel"] = pile(Enumerable.Range(0, 52).Where(i => i != queenOfHearts && i != sixOfClubs && i != sevenOfClubs).Select(i => model(i, true)).ToArray());
			state["_undoHistory"] = new Newtonsoft.Json.Linq.JArray();
			save["GameCardsState"]["value"] = state.ToString(Newtonsoft.Json.Formatting.None);
			System.IO.File.WriteAllText(file, save.ToString());
			run.Start("pyramid");

			run.Do("click Hint");
			Assert.Contains("HINT 1 OF 1", run.Screen);
		}
	}
}
