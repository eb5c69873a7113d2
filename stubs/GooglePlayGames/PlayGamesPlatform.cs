// Stand-in for Google Play Games: activation only; sign-in, achievements and scores go through UnityEngine.Social.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

		private PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Activate()
		{
			return _instance;
		}
	}
}
