using System;
using UnityEngine;

namespace LanvaRa
{
	public static class DeviceInfo
	{
		public static string OperatingSystem
		{
			get
			{
#if UNITY_EDITOR
				return "Editor";
#elif UNITY_ANDROID || UNITY_IOS
				return SystemInfo.operatingSystem;
#endif // UNITY_EDITOR
			}
		}

		public static string Type
		{
			get
			{
#if UNITY_EDITOR
				return ScreenType.ToString();
#elif UNITY_ANDROID || UNITY_IOS
				return SystemInfo.deviceType.ToString();
#endif // UNITY_EDITOR
			}
		}

		public static string Name
		{
			get
			{
#if UNITY_EDITOR
				return "Editor";
#elif UNITY_ANDROID || UNITY_IOS
				return SystemInfo.deviceName ?? "Unknown";
#endif
			}
		}

		public static string Model
		{
			get
			{
#if UNITY_EDITOR
				return "Editor";
#elif UNITY_ANDROID || UNITY_IOS
				return SystemInfo.deviceModel;
#endif
			}
		}

		public static string ScreenResolution
		{
			get
			{
				return string.Format("Resolution: {0} x {1}, DPI: {2}", Screen.width, Screen.height, Screen.dpi);
			}
		}

		static bool IsTablet()
		{
			float surfaceSize;
			var width = Screen.width / Screen.dpi;
			var height = Screen.height / Screen.dpi;

			surfaceSize = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
			return surfaceSize >= 6;
		}

		public static bool IsIphoneX()
		{
			return false;
		}

		public static ScreenType ScreenType
		{
			get
			{
#if UNITY_EDITOR
				return IsTablet() ? ScreenType.Tablet : ScreenType.Phone;
#elif UNITY_ANDROID || UNITY_IOS
                return IsTablet() ? ScreenType.Tablet : ScreenType.Phone;
#endif
			}
		}

		public static MobilePlatform MobilePlatform
		{
			get
			{
#if UNITY_EDITOR
				return MobilePlatform.Android;
#elif UNITY_ANDROID
                return MobilePlatform.Android;
#elif UNITY_IOS
                return MobilePlatform.iOS;
#endif
			}
		}
	}
}
