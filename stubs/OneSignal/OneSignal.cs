// Stand-in for the OneSignal SDK: records the init and keeps the sent tags in a public static dictionary.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}

	public enum OSInFocusDisplayOption
	{
		None,
		InAppAlert,
		Notification
	}

	/// Stand-in only: "SetLogLevel: log visual", "Init: appId projectNumber inFocus=... opened=... {setting=value, ...}".
	public static readonly List<string> Calls = new List<string>();

	/// Stand-in only: the tags the app keeps on the server.
	public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

	static OneSignal()
	{
		Simulation.Resetting += () =>
		{
			Calls.Clear();
			Tags.Clear();
		};
	}

	public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
	{
		Calls.Add("SetLogLevel: " + logLevel + " " + visualLevel);
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber)
	{
		return new UnityBuilder(appID, googleProjectNumber);
	}

	public static void SendTag(string key, string value)
	{
		// The tag lives only in this dictionary here; OneSignal sends it to its server for the
		// current device.
		Tags[key] = value;
	}

	public static void DeleteTag(string key)
	{
		Tags.Remove(key);
	}

	public class UnityBuilder
	{
		private readonly string _appId;
		private readonly string _googleProjectNumber;
		private NotificationOpened _opened;
		private OSInFocusDisplayOption _inFocus = OSInFocusDisplayOption.InAppAlert;
		private Dictionary<string, bool> _settings = new Dictionary<string, bool>();

		internal UnityBuilder(string appId, string googleProjectNumber)
		{
			_appId = appId;
			_googleProjectNumber = googleProjectNumber;
		}

		public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
		{
			_opened = inNotificationOpenedDelegate;
			return this;
		}

		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
		{
			_inFocus = display;
			return this;
		}

		public UnityBuilder Settings(Dictionary<string, bool> settings)
		{
			_settings = settings;
			return this;
		}

		public void EndInit()
		{
			// EndInit only records the builder's values in this stub: nothing registers for
			// notifications and the opened handler is never called.
			Calls.Add("Init: " + _appId + " " + _googleProjectNumber + " inFocus=" + _inFocus
				+ " opened=" + (_opened == null ? "none" : _opened.Method.Name)
				+ " {" + string.Join(", ", _settings.Select(p => p.Key + "=" + p.Value)) + "}");
		}
	}
}

public class OSNotificationPayload
{
}

public class OSNotification
{
	public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
	public OSNotification notification;
}
