// Stand-in for Firebase Analytics: records the logged events in a public static list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string Name;
		internal readonly object Value;

		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, double parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		public const string EventShare = "share";
		public const string EventUnlockAchievement = "unlock_achievement";
		public const string ParameterAchievementId = "achievement_id";
		public const string ParameterValue = "value";

		/// Stand-in only: each logged event as "name" or "name {param=value, ...}".
		public static readonly List<string> Logged = new List<string>();

		static FirebaseAnalytics()
		{
			Simulation.Resetting += () => { lock (Logged) Logged.Clear(); };
		}

		public static void LogEvent(string name)
		{
			LogEvent(name, new Parameter[0]);
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			LogEvent(name, new Parameter(parameterName, parameterValue));
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			var given = parameters.Where(p => p != null).Select(p => p.Name + "=" + p.Value).ToList();
			lock (Logged)
			{
				Logged.Add(given.Count == 0 ? name : name + " {" + string.Join(", ", given) + "}");
			}
		}
	}
}
