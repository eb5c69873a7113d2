// Stand-in for the Facebook SDK: initializes at once and records the calls in a public static list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		/// Stand-in only: "Init", "ActivateApp", "LogAppEvent: name [valueToSum] {key=value, ...}".
		public static readonly List<string> Calls = new List<string>();

		static FB()
		{
			Simulation.Resetting += () =>
			{
				Calls.Clear();
				IsInitialized = false;
			};
		}

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			Calls.Add("Init");
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
			Calls.Add("ActivateApp");
		}

		public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
		{
			var call = "LogAppEvent: " + logEvent;
			if (valueToSum != null)
			{
				call += " " + valueToSum.Value;
			}
			if (parameters != null && parameters.Count > 0)
			{
				call += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			}
			Calls.Add(call);
		}
	}
}
