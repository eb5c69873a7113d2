using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>The parts that talk to the game's server, run against the Firebase stand-in's data.</summary>
	public class ServerTests
	{
		private const string Promo = "{\"CrossPromo\":{\"Version\":\"2\",\"Cap\":3,\"Games\":{\"other\":{\"Id\":\"other\",\"Priority\":1,"
			+ "\"Titles\":{\"English\":\"Other Game\"},\"Descriptions\":{\"English\":\"Try our other game\"},\"StoreUrls\":{\"Android\":\"https://example.com/other\"},"
			+ "\"ImageUrl\":\"gs://promo/other.png\",\"OkTexts\":{\"English\":\"Get it\"},\"CancelTexts\":{\"English\":\"Later\"}}}}}";

		[Fact]
		public void SplashFetchesThePromoAndTheNextStartShowsItWithItsStoreLink()
		{
			using var run = new HostRun("pyramid");
			run.Do("click Done", "click StandartMode", "quit");
			File.WriteAllText(Path.Combine(run.Data, "firebase-database.json"), Promo);

			run.Start("pyramid");
			run.Do("wait 3", "quit");
			run.Start("pyramid");

			string screen = run.Screen;
			Assert.Contains("[PromoView]", screen);
			Assert.Contains("Other Game", screen);
			Assert.Contains("Later", screen);
			run.Do("click Get_it");
			Assert.Contains("opened https://example.com/other", run.Screen);
		}
	}
}
