/*
 * Drives the game through HostRun script commands and checks the screen, the board and the save
 * files after server data is written to firebase-database.json in a run's data folder. A test
 * writes that file, starts the game so it reads the file, then asserts on what shows. The
 * two-device test uses Start to copy one device's server file into the other's folder, so each
 * start sees what the other last left.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The parts that talk to the game's server, run against the Firebase stand-in's data.</summary>
	public class ServerTests
	{
		/// <summary>
		/// One promoted game with English texts and an Android store link; the test expects its
		/// title, its cancel text and its link to appear.
		/// </summary>
		private const string Promo = "{\"CrossPromo\":{\"Version\":\"2\",\"Cap\":3,\"Games\":{\"other\":{\"Id\":\"other\",\"Priority\":1,"
			+ "\"Titles\":{\"English\":\"Other Game\"},\"Descriptions\":{\"English\":\"Try our other game\"},\"StoreUrls\":{\"Android\":\"https://example.com/other\"},"
			+ "\"ImageUrl\":\"gs://promo/other.png\",\"OkTexts\":{\"English\":\"Get it\"},\"CancelTexts\":{\"English\":\"Later\"}}}}}";

		[Fact]
		public void SplashFetchesThePromoAndTheNextStartShowsItWithItsStoreLink()
		{
			using var run = new HostRun("pyramid");
			// The first run gets past the first-launch screens and quits before the promo file
			// exists, so only the next run can fetch it.
			run.Do("click Done", "click StandartMode", "quit");
			File.WriteAllText(Path.Combine(run.Data, "firebase-database.json"), Promo);

			run.Start("pyramid");
			run.Do("wait 3", "quit");
			// The promo fetched during the splash of the previous run shows only at this start.
			run.Start("pyramid");

			string screen = run.Screen;
			Assert.Contains("[PromoView]", screen);
			Assert.Contains("Other Game", screen);
			Assert.Contains("Later", screen);
			run.Do("click Get_it");
			Assert.Contains("opened https://example.com/other", run.Screen);
		}

		private const string Server = "firebase-database.json";

		/// <summary>Every card in suit order, as the deals server keeps a deal.</summary>
		private static readonly string Deal = string.Join(",", "HDCS".SelectMany(s => "A 2 3 4 5 6 7 8 9 10 J Q K".Split(' ').Select(r => s + r)));

		/// <summary>
		/// Reads SaveFile.es3 as JSON and returns the key's "value" entry; a missing key fails with
		/// an exception.
		/// </summary>
		private static JToken Saved(HostRun run, string key) => JObject.Parse(File.ReadAllText(Path.Combine(run.Data, "SaveFile.es3")))[key]["value"];

		/// <summary>A device starts again with the server's data as the last device left it.</summary>
		private static void Start(HostRun device, HostRun last)
		{
			// Any exception logged by the earlier run fails the test here, before the restart
			// hides it.
			Assert.Empty(UnityEngine.Debug.Exceptions);
			File.Copy(Path.Combine(last.Data, Server), Path.Combine(device.Data, Server), true);
			device.Start("klondike");
		}

		private static string DrawOneLost(HostRun device)
		{
			device.Do("click Settings", "click Statistics", "wait 1");
			// Takes the text after ": " on the first screen line naming GamesLost/drawOneValue;
			// First throws if the statistics window is not showing.
			string lost = device.Screen.Split('\n').First(l => l.Contains("GamesLost/drawOneValue")).Split(": ")[1].Trim();
			device.Do("click Done", "click Done");
			return lost;
		}

		[Fact]
		public void TheWinningDealPlaysTheServersNextDealOfTheDrawModeAndWithoutOneAlerts()
		{
			using var run = new HostRun("klondike");
			run.Do("click cancelButton", "wait 3", "click Play", "click Deal.Online", "wait 1");
			// No server file exists yet, so the online deal alerts instead of dealing.
			Assert.Contains("bodyLabel: Please check your internet connection", run.Screen);

			var number = (int)Saved(run, "DrawOneDealNumber");
			// The server's deal is keyed by the saved DrawOneDealNumber, so the game plays exactly
			// this deal.
			File.WriteAllText(Path.Combine(run.Data, Server), $"{{\"WinDeals\":{{\"DrawOne\":{{\"{number}\":\"{Deal}\"}}}}}}");
			run.Do("click okButton", "click Play", "click Deal.Online", "wait 3");
			Assert.Equal(new[] { "HeartsAce" }, run.Board["Tableau0"]);
			// With the Deal order, the first card goes to Tableau0 and the next two to Tableau1,
			// the lower one face down (#).
			Assert.Equal(new[] { "#HeartsTwo", "HeartsThree" }, run.Board["Tableau1"]);
			Assert.DoesNotContain("[PauseWindow]", run.Screen);
			// Playing the server's deal advances the saved number by one.
			Assert.Equal(number + 1, (int)Saved(run, "DrawOneDealNumber"));
		}

		[Fact]
		public void TwoDevicesUnderOneGameIdSeeMergedStatisticsUntilOneDisconnects()
		{
			using var a = new HostRun("klondike");
			a.Do("click cancelButton", "wait 3", "click Play", "click Deal.Random", "wait 3", "click Settings", "click PlayOnMultipleDevices", "click Generate");
			Assert.Contains("inputField=000001", a.Screen);
			a.Do("click Done", "quit");

			using var b = new HostRun("klondike");
			b.Do("click cancelButton", "wait 3", "click Play", "click Deal.Random", "wait 3", "click Play", "click Deal.Random", "wait 3", "quit");
			Start(b, a);
			b.Do("click Settings", "click PlayOnMultipleDevices", "type inputField ZZZZZZ", "click Done");
			// An unknown ID alerts and leaves the device unconnected.
			Assert.Contains("No game was found with this ID", b.Screen);
			b.Do("click okButton", "type inputField 000001", "click Done");
			Assert.Contains("gameIdRow/gameId: 000001", b.Screen);
			b.Do("click Done");
			// B sees 3 Draw One losses once A's statistics are merged into its own under the
			// shared ID.
			Assert.Equal("3", DrawOneLost(b));
			b.Do("quit");

			// A's start takes B's games in; disconnected and cleared, it no longer does.
			Start(a, b);
			Assert.Equal("3", DrawOneLost(a));
			a.Do("click Settings", "click PlayOnMultipleDevices", "toggle clearStatisticsToggle on", "click Done");
			Assert.DoesNotContain("gameIdRow", a.Screen);
			a.Do("quit");
			b.Start("klondike");
			b.Do("click Play", "click Deal.Random", "wait 3", "quit");
			b.Start("klondike");
			// B's new loss reaches its server file, lifting the shared count to 4.
			Assert.Contains(@"\""gamesLost\"":4", File.ReadAllText(Path.Combine(b.Data, Server)));
			Start(a, b);
			// A, disconnected with cleared statistics, no longer takes in B's games.
			Assert.Equal("0", DrawOneLost(a));
		}

		[Fact]
		public void SubscribedDailyRemindersAreScheduledInTheBackgroundAndOneOpensTheDailyDeals()
		{
			using var run = new HostRun("klondike");
			run.Do("click cancelButton", "wait 3");
			// Notifying before any reminder is subscribed throws.
			Assert.Throws<ArgumentException>(() => run.Do("notify 2"));

			run.Do("click Play", "click DailyDeal", "toggle portraitPushToggle on", "click Cancel");
			Assert.Contains($"due {DateTime.Now.AddDays(1):yyyy-MM-dd} 17:30: Solitaire: Your daily deal is waiting", run.Do("notify 2"));
			Assert.Contains("[DailyDealWindow]", run.Screen);
		}
	}
}
