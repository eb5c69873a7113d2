/*
 * Sends game events to Firebase Analytics, AppsFlyer and the Facebook SDK. Init must run before
 * the AnalyticsEvent overload of LogEvent, because it creates the AppsFlyer wrapper that overload
 * uses; it also starts or reactivates the Facebook SDK. The event overload turns the event's
 * parameter dictionary into Firebase parameters, then adds the category to that dictionary and
 * hands the same dictionary to AppsFlyer and Facebook.
 */
using System.Collections.Generic;

using Firebase.Analytics;
using Facebook.Unity;

using UnityEngine;

namespace LanvaRa.Common
{
	public class AnalyticsManager : MonoBehaviour, IAnalyticsManager
	{
		private AppsFlyerController _appsFlyerController;

		public void Init(ProjectProfile profile)
		{
			_appsFlyerController = new AppsFlyerController(profile);
			InitFacebook();
		}
		
		public void LogEvent(string eventName, string parameterName, string parameterValue)
		{
			FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
		}
		
		public void LogEvent(AnalyticsEvent analyticsEvent)
		{
			if (analyticsEvent.Parameters != null && analyticsEvent.Parameters.Count > 0)
			{
				// One extra slot is reserved when ValueToSum is present: with two parameters and a
				// value the array has three entries, and the value goes into the last one, at the
				// index left after the loop.
				int analyticsParametersCount = analyticsEvent.Parameters.Count;
				
				if (analyticsEvent.ValueToSum != null)
				{
					analyticsParametersCount++;
				}
				
				Parameter[] AnalyticsParameters = new Parameter[analyticsParametersCount];
				
				int index = 0;
				
				foreach (var key in analyticsEvent.Parameters.Keys)
				{
					// Strings stay text, fractions become doubles, and other numbers and bools
					// become longs, so every slot gets a parameter.
					if (analyticsEvent.Parameters[key] is string)
					{
						AnalyticsParameters[index] = new Parameter(key, (string)analyticsEvent.Parameters[key]);
					}
					else if (analyticsEvent.Parameters[key] is double || analyticsEvent.Parameters[key] is float)
					{
						AnalyticsParameters[index] = new Parameter(key, System.Convert.ToDouble(analyticsEvent.Parameters[key]));
					}
					else
					{
						AnalyticsParameters[index] = new Parameter(key, System.Convert.ToInt64(analyticsEvent.Parameters[key]));
					}
					
					index++;
				}
				
				if (analyticsEvent.ValueToSum != null)
				{
					AnalyticsParameters[index] = new Parameter(FirebaseAnalytics.ParameterValue, analyticsEvent.ValueToSum.Value);
				}
				
				FirebaseAnalytics.LogEvent(analyticsEvent.Name, AnalyticsParameters);
			}
			else
			{
				// Without parameters, the label, when present, is sent as both the parameter name
				// and its value, and ValueToSum does not reach Firebase on this path.
				if (analyticsEvent.Label == null)
				{
					FirebaseAnalytics.LogEvent(analyticsEvent.Name);
				}
				else
				{
					FirebaseAnalytics.LogEvent(analyticsEvent.Name, analyticsEvent.Label, analyticsEvent.Label);
				}
				
				// A fresh dictionary replaces a null or empty one, so the Category assignment
				// below has a dictionary to write into.
				analyticsEvent.Parameters = new Dictionary<string, object>();
			}

			// Set rather than added, so a caller's own "Category" key or a second log of the same
			// event does not throw.
			analyticsEvent.Parameters["Category"] = analyticsEvent.Category;
			
			_appsFlyerController.AppsFlyerTrackEvent(analyticsEvent);
			
			FB.LogAppEvent(analyticsEvent.Name, analyticsEvent.ValueToSum, analyticsEvent.Parameters);
		}

		public void LogAchievementUnlock(string id)
		{
			// Uses Firebase's standard unlock-achievement event, then sends a Facebook event that
			// carries the achievement id under the fb_level key.
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement, FirebaseAnalytics.ParameterAchievementId, id);
			
			var parameters = new Dictionary<string, object>();
			parameters.Add("Category", "Game");
			parameters.Add("fb_level", id);
			
			FB.LogAppEvent("Achievement unlocked", null, parameters);
		}

		public void LogShareResult()
		{
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare);
			
			var parameters = new Dictionary<string, object>();
			parameters.Add("Category", "Game");
			
			FB.LogAppEvent("Share Result", null, parameters);
		}

		public void LogFacebookLevelAchieved(int level)
		{
			var parameters = new Dictionary<string, object>();
			parameters.Add("fb_level", level);
			
			FB.LogAppEvent("fb_mobile_level_achieved", null, parameters);
		}

		private void InitFacebook()
		{
			// If the SDK is already initialized the app is activated at once; otherwise activation
			// waits for the init callback.
			if (FB.IsInitialized) 
			{
				FB.ActivateApp();
			} 
			else 
			{
				FB.Init(OnFacebookInitComplete, OnFacebookHideUnity);
			}
		}
		
		private void OnFacebookInitComplete()
		{
			FB.ActivateApp();
		}
		
		private void OnFacebookHideUnity(bool isGameShown)
		{
		}
	}
}
