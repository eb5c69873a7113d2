/*
 * Unity component that holds the banner, interstitial, native and rewarded ad controllers assigned
 * in the inspector and exposes each through its interface, so callers depend on the interfaces
 * only. Init keeps the project profile; the test-device flag and lists are inspector settings
 * stored here.
 */
using System.Collections.Generic;

using LanvaRa.CrossPromo;

using UnityEngine;


namespace LanvaRa.Common
{
	public class AdsController : MonoBehaviour
	{		
		[SerializeField] 
		private BannerAdsController _bannerAdsController;
		
		[SerializeField] 
		private InterstitialAdsController _interstitialAdsController;
		
		[SerializeField] 
		private NativeAds _nativeAdsController;
		
		[SerializeField] 
		private RewardedAdsController _rewardedAdsController;

		[SerializeField]
		private bool _useTestDevices;
		
		[SerializeField]
		private List<string> _testDevicesIds;

		[SerializeField]
		private List<string> _nativeAdTestDevicesIds;
		
		/// <summary>
		/// Set by Init and null until it is called.
		/// </summary>
		private ProjectProfile _profile;
		
		private const string APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";

		public IBannerAdsController IBannerAdsController => _bannerAdsController;

		public IInterstitialAdsController IInterstitialAdsController => _interstitialAdsController;

		public INativeAdsController INativeAdsController => _nativeAdsController;

		public IRewardedAdsController IRewardedAdsController => _rewardedAdsController;
		
		public void Init(ProjectProfile profile, PromoController crossPromoController, bool debugMode)
		{
			_profile = profile;
		}
	}
}
