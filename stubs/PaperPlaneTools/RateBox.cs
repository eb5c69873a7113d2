// Stand-in for PaperPlaneTools RateBox and Alert: rate-prompt counters kept in PlayerPrefs; alerts wait in Alert.Shown until Alert.Press answers them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PaperPlaneTools
{
	public class RateBoxStatistics
	{
		public int CustomEventCount => PlayerPrefs.GetInt(RateBox.Prefix + "CustomEventCount", 0);
	}

	public class RateBox
	{
		internal const string Prefix = "PaperPlaneTools.RateBox.";
		// The prompt is due after this many custom events, counted again from a "remind later".
		private const int MinCustomEventsCount = 3;

		private static RateBox _instance;
		private string _appStoreUrl;

		static RateBox()
		{
			Simulation.Resetting += () => _instance = null;
		}

		public static RateBox Instance => _instance ??= new RateBox();

		public RateBoxStatistics Statistics { get; } = new RateBoxStatistics();

		/// The store page that "rate" opens (the scene's RateBox object held it).
		public void Init(string appStoreUrl)
		{
			_appStoreUrl = appStoreUrl;
		}

		public bool CheckConditionsAreMet()
		{
			return PlayerPrefs.GetInt(Prefix + "Rated", 0) == 0
				&& PlayerPrefs.GetInt(Prefix + "Rejected", 0) == 0
				&& Statistics.CustomEventCount - PlayerPrefs.GetInt(Prefix + "PostponedAt", 0) >= MinCustomEventsCount
				&& Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void IncrementCustomCounter(int increment)
		{
			PlayerPrefs.SetInt(Prefix + "CustomEventCount", Statistics.CustomEventCount + increment);
		}

		/// Shows the prompt whatever the conditions: rate, remind later, never.
		public void Show(string title, string message, string rateButton, string postponeButton, string rejectButton)
		{
			new Alert(title, message)
				.SetPositiveButton(rateButton, Rate)
				.SetNeutralButton(postponeButton, () => PlayerPrefs.SetInt(Prefix + "PostponedAt", Statistics.CustomEventCount))
				.SetNegativeButton(rejectButton, () => PlayerPrefs.SetInt(Prefix + "Rejected", 1))
				.Show();
		}

		private void Rate()
		{
			PlayerPrefs.SetInt(Prefix + "Rated", 1);
			if (!string.IsNullOrEmpty(_appStoreUrl))
			{
				Application.OpenURL(_appStoreUrl);
			}
		}
	}

	public class Alert
	{
		public class Button
		{
			internal Button(string title, Action handler)
			{
				Title = title;
				Handler = handler;
			}

			public string Title { get; }
			public Action Handler { get; }
		}

		/// Stand-in only: the alerts on screen, oldest first.
		public static readonly List<Alert> Shown = new List<Alert>();

		static Alert()
		{
			Simulation.Resetting += () => Shown.Clear();
		}

		public Alert(string title, string message)
		{
			Title = title;
			Message = message;
		}

		public string Title { get; }
		public string Message { get; }
		public Button PositiveButton { get; private set; }
		public Button NeutralButton { get; private set; }
		public Button NegativeButton { get; private set; }

		public Alert SetPositiveButton(string title, Action handler)
		{
			PositiveButton = new Button(title, handler);
			return this;
		}

		public Alert SetNeutralButton(string title, Action handler)
		{
			NeutralButton = new Button(title, handler);
			return this;
		}

		public Alert SetNegativeButton(string title, Action handler)
		{
			NegativeButton = new Button(title, handler);
			return this;
		}

		public Alert Show()
		{
			Shown.Add(this);
			return this;
		}

		public void Dismiss()
		{
			Shown.Remove(this);
		}

		/// Stand-in only: presses a button of the newest alert, by its title or by "positive", "neutral" or "negative".
		public static void Press(string button)
		{
			var alert = Shown.LastOrDefault() ?? throw new ArgumentException("No alert is shown.");
			var buttons = new[] { ("positive", alert.PositiveButton), ("neutral", alert.NeutralButton), ("negative", alert.NegativeButton) }
				.Where(b => b.Item2 != null);
			var pressed = buttons.FirstOrDefault(b => string.Equals(b.Item2.Title, button, StringComparison.OrdinalIgnoreCase)).Item2
				?? buttons.FirstOrDefault(b => string.Equals(b.Item1, button, StringComparison.OrdinalIgnoreCase)).Item2
				?? throw new ArgumentException("The alert has no button \"" + button + "\".");
			alert.Dismiss();
			pressed.Handler?.Invoke();
		}
	}
}
