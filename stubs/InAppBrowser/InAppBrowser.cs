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

	/// Stand-in only: whether the browser is showing.
	public static bool IsOpen { get; private set; }

	static InAppBrowser()
	{
		Simulation.Resetting += () =>
		{
			Opened.Clear();
			IsOpen = false;
		};
	}

	public static void OpenURL(string URL, DisplayOptions displayOptions)
	{
		Opened.Add(URL);
		IsOpen = true;
	}

	public static void CloseBrowser()
	{
		IsOpen = false;
	}
}
