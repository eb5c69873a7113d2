/*
 * Wraps the AppsFlyer SDK. The constructor initializes it with the profile's dev key and bundle
 * id, and each tracked event sends only its category and, when non-empty, its label.
 */
using System.Collections.Generic;

using Firebase.Analytics;

namespace LanvaRa.Common
{
	public class AppsFlyerController
	{
		public AppsFlyerController(ProjectProfile profile)
		{
			AppsFlyer.init(profile.AfDevKey);
			
			AppsFlyer.setAppID(profile.BundleId);
			UnityEngine.Debug.Log("set to AppsFlyer android bundle id: " + profile.BundleId);
		}
		
		public void AppsFlyerTrackEvent(AnalyticsEvent gameEvent)
		{
			Dictionary<string, string> eventValues = new Dictionary<string, string>();
			eventValues.Add("Category", gameEvent.Category);

			if (gameEvent.Label != null && gameEvent.Label.Length > 0)
			{
				eventValues.Add("Label", gameEvent.Label);
			}
			
			AppsFlyer.trackRichEvent(gameEvent.Name, eventValues);
		}
	}
}
