// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local platform that signs a local user in and keeps achievements and scores in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The default platform: signs in at once and keeps what is reported.
	public class Local : ISocialPlatform
	{
		private sealed class LocalUser : ILocalUser
		{
			private readonly Local _platform;

			public LocalUser(Local platform) => _platform = platform;

			public string userName => "Local Player";
			public string id => "local";
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback) => _platform.Authenticate(this, callback);
		}

		private sealed class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100.0;
		}

		private readonly LocalUser _user;

		public Local() => _user = new LocalUser(this);

		/// Stand-in only: reported progress (percent) per achievement id.
		public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

		/// Stand-in only: the best reported score per leaderboard id.
		public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		public ILocalUser localUser => _user;

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			_user.authenticated = true;
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!_user.authenticated)
			{
				callback?.Invoke(false);
				return;
			}
			Achievements[achievementID] = Math.Max(progress, Achievements.TryGetValue(achievementID, out double old) ? old : 0.0);
			callback?.Invoke(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback?.Invoke(Achievements.Select(kv => (IAchievement)new Achievement { id = kv.Key, percentCompleted = kv.Value }).ToArray());
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!_user.authenticated)
			{
				callback?.Invoke(false);
				return;
			}
			Scores[board] = Math.Max(score, Scores.TryGetValue(board, out long old) ? old : long.MinValue);
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("Achievements:");
			foreach (KeyValuePair<string, double> kv in Achievements.OrderBy(kv => kv.Key, StringComparer.Ordinal))
			{
				Console.WriteLine($"  {kv.Key}: {kv.Value:0.#}%");
			}
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("Leaderboards:");
			foreach (KeyValuePair<string, long> kv in Scores.OrderBy(kv => kv.Key, StringComparer.Ordinal))
			{
				Console.WriteLine($"  {kv.Key}: {kv.Value}");
			}
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			get => s_active ??= new Local();
			set => s_active = value;
		}

		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

		internal static void Reset() => s_active = new Local();
	}
}
