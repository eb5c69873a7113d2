// Stand-in for the AppsFlyer SDK: records the init and tracking calls in a public static list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	/// Stand-in only: "init: devKey", "setAppID: id", "trackRichEvent: name {key=value, ...}".
	public static readonly List<string> Calls = new List<string>();

	static AppsFlyer()
	{
		Simulation.Resetting += () => Calls.Clear();
	}

	public static void init(string devKey)
	{
		Calls.Add("init: " + devKey);
	}

	public static void setAppID(string appID)
	{
		Calls.Add("setAppID: " + appID);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Calls.Add("trackRichEvent: " + eventName + " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}
