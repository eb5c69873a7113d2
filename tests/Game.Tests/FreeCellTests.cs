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
			// Pile i gets the words of tops[i] with the last word on top. Piles 0 to 3 are filled
			// to 7 cards and piles 4 to 7 to 6, so 52 in all.
			List<string>[] piles = Enumerable.Range(0, 8).Select(i => i < tops.Length ? tops[i].Split(' ').ToList() : new List<string>()).ToArray();
			// The cards not named, Kings first. The sort is stable, so cards of one rank keep the
			// suit order of Deck. Each is inserted at index 0, under the named cards.
			var rest = new Queue<string>(Deck.Except(piles.SelectMany(p => p)).OrderByDescending(c => Array.FindIndex(Ranks, c.EndsWith)));
			for (int i = 0; i < 8; i++)
			{
				while (piles[i].Count < (i < 4 ? 7 : 6))
				{
					piles[i].Insert(0, rest.Dequeue());
				}
			}

			// The deal takes the last card of the order first, to pile 0, then pile 1, row by row.
			var order = Enumerable.Range(0, 52).Select(k => Array.IndexOf(Deck, piles[(51 - k) % 8][(51 - k) / 8])).ToList();
			// The card dealt 52nd, order[0], is piles[3][6], the top of pile 3, because 51 = 6 * 8
			// + 3. The card dealt first, order[51], is piles[0][0].
			SettingsResolver.SetSetting(FreeCellConstants.Settings.PreviousCardsOrder, order);
			run.Do("click Restart", "wait 3");
		}

		/// <summary>Each pile in descending order, the Aces and Twos on top.</summary>
		private static void RestartSorted(HostRun run)
		{
			// Kings first and Aces last, 4 cards to each rank.
			string[] byRank = Deck.OrderByDescending(c => Array.FindIndex(Ranks, c.EndsWith)).ToArray();
			// Pile p takes every eighth card from p, which gives 7, 7, 7, 7, 6, 6, 6, 6 cards, so
			// Restart adds none. Piles 0 to 3 end on an Ace (index 48 + p) and piles 4 to 7 on a
			// Two.
			Restart(run, Enumerable.Range(0, 8).Select(p => string.Join(" ", byRank.Where((c, j) => j % 8 == p))).ToArray());
		}

		/// <summary>
		/// Text after ": " on the first screen line that contains name + "/value". First throws if
		/// no line matches.
		/// </summary>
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
			// Names starting with "#" are left out of the count, so it takes 52 distinct other
			// names.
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
			// The two foundation cards gave 20. Undo takes back 10 and costs a 5-point penalty,
			// which leaves 5. Redo adds the 10 again, giving the 15 below.
			Assert.Equal("5", Value(run, "score"));
			run.Do("click Redo", "tap SpadesNine", "drag DiamondsEight SpadesNine", "drag ClubsKing DiamondsEight");
			Assert.Equal("HeartsAce HeartsTwo", Pile(run, "Foundation0"));
			Assert.EndsWith("ClubsFive HeartsTen SpadesNine DiamondsEight", Pile(run, "Tableau2"));
			Assert.EndsWith("SpadesQueen ClubsKing", Pile(run, "Tableau4"));
			Assert.Equal("15", Value(run, "score"));

			// Kings go to the free cells; with one left a run of three is too long.
			run.Do("tap ClubsKing", "tap DiamondsKing", "tap HeartsKing", "tap HeartsTen");
			Assert.Equal(new[] { "ClubsKing", "DiamondsKing", "HeartsKing", "" }, Enumerable.Range(0, 4).Select(i => Pile(run, "Free" + i)));
			// With 1 free cell and no empty column the longest run that can move is (1 + 1) * 2^0
			// = 2 cards.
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
			// 15 less two undo penalties of 5 each. The redo of a tableau move adds nothing.
			Assert.Equal("5", Value(run, "score"));
			Assert.Equal("13", Value(run, "moves"));
		}

		/// <summary>
		/// First throws if no Card has that name.
		/// </summary>
		private static bool IsDimmed(string card) => UnityEngine.Object.FindObjectsOfType<Card>().First(c => c.name == card).Face.Overlay.activeSelf;

		[Fact]
		public void HintsShowTheMovesAndHighlightingDimsTheCardsThatCannotMove()
		{
			using HostRun run = Dealt();
			Restart(run, "HeartsTwo HeartsAce", "SpadesNine", "ClubsFive HeartsTen");
			run.Do("click Hint");
			Assert.Contains("HINT 1 OF 3", run.Screen);
			Assert.Contains("HintHighlight at HeartsAce", run.Screen);
			Assert.True(IsDimmed("HeartsTwo"));
			Assert.False(IsDimmed("HeartsAce"));

			run.Do("click Settings", "toggle cardHighlightingToggle off");
			Assert.False(IsDimmed("HeartsTwo"));
			run.Do("toggle cardHighlightingToggle on", "click Done");
			Assert.True(IsDimmed("HeartsTwo"));

			Restart(run, "HeartsKing", "DiamondsKing", "HeartsQueen", "DiamondsQueen", "HeartsJack", "DiamondsJack", "HeartsTen", "DiamondsTen");
			run.Do("click Hint");
			Assert.Contains("NO MOVES AVAILABLE", run.Screen);
		}

		[Fact]
		public void AutocompleteWinsAndTheStatisticsRecordTheWin()
		{
			using HostRun run = Dealt();
			run.Do("click Settings", "toggle autoCompleteToggle off", "click Done");
			RestartSorted(run);
			run.Do("tap HeartsAce");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);

			// The second restart counts the game left as a loss too.
			run.Do("click Settings", "toggle autoCompleteToggle on", "click Done", "click Restart", "wait 3", "tap HeartsAce");
			Assert.Contains("Finish the game automatically?", run.Screen);
			run.Do("click okButton", "wait 12");
			string screen = run.Screen;
			Assert.Contains("[WinWindow]", screen);
			Assert.Equal(Value(run, "score"), screen.Split('\n').First(l => l.Contains("currentScoreLabel")).Split(": ")[1].Trim());
			foreach (string value in new[] { "Score", "Time", "Moves" })
			{
				string current = screen.Split('\n').First(l => l.Contains("current" + value + "Label")).Split(": ")[1];
				Assert.Contains("best" + value + "Label: " + current, screen);
			}

			// Every card went to a foundation in a move of its own, so 52 moves.
			Assert.Contains("currentMovesLabel: 52", screen);
			Assert.DoesNotContain("bestTimeLabel: 00:00", screen);
			Assert.Contains("achievement First Win 100%", screen);
			// The cards that flew home keep their own backs.
			Assert.All(UnityEngine.Object.FindObjectsOfType<Card>(), c => Assert.True(c.BackView));

			// Done leaves the gathered cards; a tap on them asks for the next game.
			run.Do("click Done", "tap HeartsAce");
			Assert.Contains("[PauseWindow]", run.Screen);
			run.Do("click Resume", "click Settings", "click Statistics");
			screen = run.Screen;
			// One win against two losses gives 1 / 3 = 33.33%.
			foreach (string row in new[] { "TotalWins/value: 1", "TotalLosses/value: 2", "FormattedRate/value: 33.33%", "LeastMoves/value: 52", "StreakCurrent/value: 1" })
			{
				Assert.Contains(row, screen);
			}

			run.Do("click Reset", "click okButton");
			Assert.Contains("TotalWins/value: 0", run.Screen);
			Assert.Contains("FormattedBestTime/value: 00:00", run.Screen);
		}

		[Fact]
		public void AGameInProgressResumesAfterARestartOfTheProgram()
		{
			using HostRun run = Dealt();
			Restart(run, "HeartsTwo HeartsAce", "SpadesNine", "ClubsFive HeartsTen");
			run.Do("tap HeartsAce", "tap SpadesNine", "tap HeartsTwo", "click Undo", "quit");
			Dictionary<string, string[]> board = run.Board;

			run.Start("freecell");
			Assert.DoesNotContain("[TutorialWindow]", run.Screen);
			Assert.Equal(board.Where(p => p.Key != "Dealer").SelectMany(p => p.Value), run.Board.Where(p => p.Key != "Dealer").SelectMany(p => p.Value));
			Assert.Equal("5", Value(run, "score"));
			Assert.Equal("4", Value(run, "moves"));
			run.Do("click Undo");
			Assert.EndsWith("HeartsTen", Pile(run, "Tableau2"));
		}

		[Fact]
		public void SettingsChangeTheGameAndOpenTheInfoScreensAndLinks()
		{
			using HostRun run = Dealt();
			// The card face rows carry their own face numbers: the first row is the second face.
			var manager = UnityEngine.Object.FindObjectOfType<LanvaRa.UI.UIManagerNew>();
			// The private field is read by name. Type.GetType needs the assembly-qualified name,
			// and it gives null if the type is not found.
			var faces = Host.SceneKit.Get<LanvaRa.UI.PickerSettings>(manager.GetComponentInChildren(Type.GetType("LanvaRa.FreeCell.UI.SettingsWindow, Game"), true), "_cardFacePickerSettings");
			for (int i = 0; i < faces.PickerItems.Count; i++)
			{
				// Row i carries face index i + 1, and the last row wraps to 0. With 3 rows that
				// gives 1, 2, 0.
				Host.SceneKit.Set(faces.PickerItems[i], "_index", (i + 1) % faces.PickerItems.Count);
			}

			run.Do("click Settings", "toggle soundsToggle off", "toggle timeMovesToggle off", "click CardFace", "pick 1", "click Done",
				"click BackgroundChange", "pick 2", "click Done", "click OrientationChange", "pick 3", "click Done");
			Assert.False(GameSettings.IsSoundOn);
			Assert.Equal(CardFaceType.Face_2, GameSettings.CardFace);
			Assert.Contains("Set {CardFace=Face_1}", Firebase.Analytics.FirebaseAnalytics.Logged);
			Assert.Equal(BackgroundType.Back_2, GameSettings.Background);
			string screen = run.Screen;
			Assert.StartsWith("screen 1920x1080", screen);
			Assert.DoesNotContain("timer/value", screen);

			run.Do("click Tutorial");
			Assert.Contains("controls: Done", run.Screen);
			run.Do("click Done", "click Scoring");
			Assert.Contains("Card to a foundation: 10 points", run.Screen);
			run.Do("click Done", "click Like", "click Follow", "click PrivacyPolicy", "click MoreGames");
			screen = run.Screen;
			foreach (string link in new[] { "facebook", "twitter", "privacy", "publisher" })
			{
				Assert.Contains("opened https://example.com/freecell/" + link, screen);
			}

			// Back closes the window, then on the board asks to quit.
			run.Do("back", "back");
			Assert.DoesNotContain("[SettingsWindow]", run.Screen);
			Assert.Contains("Do you want to quit the game?", run.Screen);
			run.Do("click cancelButton");
			Assert.DoesNotContain("[AlertWindow]", run.Screen);
		}
	}
}
