// Stand-in for the InAppBrowser plugin: records the opened URLs in a public static list.
using System.Collections.Generic;
using UnityEngine;

public static class InAppBrowser
{
	public class DisplayOptions
	{
		public string backButtonText;
		public string barBackgroundColor;
	}

	/// Stand-in only: every URL opened, in order.
	public static readonly List<string> Opened = new List<string>();

	static InAppBrowser()
	{
		Simulation.Resetting += () => Opened.Clear();
	}

	public static void OpenURL(string URL, DisplayOptions displayOptions)
	{
		Opened.Add(URL);
	}

	public static void CloseBrowser()
	{
	}
}
