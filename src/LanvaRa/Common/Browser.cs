/*
 * Opens web pages, a support email and the Android share sheet for the game. Init must run first,
 * since the support mail and the video tutorial read the stored project profile.
 */
using UnityEngine;

using I2.Loc;

namespace LanvaRa.Common
{
	public class Browser : MonoBehaviour, IBrowser
	{
		#pragma warning disable 0649
		private ProjectProfile _profile;
        #pragma warning restore 0649

		public void Init(ProjectProfile profile)
		{
			_profile = profile;
		}
		
		public void OpenBrowser(string url)
		{
			// The in-app browser gets a localized back-button label and a black bar.
			InAppBrowser.DisplayOptions displayOptions = new InAppBrowser.DisplayOptions();
			displayOptions.backButtonText = ScriptLocalization.DONE_BUTTON;
			displayOptions.barBackgroundColor = "#000000";

			InAppBrowser.OpenURL(url, displayOptions);
		}

		public void CloseBrowser()
		{
			InAppBrowser.CloseBrowser();
		}

		public void OpenCustomerSupport()
		{
			// Subject and body are URL-escaped before they go into the mailto query, so spaces and
			// commas in the device details survive. The body lists platform, app version, device
			// name, model, type, resolution and OS.
			var subject = string.Format("{0} {1}", ScriptLocalization.BANNER_TEXT, ScriptLocalization.SUPPORT_TEXT).EscapeUrl();
			var platform = DeviceInfo.MobilePlatform.ToString();
			var version = _profile.Version;
			var device = string.Format("{0}, {1}, {2}, {3}", DeviceInfo.Name, DeviceInfo.Model, DeviceInfo.Type, DeviceInfo.ScreenResolution);
			var os = DeviceInfo.OperatingSystem;
			var body = string.Format("{0}, {1}, {2}, {3}", platform, version, device, os).EscapeUrl();

			var query = string.Format("mailto:{0}?subject={1}&body={2}", _profile.SupportEmail, subject, body);
			Application.OpenURL(query);
		}

		public void ShowVideoTutorial()
		{
			OpenBrowser(_profile.VideoTutorialLink);
		}
		
		public void OpenShareDialog(string subject, string message)
		{
			// Builds an Android ACTION_SEND intent with a plain-text subject and message, wraps it
			// in a chooser titled with the subject, and starts it from Unity's current activity.
			// These JNI calls only work on Android.
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
			currentActivity.Call("startActivity", chooser);
		}
	}
}
