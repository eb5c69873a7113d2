/*
 * Holds interstitial ad settings: per-orientation unit ids, load state, test-device options and
 * the banner controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	public class InterstitialAdsController : MonoBehaviour, IInterstitialAdsController
	{
		private string _interstitialLandscapeId = string.Empty;
		private string _interstitialPortraitId = string.Empty;

		private bool _isInterstitialLoaded;

		private bool _useTestDevices;
		
		private List<string> _testDevicesIds;
		
		private IBannerAdsController _bannerAdsController;

		private Orientation _currentOrientation = Orientation.Unknown;
		
		public Orientation CurrentOrientation { get; set; }

		/// <summary>
		/// Reads the private _currentOrientation field, not the CurrentOrientation property. That
		/// field starts as Unknown, which picks the portrait id.
		/// </summary>
		private string InterstitialId => _currentOrientation == Orientation.Landscape ? _interstitialLandscapeId : _interstitialPortraitId;

		public void InitInterstitial(ProjectProfile profile, bool useTestDevices, List<string> testDevicesIds, IBannerAdsController bannerAdsController, bool debugMode)
		{
		}

		public void PreloadInterstitialAd()
		{
		}

		public void ShowInterstitialAd()
		{
		}

		private void OnInterstitialClosed(object sender, EventArgs args)
		{
		}
		
		private void OnInterstitialClicked(object sender, EventArgs args)
		{
		}
	}
}
